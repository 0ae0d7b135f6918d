/*
 * Pushes a behavior for the life of a using block and, on Dispose, pops exactly the entry whose id
 * the push returned, so nested or overlapping scopes each undo only their own behavior.
 */
namespace FTM.Data.CommandDescription
{
    using System;

    public class CommandDescriptionBehaviorScope : IDisposable
    {
        public CommandDescriptionBehaviorScope( CommandDescriptionBehavior behavior )
        {
            _behaviorId = CommandDescriptionSettings.PushCommandDescriptionBehavior( behavior );
        }

        public void Dispose()
        {
            CommandDescriptionSettings.PopCommandDescriptionBehavior( _behaviorId );
        }

        private readonly long _behaviorId;
    }
}
