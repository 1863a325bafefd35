/*
 * Kamikaze enemy behaviour. Animation and Animator stay off until the EnemyController reports
 * CanSeeTarget. When the Player, Tower or boostedTower enters the trigger, the flag set in
 * OnTriggerEnter makes Update start Kaboom. Kaboom waits Babax seconds, damages the player's
 * Health and destroys Kamikadze.
 */
using System.Collections;
using UnityEngine;
public class KuboomK : MonoBehaviour
{
    public GameObject Player;
    public GameObject Kamikadze;
    private bool playerInTerritory;
    public Gizmos territory;
    public Animation anim;
    public Animator anor;
    public float Babax = 0.15f;
    public int MaxDamage = 3;
    public Health PlayerHealth;
    [SerializeField]
    EnemyController kam;

    private void Awake()
    {
        // Disabled at wake so the enemy stays unanimated until it sees its target.
        anim.enabled = false;
        anor.enabled = false;
        anim.Stop();
    }
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        // Overwrites any inspector value with the Health on the object tagged "Player".
        PlayerHealth = GameObject.FindGameObjectWithTag("Player").gameObject.GetComponent<Health>();
        playerInTerritory = false;
    }

    void Update()
    {

        if (kam.CanSeeTarget)
        {
            anim.enabled = true;
            anor.enabled = true;
        }
        if (playerInTerritory)
        {
            // Starts one Kaboom per entry into the trigger; the flag is cleared so the next frame
            // starts none.
            StartCoroutine(Kaboom());
            playerInTerritory = false;
            // Triples animator speed once the charge starts, while Kamikadze still exists.
            if(Kamikadze != null) { anor.speed = 3f; }

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("Tower") ||
            other.gameObject.CompareTag("boostedTower"))
        {
            if (other.gameObject)
            {
                
                playerInTerritory = true;
                
            }
        }
    }
    
    public IEnumerator Kaboom()
    {
        // Damage lands after this delay; a second trigger entry within it starts a second Kaboom
        // and a second hit.
        yield return new WaitForSeconds(Babax);
        PlayerHealth.ApplyDamage(MaxDamage);
        Destroy(Kamikadze);
        yield return null;
    }
}
