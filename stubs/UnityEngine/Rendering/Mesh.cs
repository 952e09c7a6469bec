// Stand-in for UnityEngine.Mesh (Unity engine): the vertex data on the CPU, with bounds and normals worked out from it.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
        Vector2[] uvArray = new Vector2[0];
        Color[] colorArray = new Color[0];
        int[] triangleArray = new int[0];

        public Bounds bounds { get; set; }
        public int vertexCount => vertexArray.Length;
        public Vector3[] vertices { get => (Vector3[])vertexArray.Clone(); set => vertexArray = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])normalArray.Clone(); set => normalArray = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvArray.Clone(); set => uvArray = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])colorArray.Clone(); set => colorArray = (Color[])value.Clone(); }
        public Color32[] colors32 { get => System.Array.ConvertAll(colorArray, c => (Color32)c); set => colorArray = System.Array.ConvertAll(value, c => (Color)c); }
        // Setting the triangles works out the bounds, as Unity's.
        public int[] triangles
        {
            get => (int[])triangleArray.Clone();
            set
            {
                // No index is checked against the vertex count here, while Unity refuses triangles
                // that point at vertices out of range and logs an error.
                triangleArray = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            normalArray = new Vector3[0];
            uvArray = new Vector2[0];
            colorArray = new Color[0];
            triangleArray = new int[0];
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (vertexArray.Length == 0)
            {
                bounds = default;
                return;
            }
            var b = new Bounds(vertexArray[0], Vector3.zero);
            foreach (Vector3 v in vertexArray) b.Encapsulate(v);
            bounds = b;
        }

        // Each vertex's normal: the sum of its triangles' area-weighted normals, normalized.
        public void RecalculateNormals()
        {
            normalArray = new Vector3[vertexArray.Length];
            for (int i = 0; i + 2 < triangleArray.Length; i += 3)
            {
                int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
                Vector3 n = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
                normalArray[a] += n;
                normalArray[b] += n;
                normalArray[c] += n;
            }
            for (int i = 0; i < normalArray.Length; i++) normalArray[i] = normalArray[i].normalized;
        }
    }
}
