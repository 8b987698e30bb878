/*
 * Runs the final game-over screen. Start reads the finished score from whichever controller
 * singleton exists, GameController or GameLogicController, with the latter overwriting when both
 * exist. It shows the score, posts it to the normal or rotate-mode leaderboard, stops play, clears
 * saved state and logs analytics. Buttons lead home, restart the game, or open the store page, the
 * leaderboard, a rewarded video, sharing, or the sound and vibrate toggles. Hiding slides
 * panelMain to hidePos over 0.3 s, and DidHidePanelMain then restores the shapes' sorting layer;
 * HidePanelMain uses the transform cached in Start, so Start must run first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasGameover : CanvasGame
{
    /// <summary>
    /// Static handle to the screen, assigned in Start; it holds nothing until a game-over screen
    /// has run Start.
    /// </summary>
    public static CanvasGameover instance;

    //score & map score
    public Text txtScore;
    public Text txtBestScore;

    //sound
    public Button buttonSoundOn;
    public Button buttonSoundOff;

    public Button buttonVibrateOn;
    public Button buttonVibrateOff;

    //localization
    public Text _txtTitle, _txtBest, _txtScore;

    /// <summary>
    /// Cached in Start and moved by the slide-out tween in HidePanelMain.
    /// </summary>
    private Transform panelMainTranform;

    //button watch ads
    public Button buttonRewardAds;

    //button for sharing
    public Button btnShareFb;
    public Text txtShareSocialRewardValue;

    public Transform parentTranform;

    public bool isPanelShown = false;

    public override void Start()
    {
        AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);

        //original pos
        originalPos = new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f);

        // Target position for the slide-out tween in HidePanelMain, taken from the base class.
        hidePos = GetHidePos ();

        //set up text
        SetUpText ();

        //transition
        if (transitionWhenInit) {
            ShowPanelMain ();
        }

        //show score & map score
        ShowResult ();

        //button ads
        SetUpButtonWatchAds ();

        //panel transform
        panelMainTranform = panelMain.transform;

        //init parent
        parentTranform = gameObject.transform.parent.transform;

        //init instance
        instance = this;

        //post score
        PostScore ();

        //clear static
        if (GameController.instance != null) {
            // Stops play on the legacy controller, sets its gameover field to 3 and discards the
            // saved game state of the finished round.
            GameController.instance.isPlaying = false;
            GameController.instance.gameover = 3;
            GameStateManager.instance.ClearGameState ();
        }

        // Same reset for the newer controller; if both singletons exist, both blocks run.
        if(GameLogicController.instance != null){
            GameLogicController.instance.isPlaying = false;
            GameLogicController.instance.gameover = 3;
            GameLogicController.instance.ClearGameState();
        }

        //set up shape sorting layer to default
        if(SpawnManager.instance != null){
            // Passing true here and false in DidHidePanelMain switches the shapes' sorting layer
            // for as long as this screen is up.
            SpawnManager.instance.SetSortingLayerAllAvailableShape(true);
        }

        //button sound & vibrate
        InitButtonSound ();
        // Each toggle pair is set so that only the button matching the current setting is visible.
        InitButtonVibrate ();

        //panel bg
        panelBgr.GetComponent<Image> ().color = CanvasBackground.instance.background.color;

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("gameover_3");

        //log event score
        FirebaseLogEvent.CallFirebaseLogEvent(GetEventForScore());
    }

    //set up shareSocial
    public void SetUpShareSocialValue() 
    {
        // Shows the share reward amount read from remote config.
        txtShareSocialRewardValue.text = FirebaseRemoteConfig.shareSocialReward.ToString ();
    }

    //show result after lose
    public void ShowResult()
    {
        if (GameController.instance != null) {
            txtScore.text = GameController.instance.score.ToString ();
            txtBestScore.text = GameController.instance.bestScore.ToString ();
        } 

        // Runs after the legacy block, so when both controllers exist the newer controller's score
        // and best score are the ones shown.
        if (GameLogicController.instance != null) {
            txtScore.text = GameLogicController.instance.score.ToString ();
            txtBestScore.text = GameLogicController.instance.bestScore.ToString ();
        }
    }

    //post score
    public void PostScore()
    {
        if (GameController.instance != null) {
            if (!GameController.instance.isRotateMode) {
                LeaderboardManager.instance.PostScore (GameController.instance.score);
            } else {
                LeaderboardManager.instance.PostScoreRotateMode (GameController.instance.score);
            }
        }

        // Rotate mode is read from BoardLogic.instance here, not from the controller, so
        // BoardLogic must exist whenever GameLogicController does.
        if (GameLogicController.instance != null) {
            if (!BoardLogic.instance.isRotateMode) {
                LeaderboardManager.instance.PostScore (GameLogicController.instance.score);
            } else {
                LeaderboardManager.instance.PostScoreRotateMode (GameLogicController.instance.score);
            }
        }
    }

    //show inters replay
    public void ShowInterstitialAds()
    {
        // Random.Range with int arguments excludes the maximum, so the roll is 1 to 100. With a
        // percent of 30, rolls 1 to 30 show the ad, a 30% chance; 0 never shows it and 100 always
        // does.
        int randNum = Random.Range (1, 101);

        if (randNum <= FirebaseRemoteConfig.intersReplayPercent) {
            AdsManager.instance.ShowInterstitial();
        }
    }

    //show inters home
    public void ShowInterstitialAdsHome()
    {
        int randNum = Random.Range (1, 101);

        if (randNum <= FirebaseRemoteConfig.intersHomePercent) {
            AdsManager.instance.ShowInterstitial();
        }
    }

    //event score
    public string GetEventForScore()
    {
        // Score is taken from the newer controller when both exist. Each bucket's upper bound is
        // inclusive: 250 gives the 250 event, 251 gives the 500 event, and 0 or a negative score
        // gives the 100 event.
        int _score = 0;
        if (GameController.instance != null) {
            _score = GameController.instance.score;
        }
        if (GameLogicController.instance != null) {
            _score = GameLogicController.instance.score;
        }
            
        if (_score <= 100) {
            return "gameover3_score_100";
        }

        if (_score > 100 && _score <= 250) {
            return "gameover3_score_250";
        }

        if (_score > 250 && _score <= 500) {
            return "gameover3_score_500";
        }

        if (_score > 500 && _score <= 1000) {
            return "gameover3_score_1000";
        }

        if (_score > 1000 && _score <= 2000) {
            return "gameover3_score_2000";
        }

        if (_score > 2000 && _score <= 5000) {
            return "gameover3_score_5000";
        }

        if (_score > 5000 && _score <= 10000) {
            return "gameover3_score_10000";
        }

        if (_score > 10000 && _score <= 20000) {
            return "gameover3_score_20000";
        }

        if (_score > 20000 && _score <= 50000) {
            return "gameover3_score_50000";
        }

        if (_score > 50000 && _score <= 100000) {
            return "gameover3_score_100000";
        }

        if (_score > 100000 && _score <= 200000) {
            return "gameover3_score_200000";
        }

        if (_score > 200000 && _score <= 500000) {
            return "gameover3_score_500000";
        }

        if (_score > 500000 && _score <= 1000000) {
            return "gameover3_score_1000000";
        }

        // Scores above 1,000,000 fall through to an empty name, which Start still passes to the
        // event logger.
        return string.Empty;
    }

    /// <summary>
    /// Init
    /// </summary>
    public void InitButtonVibrate()
    {
        // If neither controller exists, both vibrate buttons keep their editor state.
        if (GameController.instance != null) {
            if (GameController.instance.canVibrate) {
                buttonVibrateOn.gameObject.SetActive (true);
                buttonVibrateOff.gameObject.SetActive (false);
            } else {
                buttonVibrateOn.gameObject.SetActive (false);
                buttonVibrateOff.gameObject.SetActive (true);
            }
        }

        if (GameLogicController.instance != null) {
            if (GameLogicController.instance.canVibrate) {
                buttonVibrateOn.gameObject.SetActive (true);
                buttonVibrateOff.gameObject.SetActive (false);
            } else {
                buttonVibrateOn.gameObject.SetActive (false);
                buttonVibrateOff.gameObject.SetActive (true);
            }
        }
    }

    public void InitButtonSound()
    {
        // Only a state of 1 counts as on; any other value shows the off button.
        int soundState = AudioManager.instance.CheckSoundIsOn ();

        if (soundState == 1) {
            buttonSoundOn.gameObject.SetActive (true);
            buttonSoundOff.gameObject.SetActive (false);
        } else {
            buttonSoundOn.gameObject.SetActive (false);
            buttonSoundOff.gameObject.SetActive (true);
        }
    }

    public override void HidePanelMain()
    {
        // Detaches the camera that DidShowPanelMain attached before the panel slides out.
        Canvas canvas = gameObject.GetComponent<Canvas> ();
        canvas.worldCamera = null;
        AudioManager.instance.PlayAudio (AudioManager.instance.audioWhosh);

        Sequence mySequence = DOTween.Sequence ();
        mySequence.Append (panelMainTranform.DOMove (hidePos, 0.3f, false).SetEase (transitionInType));
        // DidHidePanelMain runs only after the 0.3 s move has finished.
        mySequence.AppendCallback (() => {
            DidHidePanelMain();
        });

        mySequence.Play ();
    }

    /// <summary>
    /// Buttons
    /// </summary>
    public void ButtonHome()
    {
        AudioManager.instance.PlayAudioButton1 ();

        // LoadScene swaps the scene at the end of the frame, so the event call below still runs.
        SceneManager.LoadScene ("Home");

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("button_home_go3");
    }

    public void ButtonRestart()
    {
        AudioManager.instance.PlayAudioButton1 ();
        // The slide-out starts before the controllers restart, and the generic restart event is
        // logged whatever the mode.
        HidePanelMain();

        if(GameController.instance != null){
            GameController.instance.RestartGame();
        }

        if(GameLogicController.instance != null){
            
            // For the newer controller, a mode-specific event is also logged before the restart,
            // with rotate mode read from BoardLogic.
            if(BoardLogic.instance.isRotateMode){
                FirebaseLogEvent.CallFirebaseLogEvent("go3_restart_game_rotate");
            } else {
                FirebaseLogEvent.CallFirebaseLogEvent("go3_restart_game");
            }

            GameLogicController.instance.RestartGame();
        }

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("button_restart_go3");
    }

    public void ButtonRate()
    {
        AudioManager.instance.PlayAudioButton1 ();

        FirebaseLogEvent.CallFirebaseLogEvent ("rate_game");

        // The market scheme opens the store listing for this app's own identifier.
        Application.OpenURL("market://details?id="+ Application.identifier);
    }

    public void ButtonLeaderboard()
    {
        AudioManager.instance.PlayAudioButton1 ();

        LeaderboardManager.instance.ShowLeaderboard ();
    }

    public void ButtonWatchAds()
    {
        AudioManager.instance.PlayAudioButton1 ();

        // The outcome of the video is handled by AdsManager, not by this screen.
        AdsManager.instance.ShowRewardBasedVideo ();

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("button_rewardads_go3");
    }

    public void ButtonShare()
    {
        AudioManager.instance.PlayAudioButton1 ();

        GameObject _initObj = Resources.Load<GameObject>("Prefab/Canvas/CanvasShare");
        // The share canvas is created under the same parent as this screen.
        GameObject _sharePanel = Instantiate(_initObj, gameObject.transform.parent.transform);

        CanvasShareSocial shareScript = _sharePanel.GetComponent<CanvasShareSocial>();
        // Requires CanvasMainGame.instance and GameLogicController.instance to exist, since
        // neither is null-checked here.
        shareScript.imgBoardResult.sprite = CanvasMainGame.instance.textImg.sprite;
        shareScript.txtScore.text = GameLogicController.instance.score.ToString();
    }

    public void ShareFB()
    {
        string fb_url = "https://www.facebook.com/sharer/sharer.php?u=";
        string fb_package = "com.facebook.katana";
		string text = "https://www.facebook.com/belvolin/videos/152895852073912/";

        // If the app is installed, a plain-text ACTION_SEND intent limited to that package is
        // started from Unity's current activity; otherwise the web sharer URL is opened with the
        // link appended.
        bool isAppInstalled = IsAppInstalled(fb_package);

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        if (isAppInstalled) {
            intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
            intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), text);
            intentObject.Call<AndroidJavaObject> ("setPackage", fb_package);

            AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
            currentActivity.Call ("startActivity", intentObject);
        } else {
            Application.OpenURL (fb_url + text);
        }

        //firebase event
        FirebaseLogEvent.CallFirebaseLogEvent ("share_fb_gameover");

        //continue when ads start
        AdsManager.instance.isOpenApp = false;

        // Hides the share panel straight away, so CanvasShareSocial.instance must be live.
        CallAnimation ();
    }

	public void ShareFacebook()
	{
		
		string fb_url = "https://www.facebook.com/sharer/sharer.php?u=";
		string fb_package = "com.facebook.katana";
		string text = "https://www.facebook.com/belvolin/videos/152895852073912/";

		bool isAppInstalled = IsAppInstalled(fb_package);

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

		if (isAppInstalled) {
			// Shares the file at CanvasShareSocial.instance.filePath through NativeShare, targeted
			// at the app's package.
			new NativeShare ().AddFile (CanvasShareSocial.instance.filePath, null).SetText ("#tenxgame").SetTitle ("Share with Facebook").SetTarget(fb_package,null).Share ();
		} else {
			Application.OpenURL (fb_url + text);
		}

		//firebase event
		FirebaseLogEvent.CallFirebaseLogEvent ("share_fb_gameover");

		//continue when ads start
		AdsManager.instance.isOpenApp = false;

		// Invoke finds the method by its name string, so renaming CallAnimation would stop this
		// call without a compile error. The 0.2 s delay lets the share start before the panel
		// hides.
		Invoke("CallAnimation", 0.2f);
	}

    /// <summary>
    /// Android-only check: a package counts as installed when the package manager returns a launch
    /// intent for it. A null intent or a thrown exception both give false.
    /// </summary>
    public static bool IsAppInstalled(string bundleID)
    {
        //specific to android
        AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject> ("currentActivity");

        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject> ("getPackageManager");

        Debug.Log (" ********LaunchOtherApp ");
        AndroidJavaObject LaunchIntent = null;
        try {
            LaunchIntent = packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage", bundleID);
        } catch (System.Exception) {
        }

        if (LaunchIntent == null)
            return false;
        else
            return true;
    }

    void CallAnimation()
    {
        CanvasShareSocial.instance.HidePanelMain ();
    }

    public void SetUpButtonWatchAds()
    {
        // The button is shown only if the rewarded ad was already loaded when Start ran; nothing
        // in this class refreshes it later.
        buttonRewardAds.gameObject.SetActive (AdsManager.instance.GetRewardAds().IsLoaded());
    }

    //button vibrate
    public void ButtonVibrateOn()
    {
        AudioManager.instance.PlayAudioButton1 ();

        if (GameController.instance != null) {
            // ButtonVibrateOn and ButtonVibrateOff both call the same toggle; only the logged
            // event name differs.
            GameController.instance.ToggleVibrate ();
        }

        if(GameLogicController.instance != null){
            GameLogicController.instance.ToggleVibrate();
        }

        FirebaseLogEvent.CallFirebaseLogEvent ("button_vibrate_on");
    }

    public void ButtonVibrateOff()
    {
        AudioManager.instance.PlayAudioButton1 ();

        if (GameController.instance != null) {
            GameController.instance.ToggleVibrate ();
        }

        if(GameLogicController.instance != null){
            GameLogicController.instance.ToggleVibrate();
        }

        FirebaseLogEvent.CallFirebaseLogEvent ("button_vibrate_off");
    }

    public void ButtonSoundOn()
    {
        AudioManager.instance.PlayAudioButton1 ();

        // Both sound handlers flip the same setting; only the event name differs.
        AudioManager.instance.ToggleSound ();

        FirebaseLogEvent.CallFirebaseLogEvent ("button_sound_on");
    }

    public void ButtonSoundOff()
    {
        AudioManager.instance.PlayAudioButton1 ();

        AudioManager.instance.ToggleSound ();

        FirebaseLogEvent.CallFirebaseLogEvent ("button_sound_off");
    }

    //call when finishing transition
    public override void DidShowPanelMain ()
    {
        // Attaches the main camera at plane distance 1 on the Default layer with sorting order 2,
        // so the canvas draws in camera space.
        Canvas canvas = gameObject.GetComponent<Canvas> ();
        canvas.worldCamera = Camera.main;
        canvas.planeDistance = 1;
        canvas.sortingLayerName = "Default";
        canvas.sortingOrder = 2;
    }

    public override void DidHidePanelMain ()
    {
        if (SpawnManager.instance != null) {
            // Returns the shapes to their normal sorting layer before the base class finishes
            // hiding.
            SpawnManager.instance.SetSortingLayerAllAvailableShape (false);
        }

        base.DidHidePanelMain ();
    }

    private void SetUpText()
    {
        // Titles come from the localization table by key.
        _txtTitle.text = LocalizationManager.instance.GetLocalizedValue("tenx_gameover");
        _txtBest.text = LocalizationManager.instance.GetLocalizedValue("tenx_gov_best");
        _txtScore.text = LocalizationManager.instance.GetLocalizedValue("tenx_gov_score");
    }

}
