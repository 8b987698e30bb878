/*
 * Runs the home screen: its buttons load game and tutorial scenes, open the setting, skin and
 * more-games canvases, and handle the free gift. The gift has two states, told apart by the
 * button's sprite. When ready, a tap opens CanvasGift and adds magic hats. While waiting, a
 * countdown runs and a tap shows a reward video once one has loaded. CanvasGift's Start calls
 * StartCountTimeToNextGift, which saves the start time of day and the day number. Update counts
 * the seconds down, and ResumeCountTimeToNextGift rebuilds the remaining time from the saved start
 * on Start and when the app returns from pause.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System;


public class CanvasHome : CanvasGame
{
    public static CanvasHome instance;

    /// <summary>
    /// A first-open key reads 0 until it is set, for example by ButtonTutorial, and while it is 0
    /// the matching play button loads a tutorial scene.
    /// </summary>
    public static string key_first_open = "KEY_FIRST_OPEN";
    public static string key_first_open_rotate = "KEY_FIRST_OPEN_ROTATE";
    /// <summary>
    /// Start of the gift wait as seconds since midnight, and its day as whole days since
    /// DateTime.MinValue. Resume uses both.
    /// </summary>
    public static string time_start_to_wait_gift = "KEY_START_WAIT_GIFT";
    public static string day_start_to_wait_gift = "KEY_START_WAIT_GIFT_DAY";
    public static string key_time_to_next_gift = "TIME_NEXT_GIFT";
    /// <summary>
    /// Holds 1 while a gift wait runs, so Start resumes the countdown instead of showing the gift
    /// as ready.
    /// </summary>
    public static string check_wait_gift = "KEY_CHECK_WAIT";
    /// <summary>
    /// Set to 1 as soon as the update popup is scheduled, so the popup is scheduled on one launch
    /// only.
    /// </summary>
    public static string check_user_ver115 = "KEY_V1_2";

    public Button btnGift;
    public Text textTime;
    public ButtonMoreGames buttonMoreGames;
    public Image imgGift;
    public Sprite sprActive;
    public Sprite sprDeactive;

    public Button btnDay;
    public Button btnNight;

    public Text bestScore;
    public Image imgCup;

    public Button btnMoregames;
    public GameObject particle;

    public GameObject panelNumber;
    public GameObject panelVideo;
    /// <summary>
    /// Seconds left in the gift wait. Update lowers it each frame, and it is rebuilt from the saved
    /// start rather than saved itself.
    /// </summary>
    public float seconds;
    public bool isWaitForNextGift;
    /// <summary>
    /// Whole wait in seconds, from remote config hours; for example, 2 hours gives 7200. It is read
    /// when the object is created and read again by StartCountTimeToNextGift.
    /// </summary>
    float timeToNextGift = FirebaseRemoteConfig.freeGiftTime * 60 * 60;

    Color color = new Color(1f, 1f, 0.3f, 1f);

    public void Awake ()
    {
        instance = this;

    }
    public override void Start()
    {
        if (PlayerPrefs.GetInt(check_wait_gift) == 1)
        {
            ResumeCountTimeToNextGift();

        }
        else
        {
            SetActiveButtonGift(true);
        }

        Debug.Log(GameState.GetInstance().currentScore);
        SetUpLabelBestScore();
        SetUpButtonChangeTheme();
        LoadDataNewGame();
        if (PlayerPrefs.GetInt(check_user_ver115, 0) == 0)
        {
            StartCoroutine(ShowNotiNewUpdate());
        }

    }
    public void Update()
    {
        if (isWaitForNextGift)
        {
            UpdateTimeToNextGift();
        }
    }
    /// <summary>
    /// On pause only the waiting flag is written. On return the remaining time is recomputed from
    /// the saved start, which changes nothing once StopCountTimeToNextGift has deleted that start.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (isWaitForNextGift)
            {
                SaveTimeNextGift();
            }

        }
        else
        {
            ResumeCountTimeToNextGift();
        }
    }

    public void OnApplicationQuit()
    {
        if (isWaitForNextGift)
        {
            SaveTimeNextGift();
        }
    }


    public void LoadDataNewGame()
    {
        // Offline, both buttons are hidden. Online, the more-games button shows, and the
        // promoted-game button shows only if remote config gives a non-empty name.
        if (NetWorkState.IsOnline())
        {
            Debug.Log(FirebaseRemoteConfig.newGame + "_______________________");
            if (FirebaseRemoteConfig.newGame != null && FirebaseRemoteConfig.newGame != string.Empty)
            {
                buttonMoreGames.gameObject.SetActive(true);
                buttonMoreGames.LoadData(FirebaseRemoteConfig.newGame, 4);
            }
            else
            {
                buttonMoreGames.gameObject.SetActive(false);
            }
            btnMoregames.gameObject.SetActive(true);
        }
        else
        {
            btnMoregames.gameObject.SetActive(false);
            buttonMoreGames.gameObject.SetActive(false);
        }

    }

    public IEnumerator ShowNotiNewUpdate()
    {
        // The flag is written before the wait, so the popup is not scheduled again on a later
        // launch even if the fetch never completes during this one.
        PlayerPrefs.SetInt(check_user_ver115, 1);
        yield return new WaitUntil(() =>
        {
            return FirebaseRemoteConfig.instance.isFetchedData;
        });
        Debug.Log(Application.version);
        GameObject prefabPanelNotiUpdate = Resources.Load<GameObject>("Prefab/Canvas/CanvasRankingShowNotiUpdate");
        Instantiate(prefabPanelNotiUpdate, gameObject.transform.parent.transform);
        FirebaseLogEvent.CallFirebaseLogEvent("show_popup_update");

    }

    public void ButtonPlay()
    {
        if (PlayerPrefs.GetInt(key_first_open, 0) == 0)
        {
            AudioManager.instance.PlayAudioButton1();
            SceneManager.LoadScene("Tutorial1");

        }
        else
        {
            AudioManager.instance.PlayAudioButton1();
            SceneManager.LoadScene("MainGameNewLogic");
        }
        FirebaseLogEvent.CallFirebaseLogEvent("button_play");

    }

    public void ButtonPlayRotate()
    {
        Debug.Log("Button Play Rotate");
        AudioManager.instance.PlayAudioButton1();
        if (PlayerPrefs.GetInt(key_first_open_rotate, 0) == 0)
        {
            SceneManager.LoadScene("TutorialRotate1");

        }
        else
        {
            SceneManager.LoadScene("MainGameRotateNewLogic");

        }
        FirebaseLogEvent.CallFirebaseLogEvent("button_play_rotate");

    }

    public void ButtonRate()
    {
        AdsManager.instance.isOpenApp = false;
        AudioManager.instance.PlayAudioButton1();
        //OPEN URL STORE RATE
        FirebaseLogEvent.CallFirebaseLogEvent("rate_game");

        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void ButtonLeaderboard()
    {
        Debug.Log("Button Leaderboard");
        AudioManager.instance.PlayAudioButton1();
        LeaderboardManager.instance.ShowLeaderboard();

    }

    public void ButtonTutorial()
    {
        Debug.Log("Button Tutorial");
        // Both first-open keys are set here, so later taps on the play buttons go straight to the
        // main scenes.
        if (PlayerPrefs.GetInt(key_first_open, 0) == 0)
        {
            PlayerPrefs.SetInt(key_first_open, 1);
        }
        if (PlayerPrefs.GetInt(key_first_open_rotate, 0) == 0)
        {
            PlayerPrefs.SetInt(key_first_open_rotate, 1);
        }
        AudioManager.instance.PlayAudioButton1();
        SceneManager.LoadScene("Tutorial1");
        FirebaseLogEvent.CallFirebaseLogEvent("quick_help");

    }

    public void ButtonSetting()
    {
        //hien thi panel setting
        Debug.Log("Button Setting");
        AudioManager.instance.PlayAudioButton1();
        GameObject prefab = Resources.Load<GameObject>("Prefab/Canvas/CanvasSetting");
        Instantiate(prefab, gameObject.transform.parent.transform);
        FirebaseLogEvent.CallFirebaseLogEvent("button_setting");

    }

    public void ButtonSkin()
    {
        //hien thi panel skin
        Debug.Log("Button Skin");
        AudioManager.instance.PlayAudioButton1();
        GameObject prefab = Resources.Load<GameObject>("Prefab/Canvas/CanvasSkin");
        Instantiate(prefab, gameObject.transform.parent.transform);
        FirebaseLogEvent.CallFirebaseLogEvent("button_skin");

    }

    public void ButtonGift()
    {
        Debug.Log("Button Gift");
        AudioManager.instance.PlayAudioButton1();

        // The waiting sprite leads to a reward video only when one is loaded, and the ready sprite
        // opens the gift. In any other case only the event is logged.
        if (btnGift.GetComponent<Image>().sprite == sprDeactive && btnGift.interactable && AdsManager.instance.GetRewardAds().IsLoaded())
        {
            AdsManager.instance.ShowRewardBasedVideo();

        }
        else if (btnGift.GetComponent<Image>().sprite == sprActive && btnGift.interactable)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefab/Canvas/Gift/CanvasGift");
            GameObject myClone = Instantiate(prefab, gameObject.transform.parent.transform);
            CanvasGift myCanvasGift = myClone.GetComponent<CanvasGift>();
            // giftValue is set before the new canvas's Start runs, which puts the value on its
            // label. The hats are added and saved at once, before the animation plays.
            int value = FirebaseRemoteConfig.freeGiftValue;
            myCanvasGift.giftValue = value;
            MagicHatManager.instance.AddMagicHat(value);
            MagicHatManager.instance.SaveMagicHatInfo();
        }
        FirebaseLogEvent.CallFirebaseLogEvent("button_gift");


    }

    /// <summary>
    /// Same as the ready branch of ButtonGift, but with isWatchAds set and no check of the button
    /// state.
    /// </summary>
    public void ShowPanelGift()
    {
        GameObject prefab = Resources.Load<GameObject>("Prefab/Canvas/Gift/CanvasGift");
        GameObject myClone = Instantiate(prefab, gameObject.transform.parent.transform);
        CanvasGift myCanvasGift = myClone.GetComponent<CanvasGift>();
        int value = FirebaseRemoteConfig.freeGiftValue;
        myCanvasGift.giftValue = value;
        myCanvasGift.isWatchAds = true;
        MagicHatManager.instance.AddMagicHat(value);
        MagicHatManager.instance.SaveMagicHatInfo();
    }

    public IEnumerator WaitForAdsLoaded()
    {

        panelVideo.SetActive(false);
        // The button stays disabled until a reward video is loaded. This coroutine is started by
        // each SetActiveButtonGift(false).
        btnGift.interactable = false;
        yield return new WaitUntil(() =>
        {
            return AdsManager.instance.GetRewardAds().IsLoaded();
        });
        // The video overlay belongs to a gift still waiting; a gift already active keeps its look.
        panelVideo.SetActive(isWaitForNextGift);
        btnGift.interactable = true;
    }

    public void StartCountTimeToNextGift()
    {

        Debug.Log("StartCountTimeToNextGift");
        timeToNextGift = FirebaseRemoteConfig.freeGiftTime * 60 * 60;
        // The time of day and the day are stored, so a resume counts the whole days between.
        TimeSpan time = DateTime.Now.TimeOfDay;
        float totalSeconds = (float)time.TotalSeconds;

        PlayerPrefs.SetFloat(time_start_to_wait_gift, totalSeconds);
        PlayerPrefs.SetInt(day_start_to_wait_gift, (DateTime.Today - DateTime.MinValue).Days);
        textTime.gameObject.SetActive(true);
        isWaitForNextGift = true;

        seconds = timeToNextGift;
        // Writes the waiting flag as 1. The full wait set in seconds is then counted down by
        // Update.
        SaveTimeNextGift();
        SetActiveButtonGift(false);
    }



    public void StopCountTimeToNextGift()
    {

        isWaitForNextGift = false;
        // Writes 0 and deletes the saved start, so a later Resume finds no start and leaves the
        // state alone.
        PlayerPrefs.SetInt(check_wait_gift, isWaitForNextGift ? 1 : 0);
        if (!isWaitForNextGift)
        {
            PlayerPrefs.DeleteKey(time_start_to_wait_gift);

        }
        seconds = 0;
    }

    public void ResumeCountTimeToNextGift()
    {
        //lay thoi gian bat dau tinh time
        float startGetGiftTime = PlayerPrefs.GetFloat(time_start_to_wait_gift, 0);
        // A stored 0 is read as no saved start, and then nothing here changes, the button
        // included.
        if (startGetGiftTime != 0)
        {
            isWaitForNextGift = true;
            //Lay thoi gian hien tai
            TimeSpan timeNow = DateTime.Now.TimeOfDay;
            TimeSpan startTime = TimeSpan.FromSeconds(startGetGiftTime);
            //Lay ra quang thoi gian de duoc nhan gift
            TimeSpan subtractTime = timeNow - startTime;
            // The days since the start day are added; a wait saved without its day counts as today.
            int today = (DateTime.Today - DateTime.MinValue).Days;
            subtractTime += TimeSpan.FromDays(today - PlayerPrefs.GetInt(day_start_to_wait_gift, today));
            // A negative gap, in a wait saved without its day, means midnight passed. For example,
            // a start at 23:00 and now 01:00 gives -22h, which plus one day is 2h.
            if (subtractTime < TimeSpan.Zero)
            {
                subtractTime += TimeSpan.FromDays(1);
            }
            // For example, with a 2 hour wait, a start at 22:00 one day and now 01:00 the next
            // gives -21h plus one day, 3h elapsed. So seconds is 7200 - 10800 = -3600.
            float totalSeconds = timeToNextGift - (float)subtractTime.TotalSeconds;
            seconds = totalSeconds;

            // The else case covers both an expired wait and a remaining time above the full wait.
            // For an expired wait isWaitForNextGift stays true, so the next Update finds seconds
            // at or below 0 and runs the stop path in UpdateTimeToNextGift.
            if (seconds > 0 && seconds <= timeToNextGift)
            {
                SetActiveButtonGift(false);
                textTime.gameObject.SetActive(true);
            }
            else
            {
                SetActiveButtonGift(true);
                textTime.gameObject.SetActive(false);

            }
        }
    }

    public void SaveTimeNextGift()
    {
        // Only the flag is saved here. The start time is written by StartCountTimeToNextGift
        // alone, and the remaining seconds are rebuilt from it on resume.
        PlayerPrefs.SetInt(check_wait_gift, isWaitForNextGift ? 1 : 0);
        if (!isWaitForNextGift)
        {
            PlayerPrefs.DeleteKey(time_start_to_wait_gift);

        }
    }

    public void UpdateTimeToNextGift()
    {
        // The label shows the time taken before this frame's subtraction; for example, 3725.4
        // seconds reads 01:02:05.
        TimeSpan time = TimeSpan.FromSeconds(seconds);
        seconds -= Time.deltaTime;
        if (seconds <= 0)
        {
            textTime.gameObject.SetActive(false);
            StopCountTimeToNextGift();
            // Clears the key GetRemainingTime reads, so that method falls back to the full wait.
            PlayerPrefs.DeleteKey(key_time_to_next_gift);
            Debug.Log("Delete Key");
            SetActiveButtonGift(true);
            return;
        }
        string run = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        textTime.text = run;

    }

    public void SetActiveButtonGift(bool value)
    {
        if (value)
        {
            btnGift.interactable = true;
            panelVideo.SetActive(false);
            // The sprite is the state ButtonGift checks, so it must match the value passed here.
            btnGift.GetComponent<Image>().sprite = sprActive;
        }
        else
        {
            StartCoroutine(WaitForAdsLoaded());
            btnGift.GetComponent<Image>().sprite = sprDeactive;
        }

        var rt = btnGift.GetComponent<RectTransform>();
        GameObject prefabPartialGift = Resources.Load<GameObject>("Prefabs/particle_star_gift");
        Debug.Log("SetActiveButtonGift" + value);
        if (value)
        {
            panelNumber.SetActive(true);

            // The old loop is killed first so punch tweens do not stack on the button. The new one
            // loops endlessly under the id "anim_gift".
            if (DOTween.IsTweening("anim_gift"))
            {
                DOTween.Kill("anim_gift");
            }
            rt.localEulerAngles = new Vector3(0, 0, 0);
            Debug.Log(btnGift.transform.position + "________");
            Tweener tweener = rt.DOPunchRotation(new Vector3(0f, 0f, 10f), 5, 4, 0.21f).SetId("anim_gift").SetLoops(-1);
            tweener.OnStepComplete(() =>
            {
                // Each finished punch leaves a star burst at the button, destroyed after 1.5 s.
                // The field keeps only the latest burst, which the false branch destroys.
                particle = Instantiate(prefabPartialGift, btnGift.transform.position, Quaternion.identity, gameObject.transform.parent.transform);

                // While the settings canvas is open, the particles get sorting order 1.
                if (CanvasSetting.instance)
                {
                    particle.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 1;
                }

                Destroy(particle, 1.5f);
            });
        }
        else
        {

            panelNumber.SetActive(false);

            panelVideo.GetComponent<DOTweenAnimation>().DOPlay();
            DOTween.Kill("anim_gift");
            rt.localScale = Vector3.one;
            rt.localEulerAngles = new Vector3(0, 0, 0);
            if (particle != null)
            {
                Destroy(particle);
            }
        }
    }

    public float GetRemainingTime()
    {
        // Falls back to the full wait when the key is absent.
        float value = PlayerPrefs.GetFloat(key_time_to_next_gift, timeToNextGift);
        Debug.Log(value);
        return value;
    }
    public void ButtonMoregame()
    {
        Debug.Log("Button Moregame");
        AudioManager.instance.PlayAudioButton1();
        GameObject prefab = Resources.Load<GameObject>("Prefab/Canvas/CanvasMoregames");
        Instantiate(prefab, gameObject.transform.parent.transform);
        FirebaseLogEvent.CallFirebaseLogEvent("button_moregame");
    }


    public void ButtonToggleTheme()
    {

        AudioManager.instance.PlayAudioButton1();
        CanvasBackground.instance.ToggleTheme();
    }

    public void SetUpButtonChangeTheme()
    {
        // The button for the other theme is shown, so a day theme shows the night button.
        if (CanvasBackground.instance.isDay)
        {
            btnNight.gameObject.SetActive(true);
            btnDay.gameObject.SetActive(false);
        }
        else
        {
            btnNight.gameObject.SetActive(false);
            btnDay.gameObject.SetActive(true);
        }
    }

    public void SetUpLabelBestScore()
    {
        int nonRotate = ScoreManager.GetBestScoreNonRotate();
        int rotate = ScoreManager.GetBestScoreRotate();

        // The label shows the larger best score, the rotate one on a tie; for example, rotate 12
        // and non-rotate 30 shows 30. With neither above 0, the label and cup are hidden.
        if (rotate > 0 || nonRotate > 0)
        {
            bestScore.enabled = true;
            imgCup.enabled = true;
            if(rotate >= nonRotate)
            {
                bestScore.text = rotate.ToString();     
            }
            else
            {
                bestScore.text = nonRotate.ToString();     
            }
        }
        else
        {
            bestScore.enabled = false;
            imgCup.enabled = false;
        }
    }

}
