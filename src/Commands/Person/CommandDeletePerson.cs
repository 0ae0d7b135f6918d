/*
 * Declares a person-deletion command boundary. It counts deletions as OnPersonDeleted is called,
 * and retitles itself after each one. CancelCommand forwards to the base Cancel.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using FTM.Shared.Data;
using FTM.Shared.Utils;

namespace FTM.Data.Commands.Person
{
    public class CommandDeletePerson : CommandBoundary, IDeletePersonCommand, IPersonCommand
    {
        public int DeletedCount { get; private set; }

        public void CancelCommand()
        {
            Cancel();
        }

        internal CommandDeletePerson(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
            // Only this three-argument constructor emits the information trace event.
            InstrumentationTracer.TraceEvent(System.Diagnostics.TraceEventType.Information, 1, "People.DeletePerson", null);
        }

        /// <summary>
        /// This form fixes the owner as PERSON with no ID and the operation as Delete. The
        /// positional true and false are historyEnable and isTransactable.
        /// </summary>
        internal CommandDeletePerson()
            : base(null, CommandManager.Current,
                   CommandOwner.PERSON,
                   default(int?),
                   CommandOperationType.Delete,
                   true,
                   false)
        {           
        }

        public void OnPersonDeleted(string personName, int personId)
        {
            // The count is incremented before the comparison. The first call names the person and
            // makes them the owner. From the second call on, the description carries the count (a
            // third call gives 3), and the owner is cleared to NONE with a null ID.
            if (++DeletedCount == 1)
            {
                this.SetTitleAndDescription(personName.ToOwnerNode(), "PDN".ToTemplateNode(personName));
                Owner = CommandOwner.PERSON;
                OwnerId = personId;
                return;
            }

            this.SetTitleAndDescription("PPL".ToTemplateNode(), "PDM".ToTemplateNode(DeletedCount));
            Owner = CommandOwner.NONE;
            OwnerId = null;
        }
    }
}
