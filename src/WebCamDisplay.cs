/*
 * Shows the raw WebCamTexture in this object's RawImage once the camera is ready, with no OpenCV
 * copy in between. The image is sized to the feed and turned 180 degrees when the feed is
 * vertically mirrored.
 */
using OpenCVForUnity;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class WebCamDisplay : MonoBehaviour
{
    [SerializeField] private VideoFeedController _videoFeedController;
    
    private RawImage _displayImage;
    
    private void Awake()
    {
        _displayImage = GetComponent<RawImage>();
    }
    
    private void OnEnable()
    {
        _videoFeedController.OnCamInitComplete += HandleCamInitComplete;
    }
    
    private void OnDisable()
    {
        _videoFeedController.OnCamInitComplete -= HandleCamInitComplete;
    }
    
    private void HandleCamInitComplete(int videoWidth, int videoHeight)
    {
        // Resizes the RawImage to the camera's resolution as well as assigning the texture.
        _videoFeedController.SetRawFeedToDisplay(_displayImage);
        
        if (_videoFeedController.CheckFlipped())
        {
            transform.localRotation = Quaternion.Euler(0, 0, 180);
        }
    }
}
