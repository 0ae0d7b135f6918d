/*
 * Turns a requested command type into a new fact command. Each overload compares typeof(T) with
 * exact concrete types and returns null for any type it does not build. Unlike the person,
 * relationship and repository creators, it sets no title or description on what it returns.
 */
using FTM.Data.Commands.Fact;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.CommandCreators
{
    public static class FactCommandCreator
    {
        #region fact

        /// <summary>
        /// The check is exact type equality, so a subclass of CommandCreateFact, or any other
        /// implementer of the constraint, gets null.
        /// </summary>
        public static ICreateFactCommand Create<T>(FactData data) where T : ICreateFactCommand
        {
            if (typeof(T) != typeof(CommandCreateFact))
                return null;

            return new CommandCreateFact(data);
        }

        /// <summary>
        /// Same rule as the data overload, but the command is built with its parameterless
        /// constructor.
        /// </summary>
        public static ICreateFactCommand Create<T>() where T : ICreateFactCommand
        {
            if (typeof(T) != typeof(CommandCreateFact))
                return null;

            return new CommandCreateFact();
        }

        /// <summary>
        /// The checks are separate ifs rather than else-ifs, but each compares against a distinct
        /// type, so at most one matches. Because T then equals that concrete type, the `as T` cast
        /// succeeds. An unlisted T leaves command null.
        /// </summary>
        public static T Create<T>(IFact fact) where T : class, IFactCommand
        {
            T command = null;
            
            var type = typeof(T);
            if (type == typeof(CommandEditFact))
                command = new CommandEditFact(fact) as T;
            if (type == typeof(CommandEditSexFact))
                command = new CommandEditSexFact(fact) as T;
            if (type == typeof(CommandEditFactPlace))
                command = new CommandEditFactPlace(fact) as T;
            if (type == typeof(CommandEditNameFact))
                command = new CommandEditNameFact(fact) as T;
            if (type == typeof(CommandMovePlaceToDescription))
                command = new CommandMovePlaceToDescription(fact) as T;
            if (type == typeof(CommandSetFactPrivacy))
                command = new CommandSetFactPrivacy(fact) as T;
            if (type == typeof(CommandSetPreferredFact))
                command = new CommandSetPreferredFact(fact) as T;
            if (type == typeof(CommandDeleteFact))
                command = new CommandDeleteFact(fact) as T;
            if (type == typeof(CommandMoveFact))
                command = new CommandMoveFact(fact) as T;

            return command;
        }

        /// <summary>
        /// Only CommandChangeFacts is built; count goes to its constructor unchanged.
        /// </summary>
        public static IChangeFactCommand Create<T>(int count) where T : class, IChangeFactCommand
        {
            if (typeof(T) != typeof(CommandChangeFacts))
                return null;

            return new CommandChangeFacts(count);
        }
        #endregion
    }
}
