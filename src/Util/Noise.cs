/*
 * Computes 3D gradient noise. The point's unit cell is hashed through one fixed 256-entry
 * permutation, and the gradient dot products at the cell's eight corners are blended by the
 * quintic fade curve. The blended value, roughly within -1..1, is shifted into 0..1. The table is
 * built once from a fixed ordering key, so every run gives the same values.
 */
using System;
using System.Linq;

namespace Util
{
    /// <summary>
    /// Smooth 3D gradient (Perlin) noise, scaled to 0..1; the same point always gives the same value.
    /// </summary>
    public static class Noise
    {
        static readonly int[] _Permutation = Enumerable.Range(0, 256).OrderBy(i => (i * 1103515245 + 12345) & 0x7fffffff).ToArray();

        static int P(int i)
        {
            // Masking with 255 wraps any int into the table, negative cell coordinates included;
            // for example, -1 & 255 is 255.
            return _Permutation[i & 255];
        }

        public static float GetNoise(double x, double y, double z)
        {
            int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y), zi = (int)Math.Floor(z);
            x -= xi;
            y -= yi;
            z -= zi;
            double u = Fade(x), v = Fade(y), w = Fade(z);
            int a = P(xi) + yi, aa = P(a) + zi, ab = P(a + 1) + zi, b = P(xi + 1) + yi, ba = P(b) + zi, bb = P(b + 1) + zi;
            double n = Lerp(w,
                Lerp(v, Lerp(u, Grad(P(aa), x, y, z), Grad(P(ba), x - 1, y, z)), Lerp(u, Grad(P(ab), x, y - 1, z), Grad(P(bb), x - 1, y - 1, z))),
                Lerp(v, Lerp(u, Grad(P(aa + 1), x, y, z - 1), Grad(P(ba + 1), x - 1, y, z - 1)), Lerp(u, Grad(P(ab + 1), x, y - 1, z - 1), Grad(P(bb + 1), x - 1, y - 1, z - 1))));
            // Maps n from -1..1 to 0..1. At integer points every corner term is 0, so the result
            // there is 0.5.
            return (float)((n + 1) * 0.5);
        }

        static double Fade(double t)
        {
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        static double Lerp(double t, double a, double b)
        {
            return a + t * (b - a);
        }

        // One of twelve gradient directions, picked by the hash.
        static double Grad(int hash, double x, double y, double z)
        {
            int h = hash & 15;
            double u = h < 8 ? x : y, v = h < 4 ? y : h == 12 || h == 14 ? x : z;
            // The low two bits choose the signs; for example, h = 3 picks u = x and v = y and
            // gives -x - y.
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }
    }
}
