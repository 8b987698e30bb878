/*
 * Shows the more-games panel with a whoosh sound, its background tinted to match the current game
 * background and a localized title. It closes through the back button or the Escape key.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CanvasMoregames : CanvasGame
{
    public Text txtTitle;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        panelBgr.GetComponent<Image>().color = CanvasBackground.instance.background.color;
        txtTitle.text = LocalizationManager.instance.GetLocalizedValue("valdalor_moregames");
    }

    public override void HidePanelMain()
    {
        base.HidePanelMain();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
    }

    public void ButtonBack()
    {
        // Blocks a second hide when the button is tapped again or Escape repeats.
        if (isPressedBackButton) {
            return;
        }

        isPressedBackButton = true;
        AudioManager.instance.PlayAudioButton1();
        HidePanelMain();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonBack();
        }
    }

    
}
