/*
 * Disposable wrapper that activates a description behavior for the lifetime of a using block,
 * identified by the id the settings return.
 */
using System;

namespace FTM.Data.CommandDescription
{
    public class CommandDescriptionBehaviorScope : IDisposable
    {
        public CommandDescriptionBehaviorScope(CommandDescriptionBehavior behavior)
        {
            this._behaviorId = CommandDescriptionSettings.PushCommandDescriptionBehavior(behavior);
        }

        public void Dispose()
        {
            CommandDescriptionSettings.PopCommandDescriptionBehavior(this._behaviorId);
        }

        /// <summary>
        /// The id returned on push; Dispose removes exactly this entry, so overlapping scopes can
        /// be disposed in any order.
        /// </summary>
        private readonly long _behaviorId;
    }
}
