/*
 * Reads tuning values for rewards, interstitial percentages, free gifts and sharing from Firebase
 * Remote Config into public static fields that other code reads directly. Awake registers the
 * single instance and keeps it across scenes, and Start calls InitFirebase. InitFirebase sets
 * defaults, starts a fetch and, in the fetch continuation, copies each key into its static.
 * Because that copy happens after the asynchronous fetch, isFetchedData tells callers when the
 * statics hold the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase.RemoteConfig;

public class FirebaseRemoteConfig : MonoBehaviour
{
    // public object instance
    public static FirebaseRemoteConfig instance;
    // Data keys
    private static string PREFIX = "Tenx_";
    /// <summary>
    /// Every Remote Config key is PREFIX plus a name, so this one reads Tenx_MagicHatMinReward.
    /// </summary>
    private static string FBASE_MAGIC_HAT_MIN_REWARD = PREFIX + "MagicHatMinReward";
    private static string FBASE_MAGIC_HAT_MAX_REWARD = PREFIX + "MagicHatMaxReward";

    private static string FBASE_SHARE_SOCIAL_REWARD = PREFIX + "ShareOnSocialReward";
    private static string FBASE_INTERS_END_PERCENT = PREFIX + "InterstitialEndPercent";
    private static string FBASE_INTERS_HOME_PERCENT = PREFIX + "InterstitialHomePercent";
    private static string FBASE_INTERS_REPLAY_PERCENT = PREFIX + "InterstitialReplayPercent";
    private static string FBASE_INTERS_SPLASH_ADS_PERCENT = PREFIX + "InterstitialSplashAdsPercent";
    private static string FBASE_FREE_GIFT_TIME = PREFIX + "FreeGiftTime";
    private static string FBASE_FREE_GIFT_VALUE = PREFIX + "FreeGiftValue";
    private static string FBASE_SHARE_FB_END_PERCENT = PREFIX + "ShareFBEndPercent";
    private static string FBASE_NEW_GAME = PREFIX + "NewGame";
    private static string FBASE_MORE_GAMES_DATA = PREFIX + "MoreGamesData";
    private static string FBASE_LINK_SHARE_FB = PREFIX + "LinkShareFacebook";
    private static string FBASE_RANKINGS_INFO = PREFIX + "RankingsInfo";

    // Data value
    public static int magicHatMinReward = 1;
    /// <summary>
    /// These statics keep their initial values until the fetch continuation overwrites them, so
    /// code that reads them earlier sees these numbers.
    /// </summary>
    public static int magicHatMaxReward = 3;
    public static int shareSocialReward = 3;
    public static int intersEndPercent = 100;
    public static int intersHomePercent = 33;
    public static int intersReplayPercent = 33;
    public static int intersSplashAdsPercent = 100;
    public static int freeGiftTime = 4;
    public static int freeGiftValue = 3;
    public static int shareFBEndPercent = 33;
    public static string newGame = "https://images.example/new_game_icon.png";
    public static string[] moreGamesData = new string[0];
    public static string linkShareFacebook = string.Empty;
    public static string rankingsInfo = string.Empty;

    /// <summary>
    /// Set to false when a fetch starts and to true as the last step of the continuation, whether
    /// the fetch succeeded or not.
    /// </summary>
    public bool isFetchedData = false;

    private void Awake()
    {
        // Setting the instance in Awake makes it available before any Start runs; Start repeats
        // DontDestroyOnLoad.
        instance = this;
        DontDestroyOnLoad(this);
    }

    void InitFirebase()
    {
        // Defaults are keyed by the same strings that the continuation reads back, so GetValue has
        // a value for every key even before any fetch succeeds.
        Dictionary<string, object> defaults = new Dictionary<string, object>();
        defaults.Add(FBASE_MAGIC_HAT_MIN_REWARD, 1);
        defaults.Add(FBASE_MAGIC_HAT_MAX_REWARD, 3);
        defaults.Add(FBASE_SHARE_SOCIAL_REWARD, 3);
        defaults.Add(FBASE_INTERS_END_PERCENT, 100);
        defaults.Add(FBASE_INTERS_HOME_PERCENT, 33);
        defaults.Add(FBASE_INTERS_REPLAY_PERCENT, 33);
        defaults.Add(FBASE_INTERS_SPLASH_ADS_PERCENT, 100);
        defaults.Add(FBASE_FREE_GIFT_TIME, 4);
        defaults.Add(FBASE_FREE_GIFT_VALUE, 3);
        defaults.Add(FBASE_SHARE_FB_END_PERCENT, 33);
        defaults.Add(FBASE_NEW_GAME, string.Empty);
        defaults.Add(FBASE_MORE_GAMES_DATA, new string[] { });
        defaults.Add(FBASE_LINK_SHARE_FB, string.Empty);
        defaults.Add(FBASE_RANKINGS_INFO, string.Empty);

        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);

        isFetchedData = false;

        // A cache expiration of TimeSpan.Zero treats any cached config as stale, so every call
        // asks the server again.
        Task fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        // The lambda runs once the fetch task finishes, after InitFirebase has already returned.
        fetchTask.ContinueWith(task =>
        {
            // On a canceled or faulted fetch nothing is activated, but the reads below still run,
            // so the statics take whatever GetValue returns without the new fetch, such as the
            // defaults set above.
            if (task.IsCanceled || task.IsFaulted)
            {
                Debug.Log("Load Config Failed.");
            }
            else
            {
                Debug.Log("Load Config Completed.");
                // Fetched values only become visible to GetValue after ActivateFetched; skipping
                // it would leave the reads below on the older config.
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
            }
            // The long is cast to int unchecked, so a remote value above int.MaxValue wraps around
            // instead of failing.
            magicHatMinReward = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_MAGIC_HAT_MIN_REWARD).LongValue;
            magicHatMaxReward = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_MAGIC_HAT_MAX_REWARD).LongValue;
            shareSocialReward = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_SHARE_SOCIAL_REWARD).LongValue;
            intersEndPercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_INTERS_END_PERCENT).LongValue;
            intersHomePercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_INTERS_HOME_PERCENT).LongValue;
            intersReplayPercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_INTERS_REPLAY_PERCENT).LongValue;
            intersSplashAdsPercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_INTERS_SPLASH_ADS_PERCENT).LongValue;
            freeGiftTime = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_FREE_GIFT_TIME).LongValue;
            freeGiftValue = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_FREE_GIFT_VALUE).LongValue;
            shareFBEndPercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_SHARE_FB_END_PERCENT).LongValue;
            // The four string values are read into locals first and then assigned to the statics
            // together.
            string moreGamesData_ = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_MORE_GAMES_DATA).StringValue;
            string newGame_ = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_NEW_GAME).StringValue;
            string linkShareFb = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_LINK_SHARE_FB).StringValue;
            string rankingsInfo_ = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_RANKINGS_INFO).StringValue;
            // Split(',') on an empty string yields one empty element, so an empty value gives
            // moreGamesData one entry of "", while "a,b" gives two entries.
            moreGamesData = moreGamesData_.Split(',');
            newGame = newGame_;
            linkShareFacebook = linkShareFb;
            rankingsInfo = rankingsInfo_;
            Debug.Log("magicHatMinReward " + magicHatMinReward);
            Debug.Log("magicHatMaxReward " + magicHatMaxReward);
            Debug.Log("shareSocialReward " + shareSocialReward);
            Debug.Log("intersEndPercent " + intersEndPercent);
            Debug.Log("intersHomePercent " + intersHomePercent);
            Debug.Log("intersReplayPercent " + intersReplayPercent);
            Debug.Log("intersSplashAdsPercent " + intersSplashAdsPercent);
            Debug.Log("freeGiftTime " + freeGiftTime);
            Debug.Log("freeGiftValue " + freeGiftValue);
            Debug.Log("newGame " + newGame);
            Debug.Log("shareFBEndPercent " + shareFBEndPercent);
            foreach (string data in moreGamesData)
            {
                Debug.Log("data: " + data);
            }
            Debug.Log("linkShareFb " + linkShareFacebook);
            Debug.Log("rankingInfo " + rankingsInfo);
            // Set only after every static above has been assigned, so a caller that sees true
            // reads a complete set.
            isFetchedData = true;

        });
    }

    public void Start()
    {
        // The fetch starts in Start, after Awake has registered the instance.
        InitFirebase();
        DontDestroyOnLoad(this);
    }

    private void Update()
    {
    }
}
