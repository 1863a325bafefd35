/*
 * Holds a target set by Seek and destroys its own game object in HitTarget; nothing in this class
 * moves it or calls HitTarget.
 */
using UnityEngine;

public class BulletForPTUR : MonoBehaviour
{
    private Transform target;



	public Transform bullet;



	public float speed = 70f;

	private int range;

	public bool isThereAnyThing;

	private RaycastHit hit;


    void Start()
    {
		isThereAnyThing = false;
    }

    public void Seek(Transform _target)
    {
        target = _target;
        
    }
    void HitTarget()
    {
      
            Destroy(gameObject);
        
        

    }


}
