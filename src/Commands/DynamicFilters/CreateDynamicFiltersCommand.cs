/*
 * Adds dynamic filters inside a person-owned command boundary with no owner id. A bookmark of the
 * current command manager is taken at construction. The caller then names the filter, and finishes
 * with Apply or abandons with CancelCommand.
 */
using FTM.Data.Properties;
using FTM.Shared.Commands;
using FTM.Shared.Utils;

using System.Diagnostics;

#nullable enable

namespace FTM.Data.Commands.DynamicFilters
{
    [System.Obsolete("No usage in current code. To use please implement by CommandCreator pattern.")]
    public class CreateDynamicFiltersCommand : CommandBoundary
    {
        public CommandManager.Bookmark? Bookmark { get; private set; }

        public CreateDynamicFiltersCommand()
            : base( null, CommandManager.Current, CommandOwner.Person, null, CommandOperationType.Add, true, false )
        {
            Bookmark = CommandManager.Current.GetBookmark();
            InstrumentationTracer.TraceEvent( TraceEventType.Information, 16, "Filtrs.Add", null);
        }

        public void SetDynamicFilterName( string name )
        {
            // The description is a resource format string with the filter name inserted.
            Description = string.Format( Resources.AddDynamicFilterCommandString, name );
        }

        public void CancelCommand()
        {
            Cancel();
        }

        public void Apply()
        {
            // Applying is done only by disposing the boundary.
            Dispose();
        }
    }
}
