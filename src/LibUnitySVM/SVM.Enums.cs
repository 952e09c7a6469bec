/*
 * Declares kernel choices, SVM formulation types and a delegate that receives printed output
 * strings.
 */
namespace LibUnitySVM
{
    public enum SVMKernelType
    {
        LINEAR,
        POLY,
        RBF,
        SIGMOID
    }

    public delegate void SVMPrintFunction(string output);

    public enum SVMType
    {
        C_SVC,
        NU_SVC,
        ONE_CLASS,
        EPSILON_SVR,
        NU_SVR
    }
}
