using System.Collections.Generic;
using GarvaRio;
using UnityEngine;

namespace ObberioVoxels
{
    /// <summary>
    /// Builds one voxel mesh per board on demand and destroys the meshes that no renderer has
    /// refreshed for _Lifetime seconds; everything goes when the cache's object is destroyed.
    /// </summary>
    public class MeshCache : MonoBehaviour
    {
        public const float _Lifetime = 10f;

        static readonly Dictionary<Board, CachedMesh> _Meshes = new Dictionary<Board, CachedMesh>();
        static int _NextID;

        public static CachedMesh GetMeshForBoard(Board board)
        {
            CachedMesh cached;
            if (!_Meshes.TryGetValue(board, out cached))
                _Meshes[board] = cached = new CachedMesh(++_NextID);
            if (cached.sharedMesh == null)
                cached.BuildMesh(board);
            cached.RefreshExpirationTime();
            return cached;
        }

        public static void DestroyAllMeshes()
        {
            foreach (CachedMesh cached in _Meshes.Values)
                cached.DestroyMesh();
            _Meshes.Clear();
        }

        void Update()
        {
            foreach (CachedMesh cached in _Meshes.Values)
                if (cached.sharedMesh != null && Time.time > cached.expirationTime)
                    cached.DestroyMesh();
        }

        void OnDestroy()
        {
            DestroyAllMeshes();
        }
    }
}
