/*
 * Bookmark-removal boundary on the current command manager that passes owner data through and logs
 * one informational instrumentation event under a fixed name.
 */
using FTM.Shared.Commands;
using FTM.Shared.Utils;
using TaldaTor.Shared.Interfaces;
using System.Diagnostics;

namespace FTM.Data.Commands.Tags
{
    public class CommandRemoveBookmark : CommandBoundary, IBookmarkCommand
    {
        #region Constructors

        internal CommandRemoveBookmark(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
            // Logged in the constructor, so the event is traced whenever the command is created.
            InstrumentationTracer.TraceEvent(TraceEventType.Information, 1, 
                                                "People.DeleteBookmark", null);
        }

        #endregion
    }
}
