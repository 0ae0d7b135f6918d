/*
 * Declares a guest invitation edit command boundary on the current manager, with no owner, history
 * disabled and no transaction, and a fixed title and description.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Guests
{
    public class CommandEditGuestInvitation : CommandBoundary, IGuestCommand
    {
        internal CommandEditGuestInvitation()
            : base(null, CommandManager.Current, null, null, CommandOperationType.Edit,
                  historyEnable: false, isTransactable: false)
        {
            this.SetTitleAndDescription("GT".ToTemplateNode(), "GTEI".ToTemplateNode());
        }
    }
}
