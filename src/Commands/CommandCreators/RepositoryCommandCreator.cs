/*
 * Builds repository commands with Repository ownership. Each overload matches exact types and
 * returns null otherwise. Where a name is available, the title is the plain name string rather
 * than an owner node.
 */
using FTM.Data.Commands.Repository;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.CommandCreators
{
    public class RepositoryCommandCreator
    {
        /// <summary>
        /// Only CommandCreateRepository is handled. It has a null id and only a description, since
        /// no name exists yet to form a title.
        /// </summary>
        public static IRepositoryCommandPostUpdate Create<T>() where T : IRepositoryCommandPostUpdate
        {
            if (typeof(T) == typeof(CommandCreateRepository))
            {
                var command = new CommandCreateRepository(CommandOwner.Repository, null, CommandOperationType.Create);
                CommandCreatorHelper.SetDescription(command, CommandCreatorHelper.ToTemplateNode("RPC"));
                return command;
            }

            return null;
        }

        public static IRepositoryCommand Create<T>(int? id, string name) where T : class, IRepositoryCommand
        {
            if (typeof(T) == typeof(CommandEditRepository))
            {
                var command = new CommandEditRepository(CommandOwner.Repository, id, CommandOperationType.Edit);
                // The same name is both the plain title and the template argument; delete follows
                // the same pattern.
                CommandCreatorHelper.SetTitleAndDescription(command, name, CommandCreatorHelper.ToTemplateNode("RPE", name));
                return command;
            }

            if (typeof(T) == typeof(CommandDeleteRepository))
            {
                var command = new CommandDeleteRepository(CommandOwner.Repository, id, CommandOperationType.Delete);
                CommandCreatorHelper.SetTitleAndDescription(command, name, CommandCreatorHelper.ToTemplateNode("RPD", name));
                return command;
            }

            return null;
        }

        public static IRepositoryCommand Create<T>(int? id, string name, string newName) where T : class, IRepositoryCommand
        {
            if (typeof(T) == typeof(CommandReplaceRepository))
            {
                // This constructor takes no CommandOperationType.
                var command = new CommandReplaceRepository(CommandOwner.Repository, id);
                // The title shows the new name, while the template receives the old name then the
                // new name, in that order.
                CommandCreatorHelper.SetTitleAndDescription(command, newName, CommandCreatorHelper.ToTemplateNode("RPR", name, newName));
                return command;
            }

            return null;
        }
    }
}
