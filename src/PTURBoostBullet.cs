/*
 * Homing missile. Update moves it straight toward the target at speed units per second and
 * destroys it once within one frame's step. AvoidSystem runs every 0.1 s from Start: it casts two
 * forward rays offset one unit to each side and pitches away from Obstacles or Player hits. Seek
 * is a coroutine that reassigns target every frame, so it only takes effect when started with
 * StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class PTURBoostBullet : MonoBehaviour
{
    private Transform target;

    public Transform bullet;

    public float speed = 70f;

    private int range;

    private bool isThereAnyThing;

    private float rotationSpeed;

    private RaycastHit hit;

    void Start()
    {
        // Set here, overriding any inspector value.
        range = 150;
        rotationSpeed = 120f;
        isThereAnyThing = false;
        InvokeRepeating("AvoidSystem", 0f, 0.1f);
    }

    public IEnumerator Seek(Transform _target)
    {
        while (true)
        {
            target = _target;
            yield return null;
        }

    }

    void Update()
    {
        if (target != null)
        {
            Vector3 dir = target.position - transform.position;
            float distanceThisFrame = speed * Time.deltaTime;

            // At speed 70 and 60 fps, the step is about 1.17 units, so it hits once within that
            // distance.
            if (dir.magnitude <= distanceThisFrame)
            {
                HitTarget();
                return;
            }
            // Moves along the world direction to the target, so rotations from AvoidSystem change
            // only where the rays point, not the path.
            transform.Translate(dir.normalized * distanceThisFrame, Space.World);
        }


    }

    public void AvoidSystem()
    {

        if (Physics.Raycast(transform.position + transform.right * 1f, transform.forward, out hit, range))
        {
            if (hit.collider.gameObject.CompareTag("Obstacles") || hit.collider.gameObject.CompareTag("Player"))
            {
                isThereAnyThing = true;
                // Time.deltaTime here is the current frame's, so each call turns about 120 × 0.016
                // ≈ 1.9 degrees at 60 fps, not 12 degrees per 0.1 s.
                transform.Rotate(Vector3.left * Time.deltaTime * rotationSpeed);
            }
        }
        if (Physics.Raycast( transform.position - transform.right * 1f, transform.forward, out hit, range))
        {
            if (hit.collider.gameObject.CompareTag("Obstacles") || hit.collider.gameObject.CompareTag("Player"))
            {
                isThereAnyThing = true;
                transform.Rotate(Vector3.right * Time.deltaTime * rotationSpeed);
            }
        }
        // Side rays start five units behind and reach three units. If the first cast hits, the
        // second is skipped, so hit holds the first one's result.
        if (Physics.Raycast(transform.position - transform.forward * 5f, transform.right, out hit, 3) || Physics.Raycast(transform.position - transform.forward * 5f,
           -transform.right, out hit, 3))
        {
            if (hit.collider.gameObject.CompareTag("Obstacles") || hit.collider.gameObject.CompareTag("Player"))
            {
                isThereAnyThing = false;

            }
        }

    }

    void HitTarget()
    {

        Destroy(gameObject);



    }

}
