/*
 * Opens a webcam and waits for it to deliver frames of a real size. After that, on each frame, it
 * copies the image into an OpenCV Mat and passes it to OnCameraFeedUpdated subscribers. Initialize
 * runs as a coroutine on enable; it stores the size and mirroring flag, allocates the Mat, raises
 * OnCamInitComplete and starts the UpdateFeed loop. Disabling stops both coroutines and the
 * camera, but keeps the WebCamTexture for the next enable.
 */
using System;
using System.Collections;
using OpenCVForUnity;
using UnityEngine;
using UnityEngine.UI;

public sealed class VideoFeedController : MonoBehaviour
{
    public delegate void HandleCamInitComplete(int videoWidth, int videoHeight);
    public event HandleCamInitComplete OnCamInitComplete;

    public delegate void HandleCameraFeedUpdated(Mat cameraMat);
    public event HandleCameraFeedUpdated OnCameraFeedUpdated;
    
    private WebCamTexture _cameraTex;
    private Mat _cameraMat;

    private Color32[] _bufferColors;

    private int _videoWidth;
    private int _videoHeight;
    public Size videoSize { get; private set; }

    private Coroutine _initRoutine;
    private Coroutine _updateRoutine;

    private WaitForEndOfFrame _waitForEndOfFrame;

    private bool _flipped;

    [SerializeField] protected int _requestedVideoWidth = 640;
    [SerializeField] protected int _requestedVideoHeight = 480;

    /// <summary>
    /// When false, subscribers still get the event every frame, but the Mat is not refreshed from
    /// the camera.
    /// </summary>
    [SerializeField]  protected bool copyToMatrix = true;

    private bool _initialized;
    
    private void Awake()
    {
        _waitForEndOfFrame = new WaitForEndOfFrame();
    }

    private void OnEnable()
    {
        // Stops any earlier run first, so re-enabling cannot leave two init or update loops going.
        CancelCoroutines();
        _initRoutine = StartCoroutine(Initialize());
    }

    private void OnDisable()
    {
        CancelCoroutines();
        if (_cameraTex != null) _cameraTex.Stop();
    }

    private IEnumerator Initialize()
    {
        _initialized = false;
        
        // The texture is created only on the first enable; later enables restart the same camera.
        if (_cameraTex == null)
        {
            WebCamDevice[] devices = WebCamTexture.devices;

            int deviceCount = devices.Length;
            int rearCameraIdx = 0;
            // The throw ends the coroutine, so neither the init event nor the frame loop follows.
            if (deviceCount == 0)
                throw new Exception("No camera connected.");
            
            //First, check if we can find a rear-facing camera.
            int tracker = 0;
            // Picks the first device whose name contains "Back", otherwise device 0.
            foreach (WebCamDevice device in devices)
            {
                if (device.name.Contains("Back"))
                {
                    Debug.Log("Rear-facing camera detected.");
                    rearCameraIdx = tracker;
                    break;
                }

                tracker++;
            }

            WebCamDevice newCameraDevice = devices[rearCameraIdx];
            _cameraTex = new WebCamTexture(newCameraDevice.name, _requestedVideoWidth, _requestedVideoHeight);
        }

        _cameraTex.Play();

        // Wait until camera feed has initialized.
        while (!_cameraTex.didUpdateThisFrame)
        {
            yield return _waitForEndOfFrame;
        }

        // On some platforms (I'm looking at you Android) it takes a few frames for
        // webCamTexture.width/height to be correct.
        while (_cameraTex.width <= 16)
        {
            yield return _waitForEndOfFrame;
        }

        _flipped = _cameraTex.videoVerticallyMirrored;

        _videoWidth = _cameraTex.width;
        _videoHeight = _cameraTex.height;
        
        // Only logs a warning; the size the camera actually delivers is the one used.
        CheckResolution();

        InitializeMatrices();

        // Set before the event so that handlers can call CheckFlipped.
        _initialized = true;
        
        // Notify subscribers that initialization has completed, and pass relevant camera info.
        if (OnCamInitComplete != null)
        {
            OnCamInitComplete(_videoWidth, _videoHeight);
        }

        // Start updating camera.
        _updateRoutine = StartCoroutine(UpdateFeed());
    }

    private void InitializeMatrices()
    {
        // Public so CalibrationTest can pass it as the image size to calibrateCamera.
        videoSize = new Size(_videoWidth, _videoHeight);

        // No need to reinitialize if they're already the same sizes.
        if (_cameraMat != null && _cameraMat.size() == videoSize)
        {
            return;
        }

        // A four-channel 8-bit Mat and a Color32 buffer with one entry per pixel, both passed to
        // webCamTextureToMat each frame.
        _cameraMat = new Mat(videoSize, CvType.CV_8UC4);
        _bufferColors = new Color32[_videoWidth * _videoHeight];
    }

    private IEnumerator UpdateFeed()
    {
        while (true)
        {
            // Without a new camera frame, the loop waits one end of frame, then goes on to copy
            // and raise the event.
            if (!_cameraTex.didUpdateThisFrame)
            {
                yield return _waitForEndOfFrame;
            }
            
            if (copyToMatrix)
            {
                UpdateCameraMatrix();
            }
           
            if (OnCameraFeedUpdated != null)
            {
                OnCameraFeedUpdated(_cameraMat);
            }

            yield return _waitForEndOfFrame;
        }
    }

    private void UpdateCameraMatrix()
    {
        Utils.webCamTextureToMat(_cameraTex, _cameraMat, _bufferColors);
    }
    
    public void SetRawFeedToDisplay(RawImage display)
    {
        display.texture = _cameraTex;
        display.SetNativeSize();
    }

    public bool CheckFlipped()
    {
        // Throws until Initialize finishes, and again after each re-enable until it finishes once
        // more.
        if (!_initialized)
            throw new Exception("Camera not yet initialized, can't check whether it's flipped flip.");

        return _flipped;
    }
    
    private void CheckResolution()
    {
        if (_videoWidth != _requestedVideoWidth || _videoHeight != _requestedVideoHeight)
        {
            Debug.LogWarning(string.Format(
                "Video width and height don't match what was requested. Requested: {0}x{1}. Actual: {2}x{3}.",
                _requestedVideoWidth, _requestedVideoHeight, _videoWidth, _videoHeight));
        }
    }

    private void CancelCoroutines()
    {
        if (_initRoutine != null)
        {
            StopCoroutine(_initRoutine);
            _initRoutine = null;
        }

        if (_updateRoutine != null)
        {
            StopCoroutine(_updateRoutine);
            _updateRoutine = null;
        }
    }
}
