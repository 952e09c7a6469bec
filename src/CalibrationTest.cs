/*
 * Runs a chessboard camera calibration on frames from the sibling VideoFeedController. When the
 * camera reports its size, frame-sized working Mats are allocated. Each frame is then turned gray,
 * thresholded to black and white, and searched for the board's inner corners, which enables the
 * sample button and raises OnMatricesProcessed. TakeSample stores a frame with its corners, and
 * ClearCache disposes them. Calibrate refines every stored corner set and passes it, with flat
 * board coordinates, to calibrateCamera.
 */
using System.Collections.Generic;
using OpenCVForUnity;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(VideoFeedController))]
public sealed class CalibrationTest : MonoBehaviour
{
    /// <summary>
    /// Inner-corner counts along the board's rows and columns, as findChessboardCorners expects;
    /// they are read only during Awake, so changing them at runtime has no effect.
    /// </summary>
    [SerializeField] private int _chessBoardSpanX = 9;
    [SerializeField] private int _chessBoardSpanY = 6;
    
    [SerializeField] private Button _takeSampleButton;
    [SerializeField] private Button _calibrateButton;
    [SerializeField] private Button _clearCacheButton;
    [SerializeField] private Image _flashOverlay;

    [SerializeField] private Text _sampleCountText;
    
    private bool _flashRunning;
    /// <summary>
    /// Flash fade state: FlashEffect sets the colours and times, and HandleFlashInterpolation, run
    /// once per processed frame, fades between them.
    /// </summary>
    private const float _FlashDuration = 1f;
    private float _flashStartTime;
    private float _flashEndTime;
    private Color _flashStartColor;
    private Color _flashTargetColor;

    private VideoFeedController _feedController;
    
    public delegate void HandleMatricesProcessed();

    public event HandleMatricesProcessed OnMatricesProcessed;
    
    [System.Serializable]
    public enum MatType : byte
    {
        GRAY, BINARY, CORNERS
    }
    
    /// <summary>
    /// Built in InitializeMatricesForProcessing, so UpdateMatDisplay only works after the camera
    /// has finished initializing.
    /// </summary>
    private Dictionary<MatType, Mat> _matLookup;
    
    private Mat _gray;
    private Mat _binary; // Contains the transformed input image for subsequent processing by sample-taking and calibration functions.

    private Mat _latestImage; // The latest frame. Used for both display and calibration purposes
    private MatOfPoint2f _latestCorners;
    
    /// <summary>
    /// Entry i of _cachedImages and of _imageCornerPoints comes from the same frame, and Calibrate
    /// pairs them by that index.
    /// </summary>
    private List<Mat> _cachedImages;
    private List<MatOfPoint2f> _imageCornerPoints;

    private MatOfPoint3f _cornerObjectCoordinates;
    private TermCriteria _cornerSubPxCriteria;

    private List<Mat> _imageCornerPointsSubPx;
    private List<Mat> _objectCornerPoints;
    
    private List<Mat> _rVecs;
    private List<Mat> _tVecs;
    
    private Mat _cameraMatrix;
    private Mat _distortionMatrix;
    private Size _chessBoardSize;

    [SerializeField] private bool _drawCorners;
    private bool _cornersFound;
    
    private void Awake()
    {
        _feedController = GetComponent<VideoFeedController>();
        Initialize();
    }

    private void OnEnable()
    {
        // The Mats used by ProcessFeed are allocated on OnCamInitComplete, which
        // VideoFeedController raises before it starts sending frames.
        _feedController.OnCamInitComplete += InitializeMatricesForProcessing;
        _feedController.OnCameraFeedUpdated += ProcessFeed;
        
        _takeSampleButton.onClick.AddListener(TakeSample);
        _calibrateButton.onClick.AddListener(Calibrate);
        _clearCacheButton.onClick.AddListener(ClearCache);
    }

    private void OnDisable()
    {
        _feedController.OnCamInitComplete -= InitializeMatricesForProcessing;
        _feedController.OnCameraFeedUpdated -= ProcessFeed;

        _takeSampleButton.onClick.RemoveListener(TakeSample);
        _calibrateButton.onClick.RemoveListener(Calibrate);
        _clearCacheButton.onClick.RemoveListener(ClearCache);
    }
    
    private void Initialize()
    {
        InitializeCorners();
        _cachedImages = new List<Mat>();
        _imageCornerPoints = new List<MatOfPoint2f>();
        _imageCornerPointsSubPx = new List<Mat>();
        _objectCornerPoints = new List<Mat>();
        _rVecs = new List<Mat>();
        _tVecs = new List<Mat>();

        _cameraMatrix = new Mat(3, 3, CvType.CV_32FC1);
        _distortionMatrix = new Mat();

        _chessBoardSize = new Size(_chessBoardSpanX, _chessBoardSpanY);
        
        // Stops cornerSubPix after 30 iterations or once a corner moves less than 0.001, whichever
        // comes first.
        _cornerSubPxCriteria = new TermCriteria(TermCriteria.EPS + TermCriteria.MAX_ITER, 30, 0.001);

        _cornersFound = false;
        _takeSampleButton.interactable = false;
        
        ClearCache();
    }

    private void InitializeCorners()
    {
        // Both point sets are laid out row by row with x varying fastest; the default 9 by 6 board
        // gives 54 points, from (0,0) to (8,5).
        Point[] cornersArr = new Point[_chessBoardSpanX * _chessBoardSpanY];
        
        //Build chessboard corner coordinates in pixel space.
        int idx = 0;
        for (int y = 0; y < _chessBoardSpanY; y++)
        {
            for (int x = 0; x < _chessBoardSpanX; x++)
            {
                cornersArr[idx] = new Point(x, y);
                idx++;
            }
        }

        _latestCorners = new MatOfPoint2f(cornersArr);
     
        //Build chessboard corner coordinates in object space.
        Point3[] objectCornerCoords = new Point3[_chessBoardSpanX * _chessBoardSpanY];
        idx = 0;
        for (int y = 0; y < _chessBoardSpanY; y++)
        {
            for (int x = 0; x < _chessBoardSpanX; x++)
            {
                objectCornerCoords[idx] = new Point3(x, y, 0);
                idx++;
            }
        }
        
        // Object points lie on the z = 0 plane, one unit per square, so calibrateCamera's
        // translation vectors come out in square widths.
        _cornerObjectCoordinates = new MatOfPoint3f(objectCornerCoords);
    }

    private void InitializeMatricesForProcessing(int width, int height)
    {
        Size frameSize = new Size(width, height);
        
        _gray = new Mat(frameSize, CvType.CV_8UC1);
        _binary = new Mat(frameSize, CvType.CV_8U);
        _latestImage = new Mat(frameSize, CvType.CV_8UC4);

        _matLookup = new Dictionary<MatType, Mat>()
        {
            { MatType.GRAY, _gray },
            { MatType.BINARY, _binary },
            { MatType.CORNERS, _latestImage }
        };
    }

    private void ProcessFeed(Mat cameraMat)
    {
        // Pixels above 127 become 255 and the rest 0; the corner search runs on this binary image,
        // not on the gray one.
        Imgproc.cvtColor(cameraMat, _gray, Imgproc.COLOR_RGBA2GRAY);
        
        Imgproc.threshold(_gray, _binary, 127, 255, Imgproc.THRESH_BINARY);
    
        // Copied so that corner drawing never alters the camera's own Mat.
        cameraMat.copyTo(_latestImage);
        
        using (MatOfPoint2f found = new MatOfPoint2f())
        {
            // The assignment in the condition stores the result in _cornersFound, which TakeSample
            // and FlashEffect read later; FAST_CHECK quickly rejects frames without a board.
            if (_cornersFound = Calib3d.findChessboardCorners(_binary, _chessBoardSize, found,
                    Calib3d.CALIB_CB_NORMALIZE_IMAGE +
                    Calib3d.CALIB_CB_FAST_CHECK))
            {
                if (!_takeSampleButton.interactable)
                    _takeSampleButton.interactable = true;

                // Markers go into _latestImage, so samples taken while _drawCorners is set store
                // the markers too.
                if (_drawCorners)
                    Calib3d.drawChessboardCorners(_latestImage, _chessBoardSize, found, true);
                    
                // Copied out because found is disposed when the using block ends.
                found.copyTo(_latestCorners);
            }
            else
            {
                if (_takeSampleButton.interactable)
                    _takeSampleButton.interactable = false;
            }
        }

        // Notify subscribers that matrices have been processed.
        if (OnMatricesProcessed != null)
        {
            OnMatricesProcessed();
        }
        
        // The flash advances here, not in Update, so it moves only while frames arrive.
        HandleFlashInterpolation();
    }

    private void HandleFlashInterpolation()
    {
        // Before any flash, _flashEndTime is 0 and the target is transparent black, so the first
        // frame snaps the overlay to that colour.
        if (_flashOverlay.color == _flashTargetColor)
        {
            return;
        }

        if (Time.time >= _flashEndTime)
        {
            _flashOverlay.color = _flashTargetColor;
            return;
        }

        // Linear fade over _FlashDuration seconds: 0.25 s after FlashEffect, interp is 0.25 and
        // the overlay keeps three quarters of its alpha.
        float interp = (Time.time - _flashStartTime) / _FlashDuration;
        _flashOverlay.color = Color.Lerp(_flashStartColor, _flashTargetColor, interp);
    }
    
    public void FlashEffect()
    {
        // White when the latest frame had a board, red otherwise; the fade keeps the colour and
        // only takes alpha to zero.
        _flashStartColor = (_cornersFound) ? Color.white : Color.red;
        _flashTargetColor = new Color(_flashStartColor.r, _flashStartColor.g, _flashStartColor.b, 0f);
        _flashStartTime = Time.time;
        _flashEndTime = _flashStartTime + _FlashDuration;
        _flashOverlay.color = _flashStartColor;
    }

    public void UpdateMatDisplay(MatType type, RawImage display)
    {
        // Reuses the RawImage's texture when its size matches the Mat, otherwise makes a
        // point-filtered RGBA32 texture and resizes the RawImage to it.
        Mat toDisplay = _matLookup[type];
        
        Texture2D texture2D = display.texture as Texture2D;
        int width = toDisplay.width();
        int height = toDisplay.height();
        
        if (texture2D == null || texture2D.width != width || texture2D.height != height)
        {
            texture2D = new Texture2D(width, height, TextureFormat.RGBA32, false);
            texture2D.filterMode= FilterMode.Point;
            display.texture = texture2D;
            display.SetNativeSize();
        }
        
        Utils.matToTexture2D(toDisplay, texture2D);
    }
    
    public void TakeSample()
    {
        // The flash plays on every press, red when no board was found, even though nothing is
        // stored then.
        FlashEffect();
        
        if (_cornersFound)
        {
            if (_cachedImages.Count == 0)
                _calibrateButton.interactable = true;
            
            // The clone and the new MatOfPoint2f give each sample its own data, so later frames
            // that overwrite _latestImage and _latestCorners leave it intact.
            _cachedImages.Add(_latestImage.clone());
            _sampleCountText.text = _cachedImages.Count.ToString();
            
            Point[] imageCorners = _latestCorners.toArray();
            _imageCornerPoints.Add(new MatOfPoint2f(imageCorners));
        }
    }

    public void ClearCache()
    {
        // The sub-pixel and object point lists are not touched here; ResetCalibrationInput empties
        // them.
        foreach (Mat image in _cachedImages) image.Dispose();
        foreach (Mat corners in _imageCornerPoints) corners.Dispose();
        _cachedImages.Clear();
        _imageCornerPoints.Clear();
        _sampleCountText.text = "0";
        _calibrateButton.interactable = false;
    }
    
    public void Calibrate()
    {
        //Calibrate
        int sampleCount = _cachedImages.Count;
        
        if (sampleCount == 0)
        {
            Debug.LogWarning("Can't calibrate camera, image cache is empty.");
            return;
        }

        ResetCalibrationInput();
        
        for (int i = 0; i < sampleCount; i++)
        {
            MatOfPoint2f corners = _imageCornerPoints[i];
            Mat image = _cachedImages[i];
            // Uses the shared _gray buffer, so it needs the Mats from camera init and overwrites
            // the live grayscale view.
            Imgproc.cvtColor(image, _gray, Imgproc.COLOR_RGBA2GRAY);
            
            // Refines the stored corners in place with a half-window of 11 pixels and no dead
            // zone, so a later Calibrate call starts from points already refined.
            Imgproc.cornerSubPix(_gray, corners, new Size(11, 11), new Size(-1, -1), _cornerSubPxCriteria);
            // One refined corner copy and one board copy per sample keep both lists aligned with
            // the samples by index.
            _imageCornerPointsSubPx.Add(new MatOfPoint2f(corners.toArray()));
            _objectCornerPoints.Add(new MatOfPoint3f(_cornerObjectCoordinates.toArray()));
        }
        
        // Fills _cameraMatrix and _distortionMatrix, plus one rotation and one translation vector
        // per sample, using the camera's frame size.
        Calib3d.calibrateCamera(_objectCornerPoints, _imageCornerPointsSubPx, _feedController.videoSize, _cameraMatrix,
            _distortionMatrix, _rVecs, _tVecs);
        
    }

    /// <summary>
    ///  Clears previous calibration matrices, and resets/reinitializes related buffers, ahead of a new round of calibration.
    /// </summary>
    private void ResetCalibrationInput()
    {
        _imageCornerPointsSubPx.Clear();
        _objectCornerPoints.Clear();

        if (_cameraMatrix != null)
        {
            _cameraMatrix.release();
            _cameraMatrix = null;
        }
     
        // A new 3 by 3 float matrix with 1 written at (0,0) and (1,1).
        _cameraMatrix = new Mat (3, 3, CvType.CV_32FC1);
        _cameraMatrix.put (0, 0, 1.0);
        _cameraMatrix.put (1, 1, 1.0);

        if (_distortionMatrix != null)
        {
            _distortionMatrix.release();
            _distortionMatrix = new Mat();
        }
        
        _rVecs.Clear();
        _tVecs.Clear();
    }
}
