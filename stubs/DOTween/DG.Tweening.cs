// Stand-in for DOTween (DG.Tweening): tweens move their value over the Unity stand-in's frame clock and call their callbacks.
// Tweens run on the frame clock of the Unity stand-in (PlayerLoop.Updated, Time.deltaTime).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Tweens any float through a getter and a setter.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Value(null, getter, setter, endValue, duration);
        }
    }

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        InOutElastic,
        OutBack,
        OutBounce,
        Flash,
    }

    public enum LoopType
    {
        Yoyo,
        Incremental,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
    }

    public delegate void TweenCallback();

    /// <summary>A running animation: waits its delay, then moves its value over duration (per loop), then completes.</summary>
    public abstract class Tween
    {
        public float timeScale { get; set; } = 1f;

        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal float? amplitude, period;
        internal int loops = 1; // -1 = infinite
        internal LoopType loopType = LoopType.Yoyo; // with one loop this is a plain forward run
        internal bool speedBased, started, killed;
        internal TweenCallback onComplete;
        private AsyncOperation wait;

        /// <summary>Reads the start values when the tween starts (after its delay); returns the distance to travel (for speed-based tweens).</summary>
        internal abstract float Setup();

        /// <summary>Sets the value at progress p: 0 = start, 1 = end (beyond for overshooting eases and incremental loops).</summary>
        internal abstract void Apply(float p);

        internal bool TargetDestroyed { get { return target is UnityEngine.Object o && !o; } }

        internal void Advance(float dt)
        {
            if (TargetDestroyed) { Stop(); return; }
            dt *= timeScale;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
                delay = 0;
            }
            Start();
            elapsed += dt;
            if (duration <= 0 || (loops >= 0 && elapsed >= duration * loops)) { Finish(); return; }
            int loop = (int)(elapsed / duration);
            Apply(Progress(loop, elapsed / duration - loop));
        }

        private void Start()
        {
            if (started) return;
            started = true;
            float distance = Setup();
            if (speedBased) duration = duration > 0 ? distance / duration : 0; // the given duration was a speed
        }

        // Progress at time t (0..1) of the given loop.
        private float Progress(int loop, float t)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            float e = Easing.Evaluate(ease, backwards ? 1 - t : t, amplitude, period);
            return loopType == LoopType.Incremental ? loop + e : e;
        }

        // Sets the end value, then completes.
        private void Finish()
        {
            Start();
            Apply(Progress(loops > 0 ? loops - 1 : 0, 1));
            Stop();
            onComplete?.Invoke();
        }

        internal void Stop()
        {
            killed = true;
            wait?.Complete();
        }

        internal void Kill(bool complete)
        {
            if (killed) return;
            if (complete && !TargetDestroyed) Finish();
            else Stop();
        }

        internal YieldInstruction WaitForCompletion()
        {
            // The coroutine runner waits on an AsyncOperation until isDone.
            if (wait == null)
            {
                wait = new AsyncOperation();
                if (killed) wait.Complete();
            }
            return wait;
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<float> setup;
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, Func<float> setup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            this.apply = apply;
            TweenManager.Add(this);
        }

        internal override float Setup() { return setup(); }
        internal override void Apply(float p) { apply(p); }

        /// <summary>A tween from the getter's value at start to end.</summary>
        internal static Tweener Value<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            T start = default;
            return new Tweener(target, duration, () => { start = get(); return distance(start, end); }, p => set(lerp(start, end, p)));
        }

        internal static Tweener Value(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return Value(target, get, set, end, duration, (a, b, p) => a + (b - a) * p, (a, b) => (b - a).magnitude);
        }

        internal static Tweener Value(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        {
            return Value(target, get, set, end, duration, (a, b, p) => a + (b - a) * p, (a, b) => Math.Abs(b - a));
        }

        /// <summary>Adds by * (change of progress) each step, so that several such tweens on one value add up.</summary>
        internal static Tweener By(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 by, float duration)
        {
            float last = 0;
            return new Tweener(target, duration, () => { last = 0; return by.magnitude; }, p => { set(get() + by * (p - last)); last = p; });
        }

        /// <summary>Turns Euler angles from their value at start to end; Fast takes the short way round on each axis.</summary>
        internal static Tweener Rotate(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, RotateMode mode)
        {
            Vector3 start = default, change = default;
            return new Tweener(target, duration, () =>
            {
                start = get();
                change = end - start;
                if (mode == RotateMode.Fast) change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
                return change.magnitude;
            }, p => set(start + change * p));
        }

        private static float Shortest(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }
    }

    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t, float? amplitude, float? period)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1; return u * u * u + 1; }
                case Ease.OutBack:
                {
                    float s = amplitude ?? 1.70158f, u = t - 1;
                    return u * u * ((s + 1) * u + s) + 1;
                }
                case Ease.InOutElastic:
                {
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    float a = Math.Max(1f, amplitude ?? 1f), per = period > 0 ? period.Value : 0.45f;
                    float s = per / (2 * (float)Math.PI) * (float)Math.Asin(1 / a);
                    float u = t * 2 - 1;
                    float wave = (float)Math.Sin((u - s) * 2 * Math.PI / per);
                    return u < 0 ? -0.5f * a * (float)Math.Pow(2, 10 * u) * wave : 0.5f * a * (float)Math.Pow(2, -10 * u) * wave + 1;
                }
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                case Ease.Flash:
                {
                    // amplitude = number of flashes (goes start -> end -> start ... once per flash: odd ends on the end value);
                    // period in -1..1 weakens the flashing: > 0 towards the end, < 0 at the start.
                    int n = Math.Max(1, (int)Math.Round(amplitude ?? 1f));
                    float flash;
                    if (t >= 1) flash = n % 2 == 1 ? 1 : 0;
                    else
                    {
                        int k = (int)(t * n);
                        float u = t * n - k;
                        flash = k % 2 == 0 ? u : 1 - u;
                    }
                    float per = Math.Max(-1f, Math.Min(1f, period ?? 0f));
                    float weight = per >= 0 ? 1 - per * t : 1 + per * (1 - t);
                    return t + (flash - t) * weight;
                }
                default: return t;
            }
        }
    }

    /// <summary>Keeps the live tweens and advances them once a frame, after LateUpdate.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static int lastFrame;

        static TweenManager() { PlayerLoop.Updated += Update; }

        internal static void Add(Tween t)
        {
            ForgetAfterReset();
            tweens.Add(t);
        }

        internal static List<Tween> Live() { return tweens.FindAll(t => !t.killed); }

        private static void Update()
        {
            ForgetAfterReset();
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                try
                {
                    t.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Stop();
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        // PlayerLoop.Reset (a fresh start of the player) puts the frame count back: drop the tweens of before.
        private static void ForgetAfterReset()
        {
            if (Time.frameCount < lastFrame) tweens.Clear();
            lastFrame = Time.frameCount;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Value(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(Vector3.one * endValue, duration); }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Value(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Value(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweener.Rotate(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Rotate(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, RotateMode.Fast);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Tweener.Rotate(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue.eulerAngles, duration, RotateMode.Fast);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return Tweener.By(target, () => target.localPosition, v => target.localPosition = v, byValue, duration);
        }

        /// <summary>Turns by the full given angles whatever the mode.</summary>
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweener.By(target, () => target.eulerAngles, v => target.eulerAngles = v, byValue, duration);
        }

        /// <summary>Shakes the local rotation around its value at start (vibrato half-swings, each axis up to strength; randomness 0..180 lowers axes at random) and ends back on it.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3 start = default, weight = default;
            return new Tweener(target, duration, () =>
            {
                start = target.localEulerAngles;
                float r = Mathf.Clamp(randomness, 0, 180) / 180f;
                weight = new Vector3(1 - UnityEngine.Random.value * r, 1 - UnityEngine.Random.value * r, 1 - UnityEngine.Random.value * r);
                return strength.magnitude;
            }, p =>
            {
                float u = p - (float)Math.Floor(p);
                float swing = (float)Math.Sin(Math.PI * vibrato * u) * (fadeOut ? 1 - u : 1);
                target.localEulerAngles = start + new Vector3(strength.x * weight.x, strength.y * weight.y, strength.z * weight.z) * swing;
            });
        }

        /// <summary>Pushes the local position towards punch and springs back (vibrato half-swings, elasticity 0..1 = how far it swings past the start), fading out to the start.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = default;
            return new Tweener(target, duration, () => { start = target.localPosition; return punch.magnitude; }, p =>
            {
                float u = p - (float)Math.Floor(p);
                float swing = (float)Math.Sin(Math.PI * vibrato * u);
                if (swing < 0) swing *= Mathf.Clamp01(elasticity);
                target.localPosition = start + punch * (swing * (1 - u));
            });
        }

        /// <summary>Kills the tweens whose target is this object (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var found = TweenManager.Live().FindAll(t => ReferenceEquals(t.target, target));
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Value(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Value(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.Value(target, () => target.color, v => target.color = v, endValue, duration,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p),
                (a, b) => (float)Math.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g) + (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a)));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Value(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, p) => a + (b - a) * p, (a, b) => (b - a).magnitude);
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return Tweener.Value(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete, sets its end value and calls OnComplete first.</summary>
        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }

        /// <summary>Waits (in a coroutine) until the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t) { return t.WaitForCompletion(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>amplitude: overshoot (OutBack), amplitude (elastic) or number of flashes (Flash); period: elastic period or Flash weakening (-1..1).</summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            t.ease = ease;
            t.amplitude = amplitude;
            t.period = period;
            return t;
        }

        /// <summary>loops: number of runs, -1 = forever. Yoyo runs every other loop backwards; Incremental goes on from where the last loop ended.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>With true, the duration given when the tween was made is a speed (units per second).</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            t.speedBased = isSpeedBased;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
