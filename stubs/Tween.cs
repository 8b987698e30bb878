// Stand-in for DOTween (DG.Tweening): real tweens advanced each frame by the engine's delta time,
// sequences, loops, delays, eases, ids and callbacks, and the shortcut (DO...) extension methods the
// scripts call. Written from the scripts' calls, not from the library's source.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsed, delayElapsed;
        internal int loops = 1, doneLoops;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal TweenCallback onStart, onPlay, onComplete, onStepComplete;
        internal bool started, played, killed, completed, inSequence;

        /// <summary>
        /// A tween that loops forever has an infinite span, so any sequence it is appended to never
        /// ends.
        /// </summary>
        internal float Span => delay + (loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1));
        internal virtual void Init() { }
        internal abstract void Apply(float p, int loop);

        internal static void Safe(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception ex) { Debug.LogError("tween callback: " + ex); if (Engine.rethrow) throw; }
        }

        internal virtual bool TargetGone => target is UnityEngine.Object o && !o;

        /// <summary>Renders the tween at time t after its delay; true once it is complete.</summary>
        internal bool StepTo(float t)
        {
            if (!started) { started = true; Init(); Safe(onStart); }
            int total = loops < 0 ? int.MaxValue : Math.Max(loops, 1);
            // A zero or negative duration completes the tween on its first step, running all of
            // its loops at once.
            if (duration <= 0 || (loops >= 0 && t >= duration * total))
            {
                for (; doneLoops < total - 1; doneLoops++) { Apply(1, doneLoops); Restarted(); Safe(onStepComplete); }
                Apply(1, total - 1);
                completed = true;
                Safe(onStepComplete);
                Safe(onComplete);
                return true;
            }
            int k = (int)Math.Floor(t / duration);
            for (; doneLoops < k; doneLoops++) { Apply(1, doneLoops); Restarted(); Safe(onStepComplete); }
            float p = (t - k * duration) / duration;
            // Sequences are never eased, so SetEase on a Sequence has no effect here, unlike in
            // DOTween.
            Apply(this is Sequence ? p : Eases.Get(ease, p), k);
            return false;
        }

        internal virtual void Restarted() { }

        internal void Update(float dt)
        {
            if (killed || completed) return;
            if (TargetGone) { Kill(); return; }
            if (!played) { played = true; Safe(onPlay); }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            elapsed += dt;
            StepTo(elapsed);
        }

        public void Kill(bool complete = false)
        {
            if (killed || completed) return;
            if (complete) { StepTo(float.MaxValue / 4); return; }
            killed = true;
        }

        public bool IsActive() => !killed && !completed;
        public CustomYieldInstruction WaitForCompletion() => new WaitUntil(() => killed || completed);
    }

    public class Tweener : Tween
    {
        internal Action capture;
        internal Action<float, int> apply;
        internal override void Init() => capture?.Invoke();
        internal override void Apply(float p, int loop)
        {
            if (TargetGone) return;
            float q = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : loopType == LoopType.Incremental ? loop + p : p;
            apply(q, loop);
        }
    }

    public sealed class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }
        readonly List<Item> items = new List<Item>();

        public Sequence() { ease = Ease.Linear; }

        // A sequence whose tweens' targets were destroyed (a scene change) stops with them.
        internal override bool TargetGone => items.Any(i => i.tween != null && i.tween.TargetGone);

        public Sequence Append(Tween t)
        {
            if (t == null) return this;
            t.inSequence = true;
            items.Add(new Item { at = duration, tween = t });
            duration += t.Span;
            return this;
        }

        public Sequence AppendCallback(TweenCallback cb)
        {
            items.Add(new Item { at = duration, callback = cb });
            return this;
        }

        internal override void Restarted()
        {
            foreach (var i in items)
            {
                i.done = false;
                if (i.tween != null) { i.tween.completed = false; i.tween.doneLoops = 0; }
            }
        }

        internal override void Apply(float p, int loop)
        {
            float t = p * duration;
            foreach (var i in items.ToList())
            {
                if (i.done || t < i.at) continue;
                if (i.callback != null) { i.done = true; Safe(i.callback); continue; }
                if (i.tween.killed) { i.done = true; continue; }
                float local = t - i.at - i.tween.delay;
                if (local < 0) continue;
                if (!i.tween.played) { i.tween.played = true; Safe(i.tween.onPlay); }
                i.done = i.tween.StepTo(p >= 1 ? float.MaxValue / 4 : local);
            }
        }

        internal new void Kill(bool complete = false)
        {
            base.Kill(complete);
            foreach (var i in items) i.tween?.Kill();
        }
    }

    static class Eases
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1;
        public static float Get(Ease e, float p)
        {
            double x = p;
            switch (e == Ease.Unset ? DOTween.defaultEaseType : e)
            {
                // Flash eases run linearly here, with no flashing.
                case Ease.Linear: case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash: return p;
                case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return 1 - (1 - p) * (1 - p);
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : (float)(1 - Math.Pow(-2 * x + 2, 2) / 2);
                // Quart, Quint and Expo are all approximated by the cubic curve, both in and out.
                case Ease.InCubic: case Ease.InQuart: case Ease.InQuint: case Ease.InExpo: return p * p * p;
                case Ease.OutCubic: case Ease.OutQuart: case Ease.OutQuint: case Ease.OutExpo: return (float)(1 - Math.Pow(1 - x, 3));
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - x * x));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InBack: return (float)(c3 * x * x * x - c1 * x * x);
                case Ease.OutBack: return (float)(1 + c3 * Math.Pow(x - 1, 3) + c1 * Math.Pow(x - 1, 2));
                case Ease.InOutBack:
                    return (float)(x < 0.5
                        ? Math.Pow(2 * x, 2) * ((c2 + 1) * 2 * x - c2) / 2
                        : (Math.Pow(2 * x - 2, 2) * ((c2 + 1) * (x * 2 - 2) + c2) + 2) / 2);
                case Ease.OutBounce: return Bounce(p);
                case Ease.InBounce: return 1 - Bounce(1 - p);
                case Ease.OutElastic: return p == 0 || p == 1 ? p : (float)(Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                // Every ease not handled above, such as InOutQuart, InElastic or InOutBounce,
                // falls back to the in-out cubic curve.
                default: return p < 0.5f ? 4 * p * p * p : (float)(1 - Math.Pow(-2 * x + 2, 3) / 2);
            }
        }
        static float Bounce(float x)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (x < 1 / d1) return n1 * x * x;
            if (x < 2 / d1) { x -= 1.5f / d1; return n1 * x * x + 0.75f; }
            if (x < 2.5 / d1) { x -= 2.25f / d1; return n1 * x * x + 0.9375f; }
            x -= 2.625f / d1; return n1 * x * x + 0.984375f;
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Never read here; tweens always advance by the delta the engine passes in.
        /// </summary>
        public static bool useSmoothDeltaTime;
        public static Ease defaultEaseType = Ease.OutQuad;
        static readonly List<Tween> running = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { running.Add(t); return t; }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Shortcuts.Make(null, () => getter(), v => setter(v), endValue, duration);
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add(new Tweener { duration = duration, capture = () => start = getter(), apply = (p, k) => setter(start + (endValue - start) * p) });
        }

        static bool Matches(Tween t, object idOrTarget) => Equals(t.id, idOrTarget) || ReferenceEquals(t.target, idOrTarget);

        public static int Kill(object idOrTarget, bool complete = false)
        {
            var list = running.Where(t => !t.inSequence && t.IsActive() && Matches(t, idOrTarget)).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        public static bool IsTweening(object idOrTarget) => running.Any(t => t.IsActive() && Matches(t, idOrTarget));

        public static int KillAll(bool complete = false)
        {
            int n = running.Count;
            foreach (var t in running.ToList()) t.Kill(complete);
            running.Clear();
            return n;
        }

        internal static void KillDestroyedTargets()
        {
            foreach (var t in running.ToList()) if (t.TargetGone) t.Kill();
        }

        /// <summary>Advances every running tween; the engine calls it once a frame.</summary>
        public static void Update(float dt)
        {
            foreach (var t in running.ToList())
                if (!t.inSequence) t.Update(dt);
            running.RemoveAll(t => t.killed || t.completed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnStart<T>(this T t, TweenCallback cb) where T : Tween { t.onStart = cb; return t; }
        public static T OnPlay<T>(this T t, TweenCallback cb) where T : Tween { t.onPlay = cb; return t; }
        public static T OnComplete<T>(this T t, TweenCallback cb) where T : Tween { t.onComplete = cb; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback cb) where T : Tween { t.onStepComplete = cb; return t; }
        /// <summary>
        /// Returns the tween unchanged, since tweens already run from the moment they are made.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class Shortcuts
    {
        internal static Tweener Make(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            Make(target, get, set, s => end, duration);
        // The end value may depend on the start, read when the tween starts (one-axis moves).
        static Tweener Make(object target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            Vector3 start = Vector3.zero, stop = Vector3.zero;
            return DOTween.Add(new Tweener { target = target, duration = duration, capture = () => { start = get(); stop = end(start); }, apply = (p, k) => set(Vector3.LerpUnclamped(start, stop, p)) });
        }
        static Tweener MakeColor(object target, Func<Color> get, Action<Color> set, Func<Color, Color> end, float duration)
        {
            Color start = Color.white, stop = Color.white;
            return DOTween.Add(new Tweener
            {
                target = target, duration = duration,
                capture = () => { start = get(); stop = end(start); },
                apply = (p, k) => set(Color.Lerp(start, stop, p))
            });
        }
        static Tweener Punch(object target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato)
        {
            Vector3 start = Vector3.zero;
            var t = DOTween.Add(new Tweener
            {
                target = target, duration = duration, capture = () => start = get(),
                apply = (p, k) => set(start + punch * (float)(Math.Sin(p * Math.PI * Math.Max(1, vibrato)) * (1 - p)))
            });
            t.ease = Ease.Linear;
            return t;
        }

        /// <summary>
        /// snapping is ignored by every move shortcut, so positions are never rounded.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float d, bool snapping = false) => Make(t, () => t.position, v => t.position = v, end, d);
        public static Tweener DOMoveX(this Transform t, float x, float d, bool snapping = false) => Make(t, () => t.position, v => t.position = v, s => new Vector3(x, s.y, s.z), d);
        public static Tweener DOMoveY(this Transform t, float y, float d, bool snapping = false) => Make(t, () => t.position, v => t.position = v, s => new Vector3(s.x, y, s.z), d);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d, bool snapping = false) => Make(t, () => t.localPosition, v => t.localPosition = v, end, d);
        public static Tweener DOLocalMoveX(this Transform t, float x, float d, bool snapping = false) => Make(t, () => t.localPosition, v => t.localPosition = v, s => new Vector3(x, s.y, s.z), d);
        public static Tweener DOLocalMoveY(this Transform t, float y, float d, bool snapping = false) => Make(t, () => t.localPosition, v => t.localPosition = v, s => new Vector3(s.x, y, s.z), d);
        public static Tweener DOScale(this Transform t, Vector3 end, float d) => Make(t, () => t.localScale, v => t.localScale = v, end, d);
        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);

        // Rotations run on Euler angles; FastBeyond360 goes the whole way, Fast the short way.
        public static Tweener DORotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.eulerAngles, v => t.eulerAngles = v, end, d, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, d, mode);
        static Tweener Rotate(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d, RotateMode mode)
        {
            Vector3 start = Vector3.zero, stop = end;
            return DOTween.Add(new Tweener
            {
                target = t, duration = d,
                capture = () =>
                {
                    start = get();
                    // Fast and both AxisAdd modes take the short way on each Euler axis towards
                    // the absolute end, whereas DOTween's AxisAdd modes add end to the current
                    // rotation.
                    stop = mode == RotateMode.FastBeyond360 ? end : new Vector3(Short(start.x, end.x), Short(start.y, end.y), Short(start.z, end.z));
                },
                apply = (p, k) => set(Vector3.LerpUnclamped(start, stop, p))
            });
        }
        static float Short(float from, float to)
        {
            // The difference is folded into the range -180 to 180. For example, from 350 to 10
            // gives (-340 % 360 + 540) % 360 - 180 = 20, so the stop is 370.
            float diff = ((to - from) % 360 + 540) % 360 - 180;
            return from + diff;
        }

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1, bool snapping = false) =>
            Punch(t, () => t.localPosition, v => t.localPosition = v, punch, d, vibrato);
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) =>
            Punch(t, () => t.localScale, v => t.localScale = v, punch, d, vibrato);
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) =>
            Punch(t, () => t.localEulerAngles, v => t.localEulerAngles = v, punch, d, vibrato);

        public static Tweener DOFade(this SpriteRenderer r, float a, float d) => MakeColor(r, () => r.color, c => r.color = c, c => new Color(c.r, c.g, c.b, a), d);
        public static Tweener DOColor(this SpriteRenderer r, Color end, float d) => MakeColor(r, () => r.color, c => r.color = c, c => end, d);
        /// <summary>
        /// No blending takes place: this replaces the colour exactly like DOColor, so competing
        /// colour tweens overwrite each other.
        /// </summary>
        public static Tweener DOBlendableColor(this SpriteRenderer r, Color end, float d) => r.DOColor(end, d);
        public static Tweener DOFade(this Graphic g, float a, float d) => MakeColor(g, () => g.color, c => g.color = c, c => new Color(c.r, c.g, c.b, a), d);
        public static Tweener DOColor(this Graphic g, Color end, float d) => MakeColor(g, () => g.color, c => g.color = c, c => end, d);
        public static Tweener DOBlendableColor(this Graphic g, Color end, float d) => g.DOColor(end, d);
        public static Tweener DOColor(this Material m, Color end, float d) => MakeColor(m, () => m.color, c => m.color = c, c => end, d);
        public static Tweener DOBlendableColor(this Material m, Color end, float d) => m.DOColor(end, d);
        public static Tweener DOFade(this Material m, float a, float d) => MakeColor(m, () => m.color, c => m.color = c, c => new Color(c.r, c.g, c.b, a), d);
        public static Tweener DOFade(this TextMesh m, float a, float d) => MakeColor(m, () => m.color, c => m.color = c, c => new Color(c.r, c.g, c.b, a), d);

    }

    /// <summary>An animation set up in the designer; the stand-in records that it played.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool isPlayingAnimation;
        /// <summary>
        /// Only the flag changes; nothing animates.
        /// </summary>
        public void DOPlay() => isPlayingAnimation = true;
    }
}
