/*
 * Boundary command recording a Change owned by the given place id; no title is set.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places
{
	public class CommandEditPlaceShortName : CommandBoundary, IPlaceCommand
    {
		internal CommandEditPlaceShortName(int placeId)
		    : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Change, true)
		{ 
        }
    }
}
