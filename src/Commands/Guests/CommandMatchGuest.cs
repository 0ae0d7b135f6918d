/*
 * Builds an edit command with no owner or owner id. Its title and description are set once at
 * construction from the fixed "GT" and "GTM" templates.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Guests
{
    public class CommandMatchGuest : CommandBoundary, IGuestCommand
    {
        internal CommandMatchGuest( string guestName, IPerson person )
            : base( null, CommandManager.Current, null, null, CommandOperationType.Edit, false, false )
        {
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("GT"), CommandCreatorHelper.ToTemplateNode("GTM"));
        }
    }
}
