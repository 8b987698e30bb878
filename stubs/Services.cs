// Stand-ins for the outside services the scripts call. None is rebuilt; each records what it was
// asked and answers as a device without the service would:
// - Firebase.Analytics: events are recorded and printed.
// - Firebase.RemoteConfig: serves the defaults it is given, overlaid by an optional local JSON file
//   (setting PLAYER_REMOTE_CONFIG) that plays the server.
// - GoogleMobileAds.Api: requests load at once; a reward video raises its opening, rewarded and
//   closed events with the app pause and resume a full-screen ad causes, over the next frames;
//   interstitials and banners record that they showed.
// - GooglePlayGames and UnityEngine.Social: sign-in fails; scores and the leaderboard UI are recorded.
// - VibrationManager (a device) and NativeShare (the share sheet): record and print.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static List<string> events = new List<string>();
        public static void LogEvent(string name)
        {
            events.Add(name);
            UnityEngine.Debug.Log("[analytics] " + name);
        }
    }
}

namespace Firebase.RemoteConfig
{
    public class ConfigValue
    {
        readonly object value;
        internal ConfigValue(object value) { this.value = value; }
        public long LongValue => value switch
        {
            null => 0,
            JsonElement j when j.ValueKind == JsonValueKind.Number => j.GetInt64(),
            JsonElement j => long.TryParse(j.ToString(), out var l) ? l : 0,
            string s => long.TryParse(s, out var l) ? l : 0,
            IConvertible c => c.ToInt64(null),
            _ => 0
        };
        public string StringValue => value switch
        {
            null => "",
            JsonElement j when j.ValueKind == JsonValueKind.String => j.GetString(),
            string[] a => string.Join(",", a),
            _ => value.ToString()
        };
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
        static Dictionary<string, object> fetched = new Dictionary<string, object>(), active = new Dictionary<string, object>();

        /// <summary>Setting PLAYER_REMOTE_CONFIG: a JSON object of keys and values that the "server" serves.</summary>
        static string ServerFile => Environment.GetEnvironmentVariable("PLAYER_REMOTE_CONFIG");

        internal static void Reset() { defaults.Clear(); fetched.Clear(); active.Clear(); }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            foreach (var kv in values) defaults[kv.Key] = kv.Value;
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            fetched = new Dictionary<string, object>();
            var file = ServerFile;
            // cacheExpiration is ignored and every fetch reads the file again. Without a file the
            // fetch fails and leaves fetched empty.
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return Task.FromException(new IOException("remote config: no server"));
            foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()) fetched[p.Name] = p.Value.Clone();
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            // Always true, even after a failed fetch that copies nothing, whereas Firebase reports
            // false when no fetched config was activated.
            active = new Dictionary<string, object>(fetched);
            return true;
        }

        public static ConfigValue GetValue(string key) =>
            new ConfigValue(active.TryGetValue(key, out var v) ? v : defaults.TryGetValue(key, out var d) ? d : null);
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(), SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom, Center }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        /// <summary>
        /// The reward is fixed rather than configured by the ad unit.
        /// </summary>
        public string Type = "hat";
        public double Amount = 1;
    }

    public class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected bool loaded;
        public int shown;
        public bool IsLoaded() => loaded;
        protected void Loaded() { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        protected void Opening() => OnAdOpening?.Invoke(this, EventArgs.Empty);
        protected void Closed() => OnAdClosed?.Invoke(this, EventArgs.Empty);
    }

    public class BannerView : AdBase
    {
        public static BannerView last;
        public bool visible;
        public BannerView(string unitId, AdSize size, AdPosition position) { last = this; }
        /// <summary>
        /// Loads at once and never fails, so OnAdFailedToLoad is never raised.
        /// </summary>
        public void LoadAd(AdRequest request) => Loaded();
        public void Show() { visible = true; shown++; UnityEngine.Debug.Log("[ads] banner shown"); }
        public void Hide() { visible = false; UnityEngine.Debug.Log("[ads] banner hidden"); }
        public void Destroy() => visible = false;
    }

    public class InterstitialAd : AdBase
    {
        public static int shownTotal;
        public InterstitialAd(string unitId) { }
        public void LoadAd(AdRequest request) => Loaded();
        /// <summary>
        /// Shows whether loaded or not, and opens and closes within this one call with no app
        /// pause, unlike a real full-screen ad, which stays until it is dismissed.
        /// </summary>
        public void Show()
        {
            shown++;
            shownTotal++;
            loaded = false;
            Console.WriteLine("[ads] interstitial shown");
            Opening();
            Closed();
        }
        public void Destroy() { }
    }

    public class RewardBasedVideoAd : AdBase
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public static void Reset() => Instance = new RewardBasedVideoAd();
        public void LoadAd(AdRequest request, string unitId) => Loaded();

        /// <summary>
        /// The full-screen video plays to its end over the next frames: it opens and the app
        /// pauses, the reward is paid, it closes, the app resumes.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shown++;
            Console.WriteLine("[ads] reward video shown");
            // Each step waits its turn in Engine.deviceSteps, so the pause, reward, close and
            // resume arrive on later frames, never during Show itself.
            foreach (Action step in new Action[]
                     {
                         () => { Opening(); Engine.Broadcast("OnApplicationPause", true); },
                         () => { OnAdStarted?.Invoke(this, EventArgs.Empty); OnAdRewarded?.Invoke(this, new Reward()); },
                         Closed,
                         () => Engine.Broadcast("OnApplicationPause", false)
                     })
                Engine.deviceSteps.Enqueue(step);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserScope { Global, FriendsOnly }
    public struct Range { public int from, count; }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
    }

    public interface IUserProfile { string userName { get; } string id { get; } }

    public interface ILeaderboard
    {
        string id { get; }
        string title { get; }
        IScore[] scores { get; }
        uint maxRange { get; }
        UserScope userScope { get; }
        Range range { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new GooglePlayGames.PlayGamesPlatform();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);
    }

    /// <summary>A device's vibrator: prints that it vibrated.</summary>
    public static class VibrationManager
    {
        public static int count;
        public static void Vibrate(long milliseconds) { count++; Console.WriteLine($"[vibrate] {milliseconds} ms"); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using UnityEngine.SocialPlatforms;

    /// <summary>Sign-in always fails here; reported scores and leaderboard requests are recorded.</summary>
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
        public static List<string> reports = new List<string>();
        public static int leaderboardShown, signInTries;
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config) => Instance = new PlayGamesPlatform();
        internal static void Reset()
        {
            Instance = new PlayGamesPlatform();
            UnityEngine.Social.Active = Instance;
            reports.Clear();
            leaderboardShown = signInTries = 0;
        }
        public static PlayGamesPlatform Activate() { UnityEngine.Social.Active = Instance; return Instance; }

        public ILocalUser localUser => this;
        public bool authenticated => false;
        public string userName => "";
        public string id => "";
        /// <summary>
        /// Sign-in fails at once on every try.
        /// </summary>
        public void Authenticate(Action<bool> callback) { signInTries++; Console.WriteLine("[play games] sign-in failed"); callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            reports.Add(board + ":" + score);
            Console.WriteLine($"[play games] score {score} posted to {board}");
            // The score is recorded, but the callback always reports failure.
            callback(false);
        }
        /// <summary>
        /// No profiles are ever returned.
        /// </summary>
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => callback(new IUserProfile[0]);
        public void ShowLeaderboardUI() { leaderboardShown++; Console.WriteLine("[play games] leaderboard UI requested"); }
    }
}

/// <summary>The share sheet: records what would be shared.</summary>
public class NativeShare
{
    public static List<string> shared = new List<string>();
    readonly List<string> parts = new List<string>();
    public NativeShare AddFile(string path, string mime) { parts.Add("file " + path); return this; }
    public NativeShare SetText(string text) { parts.Add("text " + text); return this; }
    public NativeShare SetTitle(string title) { parts.Add("title " + title); return this; }
    public NativeShare SetTarget(string package, string className) { parts.Add("target " + package); return this; }
    /// <summary>
    /// No share sheet opens; the joined parts are only recorded and printed.
    /// </summary>
    public void Share()
    {
        var s = string.Join("; ", parts);
        shared.Add(s);
        Console.WriteLine("[share] " + s);
    }
}
