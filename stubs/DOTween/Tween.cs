// Stand-in for DOTween's Tween, Tweener, TweenerCore and Sequence (DG.Tweening): a position on a timeline with delay, loops and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        public object id, target;
        public bool isBackwards;
        public TweenCallback onComplete, onStart;
        internal float duration, delay, elapsedDelay, position, seqStart;
        internal int loops = 1, incr;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, active = true, playing = true, startupDone, complete;
        internal Sequence parent;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal virtual void Startup() { }
        internal abstract void Apply(float loopPosition);

        // Moves to a position on the full timeline (delay excluded), firing OnStart and OnComplete as it passes them.
        internal void Goto(float to)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
                Fire(onStart);
                if (!active) return;
            }
            float full = FullDuration;
            to = to > full - 1e-5f ? full : Math.Max(to, 0f);
            position = to;
            int loop = 0;
            float lp = duration;
            if (duration > 0f)
            {
                loop = (int)(to / duration);
                lp = to - loop * duration;
                if (loop > 0 && (lp <= 1e-6f || loops > 0 && loop >= loops)) { loop--; lp = duration; }
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) lp = duration - lp;
            incr = loopType == LoopType.Incremental ? loop : 0;
            Apply(lp);
            bool was = complete;
            complete = to >= full;
            if (complete && !was) Fire(onComplete);
        }

        // One frame of play: the delay first, then the timeline in the current direction.
        internal void Step(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay + 1e-5f < delay) return;
                dt = Math.Max(0f, elapsedDelay - delay);
                elapsedDelay = delay;
            }
            Goto(position + (isBackwards ? -dt : dt));
            if (!active) return;
            if (complete && !isBackwards)
            {
                playing = false;
                if (autoKill) DOTween.Despawn(this);
            }
            else if (isBackwards && position <= 0f) playing = false;
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class Tweener : Tween
    {
        // Run at startup: captures the start value and returns what sets the value for a raw 0..1 fraction of a loop.
        internal Func<Tweener, Action<float>> setup;
        Action<float> apply;

        internal override void Startup() => apply = setup(this);
        internal override void Apply(float lp) => apply(duration > 0f ? lp / duration : 1f);
        internal float Eased(float p) => Easing.Evaluate(ease, p) + incr;
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        float lastInsert, prev;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastInsert, t);

        Sequence Insert(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null) return this;
            DOTween.tweens.Remove(t);
            t.parent = this;
            t.seqStart = lastInsert = at + t.delay;
            t.delay = t.elapsedDelay = 0f;
            t.autoKill = false;
            if (t.loops < 0) t.loops = 1;
            items.Add(t);
            duration = Math.Max(duration, t.seqStart + t.FullDuration);
            return this;
        }

        // Places each child on the sequence's timeline: forwards in order, backwards (rewinding) in reverse order.
        internal override void Apply(float lp)
        {
            bool back = lp < prev;
            prev = lp;
            for (int k = 0; k < items.Count; k++)
            {
                Tween t = items[back ? items.Count - 1 - k : k];
                float local = Mathf.Clamp(lp - t.seqStart, 0f, t.FullDuration);
                if (back ? t.startupDone && local != t.position : lp >= t.seqStart && (!t.startupDone || local != t.position))
                    t.Goto(local);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// TweenerCore adds nothing to Tweener in this stub. In DOTween it holds the getter, setter,
    /// start, end and change values and the plugin options.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { public bool snapping; }
}
