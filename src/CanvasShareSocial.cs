/*
 * Builds a shareable score image and rewards the player once the panel closes. ShowPanelMain fades
 * panelBgr out, then activates panelMain and starts TakeScreenShot. At the end of that frame,
 * TakeScreenShot copies the screen region under the result board's parent into a texture and
 * writes it as a PNG into the temporary cache. It then hides the banner and, 0.4 s later, calls
 * ButtonShare, which hands off to CanvasGameover. Hiding slides the panel one screen height down
 * and fades panelBgr2; the hide callback then spawns a gift panel and adds the remote-config share
 * reward to the magic hat count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using UnityEngine.SocialPlatforms;
public class CanvasShareSocial : CanvasGame {

	public static CanvasShareSocial instance;
	public Image imgBoardResult;
	public Text txtScore;
	public Image imgMedal;
	public string filePath;
	public GameObject panelBgr2;

	/// <summary>
	/// Defines the capture area; it is assigned in Start and must exist before TakeScreenShot runs.
	/// </summary>
	RectTransform rectT;
	public override void Start()
	{
		instance = this;
		originalPos = new Vector3(Screen.width* 0.5f, Screen.height * 0.5f);
		hidePos = GetHidePos();


		rectT = imgBoardResult.transform.parent.GetComponent<RectTransform>();
		if (transitionWhenInit) {
			ShowPanelMain();
		}
	}
	public override void ShowPanelMain()
	{
		// panelMain is switched off during the fade and back on just before the capture, so the
		// captured frame includes it.
		panelMain.SetActive(false);
		AudioManager.instance.PlayAudio (AudioManager.instance.audioCameraClick);
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append(panelBgr.GetComponent<Image>().DOFade(0,0.4f));
		mySequence.Play ();	
		mySequence.OnComplete (()=>{
			panelMain.SetActive (true);
			StartCoroutine (TakeScreenShot());
		});	
	}
	public override void HidePanelMain()
	{
		// The target is the screen centre moved down by one full screen height, which puts the
		// panel below the visible area.
		Vector3 destinationHide = new Vector3 (Screen.width*0.5f,Screen.height*0.5f);
		float heightToHide = Screen.height;
		destinationHide -= new Vector3 (0,heightToHide,0);
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append(panelMain.transform.DOMove (destinationHide,0.3f).SetEase(Ease.InBack));
		mySequence.AppendCallback (() => {
			DidHidePanelMain();
		});
		mySequence.Play();

		Sequence mySequence2 = DOTween.Sequence ();
		mySequence2.Append(panelBgr2.GetComponent<Image>().DOFade(0,0.3f));
		mySequence2.Play();		
	}
	public override void DidShowPanelMain()
	{
		base.DidShowPanelMain ();
	}
	public override void DidHidePanelMain()
	{
		// Each finished hide grants the reward again: the magic hats are added, saved and the
		// counter text refreshed.
		CanvasGift myGift = Instantiate (CanvasMainGame.instance.prefabPanelGift,CanvasGameover.instance.parentTranform).GetComponent<CanvasGift>();
		int valueGift = FirebaseRemoteConfig.shareSocialReward;
		myGift.giftValue = valueGift;
		MagicHatManager.instance.AddMagicHat (valueGift);
		MagicHatManager.instance.SaveMagicHatInfo ();
		CanvasMainGame.instance.SetTextQuantityMagicHat (MagicHatManager.instance.GetNumOfMagicHat ());
		base.DidHidePanelMain ();
	}
	public IEnumerator TakeScreenShot()
	{
		 
		
		// ReadPixels needs the frame fully rendered, so capturing before end of frame would miss
		// the panel that was just activated.
		yield return new WaitForEndOfFrame();
		// Example at 1080x1920: 1024/1920 gives 0.533, times 1080 is 576, which is not above 576,
		// so ratio becomes 1080/576 = 1.875.
		float ratio = (float)1024 / Screen.height;
		float scaleWidth = Screen.width*ratio;
		if (scaleWidth > 576) {
			ratio = (float)Screen.height / 1024;
		} else {
			ratio = (float)Screen.width / 576;
		}
		

		int width = (int)(Convert.ToInt32(rectT.rect.width) * ratio);
		int height = (int)(Convert.ToInt32(rectT.rect.height) * ratio);
		Vector2 temp = rectT.transform.position;
		// The transform's screen position is treated as the rect's centre, so half the size is
		// subtracted to get the lower-left corner.
		float startX = temp.x - width / 2;
		float startY = temp.y - height / 2;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(startX, startY, width, height), 0, 0);
		tex.Apply();
		// WriteAllBytes overwrites any earlier file, so only the latest capture is kept at this
		// path.
		filePath = System.IO.Path.Combine(Application.temporaryCachePath, "sharescore.png");
		SaveTextureToFile(tex,filePath);



		Destroy (tex);
		AdsManager.instance.HideBanner ();
		// Invoke looks the method up by its string name, so renaming ButtonShare stops this call
		// without a compile error.
		Invoke ("ButtonShare",0.4f);
	}
	public void ButtonShare()
	{
		CanvasGameover.instance.btnShareFb.gameObject.SetActive (false);
		CanvasGameover.instance.ShareFacebook ();
	}
	void Update()
	{
	}
	void SaveTextureToFile(Texture2D texture, string filename)
	{
		System.IO.File.WriteAllBytes(filename, texture.EncodeToPNG());
	}
	public void ShowMedalEffect()
	{
	}

}
