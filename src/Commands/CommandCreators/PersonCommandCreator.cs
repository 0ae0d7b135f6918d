/*
 * Builds person commands and gives each a title and description through CommandCreatorHelper.
 * Overloads are chosen by argument list and then by exact typeof(T) checks. The title is usually
 * an owner node made from a person name, and the description is a template node keyed by a short
 * code. Any T not matched in an overload returns null.
 */
using FTM.Data.Commands.Person;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.CommandCreators
{
    public static class PersonCommandCreator
    {
        #region person

        /// <summary>
        /// Only CommandCreatePerson is handled. It gets a null id, so the person is not yet
        /// identified, and the name fills both the owner node and the template argument.
        /// </summary>
        public static IPersonCommandPostUpdate Create<T>(string personName) where T : class, IPersonCommandPostUpdate
        {
            if (typeof(T) == typeof(CommandCreatePerson))
            {
                var command = new CommandCreatePerson(CommandOwner.Person, null, CommandOperationType.Create);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("PA", personName));
                return command;
            }

            return null;
        }

        /// <summary>
        /// Handles child, parent and spouse creation. All three share the same name fallback and
        /// differ only in command type and template key.
        /// </summary>
        public static IPersonCommand Create<T>(string personName, string targetPersonName, int? personId) where T : class, IPersonCommand
        {
            // Each name falls back to the other. With personName "Bob" and targetPersonName "Ann",
            // the title uses Ann and the template uses Bob. With targetPersonName null, both use
            // Bob. With both null, both are null.
            var contextPerson = targetPersonName ?? personName;
            var attachedPerson = personName ?? targetPersonName;

            if (typeof(T) == typeof(CommandCreateChild))
            {
                var command = new CommandCreateChild(CommandOwner.Person, personId, CommandOperationType.Create);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(contextPerson), CommandCreatorHelper.ToTemplateNode("CRCC", attachedPerson));
                return command;
            }

            if (typeof(T) == typeof(CommandCreateParent))
            {
                var command = new CommandCreateParent(CommandOwner.Person, personId, CommandOperationType.Create);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(contextPerson), CommandCreatorHelper.ToTemplateNode("RAP", attachedPerson));
                return command;
            }

            if (typeof(T) == typeof(CommandCreateSpouse))
            {
                var command = new CommandCreateSpouse(CommandOwner.Person, personId, CommandOperationType.Create);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(contextPerson), CommandCreatorHelper.ToTemplateNode("RAS", attachedPerson));
                return command;
            }

            return null;
        }

        /// <summary>
        /// This overload takes a required id, unlike the nullable one in the relatives overload.
        /// </summary>
        public static IPersonCommand Create<T>(string personName, int personId) where T : class, IPersonCommand
        {
            if (typeof(T) == typeof(CommandDeletePerson))
            {
                var command = new CommandDeletePerson(CommandOwner.Person, personId, CommandOperationType.Delete);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("PDN", personName));
                return command;
            }
            if (typeof(T) == typeof(CommandEditPerson))
            {
                var command = new CommandEditPerson(CommandOwner.Person, personId, CommandOperationType.Edit);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("PEN", personName));
                return command;
            }

            if (typeof(T) == typeof(CommandSetHomePerson))
            {
                var command = new CommandSetHomePerson(CommandOwner.Person, personId, CommandOperationType.Edit);
                // The home person, set photo, remove photo and edit photo templates take no name
                // argument; the name appears only in the title.
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("PSH"));
                return command;
            }

            if (typeof(T) == typeof(CommandSetPhoto))
            {
                var command = new CommandSetPhoto(CommandOwner.Person, personId, CommandOperationType.Edit);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("PSPP"));
                return command;
            }
            
            if (typeof(T) == typeof(CommandRemovePhoto))
            {
                var command = new CommandRemovePhoto(CommandOwner.Person, personId, CommandOperationType.Edit);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("PRPP"));
                return command;
            }

            if (typeof(T) == typeof(CommandEditPhoto))
            {
                // Unlike its siblings, this constructor takes no CommandOperationType.
                var command = new CommandEditPhoto(CommandOwner.Person, personId);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("PEPP"));
                return command;
            }


            return null;
        }
        /// <summary>
        /// The constraint admits CommandDeletePerson and its subclasses, but only the exact type is
        /// built.
        /// </summary>
        public static IPersonCommand Create<T>(int count) where T : CommandDeletePerson
        {
            if (typeof(T) == typeof(CommandDeletePerson))
            {
                // This is a bulk delete, so there is no single person id. The title is a fixed
                // template rather than a name, and count feeds the description template.
                var command = new CommandDeletePerson(CommandOwner.Person, null, CommandOperationType.Delete);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("PPL"), CommandCreatorHelper.ToTemplateNode("PDM", count));
                return command;
            }

            return null;
        }

        /// <summary>
        /// Returns a bare CommandDeletePerson with no owner, id, title or description set.
        /// </summary>
        public static IDeletePersonCommand Create<T>() where T : CommandDeletePerson
        {
            if (typeof(T) == typeof(CommandDeletePerson))
            {
                return new CommandDeletePerson();
            }

            return null;
        }

        #endregion
    }
}
