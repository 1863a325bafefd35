using UnityEngine;

/// <summary>
/// Enemy tank: after GameStart it watches the player; while it can see it (in range, no wall
/// between) it turns to it, moves toward it at speed and fires every cooldown seconds.
/// </summary>
public class EnemyController : MonoBehaviour
{
    public bool shootAvailable;
    public bool CanSeeTarget;

    public float sightRange = 30f;
    public float speed = 0f; // 0 holds its place; a kamikaze runs in
    public float cooldown = 1.5f;
    public LayerMask wallMask;
    public GameObject projectile;
    public Transform firePoint;
    public Transform partToRotate;

    private bool isStarted;
    private float fireCountdown;

    public void GameStart()
    {
        isStarted = true;
        fireCountdown = cooldown;
    }

    private void Update()
    {
        if (!isStarted)
            return;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        CanSeeTarget = false;
        if (player == null)
            return;

        Vector3 dir = player.transform.position - transform.position;
        RaycastHit hit;
        CanSeeTarget = dir.magnitude <= sightRange && !Physics.Raycast(transform.position, dir, out hit, dir.magnitude, wallMask);
        if (!CanSeeTarget)
            return;

        partToRotate.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
        transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);

        fireCountdown -= Time.deltaTime;
        if (shootAvailable && projectile != null && fireCountdown <= 0f)
        {
            fireCountdown = cooldown;
            Instantiate(projectile, firePoint.position, firePoint.rotation);
        }
    }
}
