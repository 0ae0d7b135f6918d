/*
 * Boundary command for a Change owned by the given tap media item, titled from the media and
 * described by the fixed MFTET resource text; media.ID is read in the base call, so media must not
 * be null.
 */
#region File
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using FTM.Shared.Extensions;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared.Media;

namespace FTM.Data.Commands.TapMedia
{
    using FTM.Data.Properties;
    using Media;

    public class CommandEditTapMediaTranscription : CommandBoundary, IMediaCommand
    {
        internal CommandEditTapMediaTranscription(IMedia media)
            : base(null, CommandManager.Current, false, true, false,
                   CommandOwner.TapMedia,
                   media.ID,
                   CommandOperationType.Change)
        {
            CommandCreatorHelper.SetTitleAndDescription(this, media.ToOwnerNode(), CommandCreatorHelper.ToConstantNode(Resources.MFTET));
        }

    }
}
#endregion File
