/*
 * Classifies colours on a 13x13 grid in an RGB image. Each pass converts the whole image to Lab
 * and averages every cell inside an inset mask. The pass then either stores the Lab averages or
 * feeds them to the SVM model as features and keeps the predicted byte label. The constructor
 * loads the model before building the cell views. Cell views and the mask are made once and reused
 * on every pass. Output arrays are indexed [column, row], with rows flipped so image row 0 lands
 * at index 12.
 */
using LibUnitySVM;
using OpenCVForUnity;

namespace SVMCapture
{
    public class SVMClassifier
    {

        /// <summary>
        /// The grid Mat is kept by reference, so each pass reads its current pixels.
        /// </summary>
        Mat _gridMat;
        Mat _gridMatConverted;
        /// <summary>
        /// Views into _gridMatConverted, not copies. Each cvtColor into that Mat refreshes every
        /// cell without rebuilding the views.
        /// </summary>
        Mat[,] _gridSubmats;
        Mat _gridSubmatMask;

        public static double[] BlankChannelAverage = new double[4];
        public static double[][] ColorChannelAverages = new double[9][]
        {
        new double[4],
        new double[4],
        new double[4],
        new double[4],
        new double[4],
        new double[4],
        new double[4],
        new double[4],
        new double[4]
        };

        /// <summary>
        /// This buffer is static, so every instance shares it, and each cell's mean overwrites it.
        /// It has four slots, one per possible channel.
        /// </summary>
        static double[] _MeanBuffer = new double[4];
        /// <summary>
        /// The non-alloc and rapid passes fill this array under a lock on the array itself.
        /// </summary>
        public byte[,] classifiedColors = new byte[13, 13];

        SVMModel _trainedModel;

        public SVMClassifier(Mat gridMat, string modelText)
        {
            UpdateModel(modelText);
            InitGrid(gridMat);
        }

        public void UpdateModel(string modelText)
        {
            _trainedModel = new SVMModel(modelText);
            if (_trainedModel == null)
                UnityEngine.Debug.LogError("Unable to load model");
        }

        public void UpdateModelFromFile(string fileName)
        {
            _trainedModel = UnitySVM.LoadModel(fileName);
            if (_trainedModel == null)
                UnityEngine.Debug.LogError("Unable to load model");
        }

        public void UpdateModel(SVMModel model)
        {
            _trainedModel = model;
        }

        private void InitGrid(Mat gridMat)
        {
            _gridMat = gridMat;
            // Same size and type as the source, so the conversion can write into it in place.
            _gridMatConverted = new Mat(gridMat.size(), gridMat.type());
            Imgproc.cvtColor(_gridMat, _gridMatConverted, Imgproc.COLOR_RGB2Lab);

            // The side length comes from the column count alone, so the grid is taken as square.
            // For example, 640 columns give 49-pixel cells; 13*49 is 637, so the last 3 pixels on
            // each side fall outside every cell.
            int sideLength = gridMat.cols();
            int submatSideLength = sideLength / 13;

            _gridSubmats = new Mat[13, 13];
            for (int rowIndex = 0; rowIndex < 13; rowIndex++)
            {
                for (int colIndex = 0; colIndex < 13; colIndex++)
                {
                    // Stored as [col, row], while submat takes row bounds first and column bounds
                    // second.
                    _gridSubmats[colIndex, rowIndex] = _gridMatConverted.submat(
                        rowIndex * submatSideLength, 
                        (rowIndex + 1) * submatSideLength,
                        colIndex * submatSideLength,
                        (colIndex + 1) * submatSideLength
                    );
                }
            }

            // The mask is one cell-sized image shared by all cells, and it drops a 3-pixel border
            // from each mean.
            CreateSubmatMask(
                submatSideLength, 
                inset: 3, 
                mask: out _gridSubmatMask
            );
        }

        void CreateSubmatMask(int submatSize, int inset, out Mat mask)
        {
            // For a 49-pixel cell, the inner square is 49 - 6 = 43 pixels, spanning 3 to 46.
            int innerSquareSize = submatSize - (2 * inset);

            // 255 marks pixels that count toward the mean.
            mask = Mat.zeros(submatSize, submatSize, CvType.CV_8UC1);
            Mat innerSubMat = mask.submat(inset, inset + innerSquareSize, inset, inset + innerSquareSize);
            innerSubMat.setTo(new Scalar(255));
        }

        public void SetLABAverages(LABColor[,] LABColors)
        {
            // The conversion is redone because the source image may have changed since the last
            // pass.
            Imgproc.cvtColor(_gridMat, _gridMatConverted, Imgproc.COLOR_RGB2Lab);
            
            // invRowIndex runs from 12 down to 0 as rowIndex rises, which flips the grid
            // vertically.
            for (int rowIndex = 0, invRowIndex = 12; rowIndex < 13; rowIndex++, invRowIndex--)
            {
                for (int colIndex = 0; colIndex < 13; colIndex++)
                {
                    Mat submat = _gridSubmats[colIndex, rowIndex];
                    Core.meanNonAlloc(submat, _gridSubmatMask, _MeanBuffer);
          
                    // Each mean is truncated to a byte; any fraction is dropped.
                    LABColors[colIndex, invRowIndex] = new LABColor(
                        (byte)_MeanBuffer[0],
                        (byte)_MeanBuffer[1],
                        (byte)_MeanBuffer[2]
                    );
                }
            }
        }

        public void PredictAllColors(byte[,] classifiedColors)
        {
            Imgproc.cvtColor(_gridMat, _gridMatConverted, Imgproc.COLOR_RGB2Lab);

            for (int rowIndex = 0, invRowIndex = 12; rowIndex < 13; rowIndex++, invRowIndex--)
            {
                for (int colIndex = 0; colIndex < 13; colIndex++)
                {
                    Mat submat = _gridSubmats[colIndex, rowIndex];
                    Core.meanNonAlloc(submat, _gridSubmatMask, _MeanBuffer);

                    // Only the first three means become features, with indices 1 to 3, and no end
                    // marker is added.
                    SVMNode[] predictionInput = new SVMNode[_MeanBuffer.Length - 1];
                    for (int meanIndex = 0; meanIndex < _MeanBuffer.Length - 1; meanIndex++)
                    {
                        SVMNode node = new SVMNode();
                        node.Index = meanIndex + 1;
                        node.Value = _MeanBuffer[meanIndex];
                        predictionInput[meanIndex] = node;
                    }

                    // The predicted label is cast to byte, so the model's labels need to fit 0 to
                    // 255.
                    classifiedColors[colIndex, invRowIndex] = (byte)UnitySVM.Predict(_trainedModel, predictionInput);
                }
            }
        }

        public void PredictAllColorsNonAlloc()
        {
            Imgproc.cvtColor(_gridMat, _gridMatConverted, Imgproc.COLOR_RGB2Lab);

            for (int rowIndex = 0, invRowIndex = 12; rowIndex < 13; rowIndex++, invRowIndex--)
            {
                for (int colIndex = 0; colIndex < 13; colIndex++)
                {
                    Mat submat = _gridSubmats[colIndex, rowIndex];
                    Core.meanNonAlloc(submat, _gridSubmatMask, _MeanBuffer);

                    // One extra slot holds the (-1, 0) node that marks the end of the feature
                    // list, after the three features.
                    SVMNode[] predictionInput = new SVMNode[_MeanBuffer.Length];
                    for (int meanIndex = 0; meanIndex < _MeanBuffer.Length - 1; meanIndex++)
                    {
                        SVMNode node = new SVMNode();
                        node.Index = meanIndex + 1;
                        node.Value = _MeanBuffer[meanIndex];
                        predictionInput[meanIndex] = node;
                    }
                    predictionInput[_MeanBuffer.Length - 1] = new SVMNode(-1, 0);

                    // The write holds a lock on the shared array, so other code locking the same
                    // array never sees it mid-update.
                    lock (classifiedColors)
                    {
                        classifiedColors[colIndex, invRowIndex] = (byte)UnitySVM.PredictNoAlloc(_trainedModel, predictionInput);
                    }
                }
            }
        }

        public void PredictAllColorsRapid()
        {
            Imgproc.cvtColor(_gridMat, _gridMatConverted, Imgproc.COLOR_RGB2Lab);

            // The predictor is built once per pass from the current model, and the using block
            // disposes it after all 169 cells.
            using (UnitySVMRapidPredictor rapidPredictor = new UnitySVMRapidPredictor(_trainedModel))
            {
                for (int rowIndex = 0, invRowIndex = 12; rowIndex < 13; rowIndex++, invRowIndex--)
                {
                    for (int colIndex = 0; colIndex < 13; colIndex++)
                    {
                        Mat submat = _gridSubmats[colIndex, rowIndex];
                        Core.meanNonAlloc(submat, _gridSubmatMask, _MeanBuffer);

                        SVMNode[] predictionInput = new SVMNode[_MeanBuffer.Length];
                        // Unlike the other passes, all four means become features, with indices 1
                        // to 4, and no end marker is added.
                        for (int meanIndex = 0; meanIndex < _MeanBuffer.Length; meanIndex++)
                        {
                            SVMNode node = new SVMNode();
                            node.Index = meanIndex + 1;
                            node.Value = _MeanBuffer[meanIndex];
                            predictionInput[meanIndex] = node;
                        }

                        lock (classifiedColors)
                        {
                            classifiedColors[colIndex, invRowIndex] = (byte)rapidPredictor.Predict(predictionInput);
                        }
                    }
                }
            }
            
        }

    }
}
