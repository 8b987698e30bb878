/*
 * Drives the second tutorial screen, opened either in the tutorial chain or from the main game,
 * with isCallFromMainGame telling the two apart. From the main game, Ok returns to the main-game
 * scene recorded in CanvasBackground. Otherwise Ok and Back route by the first-open flag. In
 * main-game mode only buttonOk2 is toggled, and pause, resume and quit write key_reopen_panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CanvasTutorial2 : MonoBehaviour
{
    public static CanvasTutorial2 instance;
    public Text txtDescription;
    public TextMeshPro textNumOfTutorial;

    public Button buttonBack;
    public Button buttonOk;
    public Button buttonOk2;

    public GameObject buttonMagicHat;

    /// <summary>
    /// PlayerPrefs key: it is set to 0 on pause or quit and to 1 on resume, only when the screen
    /// was opened from the main game.
    /// </summary>
    public static string key_reopen_panel = "KEY_REOPEN_PANEL";

    public bool isCallFromMainGame = false;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        SetUpTextDescription();

        // The tutorial counter text always starts at "1" here.
        textNumOfTutorial.text = "1";
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    private void SetUpTextDescription()
    {
        txtDescription.text = LocalizationManager.instance.GetLocalizedValue("tenx_tut2_descr");
        txtDescription.transform.DOPunchRotation(new Vector3(0, 0, 10), 2f, 4, 1f);
    }

    public void ButtonBack()
    {
        AudioManager.instance.PlayAudioButton1();

        if (GameController.instance.hand)
        {
            Destroy(GameController.instance.hand);
        }

        // On first launch Back returns to Tutorial1, and afterwards to TutorialRotate, the screens
        // whose Next leads here in those cases.
        if (PlayerPrefs.GetInt(CanvasHome.key_first_open, 0) == 0)
        {
            SceneManager.LoadScene("Tutorial1");
        }
        else
        {
            SceneManager.LoadScene("TutorialRotate");
        }
    }

    public void ButtonOk()
    {
        AudioManager.instance.PlayAudioButton1();

        if (GameController.instance.hand)
        {
            Destroy(GameController.instance.hand);
        }

        // If previousScene matches neither main-game name, no scene loads and the panel stays
        // open.
        if (isCallFromMainGame)
        {
            // Call from main game then go back to main game
            if (CanvasBackground.instance.previousScene == "MainGameNewLogic")
            {
                SceneManager.LoadScene("MainGameNewLogic");
            }
            else if (CanvasBackground.instance.previousScene == "MainGameRotateNewLogic")
            {
                SceneManager.LoadScene("MainGameRotateNewLogic");
            }
        }
        else
        {
            // Call from tutorial game
            if (PlayerPrefs.GetInt(CanvasHome.key_first_open, 0) == 0)
            {
                // If first time open game
                PlayerPrefs.SetInt(CanvasHome.key_first_open, 1);
                SceneManager.LoadScene("MainGameNewLogic");
            }
            else
            {
                // If not first time open game
                SceneManager.LoadScene("Home");
            }
        }
    }

    public void DisableButton()
    {
        // In main-game mode only buttonOk2 is toggled; Back and Ok are left as they are.
        if (isCallFromMainGame)
        {
            buttonOk2.interactable = false;
        }
        else
        {
            buttonBack.interactable = false;
            buttonOk.interactable = false;
        }
    }

    public void EnableButton()
    {
        if (isCallFromMainGame)
        {
            buttonOk2.interactable = true;
        }
        else
        {
            buttonBack.interactable = true;
            buttonOk.interactable = true;
        }
    }

    public void PlayEffectMagicHat()
    {
        // Loads the prefab on every call, so repeated calls stack more clones. Each clone is
        // parented to the hat button 0.1 units above it and drawn on the Default sorting layer.
        GameObject particle = Resources.Load<GameObject>("Prefabs/particle_star_magichat");
        Vector3 v = buttonMagicHat.transform.position;
        v.y += 0.1f;
        GameObject particleClone = Instantiate(particle, v, Quaternion.identity, buttonMagicHat.transform);
        particleClone.GetComponent<ParticleSystemRenderer>().sortingLayerName = "Default";
    }


    private void OnApplicationPause(bool pause)
    {
        // pause true writes 0 and resume writes 1, and only in main-game mode.
        if(pause)
        {
            if(isCallFromMainGame)
            {
                // Set value to key to not open panel next time
                PlayerPrefs.SetInt(key_reopen_panel, 0);
            }
        }
        else
        {
            if (isCallFromMainGame)
            {
                // Set value to key to open panel next time
                PlayerPrefs.SetInt(key_reopen_panel, 1);
            }
        }
    }

    /// <summary>
    /// Quitting also writes 0, matching the pause case.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (isCallFromMainGame)
        {
            // Set value to key to not open panel next time
            PlayerPrefs.SetInt(key_reopen_panel, 0);
        }
    }
}
