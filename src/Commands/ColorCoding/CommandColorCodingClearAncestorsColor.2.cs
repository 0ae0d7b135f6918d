using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.ColorCoding
{
    /// <summary>
    /// Defines command for clearing an ancestors color.
    /// </summary>
    public class CommandColorCodingClearAncestorsColor : CommandColorCodingContext
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandColorCodingClearAncestorsColor" /> class.
        /// </summary>
        /// <param name="cmd">The macro command.</param>
        /// <param name="owner">The owner of the command.</param>
        /// <param name="ownerId">The ID of the owner.</param>
        /// <param name="commandType">The command type.</param>
        internal CommandColorCodingClearAncestorsColor(ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId, CommandOperationType? commandType) : base(cmd, owner, ownerId, commandType)
        {
        }
        #endregion
    }
}
