// Stand-in for BestHTTP's HTTPRequest, HTTPResponse and HTTPMethods: the request is sent with HttpClient and
// its callback runs on the player loop's thread, as the library does.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode;
        public string Message;
        public byte[] Data;
        /// <summary>
        /// A 304 Not Modified reply does not count as a success here, whereas BestHTTP's IsSuccess
        /// also counts 304.
        /// </summary>
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public string DataAsText { get { return Data == null ? null : System.Text.Encoding.UTF8.GetString(Data); } }
    }

    public class HTTPRequest
    {
        /// <summary>
        /// Every request gets 30 seconds in all, where BestHTTP's default request timeout is 60
        /// seconds.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly ConcurrentQueue<Action> finished = new ConcurrentQueue<Action>();

        public Uri Uri;
        public HTTPMethods MethodType;
        public byte[] RawData;
        public HTTPResponse Response;
        public Exception Exception;
        readonly OnRequestFinishedDelegate callback;
        readonly HttpRequestMessage message;
        MultipartFormDataContent form;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            this.callback = callback;
            message = new HttpRequestMessage(new HttpMethod(methodType.ToString().ToUpperInvariant()), uri);
        }

        static void Deliver()
        {
            Action done;
            while (finished.TryDequeue(out done))
                done();
        }

        public void SetHeader(string name, string value)
        {
            message.Headers.Remove(name);
            // The request's header collection refuses content headers such as Content-Type, so
            // setting one here is dropped without an error, whereas BestHTTP sends any header it
            // is given.
            message.Headers.TryAddWithoutValidation(name, value);
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType)
        {
            if (form == null)
                form = new MultipartFormDataContent();
            var part = new ByteArrayContent(content);
            part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);
            form.Add(part, fieldName, fileName);
        }

        public HTTPRequest Send()
        {
            Player.UpdateHook -= Deliver;
            Player.UpdateHook += Deliver;
            if (form != null)
                message.Content = form;
            else if (RawData != null)
                message.Content = new ByteArrayContent(RawData) { Headers = { { "Content-Type", "application/json" } } };
            Task.Run(async () =>
            {
                var response = new HTTPResponse();
                try
                {
                    using (var reply = await client.SendAsync(message))
                    {
                        response.StatusCode = (int)reply.StatusCode;
                        response.Message = reply.ReasonPhrase;
                        response.Data = await reply.Content.ReadAsByteArrayAsync();
                    }
                    Response = response;
                }
                catch (Exception e)
                {
                    Exception = e;
                }
                if (callback != null)
                    finished.Enqueue(() => callback(this, Response));
            });
            return this;
        }
    }
}
