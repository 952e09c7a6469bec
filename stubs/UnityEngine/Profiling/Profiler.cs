// Stand-in for UnityEngine.Profiling.Profiler (Unity engine): the managed heap's size.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoUsedSizeLong() => System.GC.GetTotalMemory(false);
    }
}
