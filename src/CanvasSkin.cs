/*
 * Runs the skin picker panel. Each button's position in the list selects skin number position+1
 * through SkinManager, and the active skin's button is disabled. The skin labels are localized
 * strings, assigned to the text fields by matching position. Opening and hiding the panel both
 * play the whoosh sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CanvasSkin : CanvasGame
{
    public List<Button> buttons;
    public List<Text> txtNames;

    public override void Start()
    {
        base.Start();
        SetUpButtonSelect();
        SetUpSkinName();

        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);

    }

    public override void HidePanelMain()
    {
        base.HidePanelMain();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
    }

    public void SetUpButtonSelect()
    {
        Debug.Log("SetUpButtonSelect");
        foreach(Button button in buttons)
        {
            button.onClick.AddListener(() =>
            {
                // IndexOf runs at click time and returns the button's 0-based position, so the
                // first button passes 0, which becomes skin 1.
                ButtonSelectSkin(buttons.IndexOf(button));
            });

            // currentSkin is 1-based: with currentSkin 2, the button at index 1 starts disabled.
            if(buttons.IndexOf(button) == (SkinManager.instance.currentSkin - 1))
            {
                button.interactable = false;
            }
        }
    }

    public void SetUpSkinName()
    {
        // txtNames entry i receives names[i], so a fifth text field would index past these four
        // names and throw.
        List<string> names = new List<string>()
        {
            LocalizationManager.instance.GetLocalizedValue("tenx_skin_wooden"),
            LocalizationManager.instance.GetLocalizedValue("tenx_skin_color"),
            LocalizationManager.instance.GetLocalizedValue("tenx_skin_pattern"),
            LocalizationManager.instance.GetLocalizedValue("tenx_skin_leather"),
        };

        foreach (Text txt in txtNames)
        {
            txt.text = names[txtNames.IndexOf(txt)];
        }
    }

    public void ButtonSelectSkin(int index)
    {
        // All buttons are re-enabled first, so the previous choice becomes clickable again before
        // the new one is locked.
        foreach(Button button in buttons)
        {
            button.interactable = true;
        }

        // The analytics event below is built after this call from the lower-cased
        // GetCurrentSkinName.
        SkinManager.instance.SetSkin(index+1);

        buttons[index].interactable = false;

        AudioManager.instance.PlayAudioButton1();

        // Firebase Log Event
        FirebaseLogEvent.CallFirebaseLogEvent("button_select_skin_" + SkinManager.instance.GetCurrentSkinName().ToString().ToLower());
    }

    public void ButtonOk()
    {
        AudioManager.instance.PlayAudioButton1();
        HidePanelMain();
    }
}
