// Stand-in for the UnityEngine.Video module (Unity engine): its namespace, which files import without calling anything of it.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
    }
}
