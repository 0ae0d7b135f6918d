/*
 * Creates a custom fact type command whose owner, owner id and operation type come from the
 * caller. UpdateCommand later replaces the owner id and titles the command with the type name.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.FactType
{
    public class CommandCreateCustomFactType : CommandBoundary, ICustomFactTypeCommandPostUpdate
    {
        internal CommandCreateCustomFactType( CommandOwner? owner, int? ownerId, CommandOperationType? commandType )
            : base( null, CommandManager.Current, owner, ownerId, commandType, true, false )
        {
        }

        public void UpdateCommand( int? id, string name )
        {
            // A null id clears whatever owner id was given at construction.
            OwnerId = id;
            CommandCreatorHelper.SetTitleAndDescription( this, CommandCreatorHelper.ToOwnerNode( name ), CommandCreatorHelper.ToTemplateNode( "FTC", name ) );
        }
    }
}
