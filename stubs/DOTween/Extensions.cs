// Stand-in for DOTween's TweenExtensions and TweenSettingsExtensions (DG.Tweening): control and settings of a tween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.parent == null) t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.parent != null) return t;
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || !t.active) return;
            t.isBackwards = false;
            t.playing = true;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active) return;
            t.isBackwards = true;
            t.playing = true;
        }

        /// <summary>
        /// Always clears the elapsed delay. DOTween's Rewind takes an includeDelay argument, which
        /// defaults to true.
        /// </summary>
        public static void Rewind(this Tween t)
        {
            if (t == null || !t.active) return;
            t.playing = false;
            t.elapsedDelay = 0f;
            t.Goto(0f);
        }

        // Kill(true) first completes the tween (OnComplete included) unless it loops forever.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete && t.loops >= 0)
            {
                t.elapsedDelay = t.delay;
                t.Goto(t.FullDuration);
            }
            DOTween.Despawn(t);
        }

        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;

        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitUntil(() => t == null || !t.active || t.complete);
    }
}
