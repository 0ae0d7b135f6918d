using FTM.Data.CommandDescription.Nodes;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.ColorCoding
{
    /// <summary>
    /// Defines command for deleting a color.
    /// </summary>
    public class CommandColorCodingDeleteColor : CommandColorCodingContext
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandColorCodingDeleteColor" /> class.
        /// </summary>
        /// <param name="cmd">The macro command.</param>
        /// <param name="owner">The owner of the command.</param>
        /// <param name="ownerId">The ID of the owner.</param>
        /// <param name="commandType">The command type.</param>
        internal CommandColorCodingDeleteColor(ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId, CommandOperationType? commandType) : base(cmd, owner, ownerId, commandType)
        {
        }
        #endregion
    }
}
