/*
 * Task-deletion boundary whose title and description are set after construction through Update,
 * from a count and either a person or a task. Both overloads share one helper, which picks plural
 * or single wording by count.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Tasks
{
    public class CommandDeleteTask : CommandBoundary, ITaskDeleteCommand
    {
        #region Constructors

        internal CommandDeleteTask(CommandOwner? owner, int? ownerId, CommandOperationType commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        #endregion

        #region Methods

        public virtual void Update(int count, IPerson person)
        {
            UpdateImpl(count, person);
        }

        public virtual void Update(int count, ITask task)
        {
            UpdateImpl(count, task);
        }

        private void UpdateImpl(int count, object owner)
        {
            // Example: a count of 3 gives the plural title and a description carrying 3, and the
            // owner is ignored; a count of 1, 0 or a negative count takes the single path.
            if (count > 1)
            {
                CommandCreatorHelper.SetTitleAndDescription(this,
                                          CommandCreatorHelper.ToTemplateNode("TATM"),
                                          CommandCreatorHelper.ToTemplateNode("TADM", count));
            }
            else
            {
                // The owner's text becomes the title; a null owner keeps the current title.
                var text = owner?.ToString();

                if (text != null)
                {
                    CommandCreatorHelper.SetTitle(this, text);
                }

                CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("TAD"));
            }
        }
        #endregion
    }
}
