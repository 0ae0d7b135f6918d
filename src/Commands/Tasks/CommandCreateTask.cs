/*
 * Task-creation boundary whose owner ID, title and description are set after construction through
 * Update, from either a person or a task; both overloads share one helper.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Data.Extensions.Comparers;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Tasks
{
    public class CommandCreateTask : CommandBoundary, ITaskCreateCommand
    {
        #region Constructors

        internal CommandCreateTask(CommandOwner? owner, int? ownerId, CommandOperationType commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        #endregion

        #region Methods

        public virtual void Update(IPerson person)
        {
            // A null person gives a null ID and title, and the helper then changes only the
            // description.
            UpdateImpl((int?)person?.ID, person?.ToString());
        }

        public virtual  void Update(ITask task)
        {
            UpdateImpl((int?)task?.ID, task != null ? task.ToString() : null);
        }

        /// <summary>
        /// A null ID keeps the current owner ID, and a null or empty title keeps the current title,
        /// but the description is always reset to the fixed template.
        /// </summary>
        private void UpdateImpl(int? ownerId, string title)
        {
            if (ownerId.HasValue)
            {
                OwnerId = ownerId.Value;
            }

            if (!string.IsNullOrEmpty(title))
            {
                CommandCreatorHelper.SetTitle(this, title);
            }

            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("TAC"));
        }

        #endregion
    }
}
