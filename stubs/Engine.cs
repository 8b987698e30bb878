// Stand-in for the engine's player loop: calls the scripts' Awake/Start/Update/OnMouse... methods
// by reflection, runs coroutines and Invoke, destroys objects, copies prefabs (Instantiate) and
// loads scenes from the host's registry. The host example (player/) drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float s) { seconds = s; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal Func<bool> ready;
        internal bool endOfFrame, done;
    }

    public static class Engine
    {
        internal static List<GameObject> liveObjects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float at; }
        internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
        static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static int assetMode;
        static int loading;
        static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static GameObject pressed;
        /// <summary>What the device does on its own (a full-screen ad): one step a frame.</summary>
        internal static Queue<Action> deviceSteps = new Queue<Action>();

        /// <summary>The host's scenes: a builder a scene name.</summary>
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string activeScene = "";
        internal static string sceneToLoad;

        /// <summary>Forgets every object and timer, for a fresh start (tests).</summary>
        public static void Reset()
        {
            liveObjects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingAwake.Clear(); deviceSteps.Clear();
            DOTween.KillAll();
            assetMode = 0; loading = 0; pressed = null; sceneToLoad = null; activeScene = "";
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            AudioSource.playCount = 0;
            Application.openedUrls.Clear();
            AndroidJavaObject.calls.Clear();
            VibrationManager.count = 0;
            Firebase.Analytics.FirebaseAnalytics.events.Clear();
            Firebase.RemoteConfig.FirebaseRemoteConfig.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            GoogleMobileAds.Api.InterstitialAd.shownTotal = 0;
            GoogleMobileAds.Api.BannerView.last = null;
            GooglePlayGames.PlayGamesPlatform.Reset();
            Purchasing.UnityPurchasing.Reset();
            NativeShare.shared.Clear();
        }

        public static IEnumerable<GameObject> Walk(GameObject root)
        {
            yield return root;
            foreach (var c in root.transform.children.ToList())
                foreach (var g in Walk(c.gameObject)) yield return g;
        }

        public static IEnumerable<GameObject> Roots => liveObjects.Where(g => g.transform.parent == null && !g.destroyed).ToList();

        // ---- lifecycle -------------------------------------------------------------------------

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        internal static void Call(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                var r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError($"{c.GetType().Name}.{name}: {ex.InnerException}");
                // When rethrow is set, the script's exception escapes and stops the rest of the
                // frame, which Unity never does; when it is unset, the exception is only logged,
                // as in Unity.
                if (rethrow) throw ex.InnerException;
            }
        }

        /// <summary>When set (tests), an exception in a script stops the frame instead of being logged.</summary>
        public static bool rethrow;

        internal static void Added(Component c)
        {
            if (c is not MonoBehaviour mb) return;
            if (loading > 0) { pendingAwake.Add(mb); return; }
            if (c.gameObject.activeInHierarchy) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var g in Walk(go))
            {
                if (active && g.activeInHierarchy && loading == 0)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Awake(mb);
                if (!active)
                    coroutines.RemoveAll(c => c.owner != null && c.owner.gameObject == g);
            }
        }

        /// <summary>Builds objects whose Awake waits until EndLoad, as a scene's objects do.</summary>
        public static void BeginLoad() => loading++;
        public static void EndLoad()
        {
            if (--loading > 0) return;
            var list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (var mb in list) if (mb.gameObject.activeInHierarchy) Awake(mb);
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            liveObjects.ToList().Where(g => !g.destroyed).SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();

        /// <summary>Broadcasts a message (OnApplicationPause, OnApplicationQuit) to every live behaviour.</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (var mb in Behaviours().ToList()) if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, name, args);
        }

        // ---- the frame -------------------------------------------------------------------------

        /// <summary>
        /// The main thread: a frame runs as a task of this scheduler, so the continuations the
        /// scripts chain onto tasks (remote config's fetch) run on it at the next frame.
        /// </summary>
        sealed class MainThread : System.Threading.Tasks.TaskScheduler
        {
            readonly System.Collections.Concurrent.ConcurrentQueue<System.Threading.Tasks.Task> queue = new System.Collections.Concurrent.ConcurrentQueue<System.Threading.Tasks.Task>();
            internal System.Threading.Tasks.Task frame;
            protected override void QueueTask(System.Threading.Tasks.Task task) => queue.Enqueue(task);
            protected override bool TryExecuteTaskInline(System.Threading.Tasks.Task task, bool queued) => task == frame && TryExecuteTask(task);
            protected override IEnumerable<System.Threading.Tasks.Task> GetScheduledTasks() => queue.ToArray();
            internal void RunPending()
            {
                while (queue.TryDequeue(out var task)) TryExecuteTask(task);
            }
        }
        static readonly MainThread mainThread = new MainThread();

        public static void Step()
        {
            var frame = mainThread.frame = new System.Threading.Tasks.Task(StepFrame);
            frame.RunSynchronously(mainThread);
            if (frame.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(frame.Exception.InnerException).Throw();
        }

        static void StepFrame()
        {
            mainThread.RunPending();
            Time.Advance();
            if (deviceSteps.Count > 0) deviceSteps.Dequeue()();
            foreach (var mb in Behaviours().ToList())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            Mouse();
            foreach (var mb in Behaviours().ToList())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update");
            DOTween.Update(Time.deltaTime);
            RunCoroutines(false);
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method);
            }
            RunCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            SceneManager.Progress();
            if (sceneToLoad != null)
            {
                var s = sceneToLoad;
                sceneToLoad = null;
                LoadSceneNow(s);
            }
        }

        static void Mouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // This stub tests only enabled BoxCollider2D components, and the last overlapping
                // one in object order wins; Unity casts a ray from the camera against every
                // collider and picks the nearest hit. With no main camera, this stub tests the
                // press at the world origin.
                Vector2 p = Camera.main != null ? (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) : Vector2.zero;
                pressed = liveObjects.Where(g => g.activeInHierarchy)
                    .SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled && c.OverlapPoint(p))
                    .Select(c => c.gameObject).LastOrDefault();
                if (pressed) foreach (var mb in pressed.components.OfType<MonoBehaviour>().ToList()) Call(mb, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0) && pressed)
                foreach (var mb in pressed.components.OfType<MonoBehaviour>().ToList()) Call(mb, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && pressed)
            {
                var g = pressed;
                pressed = null;
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Call(mb, "OnMouseUp");
            }
        }

        // ---- coroutines ------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex)
            {
                Debug.LogError($"coroutine of {c.owner?.GetType().Name}: {ex}");
                if (rethrow) throw;
                more = false;
            }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            int frame = Time.frameCount;
            c.endOfFrame = false;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: { float at = Time.time + w.seconds; c.ready = () => Time.time >= at && Time.frameCount > frame; break; }
                case WaitForSecondsRealtime w: { float at = Time.realtimeSinceStartup + w.seconds; c.ready = () => Time.realtimeSinceStartup >= at && Time.frameCount > frame; break; }
                case WaitForEndOfFrame _: c.endOfFrame = true; c.ready = () => true; break;
                case CustomYieldInstruction y: c.ready = () => !y.keepWaiting; break;
                case Coroutine other: c.ready = () => other.done; break;
                case AsyncOperation op: c.ready = () => op.isDone; break;
                case IEnumerator nested: { var n = StartCoroutine(c.owner, nested); c.ready = () => n.done; break; }
                default: c.ready = () => Time.frameCount > frame; break;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.endOfFrame != endOfFrame) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (c.ready()) Advance(c);
            }
        }

        // ---- destroy ---------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in Walk(go).Reverse().ToList())
                {
                    foreach (var c in g.components) { c.destroyed = true; }
                    g.destroyed = true;
                    liveObjects.Remove(g);
                }
                coroutines.RemoveAll(c => c.owner == null || c.owner.destroyed);
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(x => x.owner == c);
            }
            else obj.destroyed = true;
        }

        // ---- scenes ----------------------------------------------------------------------------

        internal static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("No scene named " + name);
            foreach (var root in Roots) if (!root.keptAcrossScenes) DestroyNow(root);
            DOTween.KillDestroyedTargets();
            activeScene = name;
            BeginLoad();
            try { build(); } finally { EndLoad(); }
        }

        // ---- Instantiate -----------------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            // In this stub, anything that is neither a GameObject nor a Component, such as a
            // Material, comes back as the same object; Unity's Instantiate returns a new copy of
            // it.
            if (original is not GameObject && original is not Component) return original;
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            BeginLoad();
            GameObject copy;
            try
            {
                copy = CopyTree(srcRoot, map);
                copy.name = srcRoot.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
                var t = copy.transform;
                if (parent != null) t.SetParent(parent, position.HasValue || worldPositionStays);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            }
            finally { EndLoad(); }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name);
            g.tag = src.tag;
            g.activeSelfValue = src.activeSelfValue;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components.Skip(1))
                if (!c.destroyed)
                {
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.gameObject = g;
                    g.components.Add(nc);
                    map[c] = nc;
                    Added(nc);
                }
            foreach (var child in src.transform.children)
            {
                var cg = CopyTree(child.gameObject, map);
                cg.transform.parentValue = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static readonly Assembly stubs = typeof(Engine).Assembly;

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == stubs)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
        }

        internal static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Delegate _: return null;
                case Array a:
                    {
                        var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map), i);
                        return r;
                    }
                case IList list when v.GetType().IsGenericType:
                    {
                        var r = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var x in list) r.Add(CloneValue(x, map));
                        return r;
                    }
            }
            var type = v.GetType();
            // In this stub, a field whose class type is not marked Serializable still points at
            // the original's object, so the copy shares it; Unity does not serialize such a field,
            // so the clone keeps its own initial value.
            if (type.IsValueType || !type.IsSerializable) return v;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, f.IsNotSerialized ? null : CloneValue(f.GetValue(v), map));
            return copy;
        }
    }
}
