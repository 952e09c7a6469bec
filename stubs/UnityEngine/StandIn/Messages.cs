// Stand-in for Unity's script message dispatch: messages found by reflection (private and inherited too), cached per type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal sealed class Messages
    {
        internal sealed class Msg
        {
            public MethodInfo method;
            public bool hasArg;
        }

        static readonly Dictionary<Type, Messages> types = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, bool), Msg> found = new Dictionary<(Type, string, bool), Msg>();

        internal Msg fixedUpdate, update, lateUpdate;
        internal bool start, loop;

        internal static Messages Of(Type type)
        {
            if (types.TryGetValue(type, out Messages m)) return m;
            m = new Messages { fixedUpdate = Find(type, "FixedUpdate"), update = Find(type, "Update"), lateUpdate = Find(type, "LateUpdate"), start = Find(type, "Start") != null };
            m.loop = m.fixedUpdate != null || m.update != null || m.lateUpdate != null;
            return types[type] = m;
        }

        // A method of that name without parameters, or with one when an argument is given.
        internal static Msg Find(Type type, string name, bool withArg = false)
        {
            if (found.TryGetValue((type, name, withArg), out Msg msg)) return msg;
            for (Type t = type; msg == null && IsScript(t); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= (withArg ? 1 : 0))
                    .OrderBy(x => withArg ? -x.GetParameters().Length : 0).FirstOrDefault();
                if (m != null) msg = new Msg { method = m, hasArg = m.GetParameters().Length == 1 };
            }
            return found[(type, name, withArg)] = msg;
        }

        // The engine's own classes below Component/ScriptableObject may have messages too (UI classes, engine components).
        static bool IsScript(Type t) => t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
            && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object);
    }
}
