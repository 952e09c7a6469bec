// Stand-in for UnityEngine.JsonUtility (Unity engine): Unity's serialization rules, handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        [ThreadStatic] static int depth;
        [ThreadStatic] static bool writing;

        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Culture = System.Globalization.CultureInfo.InvariantCulture
        });

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            depth = 0;
            writing = true;
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            try
            {
                using var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 };
                serializer.Serialize(w, obj, obj.GetType());
            }
            finally { writing = false; }
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return Read(json, r => serializer.Deserialize(r, type));
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            Read(json, r => { serializer.Populate(r, objectToOverwrite); return null; });
        }

        static object Read(string json, Func<JsonReader, object> read)
        {
            try
            {
                using var r = new JsonTextReader(new StringReader(json));
                object res = read(r);
                while (r.Read()) if (r.TokenType != JsonToken.Comment) throw new JsonReaderException("Unexpected content after the root object.");
                return res;
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static bool IsList(Type t) => t.IsArray ? t.GetArrayRank() == 1 : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        internal static bool IsSerializableType(Type t)
        {
            if (IsList(t))
            {
                Type e = ElementType(t);
                return !IsList(e) && IsSerializableType(e);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || IsSerializableClass(t);
        }

        /// <summary>
        /// Excludes fields that reference a UnityEngine.Object, so such fields are not written at
        /// all, whereas Unity writes each one as an object holding its instanceID.
        /// </summary>
        static bool IsSerializableClass(Type t) =>
            !t.IsPrimitive && !t.IsEnum && !t.IsInterface && !t.IsAbstract && !t.IsArray && !t.IsPointer && !t.IsGenericTypeDefinition
            && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false);

        // Unity's rule for a serialized field: public or [SerializeField], not static, const, readonly or [NonSerialized], of a serializable type.
        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)) break;
                chain.Insert(0, t);
            }
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerializedField(f)) continue;
                    fields.RemoveAll(o => o.Name == f.Name);
                    fields.Add(f);
                }
            return fields;
        }

        class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type type)
            {
                // Unity writes a byte array as a list of numbers, not base64.
                if (type == typeof(byte[])) return CreateArrayContract(type);
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || IsList(type) || type.Assembly == typeof(object).Assembly)
                    return base.CreateContract(type);
                JsonObjectContract c = CreateObjectContract(type);
                if (c.DefaultCreator == null) c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                c.OnSerializingCallbacks.Add((o, ctx) => depth++);
                c.OnSerializedCallbacks.Add((o, ctx) => depth--);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                {
                    c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var props = new List<JsonProperty>();
                if (type == typeof(Rect) || type == typeof(Bounds))
                {
                    string[] names = type == typeof(Rect) ? new[] { "x", "y", "width", "height" } : new[] { "center", "extents" };
                    foreach (string n in names)
                    {
                        JsonProperty p = CreateProperty(type.GetProperty(n), memberSerialization);
                        p.Readable = p.Writable = true;
                        if (type == typeof(Bounds)) p.PropertyName = n == "center" ? "m_Center" : "m_Extent";
                        props.Add(p);
                    }
                    return props;
                }
                // Newtonsoft.Json writes a field's value with the contract of its runtime type, so
                // a subclass instance held in a base-typed field also writes its extra fields
                // here, while Unity writes only the declared type's fields.
                foreach (FieldInfo f in SerializedFields(type))
                {
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.PropertyName = f.Name;
                    p.Readable = p.Writable = true;
                    p.Ignored = false;
                    Type ft = f.FieldType;
                    if (!ft.IsValueType)
                    {
                        p.ValueProvider = new DefaultingValueProvider(p.ValueProvider, ft);
                        p.ObjectCreationHandling = IsList(ft) ? ObjectCreationHandling.Replace : ObjectCreationHandling.Reuse;
                    }
                    props.Add(p);
                }
                return props;
            }
        }

        // Unity never writes null: a null string is "", a null list is [], a null class is a default instance (down to Unity's depth limit).
        class DefaultingValueProvider : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            public DefaultingValueProvider(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }

            public void SetValue(object target, object value) => inner.SetValue(target, value);

            public object GetValue(object target)
            {
                object v = inner.GetValue(target);
                if (!writing) return v;
                if (type == typeof(string)) return v ?? "";
                if (depth > MaxDepth) return null;
                if (v != null) return v;
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return Activator.CreateInstance(type, true);
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }
    }
}
