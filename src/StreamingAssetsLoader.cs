using System.IO;

/// <summary>
/// Reads bundled files by full path; null when a file is missing.
/// </summary>
public static class StreamingAssetsLoader
{
    public static string LoadString(string path)
    {
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    public static byte[] LoadBytes(string path)
    {
        return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }
}
