/*
 * Moves the player on the XZ plane from a virtual joystick, turning PlayerBase toward the stick
 * direction while translating this object. Nothing moves until SetJoystick is called. That call
 * finds a joystick if none is assigned and starts an endless per-frame loop. Start looks up the
 * game and camera controllers and, every second, records PlayerBase's position and clears
 * isMoving. A touch-swipe classifier stores its result in the static swipeDirection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerTransController : MonoBehaviour
{
    public VirtualJoystick joystick;
    public GameObject PlayerBase;
    public InputManager controlManager;
    public GameObject swipeArrow;

    [SerializeField]
    private CameraController cam;

    public enum StateSight { True, False }
    public StateSight sight = StateSight.False;

    #region Move Behavior
    [Header ("Movement Option")]
    public float speed = 15f;
    public float rotationSpeed = 15f;
    public float rotationSpeedLerp = 0.15f;
    [SerializeField]
    private Vector3 LastKnowPosition = Vector3.zero;
    #endregion
    #region Swipe
    [Header ("Spipe mode")]
    public float MinSwipeLength = 5f;
    public float ReturnForce = 10f;

    public enum Swipe { None, Up, Down, Right, Left, UpLeft, UpRight, DownLeft, DownRight };
    /// <summary>
    /// Static, so the value is shared by all instances. In the shown code only swipeDirection is
    /// written.
    /// </summary>
    public static Swipe swipeDirection;
    public static Swipe SwipeDirection;
    #endregion


    private Vector2 firstPressPos;
    private Vector2 secondPressPos;

    private GameController cont;

    public bool isMoving;
    public bool isStarted;

    private void Start()
    {
        isMoving = false;
        cont = FindObjectOfType<GameController>().GetComponent<GameController>();
        cam = FindObjectOfType<CameraController>().GetComponent<CameraController>();
        // Runs LastPos immediately and then every second for the life of the object.
        InvokeRepeating("LastPos", 0, 1f);
    }

    public void SetJoystick()
    {
        if (joystick == null)
        {
            joystick = FindObjectOfType<VirtualJoystick>().GetComponent<VirtualJoystick>();
        }
        // Each call starts another movement loop, and loops add together.
        StartCoroutine(MoveTankE());
    }
    #region Plyer 

    void LastPos()
    {
        LastKnowPosition = PlayerBase.transform.position;
        isMoving = false;
    }

    private IEnumerator MoveTankE()
    {

        while (true)
        {
            //The base of the tank should point where we are going
            Vector3 NextDir = new Vector3(joystick.Horizontal() * Time.deltaTime, 0, joystick.Vertical() * Time.deltaTime);

            // Base Rotation
            Quaternion targetRot = NextDir != Vector3.zero ? Quaternion.LookRotation(NextDir * rotationSpeed) : Quaternion.identity;

            // Rotation is skipped for zero input, so the base keeps its heading when the stick is
            // released. Scaling NextDir by rotationSpeed does not change the LookRotation result.
            // The lerp factor 0.15 at deltaTime 0.016 is about 0.0024 per frame.
            if (NextDir != Vector3.zero)
            {
                PlayerBase.transform.rotation = Quaternion.Lerp(PlayerBase.transform.rotation, targetRot, rotationSpeedLerp * Time.deltaTime);
            }

            // Translate defaults to local space, so the move follows this object's own axes.
            transform.Translate(speed * joystick.Horizontal() * Time.deltaTime, 0, speed * joystick.Vertical() * Time.deltaTime);

            yield return null;
        }
    }
    #endregion
    /// <summary>
    /// Reads only the first touch. Began records the start point and Ended classifies the whole
    /// drag using the local 150-pixel threshold.
    /// </summary>
    private IEnumerator SwipeMovement()
    {
        while (true)
        {
            if (Input.touches.Length > 0)
            {
                float minSwipeLength = 150f; // disnenceToSwipe;
                var t = Input.GetTouch(0);
                if (t.phase == TouchPhase.Began)
                {
                    firstPressPos = new Vector2(t.position.x, t.position.y);
                }

                if (t.phase == TouchPhase.Ended)
                {
                    secondPressPos = new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
                    var currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                    // A short drag is zeroed. Normalizing a zero vector keeps it zero, so none of
                    // the tests below match and swipeDirection stays None.
                    if (currentSwipe.magnitude < minSwipeLength)
                    {
                        swipeDirection = Swipe.None;
                        currentSwipe = Vector2.zero;
                        yield return null;
                    }

                    currentSwipe.Normalize();

                    // Only the four straight directions are assigned. Example: (0.3, 0.95) is Up,
                    // while (0.7, 0.7) fails every test and leaves the previous direction in
                    // place.
                    if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                    {
                        swipeDirection = Swipe.Up;
                    }

                    else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                    {
                        swipeDirection = Swipe.Down;
                    }

                    else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                    {
                        swipeDirection = Swipe.Left;
                    }
                    else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                    {
                        swipeDirection = Swipe.Right;
                    }
                }

                if (isMoving)
                {
                    // The arrow is shown while a touch is present and isMoving is true. This loop
                    // never hides it.
                    swipeArrow.SetActive(true);
                }
            }

            yield return null;
        }
    }

    private void MoveTank()
    {

        // GetAxisRaw gives -1, 0 or 1 without smoothing, so keyboard movement runs at full speed
        // at once.
        transform.Translate(speed * Input.GetAxisRaw("Horizontal") * Time.deltaTime, 0, speed * Input.GetAxisRaw("Vertical") * Time.deltaTime);
    }
}
