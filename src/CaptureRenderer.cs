using System.Collections.Generic;
using CallaZa;
using OpenCVForUnity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Samples the camera frame through the perspective correctors' points into the images that the classifier and the logo
/// check read: the 13×13 grid, the colour registers (along the bottom of a square image), the blank patch and the logo.
/// The strip corrector spans the band below the grid: the registers, then the blank patch, then the logo.
/// </summary>
public class CaptureRenderer : MonoBehaviour
{
    public delegate void HandleInit();
    public event HandleInit OnInit;

    [SerializeField] private PerspectivePlaneCorrector _gridCorrector;
    [SerializeField] private PerspectiveQuadStripCorrector _stripCorrector;
    [SerializeField] private float _registerUnits = 8f, _blankUnits = 1f, _logoUnits = 4f;
    [SerializeField] private int _cellSize = 24, _registerSize = 40, _blankSize = 24, _logoWidth = 64, _logoHeight = 32;

    public Mat gridMat { get; private set; }
    public Mat stripMat { get; private set; }
    public Mat blankMat { get; private set; }
    public Mat logoMat { get; private set; }

    private byte[] _frame = new byte[0];
    // Each image's pixels between frames, so that a frame allocates nothing.
    private readonly Dictionary<Mat, byte[]> _pixels = new Dictionary<Mat, byte[]>();
    private int _frameWidth, _frameHeight, _frameChannels;
    private Texture2D _debugTexture;

    public void Init()
    {
        if (gridMat == null)
        {
            gridMat = new Mat(GarvaRio.Consts.PIXELS_WIDE_PER_BOARD * _cellSize, GarvaRio.Consts.PIXELS_WIDE_PER_BOARD * _cellSize, CvType.CV_8UC3);
            stripMat = Mat.zeros(8 * _registerSize, 8 * _registerSize, CvType.CV_8UC3);
            blankMat = new Mat(_blankSize, _blankSize, CvType.CV_8UC3);
            logoMat = new Mat(_logoHeight, _logoWidth, CvType.CV_8UC4);
        }
        OnInit?.Invoke();
    }

    public void Render(Mat frame)
    {
        (_frameWidth, _frameHeight, _frameChannels) = (frame.cols(), frame.rows(), frame.channels());
        if (_frame.Length != _frameWidth * _frameHeight * _frameChannels)
            _frame = new byte[_frameWidth * _frameHeight * _frameChannels];
        frame.get(0, 0, _frame);

        float band = _registerUnits + _blankUnits + _logoUnits;
        List<Vector2> grid = _gridCorrector.uvs, strip = _stripCorrector.uvs;
        int gridColumns = Mathf.RoundToInt(Mathf.Sqrt(grid.Count)), stripColumns = strip.Count / 2;
        Sample(grid, gridColumns, gridMat, 0, 0f, 1f);
        Sample(strip, stripColumns, stripMat, stripMat.rows() - _registerSize, 0f, _registerUnits / band);
        Sample(strip, stripColumns, blankMat, 0, _registerUnits / band, (_registerUnits + _blankUnits) / band);
        Sample(strip, stripColumns, logoMat, 0, (_registerUnits + _blankUnits) / band, 1f);
        if (_debugTexture != null)
            Utils.matToTexture2D(gridMat, _debugTexture);
    }

    public void SetDebugDisplay(RawImage display)
    {
        _debugTexture = new Texture2D(gridMat.cols(), gridMat.rows(), TextureFormat.RGBA32, false);
        display.texture = _debugTexture;
    }

    /// <summary>
    /// Fills the target's rows from firstRow down with the frame's pixels at the corrector's quad from s0 to s1 across,
    /// top to bottom; between the corrector's points (bottom row first, a row of columns each) the position is interpolated.
    /// </summary>
    private void Sample(List<Vector2> uvs, int columns, Mat target, int firstRow, float s0, float s1)
    {
        int rows = uvs.Count / columns, width = target.cols(), height = target.rows() - firstRow, channels = target.channels();
        if (!_pixels.TryGetValue(target, out byte[] pixels))
            _pixels[target] = pixels = new byte[width * height * channels];
        for (int y = 0; y < height; y++)
        {
            float gy = (1f - (y + 0.5f) / height) * (rows - 1);
            int j = Mathf.Min((int)gy, rows - 2);
            for (int x = 0; x < width; x++)
            {
                float gx = (s0 + (s1 - s0) * (x + 0.5f) / width) * (columns - 1);
                int i = Mathf.Min((int)gx, columns - 2);
                Vector2 bottom = Vector2.Lerp(uvs[j * columns + i], uvs[j * columns + i + 1], gx - i);
                Vector2 top = Vector2.Lerp(uvs[(j + 1) * columns + i], uvs[(j + 1) * columns + i + 1], gx - i);
                Vector2 uv = Vector2.Lerp(bottom, top, gy - j);
                int px = Mathf.Clamp((int)(uv.x * _frameWidth), 0, _frameWidth - 1), py = Mathf.Clamp((int)(uv.y * _frameHeight), 0, _frameHeight - 1);
                int from = (py * _frameWidth + px) * _frameChannels, to = (y * width + x) * channels;
                for (int c = 0; c < channels; c++)
                    pixels[to + c] = c < _frameChannels ? _frame[from + c] : (byte)255;
            }
        }
        target.put(firstRow, 0, pixels);
    }
}
