// Stand-in for OpenCVForUnity's small value classes: Point, Point3, Size, Scalar, TermCriteria and CvType.
namespace OpenCVForUnity
{
    public class Point
    {
        public double x, y;
        public Point(double x, double y) { this.x = x; this.y = y; }
    }

    public class Point3
    {
        public double x, y, z;
        public Point3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
    }

    public class Size
    {
        public double width, height;
        public Size(double width, double height) { this.width = width; this.height = height; }
    }

    public class Scalar
    {
        public double[] val = new double[4];
        /// <summary>
        /// Takes one value only; OpenCVForUnity's Scalar also takes two to four.
        /// </summary>
        public Scalar(double v0) { val[0] = v0; }
    }

    public class TermCriteria
    {
        public const int MAX_ITER = 1, EPS = 2;
        public int type, maxCount;
        public double epsilon;
        public TermCriteria(int type, int maxCount, double epsilon) { this.type = type; this.maxCount = maxCount; this.epsilon = epsilon; }
    }

    // Depth in the low 3 bits, channels - 1 above them.
    public static class CvType
    {
        public const int CV_8U = 0, CV_32F = 5;
        public const int CV_8UC1 = CV_8U, CV_8UC3 = CV_8U + (2 << 3), CV_8UC4 = CV_8U + (3 << 3);
        public const int CV_32FC1 = CV_32F, CV_32FC2 = CV_32F + (1 << 3), CV_32FC3 = CV_32F + (2 << 3);
    }
}
