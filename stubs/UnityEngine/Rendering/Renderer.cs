// Stand-in for UnityEngine.Renderer and its kinds (Unity engine): nothing is drawn; they keep the state that scripts set and read.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material instance;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        // The renderer's own copy of the shared material, made on first use (as Unity's).
        public Material material
        {
            get
            {
                if (instance == null || instance != sharedMaterial) sharedMaterial = instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
                return instance;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public sealed class MeshFilter : Component
    {
        Mesh instance;

        public Mesh sharedMesh { get; set; }
        // The filter's own copy of the shared mesh, made on first use (as Unity's).
        public Mesh mesh
        {
            get
            {
                if (instance == null || instance != sharedMesh) sharedMesh = instance = sharedMesh == null ? new Mesh() : Object.Instantiate(sharedMesh);
                return instance;
            }
            set => sharedMesh = instance = value;
        }
    }
}
