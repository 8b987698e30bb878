/*
 * Drives the rotate-mode tutorial screen. It shows localized text with a punch rotation. Back
 * always returns to Tutorial1, while Next routes by a separate rotate first-open flag. Both
 * buttons play a click and destroy GameController's hand object before loading a scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class CanvasTutorialRotate : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and again in Start, so the latest instance holds the reference.
    /// </summary>
    public static CanvasTutorialRotate instance;
    public Text txtDescription;

    public Button buttonBack;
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

    // Update is called once per frame
    void Update()
    {
        
    }

    private void SetUpTextDescription()
    {
        txtDescription.text = LocalizationManager.instance.GetLocalizedValue("tenx_tutr_descr");
        // The same 10-degree, 2 s, 4-vibration punch that the other tutorial screens use.
        txtDescription.transform.DOPunchRotation(new Vector3(0, 0, 10), 2f, 4, 1f);
    }

    // When tap ButtonBack
    public void ButtonBack()
    {
        AudioManager.instance.PlayAudioButton1();

        if (GameController.instance.hand)
        {
            Destroy(GameController.instance.hand);
        }

        // Unlike the other tutorial screens, Back ignores the first-open flags.
        SceneManager.LoadScene("Tutorial1");
    }

    // When tap ButtonNext
    public void ButtonNext()
    {
        AudioManager.instance.PlayAudioButton1();

        if (GameController.instance.hand)
        {
            Destroy(GameController.instance.hand);
        }

        // key_first_open_rotate is tracked apart from key_first_open. The first Next sets it to 1
        // and opens the rotate main game, and every later Next goes to Tutorial2.
        if(PlayerPrefs.GetInt(CanvasHome.key_first_open_rotate, 0) == 0)
        {
            // If first time open game
            PlayerPrefs.SetInt(CanvasHome.key_first_open_rotate, 1);
            SceneManager.LoadScene("MainGameRotateNewLogic");
        }
        else
        {
            // If not first time open game
            SceneManager.LoadScene("Tutorial2");
        }
    }

    /// <summary>
    /// Both buttons are switched off and on together.
    /// </summary>
    public void DisableButton()
    {
        buttonBack.interactable = false;
        buttonNext.interactable = false;
    }

    public void EnableButton()
    {
        buttonBack.interactable = true;
        buttonNext.interactable = true;
    }
}
