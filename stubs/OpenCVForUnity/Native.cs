// The P/Invoke side of cvshim.cpp (libcvshim.so, built beside the assembly), for the OpenCVForUnity stand-in.
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace OpenCVForUnity
{
    static class Native
    {
        const string Lib = "cvshim";

        // A failed call returns OpenCV's message.
        public static void Check(IntPtr error)
        {
            if (error != IntPtr.Zero) throw new Exception("OpenCV: " + Marshal.PtrToStringAnsi(error));
        }

        [DllImport(Lib)] public static extern IntPtr cv_new();
        [DllImport(Lib)] public static extern IntPtr cv_new_size(int rows, int cols, int type);
        [DllImport(Lib)] public static extern IntPtr cv_zeros(int rows, int cols, int type);
        [DllImport(Lib)] public static extern void cv_delete(IntPtr m);
        [DllImport(Lib)] public static extern void cv_release(IntPtr m);
        [DllImport(Lib)] public static extern int cv_rows(IntPtr m);
        [DllImport(Lib)] public static extern int cv_cols(IntPtr m);
        [DllImport(Lib)] public static extern int cv_type(IntPtr m);
        [DllImport(Lib)] public static extern IntPtr cv_submat(IntPtr m, int r0, int r1, int c0, int c1, out IntPtr res);
        [DllImport(Lib)] public static extern IntPtr cv_reshape(IntPtr m, int cn, out IntPtr res);
        [DllImport(Lib)] public static extern IntPtr cv_clone(IntPtr m);
        [DllImport(Lib)] public static extern IntPtr cv_copy_to(IntPtr m, IntPtr dst);
        [DllImport(Lib)] public static extern IntPtr cv_set_to(IntPtr m, double[] s);
        [DllImport(Lib)] public static extern IntPtr cv_put(IntPtr m, int row, int col, byte[] data, int bytes, out int moved);
        [DllImport(Lib, EntryPoint = "cv_put")] public static extern IntPtr cv_put_floats(IntPtr m, int row, int col, float[] data, int bytes, out int moved);
        [DllImport(Lib)] public static extern IntPtr cv_get(IntPtr m, int row, int col, byte[] data, int bytes, out int moved);
        [DllImport(Lib, EntryPoint = "cv_get")] public static extern IntPtr cv_get_floats(IntPtr m, int row, int col, float[] data, int bytes, out int moved);
        [DllImport(Lib)] public static extern IntPtr cv_put_doubles(IntPtr m, int row, int col, double[] data, int count, out int moved);
        [DllImport(Lib)] public static extern IntPtr cv_cvt_color(IntPtr src, IntPtr dst, int code);
        [DllImport(Lib)] public static extern IntPtr cv_threshold(IntPtr src, IntPtr dst, double thresh, double maxval, int type, out double res);
        [DllImport(Lib)] public static extern IntPtr cv_corner_sub_pix(IntPtr img, IntPtr corners, double ww, double wh, double zw, double zh, int ttype, int maxCount, double eps);
        [DllImport(Lib)] public static extern IntPtr cv_find_chessboard_corners(IntPtr img, double pw, double ph, IntPtr corners, int flags, out int found);
        [DllImport(Lib)] public static extern IntPtr cv_draw_chessboard_corners(IntPtr img, double pw, double ph, IntPtr corners, int found);
        [DllImport(Lib)] public static extern IntPtr cv_calibrate_camera(IntPtr[] obj, IntPtr[] img, int n, double w, double h, IntPtr camera, IntPtr dist, IntPtr[] rvecs, IntPtr[] tvecs, out double res);
        [DllImport(Lib)] public static extern IntPtr cv_compare(IntPtr a, IntPtr b, IntPtr dst, int op);
        [DllImport(Lib)] public static extern IntPtr cv_count_non_zero(IntPtr m, out int res);
        [DllImport(Lib)] public static extern IntPtr cv_mean(IntPtr m, IntPtr mask, double[] res);
        [DllImport(Lib)] public static extern IntPtr cv_from_pixels(IntPtr dst, Color32[] rgba, int w, int h);
        // Color32 arrays are copied, not pinned: [Out] brings the pixels back.
        [DllImport(Lib)] public static extern IntPtr cv_to_pixels(IntPtr src, [Out] Color32[] rgba);
    }
}
