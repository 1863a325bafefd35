/*
 * Moves the camera toward the player plus a fixed offset. The followed point is first held inside
 * a rectangle on X and Z. Start looks up the player only in Follow mode, and movement begins only
 * when StartFolowPlayer is called, after half a second. Both points check cameraState, so in
 * Static mode this code never moves the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour {
    #region Camera States
    [Space(15)]
    public CameraType cameraState;
    #endregion

    #region CameraFollow
    [Space(30)]
    [SerializeField]
    private Transform lookAt;

    /// <summary>
    /// Bounds of the XZ rectangle the followed point is clamped into before the offset is added.
    /// </summary>
    [Header("Camera Don't Follow Zone")]
    public float rightMaxPosition;
    public float leftMaxPosition;
    public float forwardMaxPosition;
    public float backMaxPosotion;
    #endregion
    #region Camera Offset
    /// <summary>
    /// Added to the clamped player position to give the point the camera moves toward.
    /// </summary>
    public Vector3 startOffset = new Vector3 (0, 25f, -25f);
    #endregion
    #region CameraLerp Movement
    /// <summary>
    /// Fraction of the remaining distance covered per second. Example: 0.12 at deltaTime 0.016
    /// moves about 0.2% of the gap each frame.
    /// </summary>
    [Space(15)]
    public float cameraLerpDelay = 0.12f;
    #endregion
    private void Start()
    {
        if (cameraState == CameraType.Follow)
        {
            if (FindObjectOfType<PlayerTransController>() != null)
            {
                lookAt = FindObjectOfType<PlayerTransController>().transform;
            }

        }
    }

    public void StartFolowPlayer()
    {
        if (cameraState == CameraType.Follow)
        {
            // Each call starts another loop, and every running loop moves the camera each frame.
            StartCoroutine(StartFollow());
        }
    }
    private IEnumerator StartFollow()
    {
        yield return new WaitForSeconds(0.5f);
        while (true)
        {                       
            float lerpFactor = cameraLerpDelay * Time.deltaTime;
            if (lookAt != null)
            {
                Vector3 look = lookAt.position;

                #region Camera Follow Player Logic ( Area Limit )
                // Both branches clamp both axes. The last branch skips clamping only when the
                // point is already strictly inside the rectangle. Example: look.x 30 with
                // rightMaxPosition 20 becomes 20.
                if (look.x <= leftMaxPosition || look.x >= rightMaxPosition)
                {                    
                    look.x = Mathf.Clamp(look.x, leftMaxPosition, rightMaxPosition);
                    look.z = Mathf.Clamp(look.z, backMaxPosotion, forwardMaxPosition);
                    transform.position = Vector3.Lerp(transform.position, look + startOffset, lerpFactor);
                }
                else if (look.z >= forwardMaxPosition || look.z <= backMaxPosotion)
                {
                    look.x = Mathf.Clamp(look.x, leftMaxPosition, rightMaxPosition);
                    look.z = Mathf.Clamp(look.z, backMaxPosotion, forwardMaxPosition);
                    transform.position = Vector3.Lerp(transform.position, look + startOffset, lerpFactor);
                }
                #endregion

                else
                {
                    transform.position = Vector3.Lerp(transform.position, look + startOffset, lerpFactor);
                }
            }
            yield return null;
        }
    }

    public enum CameraType { Follow, Static }
}
