using UnityEngine;

/// <summary>
/// Projectile that follows its target every frame at 1.5 times speed.
/// </summary>
public class BulletForVisor : MonoBehaviour
{
    private Transform target;

    public GameObject bullet;

    public float speed = 5f;

    public Vector3 LastKnowPosition = Vector3.zero;

    public float CanSeeRange = 1f;
    
    void Update()
    {
        // Heads for the target, or for where it was at Seek once it is destroyed.
        Vector3 dir = (target != null ? target.position : LastKnowPosition) - transform.position;
        float distanceThisFrame = speed * Time.deltaTime * 1.5f;
        if(dir.magnitude <= distanceThisFrame)
        {
            HitTarget();
            return;
        }
        transform.Translate(dir.normalized * distanceThisFrame, Space.World);
       
    }
    public void Seek(Transform _target)
    {
        target = _target;
        // Records where the target was when seeking started; Update falls back to it once the target
        // is destroyed.
        LastKnowPosition = target.position;
    }
    void HitTarget()
    {
        // Destroys the bullet reference, which may be a different object from this one.
        Destroy(bullet);
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, CanSeeRange);
    }
}
