// LibUnitySVM's UnitySVMRapidPredictor: the model copied once into a native svm_model.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LibUnitySVM.Core;

namespace LibUnitySVM
{
    /// <summary>
    /// Owns every unmanaged block it allocates; NativeModel points into them and is only usable
    /// until Dispose.
    /// </summary>
    public class UnitySVMRapidPredictor : IDisposable
    {
        /// <summary>
        /// Every native block allocated for the model, freed together on Dispose.
        /// </summary>
        List<IntPtr> _blocks = new List<IntPtr>();

        internal IntPtr NativeModel { get; private set; }

        public UnitySVMRapidPredictor(SVMModel model)
        {
            IntPtr[] sv = new IntPtr[model.TotalSVCount];
            for (int i = 0; i < sv.Length; i++)
                sv[i] = Copy(SVMNode.ToNative(model.SV[i], model.SV[i].Length + 1));
            // Each coefficient array goes into its own block; the array of those pointers is then
            // copied below to form the double** sv_coef.
            IntPtr[] coefs = model.SVCoefs.ConvertAll(Copy).ToArray();

            // Only the five prediction fields of param are set; the training fields keep their
            // zero defaults.
            svm_model native = new svm_model
            {
                param = new svm_parameter
                {
                    svm_type = (int)model.Parameter.Type,
                    kernel_type = (int)model.Parameter.Kernel,
                    degree = model.Parameter.Degree,
                    gamma = model.Parameter.Gamma,
                    coef0 = model.Parameter.Coef0
                },
                nr_class = model.ClassCount,
                l = model.TotalSVCount,
                SV = Copy(sv),
                sv_coef = Copy(coefs),
                rho = Copy(model.Rho),
                probA = Copy(model.ProbabilityA),
                probB = Copy(model.ProbabilityB),
                label = Copy(model.Labels),
                nSV = Copy(model.SVCounts)
            };
            NativeModel = Alloc(Marshal.SizeOf<svm_model>());
            // fDeleteOld is false because the block has just been allocated and holds nothing to
            // free.
            Marshal.StructureToPtr(native, NativeModel, false);
        }

        public double Predict(SVMNode[] x)
        {
            return UnitySVM.Predict(NativeModel, x);
        }

        public void Dispose()
        {
            // The svm_model block itself is in the list too, so everything is released together.
            foreach (IntPtr block in _blocks)
                Marshal.FreeHGlobal(block);
            _blocks.Clear();
            NativeModel = IntPtr.Zero;
        }

        IntPtr Alloc(int size)
        {
            // A zero-length array still gets a one-byte block, so it yields a real pointer rather
            // than an empty allocation.
            IntPtr block = Marshal.AllocHGlobal(Math.Max(size, 1));
            _blocks.Add(block);
            return block;
        }

        // Null arrays (absent sections of the model) stay null pointers.
        IntPtr Copy(double[] values)
        {
            if (values == null)
                return IntPtr.Zero;
            IntPtr block = Alloc(values.Length * sizeof(double));
            Marshal.Copy(values, 0, block, values.Length);
            return block;
        }

        IntPtr Copy(int[] values)
        {
            if (values == null)
                return IntPtr.Zero;
            IntPtr block = Alloc(values.Length * sizeof(int));
            Marshal.Copy(values, 0, block, values.Length);
            return block;
        }

        IntPtr Copy(IntPtr[] values)
        {
            // There is no null check because it is only called with the sv and coefs arrays built
            // in the constructor, which are never null.
            IntPtr block = Alloc(values.Length * IntPtr.Size);
            Marshal.Copy(values, 0, block, values.Length);
            return block;
        }

        IntPtr Copy(svm_node[] nodes)
        {
            int size = Marshal.SizeOf<svm_node>();
            IntPtr block = Alloc(nodes.Length * size);
            for (int i = 0; i < nodes.Length; i++)
                Marshal.StructureToPtr(nodes[i], block + i * size, false);
            return block;
        }
    }
}
