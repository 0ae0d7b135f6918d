/*
 * Wraps a color-coding macro command in a command boundary tagged as an Add operation, passing the
 * caller's owner and owner id through unchanged.
 */
using FTM.Data.Commands.ColorCoding;
using FTM.Shared.Commands;

#nullable enable

namespace FTM.Data.Commands.DynamicFilters
{
    public class CommandCreateDynamicFilter : CommandBoundary, IDynamicFilterCommand
    {
        internal CommandCreateDynamicFilter( ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId )
            : base( null, CommandManager.Current, false, true, true, owner, ownerId, CommandOperationType.Add, cmd )
        {
        }
    }
}
