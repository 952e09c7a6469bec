// Stand-in for UnityEngine.Animator and its types (Unity engine): one layer run from the controller's data (see
// RuntimeAnimatorController): parameters, states whose time advances each frame, animation events sent to the scripts on
// the animator's object, transitions on conditions and exit times (instant), and StateMachineBehaviours per state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;
using State = UnityEngine.RuntimeAnimatorController.State;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class AnimatorControllerParameter
    {
        public string name { get; internal set; }
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; internal set; }
        internal float defaultValue;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float stateLength, time;

        /// <summary>
        /// Both names here always begin with Base Layer, Unity's default; in Unity they begin with
        /// the layer's own name, which can be renamed.
        /// </summary>
        public int fullPathHash => Animator.StringToHash("Base Layer." + stateName);
        public int shortNameHash => Animator.StringToHash(stateName);
        public float normalizedTime => stateLength > 0f ? time / stateLength : 0f;
        public float length => stateLength;
        public bool IsName(string name) => name == (stateName ?? "") || name == "Base Layer." + stateName;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        // The running state of one controller on this animator; not copied by Instantiate, dropped on Rebind.
        sealed class Live
        {
            public RuntimeAnimatorController controller;
            public readonly Dictionary<int, float> values = new Dictionary<int, float>();
            public readonly Dictionary<State, StateMachineBehaviour[]> behaviours = new Dictionary<State, StateMachineBehaviour[]>();
            public State current, left;
            public float time, leftTime;
            public bool entering;
        }

        RuntimeAnimatorController controller;
        Live live;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { if (!ReferenceEquals(value, controller)) { controller = value; live = null; } }
        }
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorControllerParameter[] parameters => controller != null ? controller.parameters.ToArray() : new AnimatorControllerParameter[0];

        // A CRC-32 of the name, as Unity's.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        Live L => live != null && ReferenceEquals(live.controller, controller) ? live : Bind();

        Live Bind()
        {
            live = new Live { controller = controller };
            if (controller == null) return live;
            foreach (AnimatorControllerParameter p in controller.parameters) live.values[p.nameHash] = p.defaultValue;
            foreach (State s in controller.states)
                live.behaviours[s] = s.behaviours.Select(MakeBehaviour).Where(b => b != null).ToArray();
            if (controller.defaultState != null) Go(live, controller.defaultState, 0f);
            return live;
        }

        static StateMachineBehaviour MakeBehaviour(string className)
        {
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null && typeof(StateMachineBehaviour).IsAssignableFrom(x));
            if (t != null) return (StateMachineBehaviour)ScriptableObject.CreateInstance(t);
            Debug.LogWarning("The referenced script (" + className + ") on this Behaviour is missing!");
            return null;
        }

        // Parameters: a set is ignored when the controller has no parameter of that name and kind.
        void Set(int id, float value, params AnimatorControllerParameterType[] kinds)
        {
            // Unity logs a warning that the parameter does not exist; this stub drops such a set
            // without any message.
            Live l = L;
            if (l.controller != null && l.controller.types.TryGetValue(id, out AnimatorControllerParameterType t) && kinds.Contains(t)) l.values[id] = value;
        }
        float Get(int id) => L.values.TryGetValue(id, out float v) ? v : 0f;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => Set(id, value, AnimatorControllerParameterType.Float);
        public void SetInteger(string name, int value) => Set(StringToHash(name), value, AnimatorControllerParameterType.Int);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => Set(id, value ? 1f : 0f, AnimatorControllerParameterType.Bool, AnimatorControllerParameterType.Trigger);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Get(id) != 0f;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => Set(id, 1f, AnimatorControllerParameterType.Trigger);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => Set(id, 0f, AnimatorControllerParameterType.Trigger);

        // Takes effect at the next update; without a normalized time the state already playing goes on.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The layer argument is unused because this stub has one layer; Unity plays the state
            // on the given layer, or for -1 on the first layer that holds it.
            Live l = L;
            string name = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            State s = l.controller?.states.Find(x => x.name == name);
            if (s == null) Debug.LogWarning("Animator.GotoState: State could not be found");
            else if (!float.IsNegativeInfinity(normalizedTime) || s != l.current) Go(l, s, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length);
        }

        /// <summary>
        /// The layer index is ignored and every index reads the single layer, where Unity's reads
        /// the layer at that index.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(L.current, L.time);
        static AnimatorStateInfo Info(State s, float time) => new AnimatorStateInfo { stateName = s?.name ?? "", stateLength = s?.length ?? 0f, time = time };

        public void Rebind() => live = null;

        void Go(Live l, State s, float time)
        {
            if (!l.entering)
            {
                l.left = l.current;
                l.leftTime = l.time;
            }
            l.current = s;
            l.time = time;
            l.entering = true;
        }

        // The exit of the state left, then the enter of the state gone to (the last one, if an exit went elsewhere).
        void Settle(Live l)
        {
            if (!l.entering) return;
            State left = l.left;
            l.left = null;
            if (left != null) Call(l, left, 2, l.leftTime);
            if (l != live) return;
            l.entering = false;
            Call(l, l.current, 0, l.time);
        }

        void Call(Live l, State s, int which, float time)
        {
            if (!l.behaviours.TryGetValue(s, out StateMachineBehaviour[] list)) return;
            AnimatorStateInfo info = Info(s, time);
            foreach (StateMachineBehaviour b in list)
            {
                try
                {
                    if (which == 0) b.OnStateEnter(this, info, 0);
                    else if (which == 1) b.OnStateUpdate(this, info, 0);
                    else b.OnStateExit(this, info, 0);
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public void Update(float deltaTime)
        {
            Live l = L;
            Settle(l);
            State s = l.current;
            if (s == null || l != live || l.entering) return;
            float prev = l.time;
            l.time += deltaTime * speed * s.speed;
            if (!Fire(l, s, prev)) return;
            Call(l, s, 1, l.time);
            if (l != live || l.current != s || l.entering) return;
            RuntimeAnimatorController.Transition t = l.controller.transitions.FirstOrDefault(x => (x.source == null ? x.target != s : x.source == s) && Passes(l, x, s, prev));
            if (t == null) return;
            foreach (var c in t.conditions)
                if (l.controller.types.TryGetValue(c.id, out AnimatorControllerParameterType pt) && pt == AnimatorControllerParameterType.Trigger) l.values[c.id] = 0f;
            // There is no blend: the source state exits and the target enters in this same update,
            // where Unity's would play both over the transition's duration.
            Go(l, t.target, 0f);
            Settle(l);
        }
        /// <summary>
        /// AnimatePhysics still advances here in Update by Time.deltaTime; Unity steps such an
        /// animator in the physics loop by the fixed timestep.
        /// </summary>
        void Update() => Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);

        bool Passes(Live l, RuntimeAnimatorController.Transition t, State s, float prev)
        {
            if (t.exitTime is float exit)
            {
                float p = s.length > 0f ? prev / s.length : 0f, n = s.length > 0f ? l.time / s.length : 1f;
                if (s.loop && exit < 1f ? Math.Max(0f, Mathf.Ceil(p - exit)) + exit >= n : n <= exit) return false;
            }
            foreach (var c in t.conditions)
            {
                float v = Get(c.id);
                bool ok = c.mode switch
                {
                    "If" => v != 0f,
                    "IfNot" => v == 0f,
                    "Greater" => v > c.threshold,
                    "Less" => v < c.threshold,
                    "Equals" => v == c.threshold,
                    _ => v != c.threshold,
                };
                if (!ok) return false;
            }
            return true;
        }

        // The events whose times were crossed in [prev, time), every cycle of a looping state; false when one changed the state.
        bool Fire(Live l, State s, float prev)
        {
            bool cycles = s.loop && s.length > 0f;
            int first = cycles ? (int)Math.Floor(prev / s.length) : 0, last = cycles ? (int)Math.Floor(l.time / s.length) : 0;
            for (int k = first; k <= last; k++)
                foreach (RuntimeAnimatorController.Event e in s.events)
                {
                    float t = k * s.length + e.time;
                    if (t < prev || t >= l.time) continue;
                    Send(e, s);
                    if (l != live || l.current != s || l.entering) return false;
                }
            return true;
        }

        // To every script on this object with a method of that name, with the parameter of the method's type.
        void Send(RuntimeAnimatorController.Event e, State s)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                Messages.Msg m = Messages.Find(mb.GetType(), e.function, true);
                if (m == null) continue;
                received = true;
                Type p = m.hasArg ? m.method.GetParameters()[0].ParameterType : null;
                // A method taking any other type gets null here; Unity can also pass it the
                // AnimationEvent itself or the event's object reference.
                Player.Send(mb, e.function, p == typeof(int) ? e.@int : p == typeof(float) ? e.@float : p == typeof(string) ? e.@string ?? "" : (object)null);
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.function + "' on animation '" + s.name + "' has no receiver! Are you missing a component?");
        }

        void OnDisable() => Rebind();
    }
}
