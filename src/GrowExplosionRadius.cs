/*
 * A projectile that explodes on hitting an Enemy. It spawns an impact effect and repeatedly grows
 * its scale and sphere collider until maxRadius. It then deactivates, plays an explosion sound and
 * subtracts MaxDamage from every Enemy cached at Awake. Obstacles use up ricochets, and touching a
 * Bullet or Player deactivates it at once.
 */
using UnityEngine;

public class GrowExplosionRadius : MonoBehaviour
{
    public GameObject bullet;
    public SphereCollider col;



    public float maxRadius = 25f;
    public float sizeOfGrowingSteps = 0.5f;
    public float speedOfGrowing = 0.05f;
    public float power = 100f;
    public int ricCount;
    public int MaxDamage = 1;
    public int ricTarget = 1;

    private bool isHit;

    public Health[] enemyHealth;
    public GameObject[] enemys;

    public AudioClip bulletExplosion;
    public GameObject impactEffect;

    private void Awake()
    {
        // Enemies are cached once here, so ones spawned later are never damaged; the array is
        // reused when it is already large enough.
        enemys = GameObject.FindGameObjectsWithTag("Enemy");
        if (enemyHealth == null || enemyHealth.Length < enemys.Length)
        {
            enemyHealth = new Health[enemys.Length];
        }
        for (int i = 0; i < enemys.Length; i++)
        {
            enemyHealth[i] = enemys[i].GetComponent<Health>();
        }

    }

    public void ColGrowUp()
    {
        // With a start radius of 1, a 0.5 step and maxRadius 25, it takes 48 steps, or about 2.4 s
        // at 0.05 s each.
        bullet.transform.localScale += new Vector3(sizeOfGrowingSteps, sizeOfGrowingSteps, sizeOfGrowingSteps);
        col.radius += sizeOfGrowingSteps;
        // Stops on the first step that reaches maxRadius, whatever the start radius and step size.
        if (col.radius >= maxRadius)
        {
            CancelInvoke();
            gameObject.SetActive(false);
            if (!AudioManager.instance.sfx2DSource.mute)
            {
                AudioManager.instance.sfx2DSource.PlayOneShot(bulletExplosion);
            }
            if (isHit)
            {
                // Damages each cached enemy regardless of its distance from the explosion.
                for (int i = 0; i < enemys.Length; i++)
                {
                    enemyHealth[i].HealthPoints -= MaxDamage;
                }
            }
           
        }
        
    }

    void ImpactEff()
    {
        GameObject effectImpact = Instantiate(impactEffect, transform.position, transform.rotation);

        Destroy(effectImpact, 3f);
    }


    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Enemy") && other.gameObject)
        {


            isHit = true;
            ImpactEff();

            // Every Enemy contact starts another repeating invoke, so repeated contacts grow it
            // faster; CancelInvoke above stops them all.
            InvokeRepeating("ColGrowUp", 0f, speedOfGrowing);
        }
        
            if (other.gameObject.CompareTag("Bullet"))
            {
                this.gameObject.SetActive(false);
            }
            if (other.gameObject.CompareTag("Player"))
            {
                this.gameObject.SetActive(false);
            }
            // Once the ricochets are used up, any collision deactivates it.
            if(ricTarget <= -1 && other.gameObject)
            {
                this.gameObject.SetActive(false);
            }
        
        if (other.gameObject.CompareTag("Obstacles"))
        {
            // With ricTarget 1, the first obstacle leaves 0 and it keeps going; the second makes
            // it -1 and it deactivates.
            ricTarget--;
            if(ricTarget <= -1)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
