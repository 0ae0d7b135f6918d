/*
 * Builds relative-hint commands with their parameterless constructors. There are three exact-type
 * checks; any other T returns null, and no title or description is set.
 */
using FTM.Data.Commands.RelativeHints;

namespace FTM.Data.Commands.CommandCreators
{
    public static class RelativeHintsCommandCreator
    {
        public static IRelativeHintsCommand Create<T>() where T:IRelativeHintsCommand
        {
            if (typeof(T) == typeof(CommandDeleteRelativeHint))
            {
                return new CommandDeleteRelativeHint();
            }

            if (typeof(T) == typeof(CommandRestoreRelativeHint))
            {
                return new CommandRestoreRelativeHint();
            }

            if (typeof(T) == typeof(CommandMarkHintDone))
            {
                return new CommandMarkHintDone();
            }
            return null;
        }
    }
}
