/*
 * Wraps a color-coding macro command in a command boundary whose operation type, owner and owner
 * id are all chosen by the caller.
 */
using FTM.Data.Commands.ColorCoding;
using FTM.Shared.Commands;

#nullable enable

namespace FTM.Data.Commands.DynamicFilters
{
    public class CommandSaveDynamicFilter : CommandBoundary, IDynamicFilterCommand
    {
        internal CommandSaveDynamicFilter( ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId, CommandOperationType commandType )
            : base( null, CommandManager.Current, false, true, true, owner, ownerId, commandType, cmd )
        {
        }
    }
}
