/*
 * Runs the in-game pause panel, which slides panelMain on and off screen with DOTween, shows the
 * current and best score, and toggles sound, vibration and the day/night theme. It also sends the
 * player home, restarts the game, plays a rewarded ad, opens the store page or opens the
 * leaderboard. Start parks the panel at hidePos and deactivates the object, and ShowPanelMain
 * refreshes the labels and buttons before the base class shows it. There are three hide paths
 * (resume or back, tapping the overlay, and restart), and they share the same 0.3 second slide-out
 * but end in different Did callbacks. Most buttons play a click sound and log a Firebase event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Firebase.RemoteConfig;
using Firebase.Analytics;
using System;

public class CanvasPause : CanvasGame
{
    /// <summary>
    /// Singleton reference, assigned in both Awake and Start, so the most recently awakened or
    /// started pause canvas wins.
    /// </summary>
    public static CanvasPause instance;
    //---------------PANEL MAIN----------------
    public Button buttonMusicOn;
    public Button buttonMusicOff;
    public Button buttonSoundOn;
    public Button buttonSoundOff;
    public Button buttonVibrateOn;
    public Button buttonVibrateOff;
    public Button btnDay;
    public Button btnNight;
    public Text labelScore;
    public Text labelBestScore;
    public Button btnRewardAds;

    public Text txtTitle;
    public Text txtBest;
    public Text txtScore;
    //---------------PANEL MAIN----------------

    public void Awake() {
        instance = this;
    }
    // Start is called before the first frame update
    public override void Start()
    {
        instance = this;
        // The screen centre, for example (540, 960) on a 1080x1920 screen.
        originalPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
        hidePos = GetHidePos();
        SetUpButtonChangeTheme();
        // The panel starts at hidePos, so it sits off-screen until it is shown.
        panelMain.transform.position = hidePos;
        InitButton();
        SetUpText();
        // Deactivating here also stops Update, so Escape is only handled while the panel is
        // active.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Escape (the Android back key) acts like the resume button, including its CanvasGift
        // check.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ButtonResume();
        }
    }

    void SetUpText() {
        txtTitle.text = LocalizationManager.instance.GetLocalizedValue("tenx_pause_title");
        txtBest.text = LocalizationManager.instance.GetLocalizedValue("tenx_gov_best");
        txtScore.text = LocalizationManager.instance.GetLocalizedValue("tenx_gov_score");
    }

    public override void ShowPanelMain() {
        // Shapes are raised in sorting while paused, and every Did hide callback calls this again
        // with false.
        if (SpawnManager.instance) {
            SpawnManager.instance.SetSortingLayerAllAvailableShape(true);
        }
        // Labels and toggle buttons are refreshed before the base show runs, so the panel arrives
        // already up to date.
        ShowResult();
        SetUpButtonRewardAds();
        panelBgr.SetActive(true);
        InitButton();
        base.ShowPanelMain();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        // A raycast target on the background blocks input to the board behind it, and each hide
        // callback turns it off again.
        panelBgr.GetComponent<Image>().raycastTarget = true;
    }

    public override void HidePanelMain() {
        // Guards against a second hide while the tween runs, and each Did callback clears the flag
        // again.
        if (isPressedBackButton) {
            return;
        }
        isPressedBackButton = true;
        Canvas canvas = gameObject.GetComponent<Canvas>();
        // Undoes the worldCamera that DidShowPanelMain assigned.
        canvas.worldCamera = null;
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(panelMain.transform.DOMove(hidePos, 0.3f).SetEase(transitionInType));
        sequence.AppendCallback(() => { 
            DidHidePanelMain();
            return;
        });
        sequence.Play();
    }

    /// <summary>
    /// Unlike HidePanelMain, this path neither sets the guard nor clears worldCamera, and its
    /// callback re-enables touch on both GameController and BoardLogic.
    /// </summary>
    public void HidePanelMainAfterTapOverlay() {
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(panelMain.transform.DOMove(hidePos, 0.3f).SetEase(transitionInType));
        sequence.AppendCallback(() => {
            DidHidePanelMainAfterTapOverlay();
            return;
        });
        sequence.Play();
    }

    public void HidePanelMainWhenRestart() {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.worldCamera = null;
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(panelMain.transform.DOMove(hidePos, 0.3f).SetEase(transitionInType));
        sequence.AppendCallback(() => {
            // The restart runs only after the slide-out has finished.
            DidHidePanelMainWhenRestart();
            return;
        });
        sequence.Play();
    }

    public override void TapToHidePanel() {
        // Adds an EventTrigger to the background each time it is called, so a pointer-down
        // anywhere on the overlay starts the overlay hide path.
        EventTrigger eventTrigger = panelBgr.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((eventData) => { HidePanelMainAfterTapOverlay(); });
        eventTrigger.triggers.Add(entry);
    }

    public override void DidHidePanelMain() {
        if (BoardLogic.instance) {
            BoardLogic.instance.EnableTouch();
        }
        // The order mirrors ShowPanelMain in reverse: stop blocking input, lower the shapes, then
        // hide the overlay.
        panelBgr.GetComponent<Image>().raycastTarget = false;
        if (SpawnManager.instance) {
            SpawnManager.instance.SetSortingLayerAllAvailableShape(false);
        }
        panelBgr.SetActive(false);
        isPressedBackButton = false;
    }

    public void DidHidePanelMainAfterTapOverlay() {
        if (GameController.instance) {
            GameController.instance.EnableTouch();
        }
        if (BoardLogic.instance) {
            BoardLogic.instance.EnableTouch();
        }
        panelBgr.GetComponent<Image>().raycastTarget = false;
        if (SpawnManager.instance) {
            SpawnManager.instance.SetSortingLayerAllAvailableShape(false);
        }
        panelBgr.SetActive(false);
        isPressedBackButton = false;
    }

    public void DidHidePanelMainWhenRestart() {
        if (GameLogicController.instance)
        {
            // Unlike the other callbacks, this one does not re-enable touch here and instead
            // leaves the board state to RestartGame.
            GameLogicController.instance.RestartGame();
        }
        panelBgr.GetComponent<Image>().raycastTarget = false;
        if (SpawnManager.instance)
        {
            SpawnManager.instance.SetSortingLayerAllAvailableShape(false);
        }
        panelBgr.SetActive(false);
        isPressedBackButton = false;
    }

    public void InitButton() {
        InitButtonVibrate();
        InitButtonSound();
        InitButtonMusic();
    }

    public void InitButtonVibrate() {
        // Exactly one button of each On/Off pair is visible, and it reflects the current setting.
        if (GameLogicController.instance.canVibrate) {
            buttonVibrateOn.gameObject.SetActive(true);
            buttonVibrateOff.gameObject.SetActive(false);
        } else {
            buttonVibrateOn.gameObject.SetActive(false);
            buttonVibrateOff.gameObject.SetActive(true);
        }
    }

    public void InitButtonSound() {
        // Sound counts as on only when CheckSoundIsOn returns 1, and any other value shows the Off
        // button.
        if (AudioManager.instance.CheckSoundIsOn() == 1) {
            buttonSoundOn.gameObject.SetActive(true);
            buttonSoundOff.gameObject.SetActive(false);
        } else {
            buttonSoundOn.gameObject.SetActive(false);
            buttonSoundOff.gameObject.SetActive(true);
        }
    }

    public void InitButtonMusic() {
    }

    public void ButtonHome() {
        // The interstitial roll happens before the Home scene load is requested.
        ShowInterstitialAdsHome();
        AudioManager.instance.PlayAudioButton1();
        SceneManager.LoadScene("Home");
        FirebaseLogEvent.CallFirebaseLogEvent("button_home");
    }

    public void ButtonResume() {
        // While a gift canvas exists, resume is ignored, whether it comes from the button or from
        // Escape.
        if (CanvasGift.instance)
        {
            return;
        }
        AudioManager.instance.PlayAudioButton1();
        HidePanelMain();
        FirebaseLogEvent.CallFirebaseLogEvent("button_resume");
    }

    public void ButtonRestart() {
        // The ad roll, the click sound and the slide-out all start together, and the actual
        // restart waits for the tween callback.
        ShowInterstitialAds();
        AudioManager.instance.PlayAudioButton1();
        HidePanelMainWhenRestart();
        FirebaseLogEvent.CallFirebaseLogEvent("button_restart");
        if (BoardLogic.instance) {
            // A separate event is logged for rotate mode, but only when BoardLogic is present.
            if (BoardLogic.instance.isRotateMode)
            {
                FirebaseLogEvent.CallFirebaseLogEvent("pause_restart_game_rotate");
            }
            else
            {
                FirebaseLogEvent.CallFirebaseLogEvent("pause_restart_game");
            }
        }
    }

    public void ButtonSoundOn() {
        AudioManager.instance.PlayAudioButton1();
        // Both sound handlers call the same toggle, so they differ only in the event they log.
        AudioManager.instance.ToggleSound();
        FirebaseLogEvent.CallFirebaseLogEvent("button_sound_on");
    }

    public void ButtonSoundOff() {
        AudioManager.instance.PlayAudioButton1();
        AudioManager.instance.ToggleSound();
        FirebaseLogEvent.CallFirebaseLogEvent("button_sound_off");
    }

    public void ButtonMusicOn() {
        AudioManager.instance.PlayAudioButton1();
        FirebaseLogEvent.CallFirebaseLogEvent("button_music_on");
    }

    public void ButtonMusicOff() {
        AudioManager.instance.PlayAudioButton1();
        FirebaseLogEvent.CallFirebaseLogEvent("button_music_off");
    }

    public void ButtonVibrateOn() {
        AudioManager.instance.PlayAudioButton1();
        if (GameLogicController.instance)
        {
            // Both vibrate handlers flip the setting, and each call is skipped silently if
            // GameLogicController is absent.
            GameLogicController.instance.ToggleVibrate();
        }
        FirebaseLogEvent.CallFirebaseLogEvent("button_vibrate_on");
    }

    public void ButtonVibrateOff() {
        AudioManager.instance.PlayAudioButton1();
        if (GameLogicController.instance)
        {
            GameLogicController.instance.ToggleVibrate();
        }
        FirebaseLogEvent.CallFirebaseLogEvent("button_vibrate_off");
    }

    public void ButtonBuyMagicHat() {
        AudioManager.instance.PlayAudioButton1();
        Purchaser.instance.Buy3MagicHats();
        FirebaseLogEvent.CallFirebaseLogEvent("button_buy_magic_hat");
    }

    public void ShowInterstitialAdsHome() {
        // Range(1, 101) on ints yields 1 to 100, so a value of 30 shows an ad about 30% of the
        // time, 0 never shows one and 100 always does.
        if (UnityEngine.Random.Range(1, 101) <= FirebaseRemoteConfig.intersHomePercent)
        {
            AdsManager.instance.ShowInterstitial();
        }
    }

    public void ShowInterstitialAds() {
        if (UnityEngine.Random.Range(1, 101) <= FirebaseRemoteConfig.intersReplayPercent)
        {
            AdsManager.instance.ShowInterstitial();
        }
    }
    //------------------------Change Theme------------------
    public void ButtonToggleTheme() {
        AudioManager.instance.PlayAudioButton1();
        CanvasBackground.instance.ToggleTheme();
        // After the toggle, the overlay copies the new background colour so the two stay matched.
        panelBgr.GetComponent<Image>().color = CanvasBackground.instance.background.color;
    }

    public void SetUpButtonChangeTheme() {
        panelBgr.GetComponent<Image>().color = CanvasBackground.instance.background.color;
        // The visible button offers the other theme: during the day the Night button shows.
        if (CanvasBackground.instance.isDay)
        {
            btnNight.gameObject.SetActive(true);
            btnDay.gameObject.SetActive(false);
        }
        else {
            btnNight.gameObject.SetActive(false);
            btnDay.gameObject.SetActive(true);
        }
    }
    //------------------------Show Result--------------------

    public void ShowResult() {
        // Both controllers are checked in turn, so GameLogicController's values overwrite
        // GameController's when both exist.
        if (GameController.instance) {
            labelScore.text = GameController.instance.score.ToString();
            labelBestScore.text = GameController.instance.bestScore.ToString();
        }
        if (GameLogicController.instance) {
            labelScore.text = GameLogicController.instance.score.ToString();
            labelBestScore.text = GameLogicController.instance.bestScore.ToString();
        }
    }

    public void SetUpButtonRewardAds() {
        // The coroutine runs on this component, so Unity stops it if this object is deactivated.
        StartCoroutine(AdsManager.instance.WaitForRewardAdsLoaded());
    }

    public void ButtonRewardAds() {
        AdsManager.instance.ShowRewardBasedVideo();
    }

    public void CallAnimationWatchRewardAds() {
        CanvasGift _canvasGift = Instantiate(CanvasMainGame.instance.prefabPanelGift, CanvasMainGame.instance.transform.parent.transform).GetComponent<CanvasGift>();
        // The integer Range(1, 4) yields 1, 2 or 3, and the same value is shown in the gift panel,
        // added to the stock, saved and then displayed in the counter.
        int _value = UnityEngine.Random.Range(1, 4);
        _canvasGift.giftValue = _value;
        MagicHatManager.instance.AddMagicHat(_value);
        MagicHatManager.instance.SaveMagicHatInfo();
        CanvasMainGame.instance.SetTextQuantityMagicHat(MagicHatManager.instance.GetNumOfMagicHat());
    }

    public override void DidShowPanelMain() 
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        // This assigns the main camera at plane distance 1 in layer Default with order 2, and the
        // hide paths that clear worldCamera undo it.
        canvas.worldCamera = Camera.main;
        canvas.planeDistance = 1;
        canvas.sortingLayerName = "Default";
        canvas.sortingOrder = 2;
    }

    public void ButtonRate() {
        AudioManager.instance.PlayAudioButton1();
        FirebaseLogEvent.CallFirebaseLogEvent("rate_game");
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void ButtonLeaderboard() {
        AudioManager.instance.PlayAudioButton1();
        LeaderboardManager.instance.ShowLeaderboard();
    }
}
