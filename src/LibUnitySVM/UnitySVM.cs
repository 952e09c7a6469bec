// LibUnitySVM's entry points, handed on to the native libsvm (Debian's libsvm.so.3).
using System;
using System.IO;
using System.Runtime.InteropServices;
using LibUnitySVM.Core;

namespace LibUnitySVM
{
    public static class UnitySVM
    {
        [DllImport("libsvm.so.3")]
        static extern double svm_predict(IntPtr model, svm_node[] x);

        /// <summary>
        /// Predicts a row for a native svm_model; the -1 end marker is added here.
        /// </summary>
        public static double Predict(IntPtr model, SVMNode[] x)
        {
            return svm_predict(model, SVMNode.ToNative(x, x.Length + 1));
        }

        /// <summary>
        /// Builds the native model for this one call; UnitySVMRapidPredictor keeps it for many.
        /// </summary>
        public static double Predict(SVMModel model, SVMNode[] x)
        {
            using (UnitySVMRapidPredictor predictor = new UnitySVMRapidPredictor(model))
            {
                return predictor.Predict(x);
            }
        }

        /// <summary>
        /// Like Predict, but x already ends with the -1 node, so the row is not lengthened.
        /// </summary>
        public static double PredictNoAlloc(SVMModel model, SVMNode[] x)
        {
            using (UnitySVMRapidPredictor predictor = new UnitySVMRapidPredictor(model))
            {
                return svm_predict(predictor.NativeModel, SVMNode.ToNative(x, x.Length));
            }
        }

        /// <summary>
        /// Null when the file is missing.
        /// </summary>
        public static SVMModel LoadModel(string file)
        {
            return File.Exists(file) ? new SVMModel(File.ReadAllText(file)) : null;
        }
    }
}
