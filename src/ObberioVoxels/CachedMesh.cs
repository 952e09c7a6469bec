using System.Collections.Generic;
using GarvaRio;
using UnityEngine;

namespace ObberioVoxels
{
    /// <summary>
    /// A board's mesh (a coloured square per filled voxel, centred, one unit per voxel) and its
    /// collider paths. The paths outlive the mesh; they are in the tile's units (the renderer's
    /// scale), since the precise collider sits on the tile's root beside its ITakeDamage.
    /// </summary>
    public class CachedMesh
    {
        const float _TileScale = 0.07769231f;

        public int id;
        public Mesh sharedMesh;
        public List<Vector2[]> colliderPaths;
        public float expirationTime;

        public CachedMesh(int id)
        {
            this.id = id;
        }

        public void RefreshExpirationTime()
        {
            expirationTime = Time.time + MeshCache._Lifetime;
        }

        public void BuildMesh(Board board)
        {
            var vertices = new List<Vector3>();
            var colors = new List<Color>();
            var triangles = new List<int>();
            for (int i = 0; i < board.colors.Length; i++)
            {
                if (board.colors[i] == (byte)BlockColor.Blank)
                    continue;
                float x = i % board.width - board.width * 0.5f, y = i / board.width - board.height * 0.5f;
                int v = vertices.Count;
                vertices.AddRange(new[] { new Vector3(x, y), new Vector3(x, y + 1f), new Vector3(x + 1f, y + 1f), new Vector3(x + 1f, y) });
                Color color = ColorUtilities.PaletteColorToUnityColor((PaletteColor)board.colors[i]);
                colors.AddRange(new[] { color, color, color, color });
                triangles.AddRange(new[] { v, v + 1, v + 2, v, v + 2, v + 3 });
            }
            sharedMesh = new Mesh { name = "Board" + board.id, vertices = vertices.ToArray(), colors = colors.ToArray(), triangles = triangles.ToArray() };
        }

        /// <summary>
        /// One rectangle per run of filled voxels in a row.
        /// </summary>
        public void BuildCollider(Board board)
        {
            colliderPaths = new List<Vector2[]>();
            for (int row = 0; row < board.height; row++)
            {
                for (int col = 0; col < board.width; col++)
                {
                    if (board.colors[row * board.width + col] == (byte)BlockColor.Blank)
                        continue;
                    int start = col;
                    while (col + 1 < board.width && board.colors[row * board.width + col + 1] != (byte)BlockColor.Blank)
                        col++;
                    float x0 = (start - board.width * 0.5f) * _TileScale, x1 = (col + 1 - board.width * 0.5f) * _TileScale;
                    float y0 = (row - board.height * 0.5f) * _TileScale, y1 = (row + 1 - board.height * 0.5f) * _TileScale;
                    colliderPaths.Add(new[] { new Vector2(x0, y0), new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x1, y0) });
                }
            }
        }

        public void DestroyMesh()
        {
            Object.Destroy(sharedMesh);
            sharedMesh = null;
        }
    }
}
