/*
 * Journal-owned Edit command with no owner ID; PlacesCommandCreator fills in the source and
 * destination names.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places;

public class CommandCombinePlaces : CommandBoundary, ISourceDestinationPlaceCommand
{
    internal CommandCombinePlaces() : base(null, CommandManager.Current, CommandOwner.Journal, null,
        CommandOperationType.Edit, true) { }
}
