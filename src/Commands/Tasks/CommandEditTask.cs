/*
 * Task-edit boundary whose title and description are set after construction through Update, from
 * either a person or a task; both overloads share one helper.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Tasks
{
    public class CommandEditTask : CommandBoundary, ITaskEditCommand
    {
        #region Constructors

        internal CommandEditTask(CommandOwner? owner, int? ownerId, CommandOperationType commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        #endregion

        #region Methods

        public virtual void Update(IPerson person)
        {
            UpdateImpl(person);
        }

        public virtual void Update(ITask task)
        {
            UpdateImpl(task);
        }

        /// <summary>
        /// The owner's text becomes the title, and a null owner keeps the current title; the
        /// description is always set to the fixed edit template.
        /// </summary>
        private void UpdateImpl(object owner)
        {
            var text = owner?.ToString();

            if (text != null)
            {
                CommandCreatorHelper.SetTitle(this, text);
            }

            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("TAE"));
        }

        #endregion
    }
}
