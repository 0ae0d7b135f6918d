/*
 * Boundary command owned by the given place, recorded as an Edit operation rather than Change,
 * with no title set here.
 */
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;

namespace FTM.Data.Commands.Places
{
	public class CommandAddFactDescriptionToLinkedFacts : CommandBoundary
    {
		internal CommandAddFactDescriptionToLinkedFacts(PlaceID placeId)
		    : base(null, CommandManager.Current, CommandOwner.Place, placeId, CommandOperationType.Edit, true)
		{ 
        }
    }
}
