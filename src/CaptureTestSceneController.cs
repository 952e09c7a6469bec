/*
 * Starts capture on the assigned CaptureController when the scene starts.
 */
using UnityEngine;

public class CaptureTestSceneController : MonoBehaviour
{
    [SerializeField]
    private CaptureController _captureController;

    private void Start()
    {
        _captureController.StartCapture();
    }
}
