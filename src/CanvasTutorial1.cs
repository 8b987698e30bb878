/*
 * Drives the first tutorial screen. It shows a localized description with a punch rotation. Both
 * buttons play a click, destroy GameController's hand object if present, and choose a scene from
 * the first-open flag in PlayerPrefs. DisableButton and EnableButton toggle both buttons together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class CanvasTutorial1 : MonoBehaviour
{
    /// <summary>
    /// Set in both Awake and Start, so the most recently woken instance wins.
    /// </summary>
    public static CanvasTutorial1 instance;
    public Text txtDescription;

    public Button buttonSkip;
    public Button buttonNext;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        SetUpTextDescription();
    }

    private void SetUpTextDescription()
    {
        txtDescription.text = LocalizationManager.instance.GetLocalizedValue("tenx_tut1_descr");
        // Shakes the text around z by 10 degrees over 2 s, with 4 vibrations and elasticity 1.
        txtDescription.transform.DOPunchRotation(new Vector3(0, 0, 10), 2f, 4, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ButtonSkip()
    {
        AudioManager.instance.PlayAudioButton1();

        // Unity's object truth test skips Destroy when hand is missing or already destroyed.
        if (GameController.instance.hand)
        {
            Destroy(GameController.instance.hand);
        }

        // Skip on first launch sets the flag to 1 before loading the main game, so later Skips go
        // to Home.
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

    public void ButtonNext()
    {
        AudioManager.instance.PlayAudioButton1();

        if (GameController.instance.hand)
        {
            Destroy(GameController.instance.hand);
        }

        // Next leaves the flag untouched: first launch goes to Tutorial2, and later launches go to
        // TutorialRotate.
        if(PlayerPrefs.GetInt(CanvasHome.key_first_open, 0) == 0)
        {
            SceneManager.LoadScene("Tutorial2");
        }
        else
        {
            SceneManager.LoadScene("TutorialRotate");
        }
    }

    public void DisableButton()
    {
        buttonSkip.interactable = false;
        buttonNext.interactable = false;
    }

    public void EnableButton()
    {
        buttonSkip.interactable = true;
        buttonNext.interactable = true;
    }
}
