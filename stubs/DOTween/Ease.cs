// Stand-in for DOTween's Ease enum and its easing equations (DG.Tweening), with DOTween's default overshoot 1.70158 and period 0.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    internal static class Easing
    {
        const float S = 1.70158f, HalfPi = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.Unset:
                case Ease.InQuad: case Ease.OutQuad: case Ease.InOutQuad: return Power(e == Ease.Unset ? Ease.OutQuad : e, t, 2);
                case Ease.InCubic: case Ease.OutCubic: case Ease.InOutCubic: return Power(e, t, 3);
                case Ease.InQuart: case Ease.OutQuart: case Ease.InOutQuart: return Power(e, t, 4);
                case Ease.InQuint: case Ease.OutQuint: case Ease.InOutQuint: return Power(e, t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f : ((float)Math.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)) + 1f) / 2f;
                case Ease.InElastic: return t <= 0f || t >= 1f ? t : -Elastic(t - 1f, t - 1f, 0.3f);
                case Ease.OutElastic: return t <= 0f || t >= 1f ? t : Elastic(-t, t, 0.3f) + 1f;
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    t = 2 * t - 1f;
                    return t < 0f ? -0.5f * Elastic(t, t, 0.45f) : 0.5f * Elastic(-t, t, 0.45f) + 1f;
                case Ease.InBack: return t * t * ((S + 1) * t - S);
                case Ease.OutBack: t -= 1f; return t * t * ((S + 1) * t + S) + 1f;
                case Ease.InOutBack:
                    const float s2 = S * 1.525f;
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t * ((s2 + 1) * t - s2);
                    t -= 2f;
                    return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2f);
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2 * t)) / 2f : OutBounce(2 * t - 1) / 2f + 0.5f;
                // Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero and INTERNAL_Custom come out
                // linear here, whereas in DOTween the Flash eases flash back and forth,
                // INTERNAL_Zero jumps straight to the end and INTERNAL_Custom follows the custom
                // curve.
                default: return t;
            }
        }

        static float Power(Ease e, float t, int n)
        {
            switch ((int)(e - Ease.InQuad) % 3)
            {
                case 0: return (float)Math.Pow(t, n);
                case 1: return 1f - (float)Math.Pow(1 - t, n);
                default: return t < 0.5f ? (float)Math.Pow(2, n - 1) * (float)Math.Pow(t, n) : 1f - (float)Math.Pow(2 - 2 * t, n) / 2f;
            }
        }

        // a·2^(10e)·sin((u - s)·2π/p), with DOTween's amplitude 1.70158 as a.
        static float Elastic(float e, float u, float p)
        {
            float s = p / TwoPi * (float)Math.Asin(1 / S);
            return S * (float)Math.Pow(2, 10 * e) * (float)Math.Sin((u - s) * TwoPi / p);
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
