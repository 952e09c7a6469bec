// Stand-in for UnityEngine.GameObject (Unity engine): components, activation with lifecycle messages, find, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform t;
        internal bool isAsset, pending;
        internal SceneInfo sceneInfo;
        bool active = true;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Player.assetDepth > 0;
            pending = Player.deferDepth > 0 && !isAsset;
            t = new Transform();
            Attach(t);
            if (!isAsset)
            {
                sceneInfo = SceneManager.TargetScene;
                Player.objects.Add(this);
                if (pending) Player.pending.Add(this);
            }
            foreach (Type c in components) AddComponent(c);
        }

        public Transform transform => t;
        public GameObject gameObject => this;
        public Scene scene => new Scene(sceneInfo);
        /// <summary>
        /// Any int is stored as the layer here. Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, and lookups by such a tag simply match or
        /// find nothing. Unity raises an error for tags that are not defined in the project.
        /// </summary>
        public string tag { get => tagValue; set => tagValue = value; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (t.parentT is null || t.parentT.go.activeInHierarchy);
        public bool CompareTag(string tag) => tagValue == tag;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            foreach (Transform x in t.SelfAndDescendants()) x.gameObject.Refresh();
        }

        internal void SetActiveRaw(bool value) => active = value;

        internal void SetScene(SceneInfo s)
        {
            foreach (Transform x in t.SelfAndDescendants()) x.gameObject.sceneInfo = s;
        }

        // Awake for components not awoken yet, then OnEnable/OnDisable as each one's state now asks.
        internal void Refresh()
        {
            if (destroyed || isAsset || pending) return;
            bool act = activeInHierarchy;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed) continue;
                if (act && !c.awoken)
                {
                    c.awoken = true;
                    Player.Send(c, "Awake");
                }
                c.UpdateLive();
                if (!activeInHierarchy && act) return;
            }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        readonly HashSet<Type> adding = new HashSet<Type>();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            // A type being added already is skipped, so components that require each other are both added once.
            adding.Add(componentType);
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && !r.IsAbstract && !r.IsInterface && !adding.Contains(r) && GetComponent(r) == null) AddComponent(r);
            adding.Remove(componentType);
            if (componentType == typeof(Transform)) return t;
            if (componentType == typeof(RectTransform))
            {
                if (t is RectTransform) return t;
                var rt = new RectTransform();
                t.ReplaceWith(rt);
                components.Remove(t);
                components.Insert(0, rt);
                rt.go = this;
                t = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (!pending && !isAsset && activeInHierarchy)
            {
                c.awoken = true;
                Player.Send(c, "Awake");
                c.UpdateLive();
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => InParents(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParents(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => InParents(type, includeInactive).ToArray();

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            foreach (Transform x in t.SelfAndDescendants())
                if (includeInactive || x.gameObject.activeInHierarchy)
                    foreach (Component c in x.gameObject.components)
                        if (type.IsInstanceOfType(c)) yield return c;
        }

        IEnumerable<Component> InParents(Type type, bool includeInactive)
        {
            for (Transform x = t; x != null; x = x.parent)
                if (includeInactive || x.gameObject.activeInHierarchy)
                    foreach (Component c in x.gameObject.components)
                        if (type.IsInstanceOfType(c)) yield return c;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform x = t; x != null; x = x.parent) any |= x.gameObject.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (Transform x in t.SelfAndDescendants())
                if (x.gameObject.activeInHierarchy) any |= x.gameObject.Deliver(methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // Calls the named method on each script of this object; true when one had it.
        internal bool Deliver(string methodName, object value)
        {
            bool any = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Player.Send(c, methodName, value)) any = true;
            return any;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Player.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (name.Contains('/'))
                {
                    string[] parts = name.TrimStart('/').Split('/', 2);
                    if (go.t.parent == null && go.name == parts[0])
                    {
                        Transform f = go.t.Find(parts[1]);
                        if (f != null && f.gameObject.activeInHierarchy) return f.gameObject;
                    }
                }
                else if (go.name == name) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Player.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tagValue == tag).ToArray();
    }
}
