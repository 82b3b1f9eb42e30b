// Stand-in for DOTween (DG.Tweening): a plain replacement written from its callers in src/.
using System;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { throw new NotImplementedException(); }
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

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOScale(this Transform target, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { throw new NotImplementedException(); }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { throw new NotImplementedException(); }
        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) { throw new NotImplementedException(); }
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) { throw new NotImplementedException(); }
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false) { throw new NotImplementedException(); }
        public static int DOKill(this Component target, bool complete = false) { throw new NotImplementedException(); }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOFade(this Graphic target, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOFade(this Image target, float endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOColor(this Image target, Color endValue, float duration) { throw new NotImplementedException(); }
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) { throw new NotImplementedException(); }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration) { throw new NotImplementedException(); }
    }

    public abstract class Tween
    {
        public float timeScale { get; set; }
    }

    public delegate void TweenCallback();

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { throw new NotImplementedException(); }
        public static YieldInstruction WaitForCompletion(this Tween t) { throw new NotImplementedException(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { throw new NotImplementedException(); }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { throw new NotImplementedException(); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { throw new NotImplementedException(); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { throw new NotImplementedException(); }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { throw new NotImplementedException(); }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { throw new NotImplementedException(); }
    }

    public abstract class Tweener : Tween
    {
    }
}
