/*
 * Declares a media-folder creation command boundary that is recorded in history and owned by
 * MEDIA. The folder name is its title, and the owner ID is filled in by UpdateCommand.
 */
using System.Collections.Generic;
using System.Linq;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Media
{
    public class CommandCreateMediaFolder : CommandBoundary, IMediaCommandPostUpdate
    {
        internal CommandCreateMediaFolder(string folderName)
            : base(null, CommandManager.Current, CommandOwner.MEDIA, default(int?),
                  CommandOperationType.Create, historyEnable: true, isTransactable: false)
        {
            Title = folderName;
            Description = "Create Media Folder";
        }

        public void UpdateCommand(IList<IMedia> mediaList)
        {
            // First() throws on an empty list, so the caller must pass at least one item. The ID
            // of the first item becomes the owner ID.
            var firstMedia = mediaList.First();
            OwnerId = firstMedia.ID;
        }
    }
}
