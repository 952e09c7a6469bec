// The native half of the OpenCVForUnity stand-in: extern "C" calls handed on to Debian's OpenCV; a Mat is a cv::Mat*.
#include <opencv2/calib3d.hpp>
#include <opencv2/imgproc.hpp>
#include <algorithm>
#include <cstring>
#include <string>
#include <vector>

using cv::Mat;

// Calls that can fail return OpenCV's message (or null); the C# side throws it.
static thread_local std::string error;
#define TRY try {
#define CATCH } catch (const std::exception& e) { error = e.what(); return error.c_str(); } return nullptr;

typedef const char* Err;

extern "C"
{
    Mat* cv_new() { return new Mat(); }
    Mat* cv_new_size(int rows, int cols, int type) { return new Mat(rows, cols, type); }
    Mat* cv_zeros(int rows, int cols, int type) { return new Mat(Mat::zeros(rows, cols, type)); }
    void cv_delete(Mat* m) { delete m; }
    void cv_release(Mat* m) { m->release(); }
    int cv_rows(Mat* m) { return m->rows; }
    int cv_cols(Mat* m) { return m->cols; }
    int cv_type(Mat* m) { return m->type(); }

    Err cv_submat(Mat* m, int r0, int r1, int c0, int c1, Mat** res) { TRY *res = new Mat(*m, cv::Range(r0, r1), cv::Range(c0, c1)); CATCH }
    Err cv_reshape(Mat* m, int cn, Mat** res) { TRY *res = new Mat(m->reshape(cn)); CATCH }
    Mat* cv_clone(Mat* m) { return new Mat(m->clone()); }
    Err cv_copy_to(Mat* m, Mat* dst) { TRY m->copyTo(*dst); CATCH }
    Err cv_set_to(Mat* m, double* s) { TRY m->setTo(cv::Scalar(s[0], s[1], s[2], s[3])); CATCH }

    // Moves bytes row-major from (row, col), channels interleaved, as many as fit in the Mat; returns the count.
    static int walk(Mat* m, int row, int col, unsigned char* data, int bytes, bool put)
    {
        size_t es = m->elemSize(), done = 0;
        for (int r = row; r < m->rows && done < (size_t)bytes; r++, col = 0)
        {
            size_t n = std::min((size_t)bytes - done, (m->cols - col) * es);
            unsigned char* p = m->ptr(r, col);
            put ? memcpy(p, data + done, n) : memcpy(data + done, p, n);
            done += n;
        }
        return (int)done;
    }
    Err cv_put(Mat* m, int row, int col, unsigned char* data, int bytes, int* moved) { TRY *moved = walk(m, row, col, data, bytes, true); CATCH }
    Err cv_get(Mat* m, int row, int col, unsigned char* data, int bytes, int* moved) { TRY *moved = walk(m, row, col, data, bytes, false); CATCH }
    // Values converted to the Mat's depth first.
    Err cv_put_doubles(Mat* m, int row, int col, double* data, int count, int* moved)
    {
        TRY
        Mat conv;
        Mat(1, count, CV_64F, data).convertTo(conv, m->depth());
        *moved = walk(m, row, col, conv.data, (int)(count * conv.elemSize()), true);
        CATCH
    }

    Err cv_cvt_color(Mat* src, Mat* dst, int code) { TRY cv::cvtColor(*src, *dst, code); CATCH }
    Err cv_threshold(Mat* src, Mat* dst, double thresh, double maxval, int type, double* res) { TRY *res = cv::threshold(*src, *dst, thresh, maxval, type); CATCH }
    Err cv_corner_sub_pix(Mat* img, Mat* corners, double ww, double wh, double zw, double zh, int ttype, int maxCount, double eps)
    {
        TRY cv::cornerSubPix(*img, *corners, cv::Size((int)ww, (int)wh), cv::Size((int)zw, (int)zh), cv::TermCriteria(ttype, maxCount, eps)); CATCH
    }

    Err cv_find_chessboard_corners(Mat* img, double pw, double ph, Mat* corners, int flags, int* found)
    {
        TRY *found = cv::findChessboardCorners(*img, cv::Size((int)pw, (int)ph), *corners, flags); CATCH
    }
    Err cv_draw_chessboard_corners(Mat* img, double pw, double ph, Mat* corners, int found)
    {
        TRY cv::drawChessboardCorners(*img, cv::Size((int)pw, (int)ph), *corners, found != 0); CATCH
    }
    // rvecs and tvecs get one new Mat* per view.
    Err cv_calibrate_camera(Mat** obj, Mat** img, int n, double w, double h, Mat* camera, Mat* dist, Mat** rvecs, Mat** tvecs, double* res)
    {
        TRY
        std::vector<Mat> o, i, r, t;
        for (int k = 0; k < n; k++) { o.push_back(*obj[k]); i.push_back(*img[k]); }
        *res = cv::calibrateCamera(o, i, cv::Size((int)w, (int)h), *camera, *dist, r, t);
        for (int k = 0; k < n; k++) { rvecs[k] = new Mat(r[k]); tvecs[k] = new Mat(t[k]); }
        CATCH
    }

    Err cv_compare(Mat* a, Mat* b, Mat* dst, int op) { TRY cv::compare(*a, *b, *dst, op); CATCH }
    Err cv_count_non_zero(Mat* m, int* res) { TRY *res = cv::countNonZero(*m); CATCH }
    Err cv_mean(Mat* m, Mat* mask, double* res)
    {
        TRY
        cv::Scalar s = mask ? cv::mean(*m, *mask) : cv::mean(*m);
        for (int k = 0; k < 4; k++) res[k] = s[k];
        CATCH
    }

    // Unity pixels (RGBA, bottom row first) into the Mat (top row first) at its channel count, and back.
    Err cv_from_pixels(Mat* dst, unsigned char* rgba, int w, int h)
    {
        TRY
        Mat flipped;
        cv::flip(Mat(h, w, CV_8UC4, rgba), flipped, 0);
        int cn = dst->channels();
        if (cn == 4) flipped.copyTo(*dst);
        else cv::cvtColor(flipped, *dst, cn == 3 ? cv::COLOR_RGBA2RGB : cv::COLOR_RGBA2GRAY);
        CATCH
    }
    Err cv_to_pixels(Mat* src, unsigned char* rgba)
    {
        TRY
        Mat conv, out(src->rows, src->cols, CV_8UC4, rgba);
        int cn = src->channels();
        if (cn == 4) conv = *src;
        else cv::cvtColor(*src, conv, cn == 3 ? cv::COLOR_RGB2RGBA : cv::COLOR_GRAY2RGBA);
        cv::flip(conv, out, 0);
        CATCH
    }
}
