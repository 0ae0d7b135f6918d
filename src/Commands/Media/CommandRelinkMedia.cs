/*
 * Declares a media-relink command boundary on the current manager that is recorded in history and
 * not transactable.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Media
{
    public class CommandRelinkMedia : CommandBoundary, IMediaCommand
    {
        internal CommandRelinkMedia(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
        }
    }
}
