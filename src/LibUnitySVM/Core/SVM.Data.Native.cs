using System;
using System.Runtime.InteropServices;

namespace LibUnitySVM.Core
{
    /// <summary>
    /// Mirrors LIBSVM's native struct, so field order, types and sequential layout must stay
    /// exactly as declared.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct svm_model
    {
        [MarshalAs(UnmanagedType.Struct)]
        public svm_parameter param;             /* parameter */
        public int nr_class;                    /* number of classes, = 2 in regression/one class svm */
        public int l;                           /* total #SV */

        public IntPtr SV;                       /* SVs (SV[l]) - svm_node[l][] */

        public IntPtr sv_coef;                  /* coefficients for SVs in decision functions (sv_coef[k-1][l]) */

        /// <summary>
        /// Holds one value per class pair; for example, 3 classes give 3*2/2 = 3 entries.
        /// </summary>
        public IntPtr rho;                      /* constants in decision functions (rho[k*(k-1)/2]) */
        public IntPtr probA;                    /* pariwise probability information */
        public IntPtr probB;

        public IntPtr sv_indices;               /* sv_indices[0,...,nSV-1] are values in [1,...,num_traning_data] to indicate SVs in the training set */

        /* for classification only */

        public IntPtr label;                    /* label of each class (label[k]) */

        /// <summary>
        /// Like label, this is filled only for classification models.
        /// </summary>
        public IntPtr nSV;                      /* number of SVs for each class (nSV[k]) */
                                                /* nSV[0] + nSV[1] + ... + nSV[k-1] = l */

        public int free_sv;                     /* 1 if svm_model is created by svm_load_model*/
                                                /* 0 if svm_model is created by svm_train */
    };

    /// <summary>
    /// A row of nodes ends with a node whose index is -1; real feature indices count up from 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct svm_node
    {
        internal int index;
        internal double value;
    };

    /// <summary>
    /// l is the number of training rows, y points to l doubles of labels, and x points to l
    /// pointers to node rows.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct svm_problem
    {
        public int l;
        public IntPtr y;
        public IntPtr x;      
    };
}
