/*
 * Holds the process-wide set of active description behaviors, keyed by ids handed out on push. It
 * answers flag queries by OR-ing all active behaviors with Default. The combined value is cached,
 * and Invalid serves as the "recompute" marker, which is why Invalid itself may never be pushed.
 */
using System;
using System.Collections.Generic;

namespace FTM.Data.CommandDescription
{
    internal static class CommandDescriptionSettings
    {
        private static readonly object _behaviorsDictSyncObject = new object();
        private static long _behaviorsDictMaxKey = 0;
        private static Dictionary<long, CommandDescriptionBehavior> _behaviorsDict = new Dictionary<long, CommandDescriptionBehavior>();
        private static CommandDescriptionBehavior _aggregatedBehaviorCache = CommandDescriptionBehavior.Invalid;

        internal static long PushCommandDescriptionBehavior(CommandDescriptionBehavior newBehavior)
        {
            if(newBehavior == CommandDescriptionBehavior.Invalid)
            {
                throw new ArgumentException(nameof(newBehavior));
            }

            lock (_behaviorsDictSyncObject)
            {
                // Pre-increment makes ids start at 1 and never repeat for the life of the process.
                _behaviorsDict.Add(++_behaviorsDictMaxKey, newBehavior);
                _aggregatedBehaviorCache = CommandDescriptionBehavior.Invalid;
                return _behaviorsDictMaxKey;
            }
        }
        
        internal static void PopCommandDescriptionBehavior(long id)
        {
            lock (_behaviorsDictSyncObject)
            {
                // Removing an id that is absent does nothing, so an unknown or already popped id
                // is harmless.
                _behaviorsDict.Remove(id);
                _aggregatedBehaviorCache = CommandDescriptionBehavior.Invalid;
            }
        }

        public static bool CheckCommandDescriptionBehavior(CommandDescriptionBehavior behaviorToCheck)
        {
            var behavior = _aggregatedBehaviorCache;
            if (behavior == CommandDescriptionBehavior.Invalid)
            {
                behavior = CommandDescriptionBehavior.Default;
                lock (_behaviorsDictSyncObject)
                {
                    foreach (var item in _behaviorsDict.Values)
                    {
                        behavior |= item;
                    }
                    _aggregatedBehaviorCache = behavior;
                }
            }

            // True only when every flag in behaviorToCheck is set: with Default|X active, checking
            // X passes and checking X|Y fails.
            return behaviorToCheck == (behavior & behaviorToCheck);
        }
    }
}
