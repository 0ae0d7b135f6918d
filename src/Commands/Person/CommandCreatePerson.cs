/*
 * Opens a command boundary for creating a person and traces an information event with id 1 each
 * time one is built.
 */
using FTM.Shared.Commands;
using FTM.Shared.Utils;

namespace FTM.Data.Commands.Person
{
    public class CommandCreatePerson : CommandBoundary, IPersonCommandPostUpdate, System.IDisposable
    {
        internal CommandCreatePerson(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, owner, ownerId, commandType)
        {
            InstrumentationTracer.TraceEvent(System.Diagnostics.TraceEventType.Information, 1, "People.AddPerson");
        }

        /// <summary>
        /// Replaces the owner id passed at construction with id, so the owner can be set after the
        /// boundary already exists.
        /// </summary>
        public void UpdateCommand(int id)
        {
            OwnerId = id;
        }
    }
}
