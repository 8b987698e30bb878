/*
 * Shows a localized notice about the ranking tiers and leads on to the player's ranking screen.
 * The tiers come from a remote-config string: entries are split on '|' and fields on ','. Field 1
 * of each entry is a score threshold. GetCurrentMedal places the best score among the first six
 * thresholds and returns a value from 0 to 6. ButtonCheckItNow hides this panel and instantiates
 * CanvasYourRanking with that value. HidePanelMain runs at most once, guarded by
 * isPressedBackButton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class CanvasShowNoti : CanvasGame {

	public Text txtDescription;
	public Text txtThanks;
	public Text txtTeamName;
	string strDescription;

	public List<Sprite> listMedalEnable;
	public List<Sprite> listMedalDisable;

	/// <summary>
	/// Looks the localized text up again on every read.
	/// </summary>
	public string StrDescription{
		get{
			return LocalizationManager.instance.GetLocalizedValue("tenx_rank_version_noti");
		}
	}
	/// <summary>
	/// Example: "10,50|5,120" becomes [["10","50"],["5","120"]]. An empty config string yields one
	/// list holding a single empty string.
	/// </summary>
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
	public override void Start()
	{
		originalPos = new Vector3(Screen.width* 0.5f, Screen.height * 0.5f);
		hidePos = GetHidePos();
		TapToHidePanel ();
		if (transitionWhenInit) {
			ShowPanelMain();
		}
		txtThanks.text = LocalizationManager.instance.GetLocalizedValue ("tenx_rank_thanks");
		txtTeamName.text = LocalizationManager.instance.GetLocalizedValue ("tenx_rank_team_name");
		txtDescription.text = StrDescription;
	}
	void Update()
	{
		
	}
	/// <summary>
	/// Each call adds another EventTrigger component to panelBgr with a PointerClick entry.
	/// </summary>
	public override void TapToHidePanel ()
	{
		var eventTrigger = panelBgr.AddComponent<EventTrigger> ();
		var entry = new EventTrigger.Entry ();
		entry.eventID = EventTriggerType.PointerClick;
		eventTrigger.triggers.Add (entry);
		return;


	}
	public override void ShowPanelMain()
	{
		base.ShowPanelMain ();
		AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);	
		panelBgr.GetComponent<Image> ().raycastTarget = true;
	}
	public override void HidePanelMain()
	{
		// Repeated taps or back presses return here, so the slide and DidHidePanelMain happen
		// once.
		if (isPressedBackButton)return;
		isPressedBackButton = true;
		AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);
		Sequence mySequence = DOTween.Sequence ();
		// The slide and the background fade both last 0.3 s and run side by side; DidHidePanelMain
		// fires when the slide ends.
		mySequence.Append(panelMain.transform.DOMove (hidePos,0.3f).SetEase(transitionInType));
		mySequence.AppendCallback (() => {
			DidHidePanelMain();
		});
		mySequence.Play();

		Sequence mySequence2 = DOTween.Sequence ();
		mySequence2.Append(panelBgr.GetComponent<Image>().DOFade(0,0.3f));
		mySequence2.Play();





	}
	public void ButtonCheckItNow()
	{
		AudioManager.instance.PlayAudioButton1();
		HidePanelMain ();
		var prefab = Resources.Load<GameObject> ("Prefab/Canvas/CanvasYourRanking");
		// Parenting to this object's parent makes the ranking panel a sibling rather than a child
		// of this canvas.
		var rank = Instantiate (prefab, gameObject.transform.parent.transform).GetComponent<CanvasYourRanking> ();
		int medal = GetCurrentMedal ();
		rank.SetImage (medal);

	}
	/// <summary>
	/// The config needs at least six entries with two numeric fields, or the indexing or int.Parse
	/// throws. Example with thresholds 50 and 120: a best score of 100 is above 50 and at most 120,
	/// so the result is 1.
	/// </summary>
	public int GetCurrentMedal()
	{
		var rankings = GetRankingsInfo ();
		int bestScore = ScoreManager.GetBestScore ();
		if (bestScore <= int.Parse (rankings [0] [1])) {
			return 0;
		} else if (bestScore > int.Parse (rankings [0] [1]) && bestScore <= int.Parse (rankings [1] [1])) {
			return 1;
		} else if (bestScore > int.Parse (rankings [1] [1]) && bestScore <= int.Parse (rankings [2] [1])) {
			return 2;
		} else if (bestScore > int.Parse (rankings [2] [1]) && bestScore <= int.Parse (rankings [3] [1])) {
			return 3;
		} else if (bestScore > int.Parse (rankings [3] [1]) && bestScore <= int.Parse (rankings [4] [1])) {
			return 4;
		} else if (bestScore > int.Parse (rankings [4] [1]) && bestScore <= int.Parse (rankings [5] [1])) {
			return 5;
		} else {
			return 6;
		}
	}
	public override void DidShowPanelMain ()
	{
		// Only the game-over sound plays here; base.DidShowPanelMain is not called.
		AudioManager.instance.PlayAudio (AudioManager.instance.audioGameOver);
	}
}
