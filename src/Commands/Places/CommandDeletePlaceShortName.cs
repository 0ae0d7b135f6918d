/*
 * Place-owned command for the given place ID, recorded as an Edit, not a Delete.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places;

public class CommandDeletePlaceShortName : CommandBoundary, IPlaceCommand
{
    internal CommandDeletePlaceShortName(int placeId)
        : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Edit, true) {
    }
}
