/*
 * Boundary command with caller-supplied owner and operation, completed later by UpdateCommand,
 * which replaces OwnerId with the given id, titles the command with the name and describes it with
 * the FTC template carrying that name.
 */
#region File
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.FactType
{
    public class CommandCreateCustomFactType : CommandBoundary, ICustomFactTypeCommandPostUpdate
    {
        internal CommandCreateCustomFactType(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, true) { }

        public void UpdateCommand(int? id, string name)
        {
            OwnerId = id;
            CommandCreatorHelper.SetTitleAndDescription(this, name.ToOwnerNode(), "FTC".ToTemplateNode(name));
        }
    }
}
#endregion File
