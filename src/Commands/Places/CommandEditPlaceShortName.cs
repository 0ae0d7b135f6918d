/*
 * Place-owned Edit command keyed by the place ID, titled and described by PlacesCommandCreator
 * with the name.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places;

public class CommandEditPlaceShortName : CommandBoundary, IPlaceCommand
{
    internal CommandEditPlaceShortName(int placeId)
        : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Edit, true) {
    }
}
