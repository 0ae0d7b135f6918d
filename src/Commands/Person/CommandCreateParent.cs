/*
 * Opens a command boundary for creating a parent from the caller's owner, id and operation type.
 * Each construction writes an information trace event with id 1 tagged People.AddPerson.
 */
using FTM.Shared.Commands;
using FTM.Shared.Utils;

namespace FTM.Data.Commands.Person
{
    public class CommandCreateParent : CommandBoundary, IPersonCommand, System.IDisposable
    {
        internal CommandCreateParent(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, owner, ownerId, commandType)
        {
            InstrumentationTracer.TraceEvent(System.Diagnostics.TraceEventType.Information, 1, "People.AddPerson");
        }
    }
}
