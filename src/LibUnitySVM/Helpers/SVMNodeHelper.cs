/*
 * Treats two labelled samples as equal only when the labels match exactly, the arrays have the
 * same length and every node pair is Equal. A label or length mismatch returns false at once.
 */
using UnityEngine;

namespace LibUnitySVM.Helpers
{
    public static class SVMNodeHelper
    {
        public static bool IsEqual(SVMNode[] x1, double y1, SVMNode[] x2, double y2)
        {
            bool result = false;
            if(y1 == y2 && x1.Length == x2.Length)
            {
                result = true;
                for (int i = 0; i < x1.Length; i++)
                {
                    result &= x1[i].Equals(x2[i]);
                }
            }

            return result;

        }

    }
}
