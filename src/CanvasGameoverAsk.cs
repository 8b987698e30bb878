/*
 * Shows the first game-over prompt, which offers a magic hat so the player can keep playing. Start
 * slides the panel in, shows score and best score from whichever controller exists (the newer one
 * wins when both do) and logs the gameover_1 event. Using the hat slides the panel out while the
 * board consumes a hat and continues the round. Declining may first show an interstitial, then
 * slides the panel out while creating the CanvasGameOver prefab under the same parent.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasGameoverAsk : CanvasGame 
{
    /// <summary>
    /// Static handle to this prompt, set near the end of Start.
    /// </summary>
    public static CanvasGameoverAsk instance;

    //score & map score
    public Text txtScore;
    public Text txtBestScore;

    //localization
    public Text _txtTitle, _txtBest, _txtScore;

    public override void Start()
    {
        AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);

        //original pos
        originalPos = new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f);

        hidePos = GetHidePos ();

        //transition
        if (transitionWhenInit) {
            ShowPanelMain ();
        }

        //show score & map score
        ShowResult ();

        //set up text
        SetUpText ();

        //panel bg
        panelBgr.GetComponent<Image> ().color = CanvasBackground.instance.background.color;

        //instance
        instance = this;

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("gameover_1");
    }

    //show result after lose
    public void ShowResult()
    {
        if (GameController.instance != null) {
            txtScore.text = GameController.instance.score.ToString ();
            txtBestScore.text = GameController.instance.bestScore.ToString ();
        }     

        // Runs after the legacy block, so the newer controller's values win when both exist.
        if (GameLogicController.instance != null) {
            txtScore.text = GameLogicController.instance.score.ToString ();
            txtBestScore.text = GameLogicController.instance.bestScore.ToString ();
        }
    }

    public void HidePanelMainAfterUseMagicHat()
    {
        AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);

        Sequence seq = DOTween.Sequence ();

        // The callback fires when the sequence begins playing, before the 0.3 s slide, so the game
        // resumes while the panel is still leaving. Each controller path that exists continues its
        // own board.
        seq.OnPlay (
            () => {
                if(GameController.instance != null){
                    GameController.instance.UseMagicHatWhenGameOver(true);
                    Board.instance.ContinueGameAfterGameover();
                }

                if(GameLogicController.instance != null){
                    BoardLogic.instance.UseMagicHatWhenGameOver(true);
                    BoardLogic.instance.ContinueGameAfterGameover();
                }
            }
        );

        seq.Append (panelMain.transform.DOMove (hidePos, 0.3f, false).SetEase (transitionInType));
        seq.AppendCallback (() => {
            DidHidePanelMain();
        });

        seq.Play ();
    }

    //hide panel
    public override void HidePanelMain()
    {
        AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);

        Sequence seq = DOTween.Sequence ();

        // The game-over screen is created as the slide-out begins, so the two overlap instead of
        // showing an empty frame.
        seq.OnPlay (
            () => {
                GameObject _gameOver = Resources.Load<GameObject>("Prefab/Canvas/CanvasGameOver");
                Instantiate(_gameOver, gameObject.transform.parent.transform);
            }
        );

        seq.Append (panelMain.transform.DOMove (hidePos, 0.3f, false).SetEase (transitionInType));
        seq.AppendCallback (() => {
            DidHidePanelMain();
        });

        seq.Play ();
    }

    /// <summary>
    /// Buttons
    /// </summary>
    public void ButtonUseMagicHat()
    {
        AudioManager.instance.PlayAudioButton1 ();

        HidePanelMainAfterUseMagicHat();

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("button_use_mgh_go1");
    }

    //This button also use for video fail to show
    public void ButtonNoThanks()
    {
        // The interstitial roll happens before hiding, and the game-over screen is created whether
        // or not an ad shows.
        ShowInterstitialAds();
            
        AudioManager.instance.PlayAudioButton1 ();

        HidePanelMain();

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("button_no_go1");
    }

    public void ShowInterstitialAds()
    {
        // The roll is 1 to 100, so a percent of 25 shows the ad on rolls 1 to 25.
        int randNum = Random.Range (1, 101);

        if (randNum <= FirebaseRemoteConfig.intersEndPercent) {
            AdsManager.instance.ShowInterstitial();
        }
    }

    //set up text
    private void SetUpText()
    {
        _txtTitle.text = LocalizationManager.instance.GetLocalizedValue("tenx_continue");
        _txtBest.text = LocalizationManager.instance.GetLocalizedValue("tenx_gov_best");
        _txtScore.text = LocalizationManager.instance.GetLocalizedValue("tenx_gov_score");
    }
}
