using FTM.Data.Properties;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Watermark
{
    /// <summary>
    /// Represents the command for editing a watermark in the repository.
    /// This command serves as a marker in the command history to notify recalculation of tasks.
    /// </summary>
    public class CommandEditWatermark : CommandBoundary
    {
        /// <summary>
        /// Owner and ownerId may be null. The base call asks for a repository memento to be saved
        /// and passes false for locking.
        /// </summary>
        public CommandEditWatermark(
            CommandOwner? owner,
            int? ownerId,
            CommandOperationType commandType)
            : base(
                description: Resources.EditWatermarkCommandString,
                manager: CommandManager.Current,
                owner: owner,
                ownerId: ownerId,
                commandType: commandType,
                saveRepositoryMemento: true,
                canBeLocked: false)
        {
        }
    }
}
