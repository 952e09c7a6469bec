// The part of LibUnitySVM's SVMParameter that prediction and the model text need.
namespace LibUnitySVM
{
    public class SVMParameter
    {
        public SVMType Type { get; set; }
        public SVMKernelType Kernel { get; set; }
        public int Degree { get; set; }
        public double Gamma { get; set; }
        public double Coef0 { get; set; }
    }
}
