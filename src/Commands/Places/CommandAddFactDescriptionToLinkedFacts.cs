/*
 * Place-owned Edit command keyed by the place ID; PlacesCommandCreator sets its title and
 * description.
 */
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Places;

public class CommandAddFactDescriptionToLinkedFacts : CommandBoundary
{
    internal CommandAddFactDescriptionToLinkedFacts(PlaceID placeId)
        : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Edit, true) { }
}
