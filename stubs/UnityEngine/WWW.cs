// Stand-in for UnityEngine.WWW (Unity engine): a GET sent with HttpClient, which a coroutine that yields it waits for; and its
// URL escaping (UTF-8, space as '+').
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (var reply = await client.GetAsync(url))
                    {
                        bytes = await reply.Content.ReadAsByteArrayAsync();
                        if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            });
        }

        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);

        public bool isDone => done;
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        /// <summary>
        /// The text is always read as UTF-8, and any charset that the reply names is ignored,
        /// unlike Unity, which decodes with that charset.
        /// </summary>
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => !done;
    }
}
