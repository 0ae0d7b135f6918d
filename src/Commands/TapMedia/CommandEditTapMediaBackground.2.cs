/*
 * Boundary command recording a Change owned by the given tap media item, titled by that media and
 * described by the fixed MFTEB resource text; media is dereferenced in the base call, so it must
 * not be null.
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

    public class CommandEditTapMediaBackground : CommandBoundary, IMediaCommand
    {
        internal CommandEditTapMediaBackground(IMedia media)
            : base(null, CommandManager.Current, false, true, false, CommandOwner.TapMedia, media.ID, CommandOperationType.Change)
        {
            CommandCreatorHelper.SetTitleAndDescription(this, media.ToOwnerNode(), CommandCreatorHelper.ToConstantNode(Resources.MFTEB));
        }

    }
}
#endregion File
