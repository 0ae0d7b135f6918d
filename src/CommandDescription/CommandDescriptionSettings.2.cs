/*
 * Keeps the active description behaviors in a process-wide registry keyed by increasing ids, and
 * answers whether given flags are active by OR-ing all registered behaviors together. The OR
 * result is cached, and every push and pop resets the cache to Invalid so that the next check
 * recomputes it.
 */
namespace FTM.Data.CommandDescription
{
    using System.Collections.Generic;

    internal static class CommandDescriptionSettings
    {
        internal static long PushCommandDescriptionBehavior( CommandDescriptionBehavior newBehavior )
        {
            if (newBehavior == CommandDescriptionBehavior.Invalid)
            {
                throw new System.ArgumentException( "newBehavior" );
            }

            lock (_behaviorsDictSyncObject)
            {
                // Pre-increment gives each push a fresh id starting at 1, so the same behavior
                // pushed twice holds two entries, and popping one leaves the other active.
                _behaviorsDict.Add( ++_behaviorsDictMaxKey, newBehavior );
                _aggregatedBehaviorCache = CommandDescriptionBehavior.Invalid;
                return _behaviorsDictMaxKey;
            }
        }

        internal static void PopCommandDescriptionBehavior( long id )
        {
            lock (_behaviorsDictSyncObject)
            {
                // Dictionary.Remove ignores an unknown or already removed id.
                _behaviorsDict.Remove( id );
                _aggregatedBehaviorCache = CommandDescriptionBehavior.Invalid;
            }
        }

        public static bool CheckCommandDescriptionBehavior( CommandDescriptionBehavior behaviorToCheck )
        {
            CommandDescriptionBehavior aggregatedBehavior = _aggregatedBehaviorCache;

            if(aggregatedBehavior == CommandDescriptionBehavior.Invalid)
            {
                aggregatedBehavior = CommandDescriptionBehavior.Default;
                lock(_behaviorsDictSyncObject)
                {
                    foreach(CommandDescriptionBehavior behavior in _behaviorsDict.Values)
                    {
                        aggregatedBehavior |= behavior;
                    }

                    _aggregatedBehaviorCache = aggregatedBehavior;
                }
            }

            // True only when every bit of behaviorToCheck is set in the aggregate; for example,
            // once IgnoreAllCommands is pushed, checking IgnoreAllCommands returns true until that
            // scope is popped.
            return (behaviorToCheck == ( aggregatedBehavior & behaviorToCheck ));
        }

        static readonly object _behaviorsDictSyncObject = new object();
        static long _behaviorsDictMaxKey = 0;
        static Dictionary<long, CommandDescriptionBehavior> _behaviorsDict = new Dictionary<long, CommandDescriptionBehavior>();
        /// <summary>
        /// Invalid marks the aggregate as not yet computed.
        /// </summary>
        static CommandDescriptionBehavior _aggregatedBehaviorCache = CommandDescriptionBehavior.Invalid;
    }
}
