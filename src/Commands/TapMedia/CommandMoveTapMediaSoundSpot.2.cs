/*
 * Records a Change owned by the given tap media item, titled by that media and described by the
 * fixed MFTMS resource text; media must be non-null because its ID is read in the base call.
 */
#region File
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using FTM.Shared.Extensions;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared.Media;

namespace FTM.Data.Commands.TapMedia
{
    using FTM.Data.Commands.CommandCreators;
    using FTM.Data.Properties;
    using Media;

    public class CommandMoveTapMediaSoundSpot : CommandBoundary, IMediaCommand
    {
        internal CommandMoveTapMediaSoundSpot(IMedia media)
            : base(null, CommandManager.Current, false, true, false, CommandOwner.TapMedia, media.ID, CommandOperationType.Change)
        {
            CommandCreatorHelper.SetTitleAndDescription(this, media.ToOwnerNode(), CommandCreatorHelper.ToConstantNode(Resources.MFTMS));
        }

    }
}
#endregion File
