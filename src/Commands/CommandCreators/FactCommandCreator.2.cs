/*
 * Builds fact commands by comparing the requested generic type with a fixed set of concrete
 * command classes and constructing the one that matches. Any other type gives null rather than an
 * exception, so callers must check the result. The overloads differ by what the command is built
 * from: fact data, nothing, an existing fact, or a count of affected records.
 */
namespace FTM.Data.Commands.CommandCreators
{
    using Fact;
    using TaldaTor.Shared.Interfaces;

    public static class FactCommandCreator
    {
        public static ICreateFactCommand Create<T>(FactData data)
            where T : ICreateFactCommand
        {
            // Types are compared for exact equality, so a subclass or another implementation of
            // ICreateFactCommand also returns null here.
            if (typeof(T) != typeof(CommandCreateFact))
            {
                return null;
            }

            return new CommandCreateFact(data);
        }

        public static ICreateFactCommand Create<T>()
            where T : ICreateFactCommand
        {
            if (typeof(T) != typeof(CommandCreateFact))
            {
                return null;
            }

            // Unlike the overload above, this one passes no fact data to the command.
            return new CommandCreateFact();
        }

        public static T Create<T>(IFact fact)
            where T : class, IFactCommand
        {
            // T is constrained to class, so default(T) is null, and a T that matches none of the
            // branches below returns null.
            T command = default(T);
            var type = typeof(T);
            if (type == typeof(CommandEditFact))
            {
                // The branch is entered only when T is CommandEditFact, so the as cast always
                // succeeds here.
                command = new CommandEditFact(fact) as T;
            }
            else if (type == typeof(CommandEditSexFact))
            {
                command = new CommandEditSexFact(fact) as T;
            }
            else if (type == typeof(CommandEditFactPlace))
            {
                command = new CommandEditFactPlace(fact) as T;
            }
            else if (type == typeof(CommandEditNameFact))
            {
                command = new CommandEditNameFact(fact) as T;
            }
            else if (type == typeof(CommandMovePlaceToDescription))
            {
                command = new CommandMovePlaceToDescription(fact) as T;
            }
            else if (type == typeof(CommandSetFactPrivacy))
            {
                command = new CommandSetFactPrivacy(fact) as T;
            }
            else if (type == typeof(CommandSetPreferredFact))
            {
                command = new CommandSetPreferredFact(fact) as T;
            }
            else if (type == typeof(CommandDeleteFact))
            {
                command = new CommandDeleteFact(fact) as T;
            }
            else if (type == typeof(CommandMoveFact))
            {
                command = new CommandMoveFact(fact) as T;
            }

            return command;
        }

        /// <summary>
        /// Creates a command that requires a dynamic number affected of facts.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <param name="count">The number of records affected.</param>
        /// <returns>The command that was created.</returns>
        public static IChangeFactCommand Create<T>(int count)
            where T : class, IChangeFactCommand
        {
            // For example, Create<CommandChangeFacts>(3) returns new CommandChangeFacts(3). The
            // count is passed on without any range check.
            if (typeof(T) != typeof(CommandChangeFacts))
            {
                return null;
            }

            return new CommandChangeFacts(count);
        }
    }
}
