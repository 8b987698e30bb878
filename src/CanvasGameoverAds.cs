using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The second game-over screen, offering to continue for a rewarded video. When it closes without
/// continuing, it spawns CanvasGameover.
/// </summary>
public class CanvasGameoverAds : CanvasGame 
{
    public static CanvasGameoverAds instance;

    //score & map score
    public Text txtScore;
    public Text txtBestScore;

    //button watch ads
    public Button buttonRewardAds;

    //localization
    public Text _txtTitle, _txtBest, _txtScore;

    public override void Start()
    {
        //original pos
        originalPos = new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f);

        hidePos = GetHidePos ();

        //transition
        if (transitionWhenInit) {
            ShowPanelMain ();
        }

        //show score & map score
        ShowResult ();

        //panel bg
        panelBgr.GetComponent<Image> ().color = CanvasBackground.instance.background.color;

        //button ads
        SetUpButtonAds ();

        //set up text
        SetUpText ();

        //instance
        instance = this;

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("gameover_2");
    }

    public void SetUpButtonAds() 
    {
        // With no video loaded, this screen moves straight on to the final game-over screen while
        // it is still sliding in.
        if (!AdsManager.instance.GetRewardAds ().IsLoaded ()) {
            //do not show and set up ads
            HidePanelMain();
        }
    }

    //show result after lose
    public void ShowResult()
    {
        if (GameController.instance != null) {
            txtScore.text = GameController.instance.score.ToString ();
            txtBestScore.text = GameController.instance.bestScore.ToString ();
        }     

        if (GameLogicController.instance != null) {
            txtScore.text = GameLogicController.instance.score.ToString ();
            txtBestScore.text = GameLogicController.instance.bestScore.ToString ();
        }
    }

    public void HidePanelMainAfterWatchAds()
    {
        AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);

        Sequence seq = DOTween.Sequence ();

        // OnStart runs the continue logic as the tween begins, before the panel has moved out.
        // Only the GameLogicController board is continued; false marks a continue by video.
        seq.OnStart (
            () => {
                if(GameLogicController.instance != null){
                    BoardLogic.instance.UseMagicHatWhenGameOver(false);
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

    //set up text
    private void SetUpText()
    {
        _txtTitle.text = LocalizationManager.instance.GetLocalizedValue("tenx_continue");
        _txtBest.text = LocalizationManager.instance.GetLocalizedValue("tenx_gov_best");
        _txtScore.text = LocalizationManager.instance.GetLocalizedValue("tenx_gov_score");
    }

    //hide panel
    public override void HidePanelMain()
    {
        // A second call while the panel slides out would open the next screen twice.
        if (isPressedBackButton)
            return;
        isPressedBackButton = true;
        AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);

        Sequence seq = DOTween.Sequence ();

        // The next screen is created as the slide-out starts, so the two overlap and there is no
        // empty frame.
        seq.OnStart (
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
    public void ButtonWatchAds()
    {
        AudioManager.instance.PlayAudioButton1 ();

        AdsManager.instance.ShowRewardBasedVideo ();

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("button_watch_ads_go2");
    }

    //This button also use for video fail to show
    public void ButtonNoThanks()
    {
        // The interstitial roll comes before the sound and hide. The rate is intersEndPercent,
        // shared with the Ask screen.
        ShowInterstitialAds();

        AudioManager.instance.PlayAudioButton1 ();

        HidePanelMain();

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("button_no_go2");
    }

    public void ShowInterstitialAds()
    {
        int randNum = Random.Range (1, 101);

        if (randNum <= FirebaseRemoteConfig.intersEndPercent) {
            AdsManager.instance.ShowInterstitial();
        }
    }
}
