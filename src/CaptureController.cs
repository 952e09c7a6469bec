/*
 * Turns the camera feed into board colours. StartCapture shows the feed, and the feed's init event
 * readies the corner locators, correctors, renderer, logo check and classifier. Each later frame
 * passes the tracked-board, full-view and logo checks, in that order, before the classifier writes
 * _classifiedColors, which CopyLatestColors reads. _boardFound and _logoVerified record the
 * current sighting, so each found, lost and first-verification event fires once per sighting.
 */
using CallaZa;
using GarvaRio;
using OpenCVForUnity;
using UnityEngine;

/// <summary>
/// The capture behind ICaptureInterface: the camera feed, the tracked board's corners (FrameContainer and the strip's
/// CornerLocator), the perspective correctors, the renderer that samples the board's images, the logo check and the colour
/// classifier. Each feed frame with the whole board in view is rendered, and once the logo verifies, classified.
/// </summary>
public class CaptureController : MonoBehaviour, ICaptureInterface
{
    public event HandleBoardFound OnBoardFound;
    public event HandleBoardTracked OnBoardTracked;
    public event HandleBoardLost OnBoardLost;
    public event HandleClassificationComplete OnClassificationComplete;
    public event HandleFirstLogoVerification OnFirstLogoVerification;
    public event HandleLogoVerified OnLogoVerified;
    public event HandleLogoTimeout OnLogoTakingTooLong;
    public event HandleFullBoardNotVisible OnFullBoardNotVisible;

    [SerializeField] private VideoFeedController _videoFeed;
    [SerializeField] private MeshFilter _videoMeshFilter;
    [SerializeField] private Camera _feedCamera;
    [SerializeField] private Camera _arCamera;
    /// <summary>
    /// The marker tracker keeps this object active while it sees the board.
    /// </summary>
    [SerializeField] private GameObject _trackedBoard;
    [SerializeField] private FrameContainer _frameContainer;
    [SerializeField] private CornerLocator _stripCornerLocator;
    [SerializeField] private PerspectivePlaneCorrector _gridCorrector;
    [SerializeField] private PerspectiveQuadStripCorrector _stripCorrector;
    [SerializeField] private CaptureRenderer _captureRenderer;
    [SerializeField] private LogoComparer _logoComparer;
    [SerializeField] private int _correctorIterations = 5;
    [SerializeField] private float _logoTimeout = 5f;

    private readonly ColorClassifier _classifier = new ColorClassifier();
    /// <summary>
    /// Indexed [column, row]: with a width of 13, buffer index 14 in CopyLatestColors reads [1, 1].
    /// </summary>
    private readonly byte[,] _classifiedColors = new byte[Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD];
    /// <summary>
    /// Only the camera init sets _ready, and Start and Stop clear it. StartCapture sets _tracking,
    /// while StopCapture and DisableTracking clear it. Frames are processed only while both are
    /// true.
    /// </summary>
    private bool _ready, _tracking, _boardFound, _logoVerified;
    private float _logoSearchStart;

    private void Awake()
    {
        // The classifier's full buffer is passed on as the completion event, so classification
        // finishes when its buffer fills, not on every verified frame.
        _classifier.OnBufferFull += () => OnClassificationComplete?.Invoke();
        _videoFeed.OnCamInitComplete += HandleCamInitComplete;
        _videoFeed.OnCameraFeedUpdated += HandleCameraFeedUpdated;
    }

    public void StartCapture()
    {
        (_ready, _tracking, _boardFound, _logoVerified) = (false, true, false, false);
        _videoFeed.gameObject.SetActive(true);
    }

    public void StopCapture()
    {
        (_ready, _tracking) = (false, false);
        _videoFeed.gameObject.SetActive(false);
        _frameContainer.gameObject.SetActive(false);
        _stripCornerLocator.gameObject.SetActive(false);
    }

    public void DisableTracking()
    {
        _tracking = false;
        // The frame container is initialised only once the feed is ready, so it is disabled only
        // then.
        if (_ready) _frameContainer.Disable();
    }

    public void SetLayers(int augmentedLayer, int videoLayer)
    {
        _trackedBoard.layer = augmentedLayer;
        _videoMeshFilter.gameObject.layer = videoLayer;
    }

    /// <summary>
    /// The 13×13 result row by row from the bottom, as a level's wireframe.
    /// </summary>
    public void CopyLatestColors(byte[] colorBuffer)
    {
        // colorBuffer must hold no more than width × width entries, or i / width runs past the
        // array's rows.
        for (int i = 0; i < colorBuffer.Length; i++)
            colorBuffer[i] = _classifiedColors[i % Consts.PIXELS_WIDE_PER_BOARD, i / Consts.PIXELS_WIDE_PER_BOARD];
    }

    public bool IsCaptureReady()
    {
        return _ready;
    }

    /// <summary>
    /// A vertically mirrored feed turns the corners' UVs half a turn.
    /// </summary>
    public void TryFlipCamera()
    {
        if (!_ready || !_videoFeed.CheckFlipped()) return;
        // Both locators are set up again with the flip flag on, so the corners' UVs follow the
        // mirrored feed.
        _frameContainer.GetComponent<CornerLocator>().Init(_videoMeshFilter, _feedCamera, _arCamera, true);
        _stripCornerLocator.Init(_videoMeshFilter, _feedCamera, _arCamera, true);
    }

    private void HandleCamInitComplete(int videoWidth, int videoHeight)
    {
        _frameContainer.gameObject.SetActive(true);
        _frameContainer.enabled = true;
        _frameContainer.Init(_videoMeshFilter, _feedCamera, _arCamera);
        _stripCornerLocator.gameObject.SetActive(true);
        _stripCornerLocator.Init(_videoMeshFilter, _feedCamera, _arCamera);
        _gridCorrector.Init(_correctorIterations);
        _stripCorrector.Init(_correctorIterations);
        // The renderer creates its images before the logo comparer and the classifier take them,
        // so this order is required.
        _captureRenderer.Init();
        _logoComparer.Initialize(_captureRenderer.logoMat);
        _classifier.InitAll(_captureRenderer.stripMat, _captureRenderer.gridMat, _captureRenderer.blankMat);
        // Set last, so any frame that arrives before every part is set up is dropped.
        _ready = true;
    }

    private void HandleCameraFeedUpdated(Mat cameraMat)
    {
        if (!_ready || !_tracking) return;
        if (!_trackedBoard.activeInHierarchy)
        {
            // OnBoardLost fires only for a board that was found, and it resets logo verification
            // for the next sighting.
            if (_boardFound)
            {
                (_boardFound, _logoVerified) = (false, false);
                OnBoardLost?.Invoke();
            }
            OnFullBoardNotVisible?.Invoke();
            return;
        }
        if (!_boardFound)
        {
            (_boardFound, _logoSearchStart) = (true, Time.time);
            OnBoardFound?.Invoke();
        }
        OnBoardTracked?.Invoke();
        _frameContainer.TryEnableCornerArrows();
        if (!_frameContainer.IsFullBoardVisible())
        {
            OnFullBoardNotVisible?.Invoke();
            return;
        }
        // The correctors rebuild their point grids from the current corners before the renderer
        // samples the frame through them.
        _gridCorrector.Generate();
        _stripCorrector.Generate();
        _captureRenderer.Render(cameraMat);
        if (!_logoComparer.VerifyLogo())
        {
            // The timeout applies only until the first verification. Resetting the start makes the
            // event repeat: with 5 s, it fires on the first failing frame past 5 s, then again
            // past 10 s.
            if (!_logoVerified && Time.time - _logoSearchStart > _logoTimeout)
            {
                _logoSearchStart = Time.time;
                OnLogoTakingTooLong?.Invoke();
            }
            return;
        }
        // The first verified frame fills the classifier's window, so the classification completes at once.
        bool first = !_logoVerified;
        if (first)
        {
            _logoVerified = true;
            OnFirstLogoVerification?.Invoke();
        }
        OnLogoVerified?.Invoke();
        // first tells the classifier to fill its whole window from this frame.
        _classifier.ClassifyAllColors(_classifiedColors, first);
    }
}
