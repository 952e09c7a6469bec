// Stand-in for DOTween's static DOTween class (DG.Tweening): the active tweens, advanced each frame by the engine stand-in's update hook.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Shortcuts.Make(new TweenerCore<float, float, FloatOptions>(), null, getter, setter, endValue, duration);

        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> hits = tweens.FindAll(t => t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)));
            foreach (Tween t in hits) t.Kill(complete);
            return hits.Count;
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = tweens.ToArray();
            foreach (Tween t in all) t.Kill(complete);
            return all.Length;
        }

        static DOTween()
        {
            Player.Resetting += tweens.Clear;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            Player.UpdateHook -= Update;
            Player.UpdateHook += Update;
            return t;
        }

        internal static void Despawn(Tween t)
        {
            t.active = t.playing = false;
            tweens.Remove(t);
            if (t is Sequence s)
                foreach (Tween c in s.items) Despawn(c);
        }

        // Independent of the time scale, as the project's DOTween settings make every tween: the pause menu and the map scale
        // in (and the map's end flag pulses) while the game's time is stopped.
        static void Update()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                // Safe mode: a tween whose target was destroyed is killed silently.
                if (t.target is Object o && o == null) Despawn(t);
                else if (t.playing)
                {
                    try { t.Step(dt); }
                    catch (System.Exception e)
                    {
                        Debug.LogWarning("DOTween safe mode: tween killed after " + e.GetType().Name + ": " + e.Message);
                        Despawn(t);
                    }
                }
            }
        }
    }
}
