/*
 * Declares a guest-creation command boundary on the current command manager, with no owner,
 * history disabled and no transaction. Each constructor does nothing but set a title and a
 * description from template nodes.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Guests
{
    public class CommandAddGuest : CommandBoundary, IGuestCommand
    {
        internal CommandAddGuest(string guestName)
            : base(null, CommandManager.Current, null, null,
                  CommandOperationType.Create, historyEnable: false, isTransactable: false)
        {
            this.SetTitleAndDescription("GT".ToTemplateNode(), "GTC".ToTemplateNode());
        }

        /// <summary>
        /// The count overload passes the count into the description template, so one command can
        /// describe several guests added at once.
        /// </summary>
        internal CommandAddGuest(int count)
            : base(null, CommandManager.Current, null, null,
                  CommandOperationType.Create, historyEnable: false, isTransactable: false)
        {
            this.SetTitleAndDescription("GT".ToTemplateNode(), "GTCC".ToTemplateNode(count));
        }
    }
}
