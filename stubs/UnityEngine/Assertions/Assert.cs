// Stand-in for UnityEngine.Assertions (Unity engine): the namespace that scripts import; no script calls an assertion yet.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
