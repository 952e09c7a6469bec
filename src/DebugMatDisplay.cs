/*
 * Shows one of CalibrationTest's working Mats, chosen by type, in this object's RawImage, and
 * refreshes it each time CalibrationTest finishes a frame.
 */
using OpenCVForUnity;
using UnityEngine;
using UnityEngine.UI;

public class DebugMatDisplay : MonoBehaviour
{
    [SerializeField] private CalibrationTest.MatType type;
    
    [SerializeField] private CalibrationTest _calibrationController; // Drag the CalibrationController GameObject here
    [SerializeField] private VideoFeedController _videoFeedController; // Drag the VideoFeedController GameObject here
    
    private RawImage _displayImage;

    private void Awake()
    {
        _displayImage = GetComponent<RawImage>();
    }

    private void OnEnable()
    {
        _videoFeedController.OnCamInitComplete += HandleCamInitComplete;
        _calibrationController.OnMatricesProcessed += HandleMatricesProcessed;
    }
    
    private void OnDisable()
    {
        _videoFeedController.OnCamInitComplete -= HandleCamInitComplete;
        _calibrationController.OnMatricesProcessed -= HandleMatricesProcessed;
    }

    private void HandleCamInitComplete(int width, int height)
    {
        // CheckFlipped works here because the init event is raised after the controller marks
        // itself initialized; a mirrored feed turns the image 180 degrees.
        if (_videoFeedController.CheckFlipped())
        {
            transform.localRotation = Quaternion.Euler(0, 0, 180);
        }
    }

    private void HandleMatricesProcessed()
    {
        _calibrationController.UpdateMatDisplay(type, _displayImage);
    }
}
