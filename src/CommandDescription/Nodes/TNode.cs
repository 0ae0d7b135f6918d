/*
 * Template node whose value is the resource name and whose Function key "t" is read back by
 * CommandNodeFormatInfo as a template.
 */
namespace FTM.Data.CommandDescription.Nodes
{
	internal class TNode : BaseNode
	{
		#region Constructors

		public TNode(string templateValue, params BaseNode[] subNodes)
			: base(templateValue)
		{
			AddSubnodes(subNodes);
		}

		#endregion

		#region Base Overrides

		public override string Function
		{
			get
			{
				return "t";
			}
		}

		#endregion
	}
}
