namespace FTM.Data.Commands.CommandCreators
{
    using System.Diagnostics.CodeAnalysis;

    using FTM.Data.CommandDescription.Nodes;
    using FTM.Data.Commands.Person;
    using FTM.Shared.Commands;

    /// <summary>
    /// Factory for creation of person commands.
    /// </summary>
    public static class PersonCommandCreator
    {
        #region Methods

        /// <summary>
        /// Creates a person command that has a postponed update.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <param name="personName">The name of the person on which the command operates.</param>
        /// <returns>The command that was created.</returns>
        public static IPersonCommandPostUpdate Create<T>(string personName)
            where T : class, IPersonCommandPostUpdate
        {
            // Only CommandCreatePerson is produced here; any other T, even one meeting the
            // constraint, falls through and gets null.
            if (typeof(T) == typeof(CommandCreatePerson))
            {
                // The id is null because the person does not exist yet when the command is built;
                // the post-update interface is how it is filled in later.
                var command = new CommandCreatePerson(CommandOwner.Person, null, CommandOperationType.Create);
                // The person name is used for both the title and the template argument, so a null
                // personName goes straight into the description.
                command.SetTitleAndDescription(personName.ToOwnerNode(), "PA".ToTemplateNode(personName));
                return command;
            }

            return null;
        }

        /// <summary>
        /// Creates a person command that requires a created out-of-scope person.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <param name="personName">The name of the person on which the command operates.</param>
        /// <param name="targetPersonName">The name of the person referenced by the command, can be the same as the <paramref name="personName"/>.</param>
        /// <param name="personId">The unique identifier of the person to target.</param>
        /// <returns>The command that was created.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "That's the way it should be.")]
        public static IPersonCommand Create<T>(
            string personName,
            string targetPersonName,
            int? personId)
            where T : class, IPersonCommand
        {
            // Each name falls back to the other, so one of the pair may be null. For example,
            // (null, "Ann") makes both the target and the owner "Ann".
            var resolvedTarget = targetPersonName ?? personName;
            // If both names are null, both resolved values stay null and are passed through
            // unchanged.
            var resolvedOwner = personName ?? targetPersonName;

            if (typeof(T) == typeof(CommandCreateChild))
            {
                var command = new CommandCreateChild(CommandOwner.Person, personId, CommandOperationType.Create);
                // The title shows the referenced person while the template names the owner;
                // swapping these two would reverse the wording in the history.
                command.SetTitleAndDescription(resolvedTarget.ToOwnerNode(), "CRCC".ToTemplateNode(resolvedOwner));
                return command;
            }

            if (typeof(T) == typeof(CommandCreateParent))
            {
                var command = new CommandCreateParent(CommandOwner.Person, personId, CommandOperationType.Create);
                command.SetTitleAndDescription(resolvedTarget.ToOwnerNode(), "RAP".ToTemplateNode(resolvedOwner));
                return command;
            }

            if (typeof(T) == typeof(CommandCreateSpouse))
            {
                var command = new CommandCreateSpouse(CommandOwner.Person, personId, CommandOperationType.Create);
                command.SetTitleAndDescription(resolvedTarget.ToOwnerNode(), "RAS".ToTemplateNode(resolvedOwner));
                return command;
            }

            return null;
        }

        /// <summary>
        /// Creates a person command.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <param name="personName">The name of the person on which the command operates.</param>
        /// <param name="personId">The unique identifier of the person to target.</param>
        /// <returns>The command that was created.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "That's the way it should be.")]
        public static IPersonCommand Create<T>(string personName, int personId)
            where T : class, IPersonCommand
        {
            // The type check is exact, so a subclass of one of these commands gets null rather
            // than its base's command.
            if (typeof(T) == typeof(CommandDeletePerson))
            {
                // Only deletion is tagged Delete here; creation is never produced by this overload
                // because it needs an id.
                var command = new CommandDeletePerson(CommandOwner.Person, personId, CommandOperationType.Delete);
                command.SetTitleAndDescription(personName.ToOwnerNode(), "PDN".ToTemplateNode(personName));
                return command;
            }

            if (typeof(T) == typeof(CommandEditPerson))
            {
                var command = new CommandEditPerson(CommandOwner.Person, personId, CommandOperationType.Edit);
                command.SetTitleAndDescription(personName.ToOwnerNode(), "PEN".ToTemplateNode(personName));
                return command;
            }

            if (typeof(T) == typeof(CommandSetHomePerson))
            {
                var command = new CommandSetHomePerson(CommandOwner.Person, personId, CommandOperationType.Edit);
                // Home-person and photo templates take no arguments, so the person name appears
                // only in the title.
                command.SetTitleAndDescription(personName.ToOwnerNode(), "PSH".ToTemplateNode());
                return command;
            }

            if (typeof(T) == typeof(CommandSetPhoto))
            {
                var command = new CommandSetPhoto(CommandOwner.Person, personId, CommandOperationType.Edit);
                command.SetTitleAndDescription(personName.ToOwnerNode(), "PSPP".ToTemplateNode());
                return command;
            }

            if (typeof(T) == typeof(CommandEditPhoto))
            {
                // This constructor is given no operation type, unlike the others in this class.
                var command = new CommandEditPhoto(CommandOwner.Person, personId);
                command.SetTitleAndDescription(personName.ToOwnerNode(), "PEPP".ToTemplateNode());
                return command;
            }

            return null;
        }

        /// <summary>
        /// Creates a command that requires a dynamic number affected of persons.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <param name="count">The number of records affected.</param>
        /// <returns>The command that was created.</returns>
        [SuppressMessage("Microsoft.Interoperability", "CA1407:AvoidStaticMembersInCom", Justification = "That's what's done today.")]
        public static IPersonCommand Create<T>(int count)
            where T : CommandDeletePerson
        {
            // The constraint allows subclasses of CommandDeletePerson, but only the exact type
            // yields a command.
            if (typeof(T) == typeof(CommandDeletePerson))
            {
                // A bulk delete has no single target, so the id is null and the title is a generic
                // template rather than a name.
                var command = new CommandDeletePerson(CommandOwner.Person, null, CommandOperationType.Delete);
                // The count only feeds the description template. A count of 0 or a negative count
                // is passed through without any check.
                command.SetTitleAndDescription("PPL".ToTemplateNode(), "PDM".ToTemplateNode(count));
                return command;
            }

            return null;
        }

        /// <summary>
        /// Creates a command that requires a delayed initialization.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <returns>The command that was created.</returns>
        public static IDeletePersonCommand Create<T>()
            where T : CommandDeletePerson
        {
            if (typeof(T) == typeof(CommandDeletePerson))
            {
                // The parameterless constructor sets no owner, id or title; whatever the interface
                // expects must be set before the command is used.
                return new CommandDeletePerson();
            }

            return null;
        }

        #endregion
    }
}
