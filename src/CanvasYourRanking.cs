/*
 * Shows a ranking panel of medal icons. SetImage picks enabled medals up to a chosen index and
 * disabled ones after it, and must run before Start, which hands those sprites to the scroll view
 * and fills the localized texts. After 0.3 s a coroutine steps the scroll view to the chosen
 * medal, then punches its scale and spawns a light effect behind it. The description's number
 * comes from a remote-config string parsed into rows of comma-separated fields and matched against
 * the player's best score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CanvasYourRanking : CanvasGame
{
    public static CanvasYourRanking instance;
    public ScrollViewController scrollView;
    public Text txtDescription;

    public List<Sprite> listMedalEnable;
    public List<Sprite> listMedalDisable;
    
    public Text txtCongrat;
    public Text txtBastOnBest;

    private List<Sprite> sprites;
    
    
    private string strDescription;

    public string StrDescription
    {
        get
        {
            var currentTopUser = GetCurrentTopUser();
            // Replace swaps every "x" in the localized text for the number, not only a single
            // placeholder.
            strDescription = LocalizationManager.instance.GetLocalizedValue("tenx_rank_msg_top_user")
                .Replace("x", currentTopUser.ToString());
            return strDescription;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Needs at least six rows, each with an int in field 1 and a float in field 0. For row
    /// thresholds 10, 50, 100…, a best score of 60 is above 50 and at most 100, so row 1's field 0
    /// is returned. Scores at or below row 0's threshold give 100, and scores above row 5's give
    /// row 5's field 0.
    /// </summary>
    public float GetCurrentTopUser()
    {
        var rankingsInfo = GetRankingsInfo();
        var max = ScoreManager.GetBestScore();
        if (max <= int.Parse(rankingsInfo[0][1]))
        {
            return 100;
        }
        else if (max > int.Parse(rankingsInfo[0][1]) && max <= int.Parse(rankingsInfo[1][1]))
        {
            return float.Parse(rankingsInfo[0][0]);
        }
        else if (max > int.Parse(rankingsInfo[1][1]) && max <= int.Parse(rankingsInfo[2][1]))
        {
            return float.Parse(rankingsInfo[1][0]);
        }
        else if (max > int.Parse(rankingsInfo[2][1]) && max <= int.Parse(rankingsInfo[3][1]))
        {
            return float.Parse(rankingsInfo[2][0]);
        }
        else if (max > int.Parse(rankingsInfo[3][1]) && max <= int.Parse(rankingsInfo[4][1]))
        {
            return float.Parse(rankingsInfo[3][0]);
        }
        else if (max > int.Parse(rankingsInfo[4][1]) && max <= int.Parse(rankingsInfo[5][1]))
        {
            return float.Parse(rankingsInfo[4][0]);
        }

        return float.Parse(rankingsInfo[5][0]);
    }

    /// <summary>
    /// Splits on '|' into rows and each row on ',' into fields, with no trimming, so "5,10|2,50"
    /// becomes [["5","10"],["2","50"]].
    /// </summary>
    public List<List<string>> GetRankingsInfo()
    {
        var list = new List<List<string>>();
        var str = FirebaseRemoteConfig.rankingsInfo;
        var values = str.Split('|').ToList();
        foreach (var value in values)
        {
            var nestedList = new List<string>();
            var values2 = value.Split(',');
            foreach (var value2 in values2)
            {
                nestedList.Add(value2);
            }

            list.Add(nestedList);
        }

        return list;
    }

    public override void Start()
    {
        // Touch is disabled only when a GameController exists.
        if (GameController.instance) GameController.instance.DisableTouch();
        base.Start();
        txtCongrat.text = LocalizationManager.instance.GetLocalizedValue("tenx_rank_congrat");

        txtBastOnBest.text = LocalizationManager.instance.GetLocalizedValue("tenx_rank_base_on_best");

        txtDescription.text = StrDescription;

        scrollView.SetListItem(sprites);

        // The delay gives the scroll view time to take the items before animating.
        Invoke("ShowIconAnimation", 0.3f);
    }

    public void ShowIconAnimation()
    {
        idx = 0;
        StartCoroutine(CallGoToItemOfScrollView());
    }

    private int _mainIndex;
    private int idx;

    public IEnumerator CallGoToItemOfScrollView()
    {
        // Steps from item 1 to item _mainIndex+1, pausing 0.2 s in real time, so a paused
        // timeScale does not stall it.
        for (var i = 0; i <= _mainIndex; i++)
        {
            scrollView.GotoItem(i + 1);

            yield return new WaitForSecondsRealtime(0.2f);

            if (i == _mainIndex)
            {
                var imgCurrentMedal = scrollView.imgs[_mainIndex];
                imgCurrentMedal.transform.DOPunchScale(Vector3.one * 1.2f, 0.5f, 10, 0.5f)
                    .OnComplete(() => { imgCurrentMedal.transform.DOScale(1.2f, 0.1f); });

                var obj = Resources.Load<GameObject>("Prefabs/prefab_light_effect");
                var effectP = Instantiate(obj, scrollView.center.transform.position, Quaternion.identity,
                    scrollView.center.transform.parent);
                effectP.transform.localScale = Vector3.one * 1.3f;
                // As first sibling the effect draws behind the medals.
                effectP.transform.SetAsFirstSibling();
            }
        }
    }

    public void SetImage(int mainIndex)
    {
        _mainIndex = mainIndex;
        sprites = new List<Sprite>();
        // Covers listMedalEnable's length, so listMedalDisable must be at least as long; mainIndex
        // 2 enables items 0 to 2.
        for (var i = 0; i < listMedalEnable.Count; i++)
        {
            if (i <= mainIndex)
                sprites.Add(listMedalEnable[i]);
            else
                sprites.Add(listMedalDisable[i]);
        }
    }


    public void ButtonOk()
    {
        AudioManager.instance.PlayAudioButton1();
        HidePanelMain();
    }

    public override void ShowPanelMain()
    {
        base.ShowPanelMain();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);

        // Lets the background catch clicks so they do not reach what lies behind the panel.
        panelBgr.GetComponent<Image>().raycastTarget = true;
    }

    public override void HidePanelMain()
    {
        // The flag makes repeated presses run the hide animation only once.
        if (isPressedBackButton) return;
        isPressedBackButton = true;


        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        Sequence s = DOTween.Sequence();
        s.Append(panelMain.transform.DOMove(hidePos, 0.3f).SetEase(transitionInType))
            .AppendCallback(() => { DidHidePanelMain(); });
        s.Play();


        // The background fade runs alongside the panel slide, both over 0.3 s.
        var mSequence = DOTween.Sequence();
        mSequence.Append(panelBgr.GetComponent<Image>().DOFade(0f, 0.3f));
        mSequence.Play();
    }

    private void Update()
    {
    }
}
