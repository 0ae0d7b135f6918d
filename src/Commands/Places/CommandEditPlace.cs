/*
 * Place-owned Edit command whose place ID may be null, unlike the int-keyed ones.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places;

public class CommandEditPlace : CommandBoundary, IPlaceCommand
{
    internal CommandEditPlace(int? placeId)
        : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Edit, true) {
    }
}
