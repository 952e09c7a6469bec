/*
 * Classifies each cell of a 13×13 grid image into one of nine colour indices by comparing the
 * cell's masked Lab mean with reference colours sampled from eight register squares and a blank
 * block. InitAll builds sub-matrix views, inset masks and a per-cell ring buffer of past results.
 * Each ClassifyAllColors call resamples the references, reconverts the grid to Lab, writes each
 * cell's nearest index into the ring, and outputs the most frequent index over the last bufferSize
 * frames. The reference averages are static, so every instance shares them, and InitAll must run
 * before ClassifyAllColors.
 */
using System;
using OpenCVForUnity;
using UnityEngine;

public class ColorClassifier
{
    public delegate void HandleBufferFull();
    /// <summary>
    /// Raised from ClassifyAllColors when the fill counter reaches bufferSize, or on every call
    /// that passes fillModeBuffer.
    /// </summary>
    public event HandleBufferFull OnBufferFull;

    private const int BUFFER_MAX              = 35;
    private const int GRID_DIVISIONS_PER_AXIS = 13;

    public static double[]             BlankChannelAverage  = new double[4];
    /// <summary>
    /// Slots 0–7 hold the Lab means of the eight registers in reverse strip order, and slot 8 is
    /// replaced by BlankChannelAverage, so indices 0–8 line up with the counts array.
    /// </summary>
    public static double[][]           ColorChannelAverages = {new double[4], new double[4], new double[4], new double[4], new double[4], new double[4], new double[4], new double[4], new double[4]};
    private static double[]            _MeanBuffer          = new double[4];
    private        Mat[]               _registerSubmats;
    private        Mat                 _registerSubmatMask;
    private        Size                _RegisterSize;
    private        Mat                 _blankMat;
    private        Mat                 _blankMatConverted;
    private        Size                _BlankSize;
    private        Mat                 _gridMatRGB;
    private        Mat                 _gridMatLAB;
    private        Mat[,]              _gridSubmats;
    private        Mat                 _gridSubmatMask;
    private        byte                _blank;
    private        byte                _white;
    private static double              _MinBrightness;
    private        int                 _currentBufferIndex;
    private        int                 _bufferFillCount;
    private        CaptureController   _controller;
    

    /// <summary>
    /// One ring of BUFFER_MAX classification indices per grid cell, indexed [column, row]; only the
    /// last bufferSize entries count toward the mode.
    /// </summary>
    private byte[,][] _classifiedColorBuffer = new byte[GRID_DIVISIONS_PER_AXIS,GRID_DIVISIONS_PER_AXIS][];
    public  int       bufferSize             { get; private set; }
    public  float     fps                    { get; private set; }

    private int[] counts = new int[9];  //  Used for color match tallying

    /// <summary>
    /// _blank must be set before InitBuffer, which fills every ring slot with it; InitBuffer sets
    /// bufferSize to BUFFER_MAX, and UpdateBufferSize then applies the clamp.
    /// </summary>
    public void InitAll(Mat colorRegisterStripMat, Mat gridMat, Mat blankMat, byte whiteColor = 7, byte blankColor = 8)
    {
        this._white = whiteColor;
        this._blank = blankColor;
        
        this.InitBuffer();
        this.UpdateBufferSize(BUFFER_MAX);
        this.InitColorRegisters(colorRegisterStripMat, maskInset: 2);
        this.InitGrid(gridMat, maskInset: 3);
        this.InitBlank(blankMat);
    }

    private void InitBuffer()
    {
        bufferSize          = BUFFER_MAX;
        _currentBufferIndex = 0;
        for (int i = 0; i < GRID_DIVISIONS_PER_AXIS; i++)
        {
            for (int j = 0; j < GRID_DIVISIONS_PER_AXIS; j++)
            {
                _classifiedColorBuffer[i, j] = new byte[bufferSize];

                for (int k = 0; k < bufferSize; k++)
                {
                    _classifiedColorBuffer[i, j][k] = _blank;
                }
            }
        }
    }

    /// <summary>
    /// Clamps the averaging window to 10..BUFFER_MAX, so 3 becomes 10 and 50 becomes 35; the ring
    /// arrays keep their full length either way.
    /// </summary>
    public void UpdateBufferSize(int _bufferSize)
    {
        if (_bufferSize < 10)       { _bufferSize = 10;  }
        else if (_bufferSize > BUFFER_MAX)  { _bufferSize = BUFFER_MAX;  }

        bufferSize = _bufferSize;
    }

    private void InitBlank(Mat blankBlockMat)
    {
        _blankMat        = blankBlockMat;
        _BlankSize       = _blankMat.size();
    }

    private void InitColorRegisters(Mat colorRegisterStripMat, int maskInset)
    {
        // The eight registers are equal squares along the bottom edge of the square strip mat: for
        // a 160-pixel strip each is 20 pixels, taken from rows 140–160 and columns 20·i to
        // 20·(i+1).
        int registerCount  = 8;
        _registerSubmats = new Mat[registerCount];
        
        Size fullSize = colorRegisterStripMat.size();
        if (fullSize.width != fullSize.height || fullSize.width % registerCount != 0)
            throw new Exception("Register strip matrix width must be equal to its height, and a multiple of the number of registers. Register count: " + registerCount);

        int individualRegLength   = (int) fullSize.width / registerCount;
        int individualVStart      = (int) fullSize.width - individualRegLength;
        int individualVEnd        = (int) fullSize.width;
        for (int i = 0; i < registerCount; i++)
            _registerSubmats[i] = colorRegisterStripMat.submat(individualVStart, individualVEnd, i * individualRegLength, (i + 1) * individualRegLength);
        
        
        this._RegisterSize = new Size(individualRegLength, individualRegLength);
        CreateSubmatMask(individualRegLength, maskInset, out _registerSubmatMask);
    }
    private void InitGrid(Mat gridMat, int maskInset)
    {
        Size gridSize = gridMat.size();
        if (gridSize.width != gridSize.height || gridSize.width % GRID_DIVISIONS_PER_AXIS != 0)
            throw new Exception(string.Format("Grid matrix width must be equal to its height, and a multiple of {0}", GRID_DIVISIONS_PER_AXIS));
        
        this._gridMatRGB = gridMat;
        
        // The Lab mat has the same size and type as the RGB mat, and the cell views below point
        // into it, so refreshing it with cvtColor refreshes every cell without rebuilding the
        // views.
        this._gridMatLAB = new Mat(_gridMatRGB.size(), _gridMatRGB.type());
        Imgproc.cvtColor(_gridMatRGB, _gridMatLAB, Imgproc.COLOR_RGB2Lab);
        
        int fullGridLength               = (int) gridSize.width;
        int individualGridLength         = fullGridLength / GRID_DIVISIONS_PER_AXIS;
        this._gridSubmats                = new Mat[GRID_DIVISIONS_PER_AXIS, GRID_DIVISIONS_PER_AXIS];
        for (int i = 0; i < GRID_DIVISIONS_PER_AXIS; i++)
        {
            for (int j = 0; j < GRID_DIVISIONS_PER_AXIS; j++)
            {
                // Views are stored as [column, row]; for a 260-pixel grid each cell is 20 pixels,
                // and cell [j, i] spans rows 20·i..20·(i+1) and columns 20·j..20·(j+1).
                _gridSubmats[j, i] = _gridMatLAB.submat(i * individualGridLength, (i + 1) * individualGridLength, j * individualGridLength, (j + 1) * individualGridLength);
            }
        }
        
        CreateSubmatMask(individualGridLength, maskInset, out _gridSubmatMask);
    }

    /// <summary>
    /// Builds a square 8-bit mask whose border of width inset is 0 and whose inner square is 255,
    /// so the means ignore cell edges; for example, size 20 with inset 3 gives a 14×14 inner
    /// square, and size 6 with inset 3 throws.
    /// </summary>
    private void CreateSubmatMask(int submatSize, int inset, out Mat mask)
    {
        int insettedAxisLen = submatSize - (2 * inset);
        if (insettedAxisLen <= 0)
            throw new Exception(string.Format("Mask inset [{0}] must be less than half the width of the area being masked [{1:0.0}]", inset, submatSize * 0.5f));
        
        mask = Mat.zeros(submatSize, submatSize, CvType.CV_8UC1);
        Mat inside = mask.submat(inset, inset + insettedAxisLen, inset, inset + insettedAxisLen);
        inside.setTo(new Scalar(255));
    }

    private void UpdateColorRegisters()
    {
        using (Mat tempMat = new Mat(_RegisterSize, CvType.CV_8UC3))
        {
            for (int i = 0; i < _registerSubmats.Length; i++)
            {
                Mat register = _registerSubmats[i];
                Imgproc.cvtColor(register, tempMat, Imgproc.COLOR_RGB2Lab);
                // Register i is written to slot 7 - i, so the rightmost register on the strip
                // becomes index 0.
                Core.meanNonAlloc(tempMat, _registerSubmatMask, ColorChannelAverages[_registerSubmats.Length - 1 - i]);
            }
        }
    }

    private void UpdateBlankRegister()
    {
        using (Mat tempMat = new Mat(_BlankSize, CvType.CV_8UC3))
        {
            Imgproc.cvtColor(_blankMat, tempMat, Imgproc.COLOR_RGB2Lab);
            Core.meanNonAlloc(tempMat, BlankChannelAverage);
        }

        // This stores a reference to the static array rather than a copy, so slot 8 follows later
        // writes to BlankChannelAverage.
        ColorChannelAverages[_registerSubmats.Length] = BlankChannelAverage;
    }

    //  Call this when updating register data and grid data
    private void CalculateMinBrightness()
    {
        // Takes the lowest L across all nine averages, starting from the blank's L, which is also
        // in slot 8.
        _MinBrightness = BlankChannelAverage[0];
        for (int i = 0; i < ColorChannelAverages.GetLength(0); i++)
        {
            double[] reg = ColorChannelAverages[i];
            if (reg[0] < _MinBrightness)
                _MinBrightness = reg[0];
        }
    }

    /// <summary>
    /// Updates the references before classifying, since each cell is matched against the averages
    /// taken from the same frame.
    /// </summary>
    public bool ClassifyAllColors(byte[,] classifiedColors, bool fillModeBuffer)
    {
        UpdateColorRegisters();
        UpdateBlankRegister();
        Imgproc.cvtColor(_gridMatRGB, _gridMatLAB, Imgproc.COLOR_RGB2Lab);
        
        CalculateMinBrightness();
        
        // The index j runs from 12 down to 0 while i runs up, so input row i is written to output
        // row 12 - i, flipping the grid vertically.
        for (int i = 0, j = GRID_DIVISIONS_PER_AXIS - 1; i < GRID_DIVISIONS_PER_AXIS; i++, j--)
        {
            for (int k = 0; k < GRID_DIVISIONS_PER_AXIS; k++)
            {
                Mat submat = _gridSubmats[k, i];
                Core.meanNonAlloc(submat, _gridSubmatMask, _MeanBuffer);
                byte closestIndex                         = GetClosestIndexAB((byte)_MeanBuffer[0], (byte)_MeanBuffer[1], (byte)_MeanBuffer[2]);
                _classifiedColorBuffer[k, i][_currentBufferIndex] = closestIndex;
                // The mode is computed straight after the current slot is written, so this frame's
                // result is part of its own window.
                classifiedColors[k, j]                        = ModeOfBlockColorArray(_classifiedColorBuffer[k, i]);
            }
        }
        
        // This is computed from the old count: with bufferSize 35, the call that sees
        // _bufferFillCount 34 reports full, and the count then wraps to 0.
        bool isBufferFull = (_bufferFillCount + 1) >= bufferSize;
        if (fillModeBuffer)
        {
            isBufferFull = true;
            // Filling happens after the outputs have been computed, so it only affects later
            // frames, which start with every ring slot holding this frame's index.
            FillBuffer(_currentBufferIndex);
            OnBufferFull?.Invoke();
        }
        else if (isBufferFull)
            OnBufferFull?.Invoke();
        

        _bufferFillCount    = (_bufferFillCount    + 1) % bufferSize;
        // The slot index wraps on BUFFER_MAX because the rings always have that length, while the
        // fill count wraps on the smaller window size.
        _currentBufferIndex = (_currentBufferIndex + 1) % BUFFER_MAX;

        return isBufferFull;
    }

    private void FillBuffer(int indexToCopy)
    {
        for (int i = 0; i < GRID_DIVISIONS_PER_AXIS; i++)
        {
            for (int j = 0; j < GRID_DIVISIONS_PER_AXIS; j++)
            {
                byte currentColor = _classifiedColorBuffer[j, i][indexToCopy];
                for (int k = 0; k < BUFFER_MAX; k++)
                {
                    _classifiedColorBuffer[j, i][k] = currentColor;
                }
            }
        }
    }

    /// <summary>
    /// Gets the "most average" color register index by finding the color with the most counts in the buffer.
    /// </summary>
    /// <param name="colors"> The color (register index) buffer </param>
    private byte ModeOfBlockColorArray(byte[] colors)
    {
        for (int i = 0; i < counts.Length; i++)     //  Clear the counts array
            counts[i] = 0;
        
        // Finds the start of the bufferSize entries ending at the current slot, wrapping across
        // the end of the ring; with current 3 and bufferSize 10, the start is (3+36-10)%35 = 29,
        // so slots 29–34 are counted first and the remainder covers slots 0–3.
        int beginIndex = ((_currentBufferIndex + (BUFFER_MAX + 1)) - bufferSize) % BUFFER_MAX;
        int rem        = bufferSize;
        for (int i = beginIndex; i < (beginIndex + bufferSize) && i < BUFFER_MAX; i++)
        {
            counts[colors[i]]++;
            rem--;
        }
        for (int i = 0; i < rem; i++)
        {
            counts[colors[i]]++;
        }

        int  bestCount = -1;
        byte modeColor = _blank;
        for (int i = 0; i < counts.Length; i++)
        {
            int elementCount = counts[i];
            // A count equal to the best one replaces it, so ties go to the higher colour index.
            if (elementCount < bestCount) continue;
            bestCount = elementCount;
            modeColor = (byte) i;
        }

        return modeColor;
    }

    /// <summary>
    /// An algorithm for determining closest colors that was inspired by the method described in this thread: http://stackoverflow.com/a/12169488
    /// If the closest color is white or blank, this checks the luminance to classify the color as white or blank.
    /// </summary>
    private byte GetClosestIndexAB(byte l, byte a, byte b)
    {
        int  diffSum       = int.MaxValue;
        int  testDiff      = 0;
        byte closestIndex  = 0;

        for (int i = 0; i < ColorChannelAverages.GetLength(0); i++)
        {
            double[] reg   = ColorChannelAverages[i];
            byte regA      = (byte) reg[1];
            byte regB      = (byte) reg[2];
            
            // The distance uses only the a and b channels (Manhattan distance), so lightness does
            // not influence which register is chosen; on equal distances the lower index is kept
            // because the comparison is strict.
            testDiff       = Mathf.Abs(a - regA) + Mathf.Abs(b - regB);
            if (testDiff < diffSum)
            {
                diffSum      = testDiff;
                closestIndex = (byte) i;
                continue;
            }
        }

        // White and blank are separated by lightness: with a white register L of 200, the
        // threshold is 160, so L 170 gives white and L 150 gives blank.
        if (closestIndex == _white || closestIndex == _blank)
        {
            double[] whiteRegister = ColorChannelAverages[_white];
            byte     whiteMinLum   = (byte) (whiteRegister[0] * 0.8);
            closestIndex           = l >= whiteMinLum ? _white : _blank;
        }

        return closestIndex;
    }
}
