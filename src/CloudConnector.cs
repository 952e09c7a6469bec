/*
 * Sends one web request per call and hands the reply to CloudConnectorCore. CreateRequest makes a
 * host GameObject that survives scene loads and attaches a CloudConnector. MakeRequest adds the
 * sheet id and password to the form and builds a POST or GET request. A coroutine then polls that
 * request until it completes, fails or times out. Every ending reports to
 * CloudConnectorCore.ProcessResponse and destroys the host object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CloudConnector : MonoBehaviour
{
    public bool usePOST;

    private string webServiceUrl = System.Environment.GetEnvironmentVariable("GAME_SHEET_URL") ?? "https://script.google.com/macros/s/YOUR_SCRIPT_DEPLOYMENT_ID/exec";
    private string spreadsheetId = "YOUR_SPREADSHEET_ID";
    private string servicePassword = "YOUR_SERVICE_PASSWORD";

    private UnityWebRequest www;

    private float timeOutLimit = 30f;

    public static void CreateRequest(Dictionary<string, string> form)
    {
        GameObject hostObj = new GameObject("CloudConnectorRequest");
        GameObject.DontDestroyOnLoad(hostObj);

        CloudConnector connector = hostObj.AddComponent<CloudConnector>();
        // MakeRequest runs right after AddComponent, so usePOST still holds its default false here
        // and this path always sends a GET.
        connector.MakeRequest(form);
    }

    private void MakeRequest(Dictionary<string, string> form)
    {
        //attach deployment data
        form.Add("ssid", spreadsheetId);
        // Both Add calls write into the caller's dictionary and throw if it already holds an ssid
        // or pass key.
        form.Add("pass", servicePassword);

        if (usePOST)
        {
            CloudConnectorCore.UpdateStatus("Establishing Connection at URL " + webServiceUrl);
            www = UnityWebRequest.Post(webServiceUrl, form);
        }
        else
        {
            // The GET query string is built from URL-escaped values and ends with a trailing '&'.
            string getUrl = "?";

            foreach (KeyValuePair<string, string> pair in form)
            {
                // Example: a form holding action=load plus the two added keys yields three
                // key=value& pairs after the '?'.
                getUrl += pair.Key + "=" + WWW.EscapeURL(pair.Value) + "&";
            }

            CloudConnectorCore.UpdateStatus("Establishing Connection at URL " + webServiceUrl);
            var uri = webServiceUrl + getUrl;
            www = UnityWebRequest.Get(uri);
        }

            StartCoroutine(ExecuteRequest(form));
    }

    IEnumerator ExecuteRequest(Dictionary<string, string> postData)
    {
        www.Send();

        float elapsedTime = 0;

        // Polls once per frame. After timeOutLimit seconds the timeout is the only response.
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= timeOutLimit) //Did we run out of time?
            {
                CloudConnectorCore.ProcessResponse("TIME_OUT", elapsedTime);
                Destroy(gameObject);
                yield break;
            }
            yield return null;
        }

        if (www.isError)
        {
            // A connection error is reported as text starting with CONN_ERROR, while a timeout
            // above reports only TIME_OUT.
            CloudConnectorCore.ProcessResponse("CONN_ERROR" + "Connection error after " + elapsedTime.ToString() + " seconds: " + www.error, elapsedTime); //Pass the error
            Destroy(gameObject);
            yield break;
        }

        // On success the raw body text goes to ProcessResponse along with the seconds elapsed.
        CloudConnectorCore.ProcessResponse(www.downloadHandler.text, elapsedTime); //Pass the response

        Destroy(gameObject);
    }
}
