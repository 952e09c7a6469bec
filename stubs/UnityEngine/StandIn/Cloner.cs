// Stand-in for Unity's Instantiate: clones a hierarchy, copies serialized fields, remaps references inside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object), typeof(ValueType) };
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (src == null) return CloneAsset(original, map);
            Player.BeginDefer();
            try
            {
                GameObject clone = CloneTree(src.transform, map);
                foreach (KeyValuePair<Object, Object> p in map)
                    if (p.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, p.Value, map, 0);
                        if (c is Behaviour b) ((Behaviour)p.Value).enabled = b.enabled;
                    }
                clone.name = src.name + "(Clone)";
                Transform ct = clone.transform;
                if (parent != null) ct.SetParent(parent, false);
                if (position.HasValue)
                {
                    ct.position = position.Value;
                    ct.rotation = rotation.Value;
                }
                else if (parent == null || worldStays)
                {
                    ct.position = src.transform.position;
                    ct.rotation = src.transform.rotation;
                }
            }
            finally { Player.EndDefer(); }
            return map[original];
        }

        static GameObject CloneTree(Transform st, Dictionary<Object, Object> map)
        {
            GameObject sg = st.gameObject, g = new GameObject(sg.name);
            g.SetActiveRaw(sg.activeSelf);
            g.tag = sg.tag;
            g.layer = sg.layer;
            map[sg] = g;
            Transform ct = g.transform;
            if (st is RectTransform sr)
            {
                var cr = g.AddComponent<RectTransform>();
                cr.anchorMin = sr.anchorMin;
                cr.anchorMax = sr.anchorMax;
                cr.pivot = sr.pivot;
                cr.sizeDelta = sr.sizeDelta;
                cr.anchoredPosition3D = sr.anchoredPosition3D;
                ct = cr;
            }
            else ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            map[st] = ct;
            foreach (Component c in sg.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in st.children) CloneTree(child, map).transform.SetParentRaw(ct);
            return g;
        }

        static Object CloneAsset(Object original, Dictionary<Object, Object> map)
        {
            Type t = original.GetType();
            Object r = original is ScriptableObject ? (Object)Activator.CreateInstance(t, true) : original.ShallowClone();
            map[original] = r;
            CopyFields(original, r, map, 0);
            r.name = original.name + "(Clone)";
            if (r is ScriptableObject so) so.Wake();
            return r;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object c) ? c : o;
                case string _: return v;
                case Delegate d: return Remap(d, map);
                case Array a:
                    Type et = a.GetType().GetElementType();
                    if (et.IsPrimitive || et.IsEnum || et.IsValueType && et.Assembly == engine) return a.Clone();
                    Array ra = Array.CreateInstance(et, a.Length);
                    for (int i = 0; i < a.Length; i++) ra.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                    return ra;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType && t.Assembly == engine || depth > 10) return v;
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var r = Activator.CreateInstance(t);
                if (v is IDictionary d)
                    foreach (DictionaryEntry e in d) ((IDictionary)r)[e.Key] = Copy(e.Value, map, depth + 1);
                else
                    foreach (object x in (IList)v) ((IList)r).Add(Copy(x, map, depth + 1));
                return r;
            }
            if (!IsSerializable(t, false)) return v;
            object copy = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // Delegates whose target is inside the cloned hierarchy are pointed at the clone (as Unity's persistent listeners are).
        static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate r = null;
            foreach (Delegate x in d.GetInvocationList())
                r = Delegate.Combine(r, x.Target is Object o && map.TryGetValue(o, out Object n) ? Delegate.CreateDelegate(x.GetType(), n, x.Method) : x);
            return r;
        }

        // Scripts: Unity's serialized fields. The engine's own classes: every field of a copyable type (their whole state).
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && Array.IndexOf(bases, t) < 0; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool own = t.Assembly == engine;
                    if (own ? IsSerializable(f.FieldType, true) : !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, false))
                        list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t, bool engineState)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), engineState);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], engineState);
            if (engineState && (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))) return true;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == engine
                || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }
    }
}
