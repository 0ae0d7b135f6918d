/*
 * Declares a media-add command boundary that is recorded in history and not transactable. Its
 * title, description and owner ID are filled in later through UpdateCommand, once the added media
 * are known.
 */
using System.Linq;
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Media
{
    public class CommandAddMedia : CommandBoundary, IMediaCommandPostUpdate
    {
        internal CommandAddMedia(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
        }

        public void CancelCommand()
        {
            Cancel();
        }

        public void UpdateCommand(System.Collections.Generic.IList<IMedia> mediaList)
        {
            // A null list leaves the title and description as the base set them.
            if (mediaList == null)
            {
                return;
            }

            var count = mediaList.Count;
            // With exactly one item, its caption becomes the owner node and its ID the owner ID.
            // Any other count, including an empty list, falls through to the count form. For
            // example, 3 items pass 3 into the description.
            if (count == 1)
            {
                var firstMedia = mediaList.First();
                this.SetTitleAndDescription(firstMedia.Caption.ToOwnerNode(), "MFC".ToTemplateNode());
                OwnerId = firstMedia.ID;
                return;
            }

            this.SetTitleAndDescription("MF".ToTemplateNode(), "MFAC".ToTemplateNode(count));
        }
    }
}
