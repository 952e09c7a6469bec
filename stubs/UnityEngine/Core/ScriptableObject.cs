// Stand-in for UnityEngine.ScriptableObject (Unity engine): CreateInstance with Awake and OnEnable.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            Player.Send(this, "Awake");
            Player.Send(this, "OnEnable");
        }
    }
}
