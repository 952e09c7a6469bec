// Stand-in for UnityEngine.Resources (Unity engine): text, PNG, animator controller (.controller) and blank mesh (.asset) files under
// the output's Assets/Resources, the prefabs that Player.RegisterPrefab registered, and blank placeholders for any other asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        static string Root => AppContext.BaseDirectory + "Assets/Resources/";

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// A path that matches no file or prefab gives a blank placeholder for most asset types in
        /// this stub, where Unity's Resources.Load returns null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => Get(path.Trim('/'), systemTypeInstance, true);

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = path.Trim('/');
            string dir = Root + path;
            IEnumerable<string> paths = Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                    .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
                : new[] { path };
            paths = paths.Concat(Player.PrefabPaths.Where(p => path == "" || p == path || p.StartsWith(path + "/")));
            bool placeholders = !FileType(systemTypeInstance);
            return paths.Distinct().Select(p => Get(p, systemTypeInstance, placeholders)).Where(o => o != null).ToArray();
        }

        /// <summary>
        /// Nothing is unloaded and the operation comes back already finished, whereas Unity frees
        /// unreferenced assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        static bool FileType(Type type) => type == typeof(Object) || type.IsAssignableFrom(typeof(TextAsset)) || type.IsAssignableFrom(typeof(Texture2D))
            || type == typeof(Sprite) || type == typeof(RuntimeAnimatorController) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);

        static Object Get(string path, Type type, bool placeholder)
        {
            if (cache.TryGetValue((path, type), out Object hit) && hit != null) return hit;
            Object o = Find(path, type) ?? (placeholder ? Placeholder(type, Path.GetFileName(path)) : null);
            if (o != null) cache[(path, type)] = o;
            return o;
        }

        static Object Find(string path, Type type)
        {
            if (Player.PrefabPaths.Contains(path) && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject p = Player.Prefab(path);
                return type == typeof(Object) || type == typeof(GameObject) ? p : p?.GetComponent(type);
            }
            string dir = Path.GetDirectoryName(Root + path), name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (Path.GetFileNameWithoutExtension(file) != name) continue;
                if (textExtensions.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))
                    return new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file)) { name = name };
                // The mesh file is not read, so the mesh comes back empty, while Unity loads its
                // stored data.
                if (ext == ".asset" && type.IsAssignableFrom(typeof(Mesh)))
                    return new Mesh { name = name };
                if (ext == ".controller" && type.IsAssignableFrom(typeof(RuntimeAnimatorController)))
                    return RuntimeAnimatorController.Load(File.ReadAllText(file), name);
                if (!imageExtensions.Contains(ext)) continue;
                if (type.IsAssignableFrom(typeof(Texture2D)))
                {
                    var t = new Texture2D(2, 2);
                    t.LoadImage(File.ReadAllBytes(file));
                    t.name = name;
                    return t;
                }
                // Any PNG or JPEG gives a sprite over the whole image with a centred pivot, while
                // Unity gives a sprite only for textures imported as sprites.
                if (type == typeof(Sprite)) return WholeSprite((Texture2D)Get(path, typeof(Texture2D), false), name);
            }
            return null;
        }

        static Sprite WholeSprite(Texture2D t, string name)
        {
            Sprite s = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        // A blank asset of the type asked for; none for text, objects and components that no file or prefab gave.
        static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite)) return WholeSprite(new Texture2D(2, 2) { name = name }, name);
            if (type != typeof(Object) && type.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(2, 2);
            else if (type == typeof(Object) || type == typeof(TextAsset) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)
                || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }

        internal static void Forget() => cache.Clear();
    }
}
