// LibUnitySVM's SVMModel, read from libsvm's model text (what svm-train writes).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LibUnitySVM
{
    /// <summary>
    /// UnitySVMRapidPredictor copies each of these properties into a native svm_model, taking
    /// ClassCount and TotalSVCount as the sizes of the other arrays.
    /// </summary>
    public class SVMModel
    {
        public SVMParameter Parameter { get; }
        public int ClassCount { get; }
        public int TotalSVCount { get; }
        public double[] Rho { get; }
        public int[] Labels { get; }
        public double[] ProbabilityA { get; }
        public double[] ProbabilityB { get; }
        public int[] SVCounts { get; }
        /// <summary>
        /// Indexed [class][sv]: ClassCount-1 arrays of TotalSVCount coefficients.
        /// </summary>
        public List<double[]> SVCoefs { get; }
        public List<SVMNode[]> SV { get; }

        /// <summary>
        /// Header lines "key values..." up to "SV", then one line per support vector:
        /// ClassCount-1 coefficients, then index:value pairs.
        /// </summary>
        public SVMModel(string modelText)
        {
            Parameter = new SVMParameter();
            // Splitting on '\n' alone also works for "\r\n" files, because the whitespace split
            // below drops the trailing '\r'.
            string[] lines = modelText.Split('\n');
            // Declared outside the loop so that after the break it still points at the "SV" line,
            // where the support vector loop picks up.
            int line = 0;
            for (; line < lines.Length; line++)
            {
                string[] t = lines[line].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0)
                    continue;
                if (t[0] == "SV")
                    break;
                switch (t[0])
                {
                    // Parsing ignores case, so a lowercase name in the file matches an upper-case
                    // enum member.
                    case "svm_type": Parameter.Type = (SVMType)Enum.Parse(typeof(SVMType), t[1], true); break;
                    // libsvm writes "polynomial"; the enum name is POLY.
                    case "kernel_type": Parameter.Kernel = t[1] == "polynomial" ? SVMKernelType.POLY : (SVMKernelType)Enum.Parse(typeof(SVMKernelType), t[1], true); break;
                    case "degree": Parameter.Degree = int.Parse(t[1], CultureInfo.InvariantCulture); break;
                    case "gamma": Parameter.Gamma = ParseDouble(t[1]); break;
                    case "coef0": Parameter.Coef0 = ParseDouble(t[1]); break;
                    case "nr_class": ClassCount = int.Parse(t[1], CultureInfo.InvariantCulture); break;
                    case "total_sv": TotalSVCount = int.Parse(t[1], CultureInfo.InvariantCulture); break;
                    // t[1..] is every token after the key, so "rho 0.5 -0.2" gives { 0.5, -0.2 }.
                    case "rho": Rho = Array.ConvertAll(t[1..], ParseDouble); break;
                    case "label": Labels = Array.ConvertAll(t[1..], s => int.Parse(s, CultureInfo.InvariantCulture)); break;
                    case "probA": ProbabilityA = Array.ConvertAll(t[1..], ParseDouble); break;
                    case "probB": ProbabilityB = Array.ConvertAll(t[1..], ParseDouble); break;
                    case "nr_sv": SVCounts = Array.ConvertAll(t[1..], s => int.Parse(s, CultureInfo.InvariantCulture)); break;
                    // Any header key not listed here makes the whole model unreadable.
                    default: throw new FormatException("Unknown model key: " + t[0]);
                }
            }

            SVCoefs = new List<double[]>();
            // With no nr_class line ClassCount stays 0, and this loop and the coefficient loops
            // below run zero times.
            for (int k = 0; k < ClassCount - 1; k++)
                SVCoefs.Add(new double[TotalSVCount]);
            SV = new List<SVMNode[]>();
            for (int i = 0; i < TotalSVCount; i++)
            {
                // The pre-increment reads the line after "SV" first; unlike the header, blank
                // lines are not skipped here, and running past the last line throws.
                string[] t = lines[++line].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                for (int k = 0; k < ClassCount - 1; k++)
                    SVCoefs[k][i] = ParseDouble(t[k]);
                // With ClassCount 3, the line "0.5 -1 1:0.2 4:0.7" gives coefficients 0.5 and -1
                // and a row of the two nodes (1, 0.2) and (4, 0.7).
                SVMNode[] row = new SVMNode[t.Length - (ClassCount - 1)];
                for (int j = 0; j < row.Length; j++)
                {
                    string[] pair = t[ClassCount - 1 + j].Split(':');
                    row[j] = new SVMNode(int.Parse(pair[0], CultureInfo.InvariantCulture), ParseDouble(pair[1]));
                }
                SV.Add(row);
            }
        }

        /// <summary>
        /// InvariantCulture makes "0.5" parse the same whatever decimal separator the device's
        /// culture uses.
        /// </summary>
        static double ParseDouble(string s)
        {
            return double.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
