/*
 * On-screen aiming stick. A drag maps the pointer to a direction of length at most 1 in
 * InputDirection and moves the knob, and a release recentres the knob. InputDirection is not reset
 * on release, so Horizontal and Vertical keep the last drag direction. SwipeDetection keeps
 * isSwipe on while the knob is off-centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShootingJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private Image bgImg;
    private Image joystickImg;
    public Vector3 InputDirection { set; get; }

    public bool isSwipe;

    private void Start()
    {
        isSwipe = false;

        bgImg = GetComponent<Image>();
        joystickImg = transform.GetChild(0).GetComponent<Image>();
        InputDirection = Vector3.zero;

        StartCoroutine(SwipeDetection());
    }

    private IEnumerator SwipeDetection()
    {
        while (true)
        {
            if (joystickImg.rectTransform.anchoredPosition != Vector2.zero)
            {
                isSwipe = true;
            }
            else
            {
                // Once the knob is centred, isSwipe clears only after this wait.
                yield return new WaitForSeconds(0.14f);
                isSwipe = false;
            }
            yield return null;
        }
    }

    public virtual void OnDrag(PointerEventData ped)
    {
        Vector2 pos = Vector3.zero;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImg.rectTransform, ped.position, ped.pressEventCamera, out pos))
        {
            // Example with a bottom-left pivot and width 200: a touch 150 from the left edge gives
            // 0.75, then 0.75*2-1 = 0.5; the centre maps to 0 and the edges to -1 and 1.
            pos.x = (pos.x / bgImg.rectTransform.sizeDelta.x);
            pos.y = (pos.y / bgImg.rectTransform.sizeDelta.y);

            float x = (bgImg.rectTransform.pivot.x == 1) ? pos.x * 2 + 1 : pos.x * 2 - 1;
            float y = (bgImg.rectTransform.pivot.y == 1) ? pos.y * 2 + 1 : pos.y * 2 - 1;

            InputDirection = new Vector3(x, 0, y);
            // Longer vectors are clamped to unit length, so dragging past a corner still gives at
            // most 1.
            InputDirection = (InputDirection.magnitude >= 1) ? InputDirection.normalized : InputDirection;
            // The knob moves at most one third of the background size away from the centre.
            joystickImg.rectTransform.anchoredPosition = new Vector3(InputDirection.x * (bgImg.rectTransform.sizeDelta.x / 3), InputDirection.z * (bgImg.rectTransform.sizeDelta.y / 3));
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        joystickImg.rectTransform.anchoredPosition = Vector3.zero;
    }

    public float Horizontal()
    {
        if (InputDirection.x != 0)
        {
            return InputDirection.x;
        }
        else
        {
            return 0;
        }
    }

    public float Vertical()
    {
        if (InputDirection.z != 0)
        {
            return InputDirection.z;
        }
        else
        {
            return 0;
        }
    }
}
