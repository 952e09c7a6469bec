// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines and Invoke on the stand-in's player loop.
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            Messages.Msg m = Messages.Find(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutine.Start(this, (IEnumerator)m.method.Invoke(this, m.hasArg ? new[] { value } : null), methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => Coroutine.Stop(this, c => c == routine);
        public void StopCoroutine(string methodName) => Coroutine.Stop(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Coroutine.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Player.invokes.Add(new Player.Invocation { owner = this, name = methodName, time = Time.timeAsDouble + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.invokes.Add(new Player.Invocation { owner = this, name = methodName, time = Time.timeAsDouble + time, repeat = repeatRate });
        public void CancelInvoke() => Player.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => Player.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName);
        public bool IsInvoking() => Player.invokes.Exists(i => i.owner == (object)this);
        public bool IsInvoking(string methodName) => Player.invokes.Exists(i => i.owner == (object)this && i.name == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
