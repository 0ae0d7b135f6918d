/*
 * Creates a boundary that carries the caller's owner, owner id and operation type, with no title,
 * description or later update of its own.
 */
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.FactType
{
    public class CommandDeleteCustomFactType : CommandBoundary, ICustomFactTypeCommand
    {
        internal CommandDeleteCustomFactType( CommandOwner? owner, int? ownerId, CommandOperationType? commandType )
            : base( null, CommandManager.Current, owner, ownerId, commandType, true, false )
        {
        }
    }
}
