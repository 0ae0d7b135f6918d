/*
 * Collection node that stands in for its child when it has exactly one: it then reports that
 * child's Function and text. Otherwise it behaves as a plain collection.
 */
using System.Linq;

namespace FTM.Data.CommandDescription.Nodes
{
	internal class VariantNode : CNode
	{
		#region Constructors

		public VariantNode()
		{
		}

		public VariantNode(params BaseNode[] subNodes)
			: base(subNodes)
		{
		}

		#endregion

		#region Public members

		public void Add(BaseNode node)
		{
			AddSubnodes(new BaseNode[] { node });
		}

		#endregion

		#region Base overrides

		public override string Function
		{
			get
			{
				// For a single child the node takes that child's key, so a variant holding one
				// template is read back as a template and not as a collection.
				return SubNodesCount == 1
					? SubNodes.First().Function
					: base.Function;
			}
		}

		public override string ToString()
		{
			return SubNodesCount == 1 
				? SubNodes.First().ToString()
				: base.ToString();
		}

		#endregion
	}
}
