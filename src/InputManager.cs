/*
 * Reads the saved input mode from PlayerPrefs at wake-up and activates only the joystick prefabs
 * that belong to that mode, leaving the others as the scene has them. Shooting later reads
 * currentState to decide which input checks apply.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public enum InputControl
    {
        virtualJoystickLeft,
        virtualJoystickRight,
        doubleVirtualJoystick
    }

    public InputControl currentState;

    [Header("Prefabs for Inputs")]
    public GameObject VJL; // Left Joystick Prefab
    public GameObject VJR; // Right Joystick Prefab

    [Header("Double Joystick")]
    public GameObject DVJL; // Left Joystick Prefab for Double Joystick UI
    public GameObject DVJR; // Right Joystick Prefab for Double Joystick UI

    [Header("Canvas of Scene")]
    public Transform canvas; // Parent Transform

    private void Awake()
    {
        // GetInt returns 0 when the key was never saved, so a fresh install starts with
        // virtualJoystickLeft. A stored value outside 0 to 2 is cast unchanged, matches none of
        // the branches below, and activates no prefab.
        currentState = (InputControl)PlayerPrefs.GetInt("InputControl");

        if (PlayerPrefs.GetInt("InputControl") == 0)
            currentState = InputControl.virtualJoystickLeft;
        else if (PlayerPrefs.GetInt("InputControl") == 1)
            currentState = InputControl.virtualJoystickRight;
        else if (PlayerPrefs.GetInt("InputControl") == 2)
            currentState = InputControl.doubleVirtualJoystick;

        if (currentState == InputControl.virtualJoystickLeft)
        {
            if (VJL != null)
                VJL.SetActive(true);
        }
        else if (currentState == InputControl.virtualJoystickRight)
        {
            if (VJR != null)
                VJR.SetActive(true);
        }
        else if (currentState == InputControl.doubleVirtualJoystick) // For Double joystick
        {
            if (DVJL != null)
            {
                DVJL.SetActive(true);
            }

            if (DVJR != null)
            {
                DVJR.SetActive(true);
            }
        }
    }
}
