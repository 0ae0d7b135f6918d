/*
 * Base of the color-coding commands shown: it binds each one to CommandManager.Current and its
 * ColorCodingMacroCommand, passing the fixed flags false, true and true.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.ColorCoding
{
    public class CommandColorCodingContext : CommandBoundary, IColorCodingCommand
    {
        internal CommandColorCodingContext(ColorCodingMacroCommand cmd,
            CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, false, true, true, owner, ownerId, commandType, cmd)
        {
        }
    }
}
