// LibUnitySVM's SVMNode: one index:value feature of a row.
using LibUnitySVM.Core;

namespace LibUnitySVM
{
    public class SVMNode
    {
        public int Index { get; set; }
        public double Value { get; set; }

        public SVMNode()
        {
        }

        public SVMNode(int index, double value)
        {
            Index = index;
            Value = value;
        }

        public override bool Equals(object obj)
        {
            SVMNode other = obj as SVMNode;
            return other != null && Index == other.Index && Value == other.Value;
        }

        public override int GetHashCode()
        {
            return Index.GetHashCode() ^ Value.GetHashCode();
        }

        /// <summary>
        /// Copies the row into a native row of the given length; a slot past the row gets the -1
        /// end marker.
        /// </summary>
        internal static svm_node[] ToNative(SVMNode[] x, int length)
        {
            svm_node[] nodes = new svm_node[length];
            for (int i = 0; i < length; i++)
            {
                nodes[i].index = i < x.Length ? x[i].Index : -1;
                nodes[i].value = i < x.Length ? x[i].Value : 0;
            }
            return nodes;
        }
    }
}
