/*
 * Builds task create, edit and delete commands selected by a generic type argument, returning null
 * for any unrecognized type. Edit and delete commands accept a task or a person as owner, and
 * GetOwner maps that object to an owner kind and its ID. Each command built here has Update called
 * with the factory's own arguments before it is returned.
 */
namespace FTM.Data.Commands.CommandCreators
{
    using FTM.Data.Commands.Tasks;
    using FTM.Shared.Commands;
    using TaldaTor.Shared.Interfaces;

    public static class TaskCommandCreator
    {
        /// <summary>
        /// The caller supplies the owner kind, the id is always null, and Update receives a null
        /// task.
        /// </summary>
        public static ITaskCreateCommand Create<T>(CommandOwner owner) where T : class, ITaskCreateCommand
        {
            if (typeof(T) == typeof(CommandCreateTask))
            {
                CommandCreateTask command = new CommandCreateTask(owner, default(int?), CommandOperationType.Create);
                command.Update(default(ITask));
                return command;
            }
            return null;
        }

        public static ITaskEditCommand Create<T>(IPerson owner) where T : class, ITaskEditCommand
        {
            if (typeof(T) == typeof(CommandEditTask))
            {
                CommandEditTask command = CreateCommandEditTask(owner);
                command.Update(owner);
                return command;
            }
            return null;
        }

        /// <summary>
        /// Mirrors the person overload. Both go through CreateCommandEditTask, which resolves the
        /// owner kind and id from the runtime type of the argument.
        /// </summary>
        public static ITaskEditCommand Create<T>(ITask owner) where T : class, ITaskEditCommand
        {
            if (typeof(T) == typeof(CommandEditTask))
            {
                CommandEditTask command = CreateCommandEditTask(owner);
                command.Update(owner);
                return command;
            }
            return null;
        }

        /// <summary>
        /// Takes object so that the person and task overloads can share one construction path.
        /// </summary>
        private static CommandEditTask CreateCommandEditTask(object owner)
        {
            CommandEditTask command = new CommandEditTask(GetOwner(owner, out int? id), id, CommandOperationType.Edit);
            return command;
        }

        public static ITaskDeleteCommand Create<T>(int count, IPerson owner) where T : class, ITaskDeleteCommand
        {
            if (typeof(T) == typeof(CommandDeleteTask))
            {
                CommandDeleteTask command = CreateCommandDeleteTask(count, owner);
                command.Update(count, owner);
                return command;
            }
            return null;
        }

        public static ITaskDeleteCommand Create<T>(int count, ITask owner) where T : class, ITaskDeleteCommand
        {
            if (typeof(T) == typeof(CommandDeleteTask))
            {
                CommandDeleteTask command = CreateCommandDeleteTask(count, owner);
                command.Update(count, owner);
                return command;
            }
            return null;
        }

        /// <summary>
        /// When count is above 1, the owner is set to Task and id stays null, because GetOwner is
        /// never evaluated. For a count of 1 or less, GetOwner supplies both values. For example,
        /// count 3 with a person gives Task and a null id, while count 1 with the same person gives
        /// Person and that person's ID.
        /// </summary>
        private static CommandDeleteTask CreateCommandDeleteTask(int count, object owner)
        {
            var id = default(int?);
            CommandDeleteTask command = new CommandDeleteTask(count > 1 ? CommandOwner.Task : GetOwner(owner, out id), id, CommandOperationType.Delete);
            return command;
        }

        /// <summary>
        /// Task is tested before person, so an object implementing both is treated as a task.
        /// Anything else, including null, gives the Task owner with a null id.
        /// </summary>
        private static CommandOwner GetOwner(object owner, out int? id)
        {
            if (owner is ITask task)
            {
                id = (int)task.ID;
                return CommandOwner.Task;
            }
            else if (owner is IPerson person)
            {
                id = (int)person.ID;
                return CommandOwner.Person;
            }
            else
            {
                id = default;
                return CommandOwner.Task;
            }
        }
    }
}
