// Stand-in for Google Sheets for Unity's CloudConnectorCore: the connection status and the sheet service's replies that CloudConnector
// hands it go to the log, and each reply to its listeners.
using System;
using UnityEngine;

public static class CloudConnectorCore
{
    public static event Action<string> OnResponse;

    public static void UpdateStatus(string status)
    {
        Debug.Log("Cloud connector: " + status);
    }

    public static void ProcessResponse(string response, float time)
    {
        Debug.Log("Cloud connector reply after " + time + " s: " + response);
        OnResponse?.Invoke(response);
    }
}
