/*
 * Declares a media-unlink command boundary on the current manager that is recorded in history and
 * not transactable.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Media
{
    public class CommandUnlinkMedia : CommandBoundary, IMediaCommand
    {
        internal CommandUnlinkMedia(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
        }
    }
}
