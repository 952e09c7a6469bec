// Stand-in for UnityEngine.RenderSettings (Unity engine): the scene's lighting settings that scripts set; nothing is lit.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }
}
