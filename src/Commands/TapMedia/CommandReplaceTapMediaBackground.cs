/*
 * Opens an Update boundary for replacing a tap media background, owned by the tap media and its
 * ID. It is titled from the media and described with the MFTRB resource text; media.ID is read in
 * the base call, so media must not be null.
 */
using FTM.Data.CommandDescription;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Media;
using FTM.Data.Properties;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.TapMedia
{
    public class CommandReplaceTapMediaBackground : CommandBoundary, IMediaCommand, System.IDisposable
    {
        internal CommandReplaceTapMediaBackground(IMedia media) :
            base(null, CommandManager.Current, false, true, false, CommandOwner.TapMedia,
                media.ID, CommandOperationType.Update)
        {
            CommandCreatorHelper.SetTitleAndDescription(this,
                CommandCreatorHelper.ToOwnerNode(media),
                CommandCreatorHelper.ToConstantNode(Resources.MFTRB));
        }
    }
}
