// Stand-in for DOTween's shortcut extensions (DG.Tweening) on Transform, RectTransform, Camera, UI Graphic/Image/Outline and Component.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// These shortcuts take no snapping argument and return a plain Tweener. DOTween's move and
        /// anchor shortcuts take snapping, and most of its shortcuts return a TweenerCore.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Shortcuts.V3(target, () => target.position, x => target.position = x, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Shortcuts.V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Shortcuts.F(target, () => target.localPosition.y, x => { Vector3 v = target.localPosition; v.y = x; target.localPosition = v; }, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Shortcuts.V3(target, () => target.localScale, x => target.localScale = x, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            Shortcuts.F(target, () => target.localScale.x, x => { Vector3 v = target.localScale; v.x = x; target.localScale = v; }, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Shortcuts.F(target, () => target.localScale.y, x => { Vector3 v = target.localScale; v.y = x; target.localScale = v; }, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Shortcuts.Rotate(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Shortcuts.Rotate(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);

        // Decaying back-and-forth offsets from the start scale, ending on it; vibrato is oscillations per second.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            elasticity = Mathf.Clamp01(elasticity);
            float strength = punch.magnitude;
            int n = Math.Max(2, (int)(vibrato * duration));
            float decay = strength / n;
            Vector3[] tos = new Vector3[n];
            for (int i = 0; i < n - 1; i++)
            {
                tos[i] = i == 0 ? punch : i % 2 != 0 ? -Vector3.ClampMagnitude(punch, strength * elasticity) : Vector3.ClampMagnitude(punch, strength);
                strength -= decay;
            }
            return Shortcuts.Path(target, () => target.localScale, x => target.localScale = x, tos, Shortcuts.Durations(n, duration, true), duration);
        }

        // Random decaying offsets of the local Euler angles, ending on the start rotation.
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            float decay = strength / n, ang = UnityEngine.Random.Range(0f, 360f);
            Vector3[] tos = new Vector3[n];
            for (int i = 0; i < n - 1; i++)
            {
                if (i > 0) ang = ang - 180f + UnityEngine.Random.Range(-randomness, randomness);
                Vector3 v = new Vector3(strength * Mathf.Cos(ang * Mathf.Deg2Rad), strength * Mathf.Sin(ang * Mathf.Deg2Rad), 0f);
                tos[i] = Quaternion.AngleAxis(UnityEngine.Random.Range(-randomness, randomness), Vector3.up) * v;
                if (fadeOut) strength -= decay;
            }
            return Shortcuts.Path(target, () => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), tos, Shortcuts.Durations(n, duration, fadeOut), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Shortcuts.Make(new Tweener(), target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Shortcuts.F(target, () => target.anchoredPosition.y, x => { Vector2 v = target.anchoredPosition; v.y = x; target.anchoredPosition = v; }, endValue, duration);

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            Shortcuts.F(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Shortcuts.C(target, () => target.color, x => target.color = x, endValue, duration);

        // Only the alpha moves; the colour's other channels are read afresh each frame.
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Shortcuts.F(target, () => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Shortcuts.F(target, () => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration);

        public static Tweener DOColor(this Outline target, Color endValue, float duration) =>
            Shortcuts.C(target, () => target.effectColor, x => target.effectColor = x, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    internal static class Shortcuts
    {
        internal static T Make<T, TV>(T t, object target, DOGetter<TV> getter, DOSetter<TV> setter, TV end, float duration, Func<TV, TV, float, TV> lerp) where T : Tweener
        {
            t.target = target;
            t.duration = Math.Max(0f, duration);
            t.setup = tw =>
            {
                TV start = getter();
                return p => setter(lerp(start, end, tw.Eased(p)));
            };
            return DOTween.Add(t);
        }

        internal static T Make<T>(T t, object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration) where T : Tweener =>
            Make(t, target, getter, setter, end, duration, (a, b, x) => a + (b - a) * x);

        internal static Tweener F(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration) =>
            Make(new Tweener(), target, getter, setter, end, duration);

        internal static Tweener V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration) =>
            Make(new Tweener(), target, getter, setter, end, duration, (a, b, x) => a + (b - a) * x);

        internal static Tweener C(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration) =>
            Make(new Tweener(), target, getter, setter, end, duration, Color.LerpUnclamped);

        // Fast takes the shortest way per axis, FastBeyond360 the Euler difference as given; the Add modes rotate by the given angles.
        internal static Tweener Rotate(object target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 end, float duration, RotateMode mode)
        {
            Tweener t = new Tweener { target = target, duration = Math.Max(0f, duration) };
            t.setup = tw =>
            {
                Quaternion q = getter();
                Vector3 a = q.eulerAngles, b = end;
                if (mode == RotateMode.Fast)
                    b = a + new Vector3(Mathf.DeltaAngle(a.x, end.x), Mathf.DeltaAngle(a.y, end.y), Mathf.DeltaAngle(a.z, end.z));
                return p =>
                {
                    float x = tw.Eased(p);
                    setter(mode == RotateMode.LocalAxisAdd ? q * Quaternion.Euler(end * x)
                        : mode == RotateMode.WorldAxisAdd ? Quaternion.Euler(end * x) * q
                        : Quaternion.Euler(a + (b - a) * x));
                };
            };
            return DOTween.Add(t);
        }

        // Segment durations growing with i (fadeOut) or equal, scaled to sum to the duration.
        internal static float[] Durations(int n, float duration, bool growing)
        {
            float[] d = new float[n];
            float sum = 0f;
            for (int i = 0; i < n; i++) sum += d[i] = growing ? duration * (i + 1) / n : duration / n;
            for (int i = 0; i < n; i++) d[i] *= sum > 0f ? duration / sum : 0f;
            return d;
        }

        // Offsets from the start value visited in turn, each segment eased on its own; the last offset is zero.
        internal static Tweener Path(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] tos, float[] durations, float duration)
        {
            Tweener t = new Tweener { target = target, duration = Math.Max(0f, duration) };
            t.setup = tw =>
            {
                Vector3 start = getter();
                return p =>
                {
                    if (p >= 1f) { setter(start); return; }
                    float time = p * duration, from = 0f;
                    int i = 0;
                    while (i < tos.Length - 1 && time > from + durations[i]) from += durations[i++];
                    Vector3 prev = i == 0 ? Vector3.zero : tos[i - 1];
                    float f = durations[i] > 0f ? Mathf.Clamp01((time - from) / durations[i]) : 1f;
                    setter(start + prev + (tos[i] - prev) * Easing.Evaluate(tw.ease, f));
                };
            };
            return DOTween.Add(t);
        }
    }
}
