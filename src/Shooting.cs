/*
 * Controls the player's turret: it aims by touch raycast or by the shooting joystick, and fires
 * projectiles from every spawn point on mouse or touch input while shooting is allowed. OnEnable
 * starts one firing coroutine chosen by the tower type: Fire for Normal, Double and Triple, or
 * PturFire plus a target search for PTUR. StartGame then starts ShootingBlock, which sets
 * blockShooting while something on blockShootingMask lies within two units ahead. Each firing path
 * checks shootAvailable, the pause flag, the joystick flags and blockShooting, and waits cooldown
 * after a shot. Awake needs a PlayerTransController, an InputManager and a GameController in the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shooting : MonoBehaviour
{
    /// <summary>
    /// Read only in OnEnable; PTUR adds target seeking, while the other three run the same Fire
    /// loop.
    /// </summary>
    private enum TankTower { Normal, Double, Triple, PTUR }

    [SerializeField]
    private TankTower state;

    public float cooldown = 0.5f;
    public float rotationSpeed = 15f;
    public float AttackRange = 45f;

    public GameObject projectile;
    /// <summary>
    /// SpawnPoints and shotFire are indexed together, so shotFire needs at least as many entries as
    /// SpawnPoints.
    /// </summary>
    public GameObject[] SpawnPoints;
    public ParticleSystem[] shotFire;
    public Transform partToRotate;
    public AudioClip shootAudio;

    /// <summary>
    /// Reassigned from this object's Animation component in Awake and on every shot.
    /// </summary>
    public Animation recoil;

    [HideInInspector]
    public PlayerTransController movement;
    public string enemyTag = "Enemy";
    public ShootingJoystick joystick;
    public Transform dvjArrow;
    private Vector3 targetposition;
    /// <summary>
    /// Nearest enemy within AttackRange, chosen by UpdateTarget; when no enemy is in range it is
    /// left as it was, not cleared.
    /// </summary>
    private Transform target;

    private InputManager controlManager;

    public LayerMask blockShootingMask;
    /// <summary>
    /// Set in OnEnable from movement.isStarted; every firing path requires it.
    /// </summary>
    public bool shootAvailable;
    /// <summary>
    /// True while the pointer is over the movement joystick or that stick is deflected, as worked
    /// out each frame by CheckJoystickTouch.
    /// </summary>
    public bool isJoystick;
    [SerializeField]
    private bool blockShooting;
    [SerializeField]
    private Transform forwardRay;
    private RaycastHit hit;

    private GameController controller;

    #region Accessor
    private TankTower State
    {
        get { return state; }
        set { state = value; }
    }
    #endregion
    /* 슛슛 애니메이션 쏠 때 기초적 반동*/
    private void AnimShot()
    {
        recoil = GetComponent<Animation>();

        // Rewinding a clip that is still playing makes rapid shots restart the recoil from its
        // start, at double speed.
        if (recoil.IsPlaying(recoil.clip.name))
        {
            recoil.Stop();
            recoil[recoil.clip.name].time = 0.0f;
        }
        recoil[recoil.clip.name].speed = 2.0f;
        recoil.Play(recoil.clip.name);
    }

    private void Awake()
    {
        movement = FindObjectOfType<PlayerTransController>().GetComponent<PlayerTransController>();

        controlManager = FindObjectOfType<InputManager>().GetComponent<InputManager>();
        controller = FindObjectOfType<GameController>().GetComponent<GameController>();
        if (controlManager.currentState == InputManager.InputControl.doubleVirtualJoystick)
        {
            // The shooting joystick is looked up only in the double layout; in the others joystick
            // keeps whatever the inspector gave it.
            joystick = FindObjectOfType<ShootingJoystick>().GetComponent<ShootingJoystick>();
        }

        recoil = GetComponent<Animation>();
    }
    // 스타트 게임 때 발사 블록킹 실행
    public void StartGame()
    {
        if (controlManager.currentState == InputManager.InputControl.doubleVirtualJoystick)
        {
            joystick = FindObjectOfType<ShootingJoystick>().GetComponent<ShootingJoystick>();
        }

        // Coroutines stop when the object is disabled, and OnEnable calls this, so each enable
        // starts a fresh blocking loop.
        StartCoroutine(ShootingBlock());
    }

    private void OnEnable()
    {
        // Shooting is allowed only if the player has already started when this turret is enabled;
        // nothing in this class turns it on later.
        shootAvailable = false;
        if (movement.isStarted)
        {
            shootAvailable = true;
        }

        // Normal, Double and Triple all run the same Fire loop here.
        if (state == TankTower.Double)
        {
            StartCoroutine(Fire());
        }
        else if(state == TankTower.Normal)
        {
            StartCoroutine(Fire());
        }
        else if(state == TankTower.Triple)
        {
            StartCoroutine(Fire());
        }
        else if(state == TankTower.PTUR)
        {
            StartCoroutine(UpdateTarget());
            StartCoroutine(PturFire());
        }

        StartGame();
    }

    IEnumerator UpdateTarget()
    {
        while (true)
        {
            // Scans every object tagged "Enemy" twice a second, keeping the closest one.
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            float shortestDistance = Mathf.Infinity;
            GameObject nearestEnemy = null;
            foreach (GameObject enemy in enemies)
            {
                float distanceToEnemy = Vector3.Distance(transform.position, enemy.transform.position);
                if (distanceToEnemy < shortestDistance)
                {
                    shortestDistance = distanceToEnemy;
                    nearestEnemy = enemy;
                }
            }
            // Example: with AttackRange 45, enemies at 30 and 50 give the one at 30; if the
            // nearest is at 50, target keeps its previous value.
            if (nearestEnemy != null && shortestDistance <= AttackRange)
            {
                target = nearestEnemy.transform;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private IEnumerator ShootingBlock()
    {
        while (true)
        {
            // The ray reaches two units from forwardRay along the tank's facing.
            float range = 2.0f;
            Debug.DrawRay(forwardRay.position, transform.forward, Color.grey, range);
            if (Physics.Raycast(forwardRay.position, transform.forward, out hit, range, blockShootingMask))
            {
                blockShooting = true;
                // A release while blocked plays only the muzzle particles, one spawn point per
                // cooldown, and spawns no projectile.
                if (Input.GetMouseButtonUp(0) && shootAvailable)
                {
                    for (int i = 0; i < SpawnPoints.Length; i++)
                    {
                        shotFire[i].Emit(6);
                        // These waits also pause the blocking check, so blockShooting holds its
                        // last value until the loop resumes.
                        yield return new WaitForSeconds(cooldown);
                    }
                }
            }
            else
                blockShooting = false;
            yield return null;
        }
    }

    private void FireOfPtur()
    {
        for (int i = 0; i < SpawnPoints.Length; i++)
        {
            GameObject go = Instantiate(projectile);
            // Each projectile copies its spawn point's pose, so a tower with several points fires
            // one shell from each in the same frame.
            go.transform.rotation = SpawnPoints[i].transform.rotation;
            go.transform.position = SpawnPoints[i].transform.position;
            shotFire[i].Emit(9);

            if (!AudioManager.instance.sfx2DSource.mute)
                AudioManager.instance.sfx2DSource.PlayOneShot(shootAudio);

            // target 지정시키기
            var ammo = go.GetComponent<Ammo>();
            if (ammo != null)
            {
                // Seek receives target even before UpdateTarget has found an enemy, so it can be
                // null here.
                ammo.Seek(target);
            }
        }
    }

    private IEnumerator PturFire()
    {
        while(true)
        {
            // For only Normal Joystick different from Shooting Joystick
            if (shootAvailable && (controlManager.currentState == InputManager.InputControl.virtualJoystickLeft || controlManager.currentState == InputManager.InputControl.virtualJoystickRight))
            {
                // A left-button release fires unless it came over the movement joystick; the
                // right-button branch reacts to the press instead and ignores isJoystick.
                if (Input.GetMouseButtonUp(0) && !isJoystick && !controller.isPause && !blockShooting)
                {
                    FireOfPtur();
                    // This wait sets the fire rate: button events during it are never seen.
                    yield return new WaitForSeconds(cooldown);
                }
                else if (Input.GetMouseButtonDown(1) && !controller.isPause && !blockShooting)
                {
                    FireOfPtur();
                    yield return new WaitForSeconds(cooldown);
                }
            }
            // For Double Virtual joystick
            else if (shootAvailable && controlManager.currentState == InputManager.InputControl.doubleVirtualJoystick)
            {
                // isSwipe stays true for 0.14 seconds after the shooting stick recentres, so the
                // release that ends an aiming drag does not also fire.
                if (Input.GetMouseButtonUp(0) && !isJoystick && !controller.isPause && !joystick.isSwipe && !blockShooting)
                {
                    FireOfPtur();
                    yield return new WaitForSeconds(cooldown);
                }
                else if (Input.GetMouseButtonUp(1) && !controller.isPause && !joystick.isSwipe && !blockShooting)
                {
                    FireOfPtur();
                    yield return new WaitForSeconds(cooldown);
                }
            }
            // Yields every frame so that each frame's button events are checked once.
            yield return null;
        }
    }

    private void NormalFire()
    {
        for (int i = 0; i < SpawnPoints.Length; i++)
        {
            GameObject go = Instantiate(projectile);
            go.transform.rotation = SpawnPoints[i].transform.rotation;
            go.transform.position = SpawnPoints[i].transform.position;
            shotFire[i].Emit(6);

            if (!AudioManager.instance.sfx2DSource.mute && (AudioManager.instance != null))
                AudioManager.instance.sfx2DSource.PlayOneShot(shootAudio);
        }
    }

    private IEnumerator Fire()
    {
        while (true)
        {
            if (shootAvailable)
            {
                // Same input rules as PturFire, adding the recoil animation and spawning without a
                // target.
                if (controlManager.currentState == InputManager.InputControl.virtualJoystickLeft || controlManager.currentState == InputManager.InputControl.virtualJoystickRight)
                {
                    if (Input.GetMouseButtonUp(0) && !isJoystick && !controller.isPause && !blockShooting)
                    {
                        AnimShot();
                        NormalFire();
                        yield return new WaitForSeconds(cooldown);
                    }
                    else if (Input.GetMouseButtonDown(1) && !controller.isPause && !blockShooting)
                    {
                        AnimShot();
                        NormalFire();
                        yield return new WaitForSeconds(cooldown);
                    }
                }
                else if (controlManager.currentState == InputManager.InputControl.doubleVirtualJoystick)
                {
                    if (Input.GetMouseButtonUp(0) && !isJoystick && !controller.isPause && !joystick.isSwipe && !blockShooting)
                    {
                        AnimShot();
                        NormalFire();
                        yield return new WaitForSeconds(cooldown);
                    }
                    else if (Input.GetMouseButtonUp(1) && !controller.isPause && !joystick.isSwipe && !blockShooting)
                    {
                        AnimShot();
                        NormalFire();
                        yield return new WaitForSeconds(cooldown);
                    }
                }
            }
            yield return null;
        }
    }
    #region Rotate & MouseStand
    // Mouse Position => Joystick Position Check
    private void CheckJoystickTouch()
    {
        if (controlManager.currentState == InputManager.InputControl.virtualJoystickLeft)
        {
            if (movement.joystick != null)
            {
                // isJoystick turns true while the pointer lies within the joystick's background or
                // knob rect, or while the stick is deflected.
                if (movement.joystick.bgImg.rectTransform.rect.Contains(Input.mousePosition) ||
                    movement.joystick.joystickImg.rectTransform.rect.Contains(Input.mousePosition) ||
                    movement.joystick.InputDirection != Vector3.zero)
                {
                    isJoystick = true;
                }
                else
                {
                    isJoystick = false;
                }
            }
        }
        else if (controlManager.currentState == InputManager.InputControl.virtualJoystickRight)
        {
            if (movement.joystick != null)
            {
                if (movement.joystick.bgImg.rectTransform.rect.Contains(Input.mousePosition) ||
                    movement.joystick.joystickImg.rectTransform.rect.Contains(Input.mousePosition) ||
                    movement.joystick.InputDirection != Vector3.zero)
                {
                    isJoystick = true;
                }
                else
                {
                    isJoystick = false;
                }
            }
        }
    }
    // Only Virtual Joystick Normal, But not Shooting
    private void OnJoystick()
    {
        Debug.Log("OnJoystick");

        if (movement.joystick != null)
        {
            if (Input.GetMouseButtonDown(1))
            {
                // It can get one more finger, DO NOT erase this command
                for (int i = 1; i < Input.touches.Length; i++)
                {
                    // Runs only with two or more touches: it casts through the second touch and
                    // aims at the hit point, with y set to the tank's height so LookAt turns the
                    // turret only about the vertical axis.
                    Vector3 mousePos = new Vector3(Input.touches[1].position.x, Input.touches[1].position.y, 0);
                    Ray ray = Camera.main.ScreenPointToRay(mousePos);

                    RaycastHit hitData;
                    if (Physics.Raycast(ray, out hitData, Mathf.Infinity))
                    {
                        targetposition = new Vector3(hitData.point.x, transform.position.y, hitData.point.z);
                        partToRotate.transform.LookAt(targetposition);
                    }
                }
            }
        }
    }
    // Only Double Virtual joystick with Shooting Joystick
    private void OffJoystick()
    {
        Debug.Log("OffJoystick");

        if (movement.joystick != null)
        {
            // With no finger on the movement joystick, a left press aims the turret the same way
            // at the point under the first touch.
            if (Input.GetMouseButtonDown(0))
            {
                for (int i = 0; i < Input.touches.Length; i++)
                {
                    Vector3 mousePos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
                    Ray ray = Camera.main.ScreenPointToRay(mousePos);

                    RaycastHit hitData;
                    if (Physics.Raycast(ray, out hitData, Mathf.Infinity))
                    {
                        targetposition = new Vector3(hitData.point.x, transform.position.y, hitData.point.z);
                        partToRotate.transform.LookAt(targetposition);
                    }
                }
            }
        }
    }
    
    private void Update()
    {
        // CheckJoystickTouch must run first so isJoystick is current when choosing between the two aim methods.
        CheckJoystickTouch();
        // In the double layout, stick aiming runs every frame on top of the touch aiming below.
        TowerAimWithJoystick();

        if (isJoystick)
        {
            OnJoystick();
        }
        else
        {
            OffJoystick();
        }
    }

    // ShootingJoyStick
    private void TowerAimWithJoystick()
    {
        if (controlManager.currentState == InputManager.InputControl.doubleVirtualJoystick)
        {
            if (joystick != null)
            {
                // The aim arrow is shown every frame while the shooting joystick exists.
                dvjArrow.gameObject.SetActive(true);
                // Scaling by Time.deltaTime shortens the vector without changing its direction, so
                // LookRotation gives the same result; the zero check keeps LookRotation away from
                // a zero vector.
                Vector3 direction = new Vector3(joystick.Horizontal() * Time.deltaTime, 0f, joystick.Vertical() * Time.deltaTime);
                Quaternion targetRotation = (direction != Vector3.zero) ? Quaternion.LookRotation(direction * rotationSpeed) : Quaternion.identity;

                if (direction != Vector3.zero)
                    partToRotate.transform.rotation = Quaternion.Lerp(partToRotate.transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
            }
        }
    }
    #endregion
}
