/*
 * Turns an SVMModel into keyword-prefixed text lines. The header comes first: the type, the kernel
 * and only the kernel parameters that kernel uses, then the class count, the support vector count
 * and the pairwise rho values. Labels, the two probability arrays and per-class vector counts
 * follow, each only when it is non-null. An "SV" line then opens one line per support vector. The
 * whole result is built by string concatenation.
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace LibUnitySVM.Extensions
{
    public class UnitySVMModelExtensions
    {

        #region Save Model
        public static string ModelToText(SVMModel model)
        {
            string savebuffer = String.Empty;
            SVMParameter param = model.Parameter;

            // Enum names are lowercased to match the text format, where POLY is "polynomial".
            savebuffer = savebuffer + "svm_type " + param.Type.ToString().ToLower() + "\n";
            savebuffer = savebuffer + "kernel_type " + (param.Kernel == SVMKernelType.POLY ? "polynomial" : param.Kernel.ToString().ToLower()) + "\n";

            if (param.Kernel == SVMKernelType.POLY)
            {
                savebuffer = savebuffer + "degree " + param.Degree + "\n";
            }
            // The linear kernel writes neither gamma nor coef0, and RBF writes gamma alone.
            if (param.Kernel == SVMKernelType.POLY || param.Kernel == SVMKernelType.RBF || param.Kernel == SVMKernelType.SIGMOID)
            {
                savebuffer = savebuffer + "gamma " + param.Gamma + "\n";
            }
            if (param.Kernel == SVMKernelType.POLY || param.Kernel == SVMKernelType.SIGMOID)
            {
                savebuffer = savebuffer + "coef0 " + param.Coef0 + "\n";
            }
            int nr_class = model.ClassCount;
            int l = model.TotalSVCount;
            savebuffer = savebuffer + "nr_class " + nr_class + "\n";
            savebuffer = savebuffer + "total_sv " + l + "\n";

            savebuffer = savebuffer + "rho";
            int i;
            // There is one value per pair of classes, n*(n-1)/2. For example, 3 classes give 3
            // values and 2 classes give 1. Rho has no null check, so it must hold at least that
            // many entries.
            for (i = 0; i < nr_class * (nr_class - 1) / 2; i++)
                savebuffer = savebuffer + " " + model.Rho[i];
            savebuffer = savebuffer + "\n";

            if (model.Labels != null)
            {
                savebuffer = savebuffer + "label";
                for (i = 0; i < nr_class; i++)
                    savebuffer = savebuffer + " " + model.Labels[i];
                savebuffer = savebuffer + "\n";
            }

            if (model.ProbabilityA != null)
            {
                savebuffer = savebuffer + "probA";
                // The probability arrays use the same pairwise count as rho, so each must hold
                // that many entries when present.
                for (i = 0; i < nr_class * (nr_class - 1) / 2; i++)
                    savebuffer = savebuffer + " " + model.ProbabilityA[i];
                savebuffer = savebuffer + "\n";

            }
            if (model.ProbabilityB != null)
            {
                savebuffer = savebuffer + "probB";
                for (i = 0; i < nr_class * (nr_class - 1) / 2; i++)
                    savebuffer = savebuffer + " " + model.ProbabilityB[i];
                savebuffer = savebuffer + "\n";
            }

            if (model.SVCounts != null)
            {
                savebuffer = savebuffer + "nr_sv";
                for (i = 0; i < nr_class; i++)
                    savebuffer = savebuffer + " " + model.SVCounts[i];
                savebuffer = savebuffer + "\n";
            }

            savebuffer = savebuffer + "SV\n";
            List<Double[]> sv_coef = model.SVCoefs;
            List<SVMNode[]> SV = model.SV;

            // Each vector line has nr_class-1 coefficients, then its index:value pairs. Every
            // field is followed by a space, so each line ends with a trailing space.
            for (i = 0; i < l; i++)
            {
                int j;
                for (j = 0; j < nr_class - 1; j++)
                {
                    // Coefficients are read down column i of each row. With 3 classes, vector i
                    // writes sv_coef[0][i] and sv_coef[1][i].
                    savebuffer = savebuffer + sv_coef[j][i] + " ";
                }

                SVMNode[] p = SV[i];
                for (j = 0; j < p.Length; j++)
                    savebuffer = savebuffer + p[j].Index + ":" + p[j].Value + " ";

                savebuffer = savebuffer + "\n";
            }

            return savebuffer;
        }
        #endregion
    }
}
