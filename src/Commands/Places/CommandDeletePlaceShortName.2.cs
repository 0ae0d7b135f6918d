/*
 * Boundary command for a Change owned by the place with this id, without any title.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places
{
	public class CommandDeletePlaceShortName : CommandBoundary, IPlaceCommand
    {
		internal CommandDeletePlaceShortName(int placeId)
		    : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Change, true)
		{ 
        }
    }
}
