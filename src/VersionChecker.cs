/*
 * Asks the server for a version check on Start. When the call succeeds with a non-empty message,
 * it shows this object at full scale with that message; otherwise the object stays as placed in
 * the scene.
 */
using System;
using System.Security.Policy;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Random = UnityEngine.Random;

public class VersionChecker : MonoBehaviour
{
    public TextMeshProUGUI errorMessageBox;

    private void Start()
    {
        ServerInterface.CheckVersion((callWorked, resultingMessage) =>
        {
            if (callWorked && !string.IsNullOrEmpty(resultingMessage))
            {
                transform.localScale = Vector3.one;
                errorMessageBox.text = resultingMessage;
            }
        });
    }
}
