/*
 * Boundary command on CommandManager.Current that only forwards the caller's owner, owner id and
 * operation type, setting no title itself.
 */
#region File
using FTM.Shared.Commands;
using TaldaTor.Shared;

namespace FTM.Data.Commands.FactType
{
	public class CommandDeleteCustomFactType : CommandBoundary, ICustomFactTypeCommand
    {
        internal CommandDeleteCustomFactType(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, true) { }
    }
}
#endregion File
