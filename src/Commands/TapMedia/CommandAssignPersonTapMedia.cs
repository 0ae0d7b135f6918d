/*
 * Opens an Update boundary for assigning a person to tap media, owned by the tap media and its ID.
 * It is titled from the media and described with the MFAWAP template.
 */
using FTM.Data.CommandDescription;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Media;
using FTM.Data.Properties;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.TapMedia
{
    public class CommandAssignPersonTapMedia : CommandBoundary, IMediaCommand, System.IDisposable
    {
        /// <summary>
        /// media.ID is read in the base call, so a null media throws before the body runs.
        /// </summary>
        internal CommandAssignPersonTapMedia(IMedia media, IPerson person) :
            base(null, CommandManager.Current, false, true, false, CommandOwner.TapMedia,
                media.ID, CommandOperationType.Update)
        {
            CommandCreatorHelper.SetTitleAndDescription(this,
                CommandCreatorHelper.ToOwnerNode(media),
                CommandCreatorHelper.ToConstantNode(Templates.MFAWAP));
        }
    }
}
