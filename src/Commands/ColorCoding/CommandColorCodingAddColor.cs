/*
 * Add-color command type that adds no behavior of its own and passes every argument straight to
 * CommandColorCodingContext.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.ColorCoding
{
    public class CommandColorCodingAddColor : CommandColorCodingContext
    {
        internal CommandColorCodingAddColor(ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(cmd, owner, ownerId, commandType)
        {
        }
    }
}
