/*
 * Declares a media-edit command boundary whose undo and history flags come from the caller.
 * UpdateCommand later picks a single-item or a multi-item title, and sets the owner to match.
 */
using System.Collections.Generic;
using System.Linq;
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Media
{
    public class CommandEditMedia : CommandBoundary, IMediaCommandPostUpdate
    {
        /// <summary>
        /// Uses the longer base constructor: it passes false, the caller's undoable and history
        /// flags, and a null last argument.
        /// </summary>
        internal CommandEditMedia(bool isUndoableCommand, bool historyEnable, CommandOwner? owner, int? ownerId,
            CommandOperationType? commandType)
            : base(
                null, CommandManager.Current, false, isUndoableCommand, historyEnable, owner, ownerId, commandType,
                null)
        {
        }

        public void UpdateCommand(IList<IMedia> mediaList)
        {
            if (mediaList == null || !mediaList.Any())
            {
                return;
            }

            var count = mediaList.Count;
            // A single item makes the command owned by MEDIA and by that item's ID.
            if (count == 1)
            {
                var firstMedia = mediaList.First();

                // A null first item returns early and leaves the owner, title and description as
                // they were.
                if (firstMedia == null)
                {
                    return;
                }

                Owner = CommandOwner.MEDIA;
                this.SetTitleAndDescription(firstMedia.ToOwnerNode(), "MFEAO".ToTemplateNode());
                OwnerId = firstMedia.ID;
                return;
            }

            // Two or more items clear the owner to NONE and put the count into the description.
            // OwnerId is not changed here.
            Owner = CommandOwner.NONE;
            this.SetTitleAndDescription("MF".ToTemplateNode(), "MFEA".ToTemplateNode(count));
        }
    }
}
