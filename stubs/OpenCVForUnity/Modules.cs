// Stand-in for OpenCVForUnity's Imgproc, Calib3d and Core: the functions the game calls, handed on to OpenCV.
using System;
using System.Collections.Generic;

namespace OpenCVForUnity
{
    public static class Imgproc
    {
        public const int COLOR_RGB2GRAY = 7, COLOR_RGBA2GRAY = 11, COLOR_RGB2Lab = 45;
        public const int THRESH_BINARY = 0, THRESH_OTSU = 8;

        public static void cvtColor(Mat src, Mat dst, int code) => Native.Check(Native.cv_cvt_color(src.nativeObj, dst.nativeObj, code));

        public static double threshold(Mat src, Mat dst, double thresh, double maxval, int type)
        {
            Native.Check(Native.cv_threshold(src.nativeObj, dst.nativeObj, thresh, maxval, type, out double res));
            return res;
        }

        public static void cornerSubPix(Mat image, Mat corners, Size winSize, Size zeroZone, TermCriteria criteria)
            => Native.Check(Native.cv_corner_sub_pix(image.nativeObj, corners.nativeObj, winSize.width, winSize.height, zeroZone.width, zeroZone.height,
                criteria.type, criteria.maxCount, criteria.epsilon));
    }

    public static class Calib3d
    {
        public const int CALIB_CB_NORMALIZE_IMAGE = 2, CALIB_CB_FAST_CHECK = 8;

        public static bool findChessboardCorners(Mat image, Size patternSize, MatOfPoint2f corners, int flags)
        {
            Native.Check(Native.cv_find_chessboard_corners(image.nativeObj, patternSize.width, patternSize.height, corners.nativeObj, flags, out int found));
            return found != 0;
        }

        public static void drawChessboardCorners(Mat image, Size patternSize, MatOfPoint2f corners, bool patternWasFound)
            => Native.Check(Native.cv_draw_chessboard_corners(image.nativeObj, patternSize.width, patternSize.height, corners.nativeObj, patternWasFound ? 1 : 0));

        // rvecs and tvecs are refilled with a Mat per view; returns the RMS re-projection error.
        public static double calibrateCamera(List<Mat> objectPoints, List<Mat> imagePoints, Size imageSize, Mat cameraMatrix, Mat distCoeffs,
            List<Mat> rvecs, List<Mat> tvecs)
        {
            int n = objectPoints.Count;
            IntPtr[] r = new IntPtr[n], t = new IntPtr[n];
            Native.Check(Native.cv_calibrate_camera(objectPoints.ConvertAll(m => m.nativeObj).ToArray(), imagePoints.ConvertAll(m => m.nativeObj).ToArray(), n,
                imageSize.width, imageSize.height, cameraMatrix.nativeObj, distCoeffs.nativeObj, r, t, out double res));
            rvecs.Clear();
            tvecs.Clear();
            for (int i = 0; i < n; i++) { rvecs.Add(new Mat(r[i])); tvecs.Add(new Mat(t[i])); }
            return res;
        }
    }

    public static class Core
    {
        public const int CMP_EQ = 0;

        public static void compare(Mat src1, Mat src2, Mat dst, int cmpop) => Native.Check(Native.cv_compare(src1.nativeObj, src2.nativeObj, dst.nativeObj, cmpop));

        public static int countNonZero(Mat src)
        {
            Native.Check(Native.cv_count_non_zero(src.nativeObj, out int res));
            return res;
        }

        // cv::mean into result[0..3], without a Scalar.
        public static void meanNonAlloc(Mat src, Mat mask, double[] result) => Native.Check(Native.cv_mean(src.nativeObj, mask.nativeObj, result));
        public static void meanNonAlloc(Mat src, double[] result) => Native.Check(Native.cv_mean(src.nativeObj, IntPtr.Zero, result));
    }
}
