/*
 * Applies a picked-up boost to the player and reverts it after a timed delay. Assigning Boost
 * stores the boost and starts ApplyBoost, which plays a pickup sound and shows the icon. It can
 * swap the tower for the boost's trunk prefab, then sets projectile, speed, health, BoostHP
 * objects and shooting cooldown, and starts GetBackNormalTrunk. That timer waits BoostWorkTime and
 * calls NormalReset, which restores the projectile, icon, original tower, speed 15 and cooldown
 * 0.5. isBoost, activeBoost, boostIcon and boostedTower carry the state between these steps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BoostsI : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it; each Awake sets it back to 15.
    /// </summary>
    public static float BoostWorkTime = 15f;

    private Boost activeBoost;

    private Transform boostIcon;

    private PlayerTransController player;

    private Health PlayerHealth;

    private Shooting playerShooting;

    public GameObject normalProjectile ;

    public GameObject Tower;
    public Transform boostedTower;

    /// <summary>
    /// Write-only: each assignment starts its own ApplyBoost coroutine and, through it, its own
    /// revert timer.
    /// </summary>
    public Boost Boost { set { activeBoost = value; StartCoroutine(ApplyBoost()); } }
 
    public AudioClip pickup;

    private void Awake()
    {
        // Awake needs objects tagged "Player" (with Health) and "Tower" (with Shooting) in the
        // scene.
        PlayerHealth = GameObject.FindGameObjectWithTag("Player").gameObject.GetComponent<Health>();
        player = GetComponent<PlayerTransController>();
        playerShooting = GameObject.FindGameObjectWithTag("Tower").GetComponent<Shooting>();
        if (gameObject.CompareTag("boostedTower"))
        {
            playerShooting = GameObject.FindGameObjectWithTag("boostedTower").GetComponent<Shooting>();
        }
        BoostWorkTime = 15f;
    
    }

    IEnumerator ApplyBoost()
    {
        // A non-Defence pickup during a boost first reverts the old one, so isBoost is false again
        // below and the new icon is shown.
        if (isBoost && activeBoost.currentState != BoostState.Defence)
        {
            NormalReset();
        }
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(pickup);
        }
        if (playerShooting.recoil == null)
        {
            playerShooting.recoil = FindObjectOfType<Shooting>().GetComponent<Animation>();
        }
        if (!isBoost)
        {
            
            boostIcon = activeBoost.BoostVis.GetComponent<Transform>();
            boostIcon.gameObject.SetActive(true);

        }
        // isBoost turns true only after this 0.1 s wait.
        yield return new WaitForSeconds(0.1f);
        isBoost = true;
        GameObject trunk = null;
        if (activeBoost.Trunk != null)
        {
            trunk = Instantiate(activeBoost.Trunk);
        }
        if (trunk != null)
        {
            Tower.SetActive(false);
            trunk.transform.parent = GameObject.FindGameObjectWithTag("Player").transform;
            // Tower is now inactive, and FindObjectOfType skips inactive objects, so it finds an
            // active Shooting such as the trunk's; NormalReset destroys whatever was found here.
            boostedTower = FindObjectOfType<Shooting>().GetComponent<Transform>();
            Transform towerPlace = GameObject.FindGameObjectWithTag("InstansForTowerPlayer").transform;
            trunk.transform.position = towerPlace.position;
            trunk.transform.rotation = towerPlace.rotation;
            
        }

        if (activeBoost.projectile != null)
        {
            playerShooting.projectile = activeBoost.projectile;
        }
        player.speed = activeBoost.boostSpeed;
        PlayerHealth.HealthPoints += activeBoost.HP;
        for(int i = 0; i < activeBoost.BoostHP.Length; i++)
        {
            activeBoost.BoostHP[i].SetActive(true);
        }
        
        // Subtracts from the current value. With a cooldown of 0.5 and a BoostSpeedShooting of
        // 0.2, the result is 0.3. A Defence pickup skips the reset, so the next pickup lowers that
        // to 0.1.
        playerShooting.cooldown = playerShooting.cooldown - activeBoost.BoostSpeedShooting;
        StartCoroutine(GetBackNormalTrunk());

    }

    private IEnumerator Reset()
    {
        if (activeBoost.currentState != BoostState.Defence)
        {
            NormalReset();
        }
        yield return new WaitForSeconds(0.01f);
        
    }

    /// <summary>
    /// Restores fixed defaults (speed 15, cooldown 0.5), not the values from before the boost.
    /// </summary>
    void NormalReset()
    {
        isBoost = false;
        if (normalProjectile != null)
        {
            playerShooting.recoil = null;
        }


        playerShooting.projectile = normalProjectile;
        if (boostIcon != null)
        {
            boostIcon.gameObject.SetActive(false);
            boostIcon = null;
        }
        // Only set when a trunk swap happened; destroys the swapped object and shows the original
        // tower again.
        if (boostedTower != null)
        {
            Destroy(boostedTower.gameObject);
            boostedTower = null;
            Tower.SetActive(true);
        }
        
        player.speed = 15;
        
        playerShooting.cooldown = 0.5f;
        // Together with the clearing above, this points recoil back at the Animation on
        // playerShooting's own object whenever normalProjectile is set.
        if (playerShooting.recoil == null)
        {
            playerShooting.recoil = playerShooting.GetComponent<Animation>();
        }
    }
    public bool isBoost;
    private IEnumerator GetBackNormalTrunk()
    {
        // A later boost that replaced this one has its own timer, so this one leaves it running.
        Boost boost = activeBoost;
        // Realtime wait, so Time.timeScale does not stretch the boost.
        yield return new WaitForSecondsRealtime(BoostWorkTime);
        // A Defence boost is cut short by any earlier timer. If boost A is taken at t=0 and a
        // Defence boost at t=10, A's timer at t=15 resets the Defence boost after 5 s.
        if (boost == activeBoost || activeBoost.currentState == BoostState.Defence)
        {
            NormalReset();
        }
    }
}
