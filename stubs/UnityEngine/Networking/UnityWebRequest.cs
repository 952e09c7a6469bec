// Stand-in for UnityEngine.Networking.UnityWebRequest and DownloadHandler (Unity engine): the request is sent with HttpClient
// and isDone turns true when the reply is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage message;
        volatile bool done;

        UnityWebRequest(HttpRequestMessage message)
        {
            this.message = message;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Get, uri));
        }

        // The fields go as an application/x-www-form-urlencoded body.
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formFields) });
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isDone => done;
        // Only a failed connection is an error; a reply with an HTTP error status still brings its text.
        public bool isError => error != null;

        public void Send()
        {
            Task.Run(async () =>
            {
                try
                {
                    using (var reply = await client.SendAsync(message))
                        downloadHandler.text = await reply.Content.ReadAsStringAsync();
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            });
        }
    }
}
