using FTM.Shared.Commands;
using FTM.Shared.Utils;

namespace FTM.Data.Commands.Person
{
    /// <summary>
    /// Opens a command boundary for creating a spouse from the caller's owner, id and operation
    /// type. Each construction writes an information trace event with id 1 tagged People.AddPerson.
    /// </summary>
    public class CommandCreateSpouse : CommandBoundary, IPersonCommand, System.IDisposable
    {
        internal CommandCreateSpouse(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, owner, ownerId, commandType)
        {
            InstrumentationTracer.TraceEvent(System.Diagnostics.TraceEventType.Information, 1, "People.AddPerson");
        }
    }
}
