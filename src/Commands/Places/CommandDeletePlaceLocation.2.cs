/*
 * Boundary command recording a Change owned by the place with the given id; sets no title.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places
{
	public class CommandDeletePlaceLocation : CommandBoundary, IPlaceCommand
    {
		internal CommandDeletePlaceLocation(int placeId)
		    : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Change, true)
		{ 
        }
    }
}
