/*
 * Obsolete boundary command that records a fact-owned Add operation on CommandManager.Current,
 * captures a bookmark from that manager when built and emits an information trace event. Callers
 * may later rename its description from a resource template, then either cancel it or finish it,
 * and finishing is done by disposing the command.
 */
#region File
using System.Diagnostics;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Properties;
using FTM.Shared.Commands;
using FTM.Shared.Utils;

namespace FTM.Data.Commands.DynamicFilters
{
	[System.Obsolete("No usage in current code. To use please implement by CommandCreator pattern.")]
	public class CreateDynamicFiltersCommand : CommandBoundary
	{
		public CommandManager.Bookmark Bookmark { get; private set; }

		public CreateDynamicFiltersCommand() : base(null, CommandManager.Current, CommandOwner.Fact, null, CommandOperationType.Add, true)
		{
			Bookmark = CommandManager.Current.GetBookmark();
			InstrumentationTracer.TraceEvent(TraceEventType.Information, 10, "Filtrs.Add");
		}

		/// <summary>
		/// Use to update command name after command was created.
		/// </summary>
		/// <param name="name">Name to bind with Template</param>
		public void SetDynamicFilterName(string name)
		{
			Description = string.Format(Resources.AddDynamicFilterCommandString, name);
		}

		public void CancelCommand()
		{
			Cancel();
		}

		public void Apply()
		{
			Dispose();
		}
	}
}
#endregion File
