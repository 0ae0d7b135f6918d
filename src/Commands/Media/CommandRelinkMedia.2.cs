/*
 * Boundary command on CommandManager.Current that forwards the caller's owner, owner id and
 * operation type to the base and sets no title or description of its own.
 */
#region File
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Data.Interfaces.RelationshipManagement;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Media
{
	public class CommandRelinkMedia : CommandBoundary, IMediaCommand
	{
		internal CommandRelinkMedia(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
			: base(null, CommandManager.Current, owner, ownerId, commandType, true)
		{
		}
    }
}
#endregion File
