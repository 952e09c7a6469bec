using System;
using BestHTTP;
using UnityEngine;

/// <summary>
/// The game server's REST calls. Routes are relative to the base URL from the setting GAME_SERVER_URL;
/// authorized calls send the signed-in user's name and password as Basic credentials.
/// </summary>
public static class ServerInterface
{
    public static string AuthKey;
    public static string AuthSecret;

    static string BaseUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080/";
            return url.EndsWith("/") ? url : url + "/";
        }
    }

    public static void GetUrl(string route, bool authorize, Action<bool, string> callback)
    {
        send(HTTPMethods.Get, route, null, authorize, callback);
    }

    public static void PostUrl(string route, string body, bool authorize, Action<bool, string> callback)
    {
        send(HTTPMethods.Post, route, body, authorize, callback);
    }

    public static void PutUrl(string route, string body, bool authorize, Action<bool, string> callback)
    {
        send(HTTPMethods.Put, route, body, authorize, callback);
    }

    /// <summary>
    /// Asks the server whether this version is current; the reply text is the notice to show, empty if none.
    /// </summary>
    public static void CheckVersion(Action<bool, string> callback)
    {
        GetUrl("v2/version?client=" + Uri.EscapeDataString(Application.version), false, callback);
    }

    static void send(HTTPMethods method, string route, string body, bool authorize, Action<bool, string> callback)
    {
        var request = new HTTPRequest(new Uri(BaseUrl + route), method, (req, resp) =>
        {
            if (resp == null)
                callback(false, req.Exception != null ? req.Exception.Message : "No response");
            else
                callback(resp.IsSuccess, resp.DataAsText);
        });
        if (authorize)
        {
            string credentials = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AuthKey + ":" + AuthSecret));
            request.SetHeader("Authorization", "Basic " + credentials);
        }
        if (body != null)
            request.RawData = System.Text.Encoding.UTF8.GetBytes(body);
        request.Send();
    }
}
