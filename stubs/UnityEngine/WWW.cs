// Stand-in for UnityEngine.WWW (Unity engine): only its URL escaping (UTF-8, space as '+').
namespace UnityEngine
{
    public class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}
