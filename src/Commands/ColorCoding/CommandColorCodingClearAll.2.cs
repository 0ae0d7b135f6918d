using FTM.Shared.Commands;

namespace FTM.Data.Commands.ColorCoding
{
    /// <summary>
    /// Defines command for clearing all colors.
    /// </summary>
    public class CommandColorCodingClearAll : CommandColorCodingContext
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandColorCodingClearAll" /> class.
        /// </summary>
        /// <param name="cmd">The macro command.</param>
        /// <param name="owner">The owner of the command.</param>
        /// <param name="ownerId">The ID of the owner.</param>
        /// <param name="commandType">The command type.</param>
        internal CommandColorCodingClearAll(ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId, CommandOperationType? commandType) : base(cmd, owner, ownerId, commandType)
        {
        }
        #endregion
    }
}
