/*
 * Aims partToRotate at the nearest object tagged Player and fires at it. UpdateTarget repeats
 * every 0.5 s and sets target to that object when it is within AttackRange, or to null otherwise.
 * Update turns the part toward the target around the vertical axis and counts fireCountdown down,
 * starting Fire when it reaches zero. Fire drops a copy of gbNull at the target's position and
 * launches projectile with an impulse. If the projectile has a BulletForVisor, Fire hands it that
 * copy to seek.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhysicsBulletProjectile : MonoBehaviour
{
    public GameObject projectile;
    public Transform firePoint;
    private Transform target;
    public float speed = 25f;
    public float AttackRange = 50f;
    public float turnSpeed = 10f;
    public float fireRate = 1f;
    public Transform partToRotate;

    private Transform ThisTransform;

    public float fireCountdown = 1f;
    public float cooldown = 0.5f;

    public Vector3 LastKnowPosition = Vector3.zero;
    public GameObject gbNull;

    private void Awake()
    {
        ThisTransform = GetComponent<Transform>();
        LastKnowPosition = ThisTransform.position;
    }

    // Use this for initialization
    void Start()
    {
        // Runs at once and then every 0.5 s, so the target can lag up to half a second behind the
        // players.
        InvokeRepeating("UpdateTarget", 0f, 0.5f);
    }

    void UpdateTarget()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        float shortestDistance = Mathf.Infinity;
        GameObject nearestPlayer = null;
        foreach (GameObject player in players)
        {
            float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
            // Ties go to the first player found, because only a strictly shorter distance replaces
            // the nearest.
            if (distanceToPlayer < shortestDistance)
            {
                shortestDistance = distanceToPlayer;
                nearestPlayer = player;
            }
        }

        // Out of range clears the target, which stops both aiming and firing in Update.
        if (nearestPlayer != null && shortestDistance <= AttackRange)
        {
            target = nearestPlayer.transform;
        }
        else
        {
            target = null;
        }
    }

    void Update()
    {
        if (target == null)
        {
            return;
        }

        Vector3 dir = target.position - transform.position;
        Quaternion lookRotation = Quaternion.LookRotation(dir);
        Vector3 rotation = Quaternion.Lerp(partToRotate.rotation, lookRotation, Time.deltaTime * turnSpeed).eulerAngles;
        // Keeps only the yaw of the blended rotation, so the part turns without tilting. With
        // turnSpeed 10 at 60 fps, each frame blends about a sixth of the way.
        partToRotate.rotation = Quaternion.Euler(0f, rotation.y, 0f);


        if (fireCountdown <= 0f)
        {
            StartCoroutine(Fire());
            // fireRate 1 gives 1 s between shots and 2 gives 0.5 s. The decrement below runs in
            // the same frame, so each interval is one frame shorter.
            fireCountdown = 1f / fireRate;
        }

        fireCountdown -= Time.deltaTime;
    }


    IEnumerator Fire()
    {
        // Runs before the coroutine's first yield, in the same frame in which Update checked
        // target, so target is set here.
        gbNull = Instantiate(gbNull, target.position, target.rotation);

        GameObject bulletGO = Instantiate(projectile, firePoint.position, firePoint.rotation);
        Rigidbody rb = bulletGO.GetComponent<Rigidbody>();

        // The impulse points along up plus forward, angling the shot upward, and is scaled by
        // speed times 5, which is 125 with the default speed.
        rb.AddForce((this.transform.up + this.transform.forward) * speed * 5f, ForceMode.Impulse);

        BulletForVisor bullet = bulletGO.GetComponent<BulletForVisor>();

        if (bullet != null)
        {
            bullet.Seek(gbNull.transform);
        }

        yield return new WaitForSeconds(cooldown);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, AttackRange);
    }
}
