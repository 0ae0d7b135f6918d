/*
 * Node keyed "f" whose value is the FunctionMapping name of a Function, or JSON null when the
 * Function is unmapped.
 */
namespace FTM.Data.CommandDescription.Nodes
{
    internal class FNode : BaseNode
    {
        public FNode(Function func)
            : base(func.ToFunctionName())
        {
        }

        public FNode(Function func, params BaseNode[] subNodes)
            : this(func)
        {
            AddSubnodes(subNodes);
        }

        public override string Function { get { return "f"; } }
    }
}
