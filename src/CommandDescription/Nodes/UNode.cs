/*
 * Constant node with key "u". Integers use invariant culture so the stored text is the same in
 * every locale, and a null object gives a null value.
 */
using System.Globalization;

namespace FTM.Data.CommandDescription.Nodes
{
	internal class UNode : BaseNode
	{
		#region Constructors

		public UNode(int value)
			: base(value.ToString(CultureInfo.InvariantCulture))
		{
		}

		public UNode(string value)
			: base(value)
		{
		}

		public UNode(object value)
			: base(value == null ? null : value.ToString())
		{
		}

		#endregion

		#region Base overrides

		public override string Function
		{
			get
			{
				return "u";
			}
		}

		#endregion
	}
}
