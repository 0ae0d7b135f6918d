/*
 * Builds task create, edit and delete commands, and each Create overload returns null when T is
 * not the single command type it handles. Edit and delete commands take their owner kind and id
 * from GetOwner, which accepts either a task or a person. Each built command is immediately filled
 * by an Update call with the same arguments used to construct it.
 */
using FTM.Data.CommandDescription;
using FTM.Data.Commands.Tasks;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.CommandCreators
{
    /// <summary>
    /// Provides factory methods for creating commands related to the collection of tasks.
    /// </summary>
    public static class TaskCommandCreator
    {
        public static ITaskCreateCommand Create<T>(CommandOwner owner)
            where T : class, ITaskCreateCommand
        {
            if (typeof(T) == typeof(CommandCreateTask))
            {
                // The create command starts with no id; the null is cast to ITask so that the
                // ITask overload of Update is chosen.
                var command = new CommandCreateTask(owner, null, CommandOperationType.CREATE);
                command.Update((ITask)null);

                return command;
            }

            return null;
        }

        public static ITaskEditCommand Create<T>(IPerson owner)
            where T : class, ITaskEditCommand
        {
            if (typeof(T) == typeof(CommandEditTask))
            {
                var command = CreateCommandEditTask(owner);
                command.Update(owner);

                return command;
            }

            return null;
        }

        public static ITaskEditCommand Create<T>(ITask owner)
           where T : class, ITaskEditCommand
        {
            if (typeof(T) == typeof(CommandEditTask))
            {
                var command = CreateCommandEditTask(owner);
                command.Update(owner);

                return command;
            }

            return null;
        }

        /// <summary>
        /// Takes object so that the person and task overloads share one path. GetOwner fills id
        /// through its out parameter before the constructor's second argument is read, because
        /// arguments are evaluated left to right.
        /// </summary>
        private static CommandEditTask CreateCommandEditTask(object owner)
        {
            return new CommandEditTask(GetOwner(owner, out var id), id, CommandOperationType.UPDATE);
        }

        public static ITaskDeleteCommand Create<T>(int count, IPerson owner)
          where T : class, ITaskDeleteCommand
        {
            if (typeof(T) == typeof(CommandDeleteTask))
            {
                var command = CreateCommandDeleteTask(count, owner);
                command.Update(count, owner);

                return command;
            }

            return null;
        }

        public static ITaskDeleteCommand Create<T>(int count, ITask owner)
          where T : class, ITaskDeleteCommand
        {
            if (typeof(T) == typeof(CommandDeleteTask))
            {
                var command = CreateCommandDeleteTask(count, owner);
                command.Update(count, owner);

                return command;
            }

            return null;
        }

        private static CommandDeleteTask CreateCommandDeleteTask(int count, object owner)
        {
            int? id = null;

            // When count exceeds 1, the owner is TaskProperty and GetOwner is never called, so id
            // stays null. For example, count 3 with a person gives TaskProperty and a null id,
            // while count 1 with a person whose ID is 7 gives PersonProperty and 7.
            return new CommandDeleteTask(count > 1 ? CommandOwner.TaskProperty : GetOwner(owner, out id), id, CommandOperationType.DELETE);
        }

        private static CommandOwner GetOwner(object owner, out int? id)
        {
            switch (owner)
            {
                case ITask task: id = (int)task.ID; return CommandOwner.TaskProperty;
                case IPerson person: id = (int)person.ID; return CommandOwner.PersonProperty;
                // Any other object, including null, falls back to TaskProperty with no id.
                default: id = null; return CommandOwner.TaskProperty;
            }
        }


    }
}
