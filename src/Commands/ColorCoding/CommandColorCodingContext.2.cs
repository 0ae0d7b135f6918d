using FTM.Data.CommandDescription.Nodes;
using FTM.Shared;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.ColorCoding
{
    /// <summary>
    /// Defines Color coding command base class.
    /// </summary>
    public class CommandColorCodingContext : CommandBoundary, IColorCodingCommand
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandColorCodingContext" /> class.
        /// </summary>
        /// <param name="cmd">The macro command.</param>
        /// <param name="owner">The owner of the command.</param>
        /// <param name="ownerId">The ID of the owner.</param>
        /// <param name="commandType">The command type.</param>
        internal CommandColorCodingContext(ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId, CommandOperationType? commandType) : base(null, CommandManager.Current, false, true, true, owner, ownerId, commandType, cmd)
        {
        }
        #endregion
    }
}
