/*
 * Declares a guest-deletion command boundary on the current command manager, with no owner,
 * history disabled and no transaction. Each constructor does nothing but set a title and a
 * description from template nodes.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Guests
{
    public class CommandDeleteGuest : CommandBoundary, IGuestCommand
    {
        internal CommandDeleteGuest(string guestName)
            : base(null, CommandManager.Current, null, null, CommandOperationType.Delete,
                  historyEnable: false, isTransactable: false)
        {
            this.SetTitleAndDescription("GT".ToTemplateNode(), "GTD".ToTemplateNode());
        }

        /// <summary>
        /// The count overload passes the count into the description template, so one command can
        /// describe several guests deleted together.
        /// </summary>
        internal CommandDeleteGuest(int count)
            : base(null, CommandManager.Current, null, null,
                  CommandOperationType.Delete, historyEnable: false, isTransactable: false)
        {
            this.SetTitleAndDescription("GT".ToTemplateNode(), "GTDC".ToTemplateNode(count));
        }
    }
}
