/*
 * Loads and shows banner, interstitial and rewarded video ads through the Google Mobile Ads
 * plugin, and routes the rewarded video's outcome back to whichever game canvas is open. Start
 * hooks the events of the shared rewarded video and preloads one video. Unless PlayerPrefs holds a
 * nonzero didRestore, Start also creates and shows a bottom banner. Interstitials are created on
 * demand and recreated after each close. The rewarded flow spans three steps: the opening handler
 * sets callRewardAds, the reward handler sets videoShown, and OnApplicationPause reads both flags
 * on resume to run CallAnimation or CallAnimationWhenCloseAds before clearing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    private BannerView bannerView;
    public InterstitialAd interstitial;
    /// <summary>
    /// Taken from RewardBasedVideoAd.Instance in Start, so Start must have run before the rewarded
    /// methods or GetRewardAds are used.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Set when a rewarded video opens and cleared on the next resume, it tells OnApplicationPause
    /// that a rewarded outcome is waiting.
    /// </summary>
    bool callRewardAds;
    /// <summary>
    /// Set only when the plugin reports a reward; on resume it picks the rewarded path over the
    /// closed-without-reward path.
    /// </summary>
    bool videoShown;

    /// <summary>
    /// When true, a resume may show an interstitial; ShowRewardBasedVideo clears it, so coming back
    /// from a rewarded video shows none, and the resume after that sets it again.
    /// </summary>
    public bool isOpenApp;

    private string adBanner = "YOUR_BANNER_AD_UNIT_ID";
    private string adInterstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    private string adRewarded = "YOUR_REWARDED_AD_UNIT_ID";

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Handlers are attached once here because the same rewarded video object is reused for
        // every load.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Called when an ad request has successfully loaded.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;


        this.RequestRewardedVideo();

        // A didRestore of 0, which includes a missing key, requests and shows the banner; any
        // other value suppresses it.
        if (PlayerPrefs.GetInt("didRestore") == 0)
        {
            this.RequestBanner();
            this.ShowBanner();
        }
        else
        {
            if (bannerView != null)
            {
                this.HideBanner();
            }
        }

        instance = this;

        DontDestroyOnLoad(this);
    }

    public RewardBasedVideoAd GetRewardAds()
    {
        return rewardBasedVideo;
    }

    public void RequestBanner()
    {
        // Each call builds a new bottom-anchored banner and attaches its handlers before loading.
        bannerView = new BannerView(adBanner, CalculateBannerHeight(), AdPosition.Bottom);
        // Called when an ad request has successfully loaded.
        this.bannerView.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        this.bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is clicked.
        this.bannerView.OnAdOpening += HandleOnAdOpened;
        // Called when the user returned from the app after an ad click.
        this.bannerView.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.bannerView.OnAdLeavingApplication += HandleOnAdLeftApplication;

        // Create an empty ad request.
        AdRequest request = CreateAdRequest();
        // Load the banner with the request.
        this.bannerView.LoadAd(request);
    }

    /// <summary>
    /// Compares screen height with 720 times a density scale of dpi/160 rounded to an int: heights
    /// up to that limit get AdSize.Banner, taller ones SmartBanner, and the aspect test leads to
    /// SmartBanner either way. Example: dpi 320 gives scale 2 and a limit of 1440, so a 1280-pixel
    /// screen gets Banner and a 2340-pixel screen gets SmartBanner. A dpi below 80 rounds the scale
    /// to 0, so every height gets SmartBanner.
    /// </summary>
    public AdSize CalculateBannerHeight()
    {
        var dpi = Screen.dpi;
        var aspectRatio = (float)Screen.width / Screen.height;
        if (Screen.height <= 400 * Mathf.RoundToInt(dpi / 160f))
        {
            return AdSize.Banner;
        }

        if (Screen.height <= 720 * Mathf.RoundToInt(dpi / 160f))
        {
            return AdSize.Banner;
        }

        if (aspectRatio < 0.7F)
        {
            return AdSize.SmartBanner;
        }

        return AdSize.SmartBanner;
    }

    public void ShowBanner()
    {
        // Shows only while didRestore is 0; otherwise it hides any existing banner instead.
        if (PlayerPrefs.GetInt("didRestore") == 0)
        {
            bannerView.Show();
        }
        else
        {
            if (bannerView != null)
            {
                this.HideBanner();
            }
        }

    }

    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    #region Event handlers

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: "
                         + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleOnAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #endregion

    public void RequestInterstitial()
    {
        // The previous ad and its handlers are released before a new one is made.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        // Handlers go on each new instance because every request makes a fresh InterstitialAd.
        interstitial = new InterstitialAd(adInterstitial);

        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += HandleOnAdInterstitialLoaded;
        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += HandleOnAdInterstitialFailedToLoad;
        // Called when an ad is shown.
        this.interstitial.OnAdOpening += HandleOnAdInterstitialOpened;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += HandleOnAdInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += HandleOnAdInterstitialLeftApplication;

        // Create an empty ad request.
        AdRequest request = CreateAdRequest();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    /// <summary>
    /// Does nothing until RequestInterstitial has created an ad.
    /// </summary>
    public void ShowInterstitial()
    {
        if (interstitial == null)
        {
            return;
        }

        // A loaded ad shows only while didRestore is 0. An unloaded one triggers a new request, so
        // this show attempt is dropped rather than deferred.
        if (interstitial.IsLoaded())
        {
            if (PlayerPrefs.GetInt("didRestore") == 0)
                interstitial.Show();
        }
        else
        {
            this.RequestInterstitial();
        }
    }

    #region Event handlers

    public void HandleOnAdInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleOnAdInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: "
                         + args.Message);
    }

    public void HandleOnAdInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleOnAdInterstitialClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
        // Reloads at once so the next ShowInterstitial finds a ready ad; RequestInterstitial
        // destroys the closed one first.
        this.RequestInterstitial();
    }

    public void HandleOnAdInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #endregion

    #region rewarded video ad

    public void RequestRewardedVideo()
    {


        rewardBasedVideo.LoadAd(CreateAdRequest(), adRewarded);
    }

    public void ShowRewardBasedVideo()
    {


        // When loaded, shows the video and clears isOpenApp, so the resume that follows skips the
        // interstitial. When not loaded, hides the game-over reward buttons and starts a new load,
        // so this call only prepares a later attempt.
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            isOpenApp = false;
            if (CanvasGameoverAds.instance)
                CanvasGameoverAds.instance.buttonRewardAds.gameObject.SetActive(true);
            if (CanvasGameover.instance)
                CanvasGameover.instance.buttonRewardAds.gameObject.SetActive(true);
        }
        else
        {
            if (CanvasGameoverAds.instance)
                CanvasGameoverAds.instance.buttonRewardAds.gameObject.SetActive(false);
            if (CanvasGameover.instance)
                CanvasGameover.instance.buttonRewardAds.gameObject.SetActive(false);
            this.RequestRewardedVideo();
            MonoBehaviour.print("Reward based video ad is not ready yet");
        }
    }

    #region Event handlers

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        // Marks that a rewarded video was shown, so the next resume handles its outcome.
        callRewardAds = true;
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        // Each close starts loading the next video; WaitForRewardAdsLoaded waits for this load.
        this.RequestRewardedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        // Only the reward event sets this, so a video closed early leaves it false and the
        // close-without-reward path runs.
        videoShown = true;
    }

    /// <summary>
    /// Runs on resume when a rewarded video opened but granted no reward. Each open canvas is
    /// handled on its own: game-over and pause buttons wait for the next load, and the home video
    /// panel and gift button reflect whether a video is ready at this moment.
    /// </summary>
    public void CallAnimationWhenCloseAds()
    {
        if(CanvasGameoverAds.instance)
        {
            CanvasGameoverAds.instance.HidePanelMain();
            FirebaseLogEvent.CallFirebaseLogEvent("close_rewardads_gameover2");
        }
        if (CanvasGameover.instance)
        {
            StartCoroutine(WaitForRewardAdsLoaded());
            FirebaseLogEvent.CallFirebaseLogEvent("close_rewardads_gameover3");
        }
        if (CanvasPause.instance)
        {
            StartCoroutine(WaitForRewardAdsLoaded());
            FirebaseLogEvent.CallFirebaseLogEvent("close_rewardads_pause");
        }
        if (CanvasHome.instance)
        {
            CanvasHome.instance.panelVideo.SetActive(rewardBasedVideo.IsLoaded());
            CanvasHome.instance.btnGift.interactable = rewardBasedVideo.IsLoaded();
            FirebaseLogEvent.CallFirebaseLogEvent("close_rewardads_gift");
        }
    }

    /// <summary>
    /// Runs on resume after a reward. Every canvas singleton present plays its reward animation and
    /// logs a Firebase event, and the game-over and pause reward buttons stay hidden until the next
    /// video loads.
    /// </summary>
    public void CallAnimation()
    {
        if (CanvasGameoverAds.instance)
        {
            CanvasGameoverAds.instance.HidePanelMainAfterWatchAds();
            if (GameLogicController.instance)
            {
                if (BoardLogic.instance.isRotateMode)
                {
                    FirebaseLogEvent.CallFirebaseLogEvent("use_box_ads_rotate");
                }
                else
                {
                    FirebaseLogEvent.CallFirebaseLogEvent("use_box_ads_normal");
                }
            }
        }
        if (CanvasGameover.instance)
        {
            StartCoroutine(WaitForRewardAdsLoaded());
            CanvasMainGame.instance.CallAnimationWatchRewardAds();
            FirebaseLogEvent.CallFirebaseLogEvent("rewardads_gameover");
        }
        if (CanvasPause.instance && CanvasPause.instance.panelBgr.activeSelf)
        {
            StartCoroutine(WaitForRewardAdsLoaded());
            CanvasPause.instance.CallAnimationWatchRewardAds();
            FirebaseLogEvent.CallFirebaseLogEvent("rewardads_pause");
        }
        if(CanvasHome.instance)
        {
            CanvasHome.instance.ShowPanelGift();
            StartCoroutine(CanvasHome.instance.WaitForAdsLoaded());
            FirebaseLogEvent.CallFirebaseLogEvent("rewardads_gift");
        }
    }

    /// <summary>
    /// Hides the reward buttons, then checks IsLoaded each frame until a video is ready and shows
    /// them again. The pause button is shown again only if its panel is still active, and if no
    /// video ever loads the buttons stay hidden.
    /// </summary>
    public IEnumerator WaitForRewardAdsLoaded()
    {
        if (CanvasGameover.instance)
        {
            CanvasGameover.instance.buttonRewardAds.gameObject.SetActive(false);
        }
        if (CanvasPause.instance && CanvasPause.instance.panelBgr.activeSelf)
        {
            CanvasPause.instance.btnRewardAds.gameObject.SetActive(false);
        }
        yield return new WaitUntil(() => rewardBasedVideo.IsLoaded());
        if (CanvasGameover.instance)
        {
            CanvasGameover.instance.buttonRewardAds.gameObject.SetActive(true);
        }
        if (CanvasPause.instance && CanvasPause.instance.panelBgr.activeSelf)
        {
            CanvasPause.instance.btnRewardAds.gameObject.SetActive(true);
        }
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    #endregion


    #endregion

    /// <summary>
    /// Builds a request with no extra options; all three ad types share it.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
                .Build();
    }

    /// <summary>
    /// Pausing clears the valdalor_checkopen flag. On resume with isOpenApp true, the flag is set
    /// back to 1 and an interstitial shows with a chance of intersSplashAdsPercent out of 100.
    /// Otherwise an interstitial is only requested and isOpenApp is set, so a later resume can show
    /// it. Example: at 30 percent, Random.Range(1, 101) yields 1 to 100, and 1 to 30 show the ad.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            PlayerPrefs.SetInt("valdalor_checkopen", 0);
        }
        else
        {
            if (isOpenApp)
            {
                PlayerPrefs.SetInt("valdalor_checkopen", 1);
            }
            if (PlayerPrefs.GetInt("valdalor_checkopen") == 1)
            {
                if (UnityEngine.Random.Range(1, 101) <= FirebaseRemoteConfig.intersSplashAdsPercent)
                {
                    ShowInterstitial();
                }
            }
            else
            {

                RequestInterstitial();

                isOpenApp = true;
                PlayerPrefs.SetInt("valdalor_checkopen", 1);
            }

            // Rewarded leads to CallAnimation and closed without reward leads to
            // CallAnimationWhenCloseAds; videoShown resets only on the rewarded path,
            // callRewardAds on both.
            if (callRewardAds)
            {
                Debug.Log("_Reward Ads");
                if(videoShown)
                {
                    Debug.Log("_Rewarded");
                    CallAnimation();
                    videoShown = false;
                }
                else
                {
                    Debug.Log("_Closed");
                    CallAnimationWhenCloseAds();
                }
                callRewardAds = false;
            }
        }
    }

    public void Update()
    {

    }
}
