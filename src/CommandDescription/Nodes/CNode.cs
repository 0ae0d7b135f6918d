/*
 * Container node keyed "c" with an empty value, counted as empty when it has no children. Its
 * ToString omits its own key, so it prints {"n":[...]}, or {} when empty.
 */
namespace FTM.Data.CommandDescription.Nodes
{
    internal class CNode : BaseNode
    {
        public CNode(params BaseNode[] subNodes)
            : base(string.Empty)
        {
            AddSubnodes(subNodes);
        }

        protected CNode()
            : base(string.Empty)
        {
        }

        public bool IsEmpty { get { return SubNodesCount < 1; } }
        public override string Function
        {
            get { return "c"; }
        }

        public override string ToString()
        {
            return this.ToString(false, true);
        }
    }
}
