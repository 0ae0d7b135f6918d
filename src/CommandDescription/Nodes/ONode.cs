using FTM.Shared.Commands;

namespace FTM.Data.CommandDescription.Nodes
{
	/// <summary>
	/// Owner node whose children are the owner title, the table id and the owner id, in that order.
	/// </summary>
	internal class ONode : FNode
	{
		#region Constructors

		public ONode(string ownerName, int tableId, int ownerId)
			: base(Nodes.Function.Owner, new BaseNode[] { new UNode(ownerName), new UNode(tableId), new UNode(ownerId) })
		{
		}

		/// <summary>
		/// Same layout, but the title is an already built node instead of a plain constant.
		/// </summary>
		public ONode(BaseNode ownerNode, int tableId, int ownerId)
			: base(Nodes.Function.Owner, new BaseNode[] { ownerNode, new UNode(tableId), new UNode(ownerId) })
		{
		}

		/// <summary>
		/// The owner named by its command-owner kind (stored as its number in the table-id place).
		/// </summary>
		public ONode(string ownerName, CommandOwner owner, int ownerId)
			: this(ownerName, (int)owner, ownerId)
		{
		}

		public ONode(BaseNode ownerNode, CommandOwner owner, int ownerId)
			: this(ownerNode, (int)owner, ownerId)
		{
		}

		#endregion
	}
}
