namespace FTM.Data.Commands.CommandCreators
{
    using FTM.Shared.Commands;

    using Repository;

    /// <summary>
    /// Factory for creation of repository commands.
    /// </summary>
    public class RepositoryCommandCreator
    {
        #region Methods

        /// <summary>
        /// Creates a repository command.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <returns>The command that was created.</returns>
        public static IRepositoryCommandPostUpdate Create<T>()
            where T : IRepositoryCommandPostUpdate
        {
            // The repository does not exist yet, so the id is null, and only a description is set
            // because there is no name for a title.
            if (typeof(T) == typeof(CommandCreateRepository))
            {
                var command = new CommandCreateRepository(CommandOwner.Repository, null, CommandOperationType.Create);
                command.SetDescription("RPC".ToTemplateNode());
                return command;
            }

            return null;
        }

        /// <summary>
        /// Creates a repository command.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <param name="id">The unique identifier of the repository.</param>
        /// <param name="name">The name of the repository. </param>
        /// <returns>The command that was created.</returns>
        public static IRepositoryCommand Create<T>(int? id, string name)
            where T : class, IRepositoryCommand
        {
            if (typeof(T) == typeof(CommandEditRepository))
            {
                var command = new CommandEditRepository(CommandOwner.Repository, id, CommandOperationType.Edit);
                // The title is the raw name with no owner node, unlike the person commands.
                command.SetTitleAndDescription(name, "RPE".ToTemplateNode(name));
                return command;
            }

            if (typeof(T) == typeof(CommandDeleteRepository))
            {
                var command = new CommandDeleteRepository(CommandOwner.Repository, id, CommandOperationType.Delete);
                command.SetTitleAndDescription(name, "RPD".ToTemplateNode(name));
                return command;
            }

            return null;
        }

        public static IRepositoryCommand Create<T>(int? id, string name, string newName)
            where T : class, IRepositoryCommand
        {
            if (typeof(T) == typeof(CommandReplaceRepository))
            {
                // This constructor is given no operation type, unlike edit and delete.
                var command = new CommandReplaceRepository(CommandOwner.Repository, id);
                // The template receives the old name first and then the new name; swapping them
                // would reverse the wording of the description.
                command.SetTitleAndDescription(name, "RPR".ToTemplateNode(name, newName));
                return command;
            }

            return null;
        }

        #endregion
    }
}
