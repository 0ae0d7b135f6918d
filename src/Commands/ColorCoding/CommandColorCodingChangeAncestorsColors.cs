/*
 * Plural ancestors-colors command type with no behavior of its own; it forwards its macro, owner,
 * id and operation type unchanged.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.ColorCoding
{
    public class CommandColorCodingChangeAncestorsColors : CommandColorCodingContext
    {
        internal CommandColorCodingChangeAncestorsColors(ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(cmd, owner, ownerId, commandType)
        {
        }
    }
}
