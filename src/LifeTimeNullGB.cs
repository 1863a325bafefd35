/*
 * Deactivates its object LifeTime seconds after each enable, so the timer restarts whenever the
 * object is re-enabled.
 */
using UnityEngine;

public class LifeTimeNullGB : MonoBehaviour
{

    public float LifeTime = 1.0f;
    
    void OnEnable()
    {
        Invoke("Die", LifeTime);           
    }   

    void Die()
    {
        CancelInvoke();
        gameObject.SetActive(false);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 0.2f);
    }
}
