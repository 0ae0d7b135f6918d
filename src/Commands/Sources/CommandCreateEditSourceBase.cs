/*
 * Base for source commands that get their owner id and title after construction. UpdateCommand
 * stores the id and sets the title from the name converted to plain text. It then calls the
 * subclass hook, so the description is always set after the title.
 */
using FTM.Shared.Commands;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using TaldaTor.Shared.Data;

namespace FTM.Data.Commands.Sources
{
    public abstract class CommandCreateEditSourceBase : CommandBoundary, ISourceCommandPostUpdate
    {
        protected abstract void UpdateCommandDescription();

        protected CommandCreateEditSourceBase(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }

        public void UpdateCommand(int id, string name)
        {
            OwnerId = id;
            CommandCreatorHelper.SetTitle(this, name.RTFToPlainText(true));
            UpdateCommandDescription();
        }
    }
}
