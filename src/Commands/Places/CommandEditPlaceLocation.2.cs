/*
 * Records a place-owned Change boundary for the given place id, leaving title and description
 * unset.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places
{
	public class CommandEditPlaceLocation : CommandBoundary, IPlaceCommand
    {
		internal CommandEditPlaceLocation(int placeId)
		    : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Change, true)
		{ 
        }
    }
}
