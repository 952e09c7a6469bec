/*
 * Lets a node array call prediction on itself; it only forwards the array and model pointer to
 * UnitySVM.Predict.
 */
using System;

namespace LibUnitySVM.Extensions
{
    public static class SVMNodeExtensions
    {
        public static double Predict(this SVMNode[] x, IntPtr ptr_model)
        {
            return UnitySVM.Predict(ptr_model, x);
        }
    }
}
