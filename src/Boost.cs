using UnityEngine;

/// <summary>
/// Pickup on the level: when the player touches its trigger it hands itself to the player's
/// BoostsI, which applies it, and hides.
/// </summary>
public class Boost : MonoBehaviour
{
    public BoostState currentState = BoostState.Normal;
    public GameObject BoostVis; // Icon shown while the boost works
    public GameObject Trunk; // Tower that replaces the player's one
    public GameObject projectile; // Shell that replaces the normal one
    public float boostSpeed = 15f;
    public int HP;
    public GameObject[] BoostHP; // Shield icons
    public float BoostSpeedShooting;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            other.gameObject.GetComponent<BoostsI>().Boost = this;
            gameObject.SetActive(false);
        }
    }
}
