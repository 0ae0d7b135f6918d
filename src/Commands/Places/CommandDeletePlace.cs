/*
 * Place-owned command keyed by the place ID and recorded as a Delete operation.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places;

public class CommandDeletePlace : CommandBoundary, IPlaceCommand
{
    internal CommandDeletePlace(int placeId)
        : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Delete, true) {
    }
}
