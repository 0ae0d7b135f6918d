/*
 * Place-owned Edit command for the given place ID, labelled by PlacesCommandCreator with the place
 * name.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places;

public class CommandEditPlaceLocation : CommandBoundary, IPlaceCommand
{
    internal CommandEditPlaceLocation(int placeId)
        : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Edit, true) {
    }
}
