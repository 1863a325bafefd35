/*
 * Controls the main menu. It switches between the main, options and level panels and toggles music
 * and sound-effect mute through AudioManager. It also cycles the input and camera modes, saving
 * them in PlayerPrefs under "InputControl" and "CameraState". Start reads those keys back and sets
 * the matching labels, and each toggle updates its label again. Most buttons play buttonSound
 * unless the effects source is muted. Awake subscribes a handler that saves the score and loads a
 * scene by name; OnDestroy removes it and destroys the AudioManager object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public GameObject mainMenuHolder;
    public GameObject optionMenuHolder;
    public GameObject LevelMenuHolder;
    public AudioClip buttonSound;
    public GameObject loginOrNot;
    public AudioClip menuAudio;

    #region Controle settings

    [Header ("Control Options")]
    public InputManager controlManager;

    public CameraController cameraController;
    public Text cameraChengerText;

    public Text controlButtonText;

    public Button controlButton;
    #endregion

    #region Virtual Joystick
    public Button btnContrl;
    public Text btnContrlText;
    #endregion
    #region Sound
    public Text sfxText;
    public Text musicText;
    #endregion

    #region Background Image Settings
    public Image bgImageView;
    public Sprite iphoneSprite;
    #endregion

    private EventManager.GameMenuButtonClickedDelegate saveAndLoadScene;

    private void Awake()
    {
        #region SbackGround Image Settings
        // Both bounds are exclusive: a width of 1334 gets iphoneSprite, while 1024 and 2048 keep
        // the default.
        if (Screen.width > 1024 && Screen.width < 2048)
        {
            bgImageView.sprite = iphoneSprite;
        }
        #endregion

        // ChangeJoystick advances currentState one step from its value now, saves it to
        // PlayerPrefs and plays the click. Start then reads that saved value back.
        if (controlManager.DVJL != null || controlManager.DVJR != null || controlManager.VJL != null || controlManager.VJR != null)
        {
            ChangeJoystick();
        }

        // The score is saved before LoadScene replaces the scene.
        saveAndLoadScene = delegate (string name)
        {
            ScoreKeeper.Keeper.Save();
            SceneManager.LoadScene(name);
        };
        // This handler is added on every Awake and removed in OnDestroy.
        EventManager.OnGameMenuButtonClicked += saveAndLoadScene;
       
            MyAds.MainAdContinueSystem = AdFirst.AdColony;
    }

    private void Start()
    {

        #region Camera Style
        // The controller is looked up by type here, replacing any value set in the inspector.
        cameraController = FindObjectOfType<CameraController>();
        // A missing "CameraState" key reads as 0, which casts to the first member, Follow.
        cameraController.cameraState = (CameraController.CameraType)PlayerPrefs.GetInt("CameraState");

        if (cameraController.cameraState == CameraController.CameraType.Follow)
        {
            cameraChengerText.text = "CAMERA: FOLLOW";
        }

        else
        {
            cameraChengerText.text = "CAMERA: FIXED";
        }
        #endregion
        #region the current score
        ScoreKeeper.Keeper.HighScore();
        #endregion
        if (!AudioManager.instance.musicSources.mute)
        {
            // Menu music starts only when music is not muted, and it replaces whatever clip the
            // source held.
            AudioManager.instance.musicSources.clip = menuAudio;
            AudioManager.instance.musicSources.Play();
        }

        if (musicText != null)
        {
            if (AudioManager.instance.musicSources.mute)
            {
                musicText.text = "MUSIC: OFF";
            }

            else
            {
                musicText.text = "MUSIC: ON";
            }
        }

        if (sfxText != null)
        {
            if (AudioManager.instance.sfx2DSource.mute)
            {
                sfxText.text = "SOUND EFFECT: OFF";
            }

            else
            {
                sfxText.text = "SOUND EFFECT: ON";
            }
        }
        #region Joystick text
        if (controlManager != null)
        {
            controlManager.currentState = (InputManager.InputControl)PlayerPrefs.GetInt("InputControl");
        }

        // Stored values 0, 1 and 2 map to left, right and dual joysticks; any other value is cast
        // as it is above, and a missing key reads as 0, which means left.
        if (PlayerPrefs.GetInt("InputControl") == 0)
        {
            controlManager.currentState = InputManager.InputControl.virtualJoystickLeft;
        }

        else if (PlayerPrefs.GetInt("InputControl") == 1)
        {
            controlManager.currentState = InputManager.InputControl.virtualJoystickRight;
        }

        else if (PlayerPrefs.GetInt("InputControl") == 2)
        {
            controlManager.currentState = InputManager.InputControl.doubleVirtualJoystick;
        }                                  


        // Same label logic as in ChangeJoystick, so keep the two in step.
        if (controlManager.currentState == InputManager.InputControl.virtualJoystickLeft || controlManager.currentState == InputManager.InputControl.virtualJoystickRight)
        {
            controlButtonText.text = "INPUT: DPAD + TAP";

            if (controlManager.currentState == InputManager.InputControl.virtualJoystickLeft)
            {
                btnContrlText.text = "LEFT";
            }

            else if (controlManager.currentState == InputManager.InputControl.virtualJoystickRight)
            {
                btnContrlText.text = "RIGHT";
            }

            btnContrl.gameObject.SetActive(true);
        }

        else if (controlManager.currentState == InputManager.InputControl.doubleVirtualJoystick)
        {
            btnContrl.gameObject.SetActive(false);
            controlButtonText.text = "INPUT: DUAL VIRTUAL DPADS";
        }
        #endregion
    }
    #region Sound Setting Menu
    // Music Setting ========================================
    public void SetMusicVolumeMenu(float value)
    {
        // The float argument is ignored; each call flips mute and saves it under "Music Volume"
        // (true means muted).
        AudioManager.instance.musicSources.mute = !AudioManager.instance.musicSources.mute;
        AudioManager.instance.SetBool("Music Volume", AudioManager.instance.musicSources.mute);
        if (AudioManager.instance.musicSources.mute)
        {
            musicText.text = "MUSIC: OFF";
        }

        else
        {
            musicText.text = "MUSIC: ON";
        }

        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }
    }
    // SFX Setting ========================================
    public void SetSfxVolumeMenu(float value)
    {
        // The click plays after the toggle, so it is heard only when this press turned effects
        // back on.
        AudioManager.instance.sfx2DSource.mute = !AudioManager.instance.sfx2DSource.mute;
        AudioManager.instance.SetBool("SFX Volume", AudioManager.instance.sfx2DSource.mute);
        if (AudioManager.instance.sfx2DSource.mute)
        {
            sfxText.text = "SOUND EFFECT: OFF";
        }

        else
        {
            sfxText.text = "SOUND EFFECT: ON";
        }

        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }
    }
    #endregion
    public void Play()
    {
        // The scene switch completes at the end of the frame, so the sound call below still runs.
        SceneManager.LoadScene("Example");
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }
    }

    public void Quit()
    {
        // The code after Quit still runs, since the call returns.
        Application.Quit();

        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }
    }

    #region Button Setup
    // OptionsMenu Setting
    public void OptionsMenu()
    {
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }

        mainMenuHolder.SetActive(false);
        optionMenuHolder.SetActive(true);
    }

    // Level Menu Setting
    public void LevelMenu()
    {
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }

        mainMenuHolder.SetActive(false);
        optionMenuHolder.SetActive(false);
        LevelMenuHolder.SetActive(true);
    }

    // Quit Game
    public void ExitGame()
    {
        Application.Quit();
    }

    // Main Menu
    public void MainMenu()
    {
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }

        mainMenuHolder.SetActive(true);
        optionMenuHolder.SetActive(false);
        LevelMenuHolder.SetActive(false);
    }

    #region Sound Setting
    // Music Setting ========================================
    public void SetMusicVolume(float value)
    {
        // Unlike SetMusicVolumeMenu, this plays the click before toggling and leaves the labels
        // untouched.
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }

        AudioManager.instance.musicSources.mute = !AudioManager.instance.musicSources.mute;
        AudioManager.instance.SetBool("Music Volume", AudioManager.instance.musicSources.mute);
    }
    // SFX Setting ========================================
    public void SetSfxVolume(float value)
    {
        // The click plays before the toggle, so it is heard only when effects were on before the
        // press.
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }

        AudioManager.instance.sfx2DSource.mute = !AudioManager.instance.sfx2DSource.mute;
        AudioManager.instance.SetBool("SFX Volume", AudioManager.instance.sfx2DSource.mute);
    }
    #endregion

    #region GameMenu Button Setup
    // Game Menu  ========================================
    public void GameMenuButton(string sceneName)
    {
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }

        LevelManager.Load(sceneName);
    }
    #endregion
    #endregion
    #region ChoseControleStyle

    /// <summary>
    /// The cycle follows the stored values 0 left, 1 right, 2 dual. Dual goes to left, left goes to
    /// dual, and right goes to dual. Right is reached only through ChooseLeftJoystickOrRight.
    /// </summary>
    public void ChangeJoystick()
    {
        if (controlManager.currentState == InputManager.InputControl.doubleVirtualJoystick)
        {
            controlManager.currentState = InputManager.InputControl.virtualJoystickLeft;
        }

        else if (controlManager.currentState == InputManager.InputControl.virtualJoystickLeft)
        {
            // Two increments move left (0) to dual (2), skipping right.
            controlManager.currentState++;
            controlManager.currentState++;
        }

        else
        {
            controlManager.currentState++;
        }
        // Saved at once, so the next Start restores this mode.
        PlayerPrefs.SetInt("InputControl", (int)controlManager.currentState);


        if (controlManager.currentState == InputManager.InputControl.virtualJoystickLeft || controlManager.currentState == InputManager.InputControl.virtualJoystickRight)
        {
            controlButtonText.text = "INPUT: DPAD + TAP";

            if (controlManager.currentState == InputManager.InputControl.virtualJoystickLeft)
            {
                btnContrlText.text = "LEFT";
            }

            else if (controlManager.currentState == InputManager.InputControl.virtualJoystickRight)
            {
                btnContrlText.text = "RIGHT";
            }
            btnContrl.gameObject.SetActive(true);
        }

        else if (controlManager.currentState == InputManager.InputControl.doubleVirtualJoystick)
        {
            btnContrl.gameObject.SetActive(false);
            controlButtonText.text = "INPUT: DUAL VIRTUAL DPADS";
        }

        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }
    }

    public void ChooseLeftJoystickOrRight()
    {
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }

        // Swaps only between left and right. Dual is left unchanged, though it is still written
        // back below.
        switch (controlManager.currentState)
        {
            case InputManager.InputControl.virtualJoystickLeft:
                controlManager.currentState = InputManager.InputControl.virtualJoystickRight;
                btnContrlText.text = "RIGHT";
                break;

            case InputManager.InputControl.virtualJoystickRight:
                controlManager.currentState = InputManager.InputControl.virtualJoystickLeft;
                btnContrlText.text = "LEFT";
                break;

            default:
                break;
        }
        PlayerPrefs.SetInt("InputControl", (int)controlManager.currentState);
    }
    #endregion
    #region CameraChanger
    public void CameraTypeChanger()
    {
        // Toggles between the two camera types and saves the result for the next Start.
        switch (cameraController.cameraState)
        {
            case CameraController.CameraType.Follow:
                cameraController.cameraState = CameraController.CameraType.Static;
                cameraChengerText.text = "CAMERA: FIXED";
                break;

            case CameraController.CameraType.Static:
                cameraController.cameraState = CameraController.CameraType.Follow;
                cameraChengerText.text = "CAMERA: FOLLOW";
                break;

            default:
                break;
        }
        PlayerPrefs.SetInt("CameraState", (int)cameraController.cameraState);
        
        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.PlayOneShot(buttonSound);
        }
    }
    #endregion

    void OnDestroy()
    {
        // Removes the same delegate instance added in Awake, which is why it is kept in a field.
        EventManager.OnGameMenuButtonClicked -= saveAndLoadScene;
        #region Object Destroyer
        if (AudioManager.instance != null)
        {
            // Destroys the shared audio object and clears the static reference along with it.
            Destroy(AudioManager.instance.gameObject);
            AudioManager.instance = null;
        }
        #endregion
    }
}
