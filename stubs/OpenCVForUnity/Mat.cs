// Stand-in for OpenCVForUnity's Mat, MatOfPoint2f and MatOfPoint3f: a native cv::Mat held by nativeObj, so submats share memory.
using System;

namespace OpenCVForUnity
{
    /// <summary>
    /// This stub has no finalizer, so the native memory of a Mat that is never disposed stays
    /// allocated. OpenCVForUnity's Mat, unlike this one, frees that memory when the garbage
    /// collector finalizes it.
    /// </summary>
    public class Mat : IDisposable
    {
        public IntPtr nativeObj;

        protected internal Mat(IntPtr addr) { nativeObj = addr; }
        public Mat() : this(Native.cv_new()) { }
        public Mat(int rows, int cols, int type) : this(Native.cv_new_size(rows, cols, type)) { }
        public Mat(Size size, int type) : this((int)size.height, (int)size.width, type) { }

        public static Mat zeros(int rows, int cols, int type) => new Mat(Native.cv_zeros(rows, cols, type));

        public int rows() => Native.cv_rows(nativeObj);
        public int cols() => Native.cv_cols(nativeObj);
        public int height() => rows();
        public int width() => cols();
        public int type() => Native.cv_type(nativeObj);
        public int channels() => (type() >> 3) + 1;
        public Size size() => new Size(cols(), rows());

        public Mat submat(int rowStart, int rowEnd, int colStart, int colEnd)
        {
            Native.Check(Native.cv_submat(nativeObj, rowStart, rowEnd, colStart, colEnd, out IntPtr res));
            return new Mat(res);
        }

        // A new header on the same data.
        public Mat reshape(int cn)
        {
            Native.Check(Native.cv_reshape(nativeObj, cn, out IntPtr res));
            return new Mat(res);
        }

        public Mat clone() => new Mat(Native.cv_clone(nativeObj));
        public void copyTo(Mat m) => Native.Check(Native.cv_copy_to(nativeObj, m.nativeObj));

        public Mat setTo(Scalar s)
        {
            Native.Check(Native.cv_set_to(nativeObj, s.val));
            return this;
        }

        // Values from (row, col) on, row-major with channels interleaved; returns the count of bytes moved.
        public int put(int row, int col, params double[] data)
        {
            Native.Check(Native.cv_put_doubles(nativeObj, row, col, data, data.Length, out int moved));
            return moved;
        }
        public int put(int row, int col, byte[] data)
        {
            Native.Check(Native.cv_put(nativeObj, row, col, data, data.Length, out int moved));
            return moved;
        }
        public int get(int row, int col, byte[] data)
        {
            Native.Check(Native.cv_get(nativeObj, row, col, data, data.Length, out int moved));
            return moved;
        }

        // Frees the data; the Mat stays usable (empty).
        public void release() => Native.cv_release(nativeObj);

        public void Dispose()
        {
            if (nativeObj != IntPtr.Zero) Native.cv_delete(nativeObj);
            nativeObj = IntPtr.Zero;
        }
    }

    // N x 1 CV_32FC2.
    public class MatOfPoint2f : Mat
    {
        public MatOfPoint2f() { }
        public MatOfPoint2f(params Point[] a) : base(a.Length, 1, CvType.CV_32FC2)
        {
            var f = new float[a.Length * 2];
            for (int i = 0; i < a.Length; i++) { f[2 * i] = (float)a[i].x; f[2 * i + 1] = (float)a[i].y; }
            Native.Check(Native.cv_put_floats(nativeObj, 0, 0, f, f.Length * 4, out _));
        }

        public Point[] toArray()
        {
            var f = new float[rows() * cols() * 2];
            Native.Check(Native.cv_get_floats(nativeObj, 0, 0, f, f.Length * 4, out _));
            var a = new Point[f.Length / 2];
            for (int i = 0; i < a.Length; i++) a[i] = new Point(f[2 * i], f[2 * i + 1]);
            return a;
        }
    }

    // N x 1 CV_32FC3.
    public class MatOfPoint3f : Mat
    {
        public MatOfPoint3f(params Point3[] a) : base(a.Length, 1, CvType.CV_32FC3)
        {
            var f = new float[a.Length * 3];
            for (int i = 0; i < a.Length; i++) { f[3 * i] = (float)a[i].x; f[3 * i + 1] = (float)a[i].y; f[3 * i + 2] = (float)a[i].z; }
            Native.Check(Native.cv_put_floats(nativeObj, 0, 0, f, f.Length * 4, out _));
        }

        public Point3[] toArray()
        {
            var f = new float[rows() * cols() * 3];
            Native.Check(Native.cv_get_floats(nativeObj, 0, 0, f, f.Length * 4, out _));
            var a = new Point3[f.Length / 3];
            for (int i = 0; i < a.Length; i++) a[i] = new Point3(f[3 * i], f[3 * i + 1], f[3 * i + 2]);
            return a;
        }
    }
}
