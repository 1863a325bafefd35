/*
 * Tracks hit points for a tank that is either the player or an enemy. Damage comes in through
 * ApplyDamage, which lowers HealthPoints and, for the player, redraws the hearts on the HealthBar
 * of the object tagged "WM". The HealthPoints setter runs the death sequence once: it spawns an
 * effect, plays a sound and starts FlashLight, which after 0.1 seconds adds score for enemies and
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Health : MonoBehaviour
{
    public enum HealthType {Player, Enemy}
    public bool isApplingDamage;
    
    [SerializeField] private HealthType currentState = HealthType.Enemy;
    [SerializeField] private int healthPoints = 3;

    public GameObject TankDieEffect;
    public Light flashLight;
    public AudioClip dieSound;
    
    private void Awake()
    {
        // The light stays off until the death flash turns it on.
        flashLight.enabled = false;
        isApplingDamage = false;

        switch (currentState)
        {
            case (HealthType.Enemy):
                break;
            case (HealthType.Player):
                // Player tanks draw their starting hearts here, so an object tagged "WM" with a
                // HealthBar must already exist when this object wakes.
                var healthbar = GameObject.FindGameObjectWithTag("WM").GetComponent<HealthBar>();
                healthbar.ShowHearts(HealthPoints);
                break;
        }
    }

    public HealthType CurrentState
    {
        get { return currentState; }

        set
        {
            currentState = value;
            switch (currentState)
            {
                case (HealthType.Enemy):
                    break;
                case (HealthType.Player):
                    var healthbar = GameObject.FindGameObjectWithTag("WM").GetComponent<HealthBar>();
                    healthbar.ShowHearts(HealthPoints);
                    break;
            }
        }
    }

    public int HealthPoints
    {
        get { return healthPoints; }

        set
        {
            bool wasAlive = healthPoints > 0;
            healthPoints = value;

            // Only the write that takes the tank from alive to zero or below triggers the death
            // sequence, so a second hit on a dying or dead tank repeats no effect, sound or score.
            if (wasAlive && healthPoints <= 0 && gameObject != null)
            {

                GameObject dieEffect = Instantiate(TankDieEffect, transform.position, transform.rotation);
                // The spawned effect removes itself after two seconds, independent of this tank.
                Destroy(dieEffect, 2.0f);

                if (!AudioManager.instance.sfx2DSource.mute)
                    AudioManager.instance.sfx2DSource.PlayOneShot(dieSound);

                StartCoroutine(FlashLight());
            }
        }
    }

    public void ApplyDamage(int maxDamage)
    {
        HealthPoints -= maxDamage;
        if (currentState == HealthType.Player)
        {
            var healthbar = GameObject.FindGameObjectWithTag("WM").GetComponent<HealthBar>();
            healthbar.ShowHearts(HealthPoints);
        }
        // This flag is set after every hit and never cleared in this class.
        isApplingDamage = true;
    }

    private IEnumerator FlashLight()
    {
        flashLight.enabled = true;
        yield return new WaitForSeconds(0.1f);

        if (currentState == HealthType.Enemy)
        {
            // Each enemy death adds 30 points to the shared ScoreKeeper, which Keeper creates on
            // first access if none exists yet.
            ScoreKeeper.Keeper.score += 30;
        }

        gameObject.SetActive(false);
    }
}
