using FTM.Shared.Commands;
using FTM.Shared.Utils;
using TaldaTor.Shared.Interfaces;
using System.Diagnostics;

namespace FTM.Data.Commands.Tags
{
    /// <summary>
    /// Container for commands representing person and group bookmarking operation.
    /// The command object itself does no actual work.
    /// </summary>
    public class CommandAddBookmark : CommandBoundary, IBookmarkCommand
    {
        #region Constructors

        /// <summary>
        /// Every time this is constructed, an informational trace event with id 1 is written.
        /// Owner, ownerId and commandType may all be null.
        /// </summary>
        internal CommandAddBookmark(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
            InstrumentationTracer.TraceEvent(TraceEventType.Information, 1, 
                                                 "People.AddBookmark", null);
        }

        #endregion
    }
}
