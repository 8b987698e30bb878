/*
 * Shows a reward panel: on start it displays giftValue, adds that many magic hats, saves them, and
 * refreshes the main game's hat counter when that canvas exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CanvasSocialGift : CanvasGame
{
    public int giftValue;
    public Text text;

    /// <summary>
    /// Left empty so a tap on the panel does not run the base handling.
    /// </summary>
    public override void TapToHidePanel()
    {
    }

    public override void Start()
    {
        base.Start();
        SetGiftValue();
        AddMagicHat();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioMystery);
    }

    public override void DidHidePanelMain()
    {
        base.DidHidePanelMain();
    }

    /// <summary>
    /// The slide to hidePos and the background fade run as two parallel 0.3 s sequences, and
    /// DidHidePanelMain fires only after the slide ends.
    /// </summary>
    public override void HidePanelMain()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(panelMain.transform.DOMove(hidePos, 0.3f).SetEase(transitionInType));
        sequence.AppendCallback(() =>
        {
            DidHidePanelMain();
        });
        sequence.Play();

        Sequence sequence2 = DOTween.Sequence();
        sequence2.Append(panelBgr.GetComponent<Image>().DOFade(0, 0.3f));
        sequence2.Play();
    }

    public void SetGiftValue()
    {
        text.text = giftValue.ToString();
    }

    public void AddMagicHat()
    {
        // The hats are saved immediately, and each Start grants the gift again.
        MagicHatManager.instance.AddMagicHat(giftValue);
        MagicHatManager.instance.SaveMagicHatInfo();
        if (CanvasMainGame.instance != null)
        {
            CanvasMainGame.instance.txtMagicHatQuantity.text = MagicHatManager.instance.GetNumOfMagicHat().ToString();
        }
    }

}
