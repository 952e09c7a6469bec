// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a loaded scene of the stand-in's scene table.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneInfo
    {
        public int handle, buildIndex;
        public string name;
        public bool isLoaded;
    }

    public struct Scene
    {
        internal readonly SceneInfo info;

        internal Scene(SceneInfo info) { this.info = info; }

        public int handle => info?.handle ?? 0;
        public string name => info?.name;
        /// <summary>
        /// The path is built from the name; Unity gives the scene asset's real path.
        /// </summary>
        public string path => info == null ? "" : "Assets/Scenes/" + info.name + ".unity";
        public int buildIndex => info?.buildIndex ?? -1;
        public bool isLoaded => info != null && info.isLoaded;
        public int rootCount => GetRootGameObjects().Length;
        public bool IsValid() => info != null;
        public GameObject[] GetRootGameObjects()
        {
            SceneInfo s = info;
            return Player.objects.Where(g => !g.destroyed && g.sceneInfo == s && g.transform.parent == null).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(GetRootGameObjects());
        }

        public static bool operator ==(Scene a, Scene b) => a.info == b.info;
        public static bool operator !=(Scene a, Scene b) => a.info != b.info;
        public override bool Equals(object other) => other is Scene s && s.info == info;
        public override int GetHashCode() => handle;
    }
}
