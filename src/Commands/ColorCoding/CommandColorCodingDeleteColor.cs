/*
 * Delete-color command type that adds no behavior of its own and passes every argument straight to
 * CommandColorCodingContext.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.ColorCoding
{
    public class CommandColorCodingDeleteColor : CommandColorCodingContext
    {
        internal CommandColorCodingDeleteColor(ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(cmd, owner, ownerId, commandType)
        {
        }
    }
}
