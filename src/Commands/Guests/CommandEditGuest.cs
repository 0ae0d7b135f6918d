/*
 * Declares a guest-edit command boundary on the current command manager, with no owner, history
 * disabled and no transaction, and a fixed title and description.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Guests
{
    public class CommandEditGuest : CommandBoundary, IGuestCommand
    {
        internal CommandEditGuest(string guestName)
            : base(null, CommandManager.Current, null, null,
                  CommandOperationType.Edit, historyEnable: false, isTransactable: false)
        {
            this.SetTitleAndDescription("GT".ToTemplateNode(), "GTE".ToTemplateNode());
        }
    }
}
