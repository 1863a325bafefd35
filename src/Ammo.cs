/*
 * Runs one bullet from activation to deactivation. OnEnable starts a lifetime timer and a movement
 * coroutine chosen by State. FixedUpdate looks ahead for ricochets, and OnCollisionEnter applies
 * damage or starts the AOE growth. The shown code ends a bullet with SetActive(false) and never
 * destroys it: on lifetime expiry, on a hit, when the ricochet count is spent, or when the AOE
 * growth finishes. ricTarget is shared by FixedUpdate, OnCollisionEnter and Motor. Awake fixes the
 * target tag from CurrentState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Ammo : MonoBehaviour
{
    #region ENUMS
    /// <summary>
    /// Decides which tag counts as a target in Awake: Enemy bullets hit "Player", Player bullets
    /// hit "Enemy".
    /// </summary>
    public enum BulletType { Enemy, Player };
    [SerializeField]
    private BulletType currentState = BulletType.Player;

    public BulletType CurrentState
    {
        get { return currentState; }
        set { currentState = value; }
    }


    /// <summary>
    /// PTUR and Visor home in through PturMotor. Normal and AOE fly straight through Motor and
    /// reflect off obstacles in FixedUpdate. Only AOE grows and deals area damage after a hit.
    /// </summary>
    public enum BulletState { PTUR, Visor, AOE, Normal };
    [SerializeField]
    private BulletState state = BulletState.Normal;
    public BulletState State { get { return state; } set { state = value; } }
    #endregion

    #region Movent Bullet
    /// <summary>
    /// Seconds after each activation until SetDisable hides the bullet, unless another path hid it
    /// first.
    /// </summary>
    public float LifeTime = 2;
    // Turret Settings
    private Transform target;
    public int MaxDamage = 1;
    public float speed = 40;
    #endregion
    #region Boost Ptur
    [Space (40)]
    [Header("     THIS OPTIONS ONLY FOR AOE BOOST BULLET     ")]
    [SerializeField]
    private SphereCollider col;
    public AudioClip bulletExplosion;
    #endregion
    /// <summary>
    /// Length of the look-ahead ray in FixedUpdate, so a ricochet is detected up to this distance
    /// before contact.
    /// </summary>
    private float range = 2;
    /// <summary>
    /// Remaining bounces. A raycast hit and an "Obstacles" collision each subtract one, and the
    /// bullet is hidden once it reaches -1, so the default 1 survives one decrement and dies on the
    /// second.
    /// </summary>
    public int ricTarget = 1;

    public LayerMask collisionMask;
    public GameObject impactEffect;
    private Transform enemy;
    private EnemyController cont;
    private string targetTag;
    private Vector3 forward;

    /// <summary>
    /// Added to every axis of the scale and to the collider radius on each ColGrowUp tick.
    /// </summary>
    [SerializeField]
    private float sizeOfGrowingSteps = 0.5f;
    /// <summary>
    /// Repeat interval in seconds that InvokeRepeating uses for ColGrowUp.
    /// </summary>
    [SerializeField]
    private float speedOfGrowing = 0.05f;
    /// <summary>
    /// Set by an AOE hit. ColGrowUp deals its area damage only when this is true.
    /// </summary>
    private bool isHit;
    private Health[] enemyHealth;

    private void Awake()
    {
        // targetTag is set only here, so changing CurrentState after Awake does not change what
        // the bullet damages.
        switch (currentState)
        {
            case BulletType.Enemy:
                targetTag = "Player";
                break;
            case BulletType.Player:
                targetTag = "Enemy";
                break;
            default:
                break;
        }

        // The list is built once at Awake, so enemies created later are not in it. ColGrowUp
        // subtracts MaxDamage from every entry, whether or not the sphere reached it.
        if (state == BulletState.AOE )
        {
            // The Health beside each enemy's EnemyController.
            enemyHealth = System.Array.ConvertAll(FindObjectsOfType(typeof(EnemyController)), e => ((EnemyController)e).GetComponent<Health>());
        }
    }

    /// <summary>
    /// Turns the bullet to face the target and stores it. PturMotor calls this every frame for PTUR
    /// bullets so they keep facing their target.
    /// </summary>
    public void Seek (Transform _target)
    {
        gameObject.transform.LookAt(_target);
        target = _target;
    }

    /// <summary>
    /// Stores the target without turning, so a Visor bullet moves toward it with its rotation
    /// unchanged.
    /// </summary>
    public void SeekVisor(Transform _target)
    {
        target = _target;
    }

    /// <summary>
    /// Called repeatedly after an AOE hit. Example: from a radius of 1 with steps of 0.5, the 48th
    /// tick reaches 25 and ends the growth.
    /// </summary>
    void ColGrowUp()
    {
        gameObject.transform.localScale += new Vector3(sizeOfGrowingSteps, sizeOfGrowingSteps, sizeOfGrowingSteps);
        // Stops on the first step that reaches 25, whatever the start radius and step size.
        col.radius += sizeOfGrowingSteps;

        if (col.radius >= 25)
        {
            // Stops the repeating ColGrowUp calls before the bullet is hidden, so no further
            // growth ticks run.
            CancelInvoke();
            gameObject.SetActive(false);
            if (!AudioManager.instance.sfx2DSource.mute)
            {
                AudioManager.instance.sfx2DSource.PlayOneShot(bulletExplosion);
            }

            if (isHit)
            {
                foreach (Health enemy in enemyHealth)
                {
                    enemy.HealthPoints -= MaxDamage;
                }
            }
        }
    }
    /// <summary>
    /// Runs on every activation, so a re-enabled bullet gets a fresh lifetime timer and motor.
    /// Unity stops a behaviour's coroutines when its object is deactivated.
    /// </summary>
    private void OnEnable()
    {
        if (gameObject != null)
        {
            StartCoroutine(SetDisable());
        }

        if (gameObject != null)
        {
            if (state == BulletState.PTUR || state == BulletState.Visor)
            {
                StartCoroutine(PturMotor());
            }

            else
            {
                StartCoroutine(Motor());
            }
        }
    }

    /// <summary>
    /// Expects a Rigidbody on the same object.
    /// </summary>
    private void OnDisable()
    {
        var rigidbody = GetComponent<Rigidbody>();

       rigidbody.isKinematic = true;
    }

    void FixedUpdate()
    {
        if (state == BulletState.Normal || state == BulletState.AOE)
        {
            Ray ray = new Ray(transform.position, transform.forward);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, range, collisionMask))
            {
                // Reflects the travel direction off the surface hit.
                Vector3 reflectDir = Vector3.Reflect(ray.direction, hit.normal);
                // Converts the reflected XZ direction into a yaw angle: (0,0,1) gives atan2 of
                // 90°, so yaw 0 (facing +Z), and (1,0,0) gives 0°, so yaw 90 (facing +X).
                float rotation = 90 - Mathf.Atan2(reflectDir.z, reflectDir.x) * Mathf.Rad2Deg;
                transform.eulerAngles = new Vector3(0, rotation, 0);
                ricTarget -= 1;
            }
        }

        else
        {
            // For PTUR and Visor a hit only counts down ricTarget and does not change the heading,
            // since their motor steers them.
            Ray ray = new Ray(transform.position, transform.forward);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, range, collisionMask))
            {
                ricTarget -= 1;
            }
        }
    }
    /// <summary>
    /// StartCoroutine runs this body up to the first yield at once, so the bullet is hidden in the
    /// same call.
    /// </summary>
    private IEnumerator BulletDie()
    {
        if (this.gameObject != null)
        {
            this.gameObject.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Moves each frame along a straight line to the target's current position. Visor moves at full
    /// speed; PTUR moves at half speed and re-aims. Example: speed 40 with deltaTime 0.02 gives 0.8
    /// units for Visor and 0.4 for PTUR. With no target the bullet waits in place until LifeTime
    /// ends.
    /// </summary>
    private IEnumerator PturMotor()
    {

        while (true)
        {

            if (target != null)
            {
                Vector3 dir = target.position - transform.position;
                float distanceThisFrame = speed * Time.deltaTime;
                if (state == BulletState.Visor)
                {
                    transform.Translate(dir.normalized * distanceThisFrame, Space.World);
                }

                else if (state == BulletState.PTUR)
                {
                    transform.Translate(dir.normalized * distanceThisFrame / 2, Space.World);
                    Seek(target);
                }
            }

            yield return null;
        }
    }

    void HitTarget()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Moves along the local forward axis, which FixedUpdate rotates on each reflection. The
    /// ricTarget check runs every frame before the move.
    /// </summary>
    private IEnumerator Motor()
    {
        while (true)
        {
            if (ricTarget <= -1)
            {
                StartCoroutine(BulletDie());
            }

            transform.Translate(0f, 0f, speed * Time.deltaTime);
            yield return null;
        }
    }

    private IEnumerator SetDisable()
    {
        yield return new WaitForSeconds(LifeTime);
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns the impact effect at the bullet's current position and rotation.
    /// </summary>
    private IEnumerator ImpactEff()
    {
        Instantiate(impactEffect, transform.position, transform.rotation);
        yield return null;
    }

    /// <summary>
    /// The target-tag branch runs first. A non-AOE hit damages and hides the bullet at once. An AOE
    /// hit leaves the bullet active until ColGrowUp finishes.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag(targetTag))
        {
            if (other.gameObject)
            {
                if (!AudioManager.instance.sfx2DSource.mute)
                {
                    AudioManager.instance.sfx2DSource.PlayOneShot(bulletExplosion);
                }

                if (state == BulletState.AOE)
                {
                    isHit = true;
                    InvokeRepeating("ColGrowUp", 0, speedOfGrowing);
                    StartCoroutine(ImpactEff());
                }

                else
                {
                    enemy = other.gameObject.GetComponent<Transform>();
                    Health health = other.gameObject.GetComponent<Health>();
                    health.ApplyDamage(MaxDamage);
                    StartCoroutine(ImpactEff());
                    StartCoroutine(BulletDie());
                }
            }
        }

        else if (currentState == BulletType.Player)
        {
            // A Player bullet touching the player is hidden without dealing damage.
            if (other.gameObject.CompareTag("Player"))
            {
                StartCoroutine(BulletDie());
            }
        }

        // A collision with another bullet hides this one whatever its type.
        if (other.gameObject.CompareTag("Bullet"))
        {
            StartCoroutine(BulletDie());
        }

        else if (other.gameObject.CompareTag("Obstacles"))
        {
            // This shares the count with the raycast in FixedUpdate, so a surface seen by the ray
            // and then touched costs two.
            ricTarget -= 1;
            if (ricTarget <= -1)
            {
                StartCoroutine(BulletDie());

            }
        }

        if (state == BulletState.Visor)
        {
            // Visor bullets also end on objects tagged "gbNull".
            if (other.gameObject.CompareTag("gbNull"))
            {
                StartCoroutine(BulletDie());
            }
        }
    }
}
