/*
 * Holds three relationship boundaries, each passing the current manager and the caller's owner, id
 * and operation type to the base. Attaching and detaching a person each write an information trace
 * event with id 1 when constructed, while setting a preferred relationship traces nothing.
 */
using FTM.Shared.Commands;
using FTM.Shared.Utils;

namespace FTM.Data.Commands.Relationship
{
    public class CommandAttachPerson : CommandBoundary, IRelationshipCommand, System.IDisposable
    {
        internal CommandAttachPerson(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType, true)
        {
            InstrumentationTracer.TraceEvent(System.Diagnostics.TraceEventType.Information, 1, "People.Attach");
        }
    }

    public class CommandDetachPerson : CommandBoundary, IRelationshipCommand, System.IDisposable
    {
        internal CommandDetachPerson(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType, true)
        {
            InstrumentationTracer.TraceEvent(System.Diagnostics.TraceEventType.Information, 1, "People.Detach");
        }
    }

    /// <summary>
    /// Shares the constructor shape of the two classes above but writes no trace event.
    /// </summary>
    public class CommandSetPreferredRelationship : CommandBoundary, IRelationshipCommand, System.IDisposable
    {
        internal CommandSetPreferredRelationship(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType, true)
        {
        }
    }
}
