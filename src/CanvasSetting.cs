using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings panel opened from Home. It offers the share-on-social panel while remote config gives
/// a share link, and closes with Back or Escape.
/// </summary>
public class CanvasSetting : CanvasGame
{
    public static CanvasSetting instance;
    public GameObject panelShareSocial;

    public void Awake()
    {
        instance = this;
    }

    public override void Start()
    {
        base.Start();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        SetUpPanelShareSocial();
    }

    public void SetUpPanelShareSocial()
    {
        panelShareSocial.SetActive(FirebaseRemoteConfig.linkShareFacebook != string.Empty);
    }

    public override void HidePanelMain()
    {
        base.HidePanelMain();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
    }

    public void ButtonBack()
    {
        if (isPressedBackButton)
        {
            return;
        }

        isPressedBackButton = true;
        AudioManager.instance.PlayAudioButton1();
        HidePanelMain();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonBack();
        }
    }
}
