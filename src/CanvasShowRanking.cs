/*
 * Congratulates the player with a top-user percentage and an animated medal. It uses the same
 * remote-config tier string as the notice panel. Start blocks game input when a GameController
 * exists, fills in the localized texts and hides the current medal. After 0.3 s, ShowIconAnimation
 * reveals the medal with a light effect and a punch-scale. The percentage uses the live game score
 * when a GameController exists and the saved best score otherwise. HidePanelMain runs once;
 * DidHidePanelMain then restores game touch and the main-game buttons, mirroring Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class CanvasShowRanking : CanvasGame {

	/// <summary>
	/// Set in Awake, so the reference is available before any Start method runs.
	/// </summary>
	public static CanvasShowRanking instance;
	public Text txtDescription;
	public Image imgPreviousMedal;
	public Image imgCurrentMedal;
	public Image imgNextMedal;
	public Text txtCongrat;
	public Text txtBastOnBest;
	string strDescription;

	public string StrDescription{
		get{
			float topUser = GetCurrentTopUser ();
			// String.Replace swaps every lowercase 'x' in the localized template for the
			// percentage, not just one placeholder.
			string str = LocalizationManager.instance.GetLocalizedValue ("tenx_rank_msg_top_user").Replace ("x", topUser.ToString ());
			strDescription = str;
			return strDescription;
		}

	}
	/// <summary>
	/// Each band returns field 0 of the entry before the threshold it falls under. Example with
	/// "10,50|5,120|...": a score of 100 is above 50 and at most 120, so it returns 10. A score of
	/// 50 or less returns 100.
	/// </summary>
	public float GetCurrentTopUser()
	{
		var rankings = GetRankingsInfo ();
		int score = 0;
		// Unity's bool conversion treats a missing or destroyed GameController as false, so the
		// saved best score is used then.
		if (GameController.instance) {
			score =GameController.instance.score;
		} 
		else {
			score = ScoreManager.GetBestScore();
		}

		if (score <= int.Parse (rankings [0] [1])) {
			return 100;
		} else if (score > int.Parse (rankings [0] [1]) && score <= int.Parse (rankings [1] [1])) {
			return float.Parse(rankings[0][0]);
		} else if (score > int.Parse (rankings [1] [1]) && score <= int.Parse (rankings [2] [1])) {
			return float.Parse(rankings[1][0]);
		} else if (score > int.Parse (rankings [2] [1]) && score <= int.Parse (rankings [3] [1])) {
			return float.Parse(rankings[2][0]);
		} else if (score > int.Parse (rankings [3] [1]) && score <= int.Parse (rankings [4] [1])) {
			return float.Parse(rankings[3][0]);
		} else if (score > int.Parse (rankings [4] [1]) && score <= int.Parse (rankings [5] [1])) {
			return float.Parse(rankings[4][0]);
		} else {
			return float.Parse(rankings[5][0]);
		}
	}
	public List<List<string>> GetRankingsInfo()
	{
		List<List<string>> rankingInfo = new List<List<string>> ();
		string[] medal = FirebaseRemoteConfig.rankingsInfo.Split ('|');
		List<string> listMedal = medal.ToList ();
		foreach (string m in listMedal) {
			List<string> score = new List<string> ();
			string[] strScore = m.Split (',');
			foreach (var s in strScore) {
				score.Add (s);
			}
			rankingInfo.Add (score);
		}
		return rankingInfo;
	}
	void Awake()
	{
		instance = this;
	}	
	public override void Start()
	{
		if (GameController.instance) {
			GameController.instance.DisableTouch ();
		}
	
		base.Start ();
		txtCongrat.text = LocalizationManager.instance.GetLocalizedValue ("tenx_rank_congrat");
		txtBastOnBest.text = LocalizationManager.instance.GetLocalizedValue ("tenx_rank_base_on_best");
		txtDescription.text = StrDescription;
		imgCurrentMedal.gameObject.SetActive (false);
		// Invoke finds ShowIconAnimation by its string name; the medal stays hidden until it runs.
		Invoke ("ShowIconAnimation",0.3f);
	
	}
	public void ShowIconAnimation()
	{
		imgCurrentMedal.gameObject.SetActive (true);
		var prefabEffect = Resources.Load<GameObject> ("Prefabs/prefab_light_effect");
		GameObject cloneEffect = Instantiate (prefabEffect, imgCurrentMedal.transform.position, Quaternion.identity, imgCurrentMedal.transform.parent);
		cloneEffect.transform.localScale = Vector3.one*1.3f;
		// Sibling index 1 draws the effect above the parent's first child and beneath any later
		// siblings.
		cloneEffect.transform.SetSiblingIndex (1);
		// Punches the scale by 1.4 over 0.5 s with vibrato 10 and elasticity 0.5, then eases to a
		// steady 1.3 in 0.1 s.
		imgCurrentMedal.transform.DOPunchScale (Vector3.one * 1.4f, 0.5f, 10, 0.5f).OnComplete (() => {
			imgCurrentMedal.transform.DOScale(1.3f,0.1f);
		});
	}
	public void SetImage()
	{
		
	}
	public void ButtonOk()
	{
		AudioManager.instance.PlayAudioButton1();
		HidePanelMain ();
	}
	public override void ShowPanelMain()
	{
		base.ShowPanelMain ();
		AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);	
		panelBgr.GetComponent<Image> ().raycastTarget = true;
	}
	public override void HidePanelMain()
	{
		// The flag keeps the slide, sound and DidHidePanelMain from running twice on repeated
		// presses.
		if (isPressedBackButton)return;
		isPressedBackButton = true;
		AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append(panelMain.transform.DOMove (hidePos,0.3f).SetEase(transitionInType));
		mySequence.AppendCallback (() => {
			DidHidePanelMain();
		});
		mySequence.Play();

		Sequence mySequence2 = DOTween.Sequence ();
		mySequence2.Append(panelBgr.GetComponent<Image>().DOFade(0,0.3f));
		mySequence2.Play();
	}
	public override void DidHidePanelMain()
	{
		// Touch and button interaction are restored only when a GameController exists, matching
		// the disable in Start.
		if (GameController.instance) {
			GameController.instance.EnableTouch ();
			CanvasMainGame.instance.EnableButtonInteraction ();
		}
		base.DidHidePanelMain ();
	}

	void Update()
	{
		
	}
}
