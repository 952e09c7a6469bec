// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): a controller read from its data file, a .controller
// file of JSON under Assets/Resources (an empty file is an empty controller):
// {"parameters": ["name Bool|Float|Int|Trigger [default]", ...], "defaultState": "Idle",
//  "states": [{"name", "length" (seconds, 1), "loop" (false), "speed" (1), "behaviours": [StateMachineBehaviour class names],
//              "events": [{"time" (seconds), "function", "int", "float", "string"}]}, ...],
//  "transitions": [{"from" (a state, or "Any State": never to the state itself), "to",
//                   "conditions": ["parameter If|IfNot|Greater|Less|Equals|NotEqual [threshold]", ...],
//                   "exitTime" (normalized; present means the transition has an exit time)}, ...]}
// Transitions are tried Any State first, then in their order; the first that passes is taken, at once; triggers it tests are used up.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name;
            public float length = 1f, speed = 1f;
            public bool loop;
            public string[] behaviours = new string[0];
            public Event[] events = new Event[0];
        }

        internal sealed class Event
        {
            public float time;
            public string function;
            public int @int;
            public float @float;
            public string @string;
        }

        internal sealed class Transition
        {
            public State source, target;
            public (int id, string mode, float threshold)[] conditions;
            public float? exitTime;
        }

        sealed class Data
        {
            public string[] parameters = new string[0];
            public string defaultState;
            public State[] states = new State[0];
            public TransitionData[] transitions = new TransitionData[0];
        }

        sealed class TransitionData
        {
            public string from, to;
            public string[] conditions = new string[0];
            public float? exitTime;
        }

        static readonly string[] modes = { "If", "IfNot", "Greater", "Less", "Equals", "NotEqual" };

        internal readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        internal readonly Dictionary<int, AnimatorControllerParameterType> types = new Dictionary<int, AnimatorControllerParameterType>();
        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal State defaultState;

        internal RuntimeAnimatorController() { }

        internal static RuntimeAnimatorController Load(string json, string name)
        {
            var c = new RuntimeAnimatorController { name = name };
            Data d = JsonConvert.DeserializeObject<Data>(json);
            if (d == null) return c;
            foreach (string p in d.parameters)
            {
                string[] w = p.Split(' ');
                var a = new AnimatorControllerParameter { name = w[0], type = System.Enum.Parse<AnimatorControllerParameterType>(w[1]) };
                if (w.Length > 2) a.defaultValue = bool.TryParse(w[2], out bool b) ? (b ? 1f : 0f) : float.Parse(w[2], CultureInfo.InvariantCulture);
                c.parameters.Add(a);
                c.types[a.nameHash] = a.type;
            }
            foreach (State s in d.states)
            {
                s.events = s.events.OrderBy(e => e.time).ToArray();
                c.states.Add(s);
            }
            c.defaultState = c.states.Find(s => s.name == d.defaultState) ?? c.states.FirstOrDefault();
            foreach (TransitionData t in d.transitions)
            {
                var r = new Transition { source = c.states.Find(s => s.name == t.from), target = c.states.Find(s => s.name == t.to), exitTime = t.exitTime };
                r.conditions = t.conditions.Select(x => x.Split(' ')).Select(w => (Animator.StringToHash(w[0]), w[1], w.Length > 2 ? float.Parse(w[2], CultureInfo.InvariantCulture) : 0f)).ToArray();
                if (r.target == null || r.source == null && t.from != "Any State" || r.conditions.Any(x => !modes.Contains(x.mode) || !c.types.ContainsKey(x.id)))
                    Debug.LogError("Controller " + name + ": bad transition " + t.from + " -> " + t.to);
                else if (t.from == "Any State") c.transitions.Insert(c.transitions.Count(x => x.source == null), r);
                else c.transitions.Add(r);
            }
            return c;
        }
    }
}
