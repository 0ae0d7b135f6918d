namespace FTM.Data.Commands.CommandCreators
{
    using FTM.Shared.Commands;

    using TaldaTor.Shared.Interfaces;

    using Relationship;

    /// <summary>
    /// Factory for creation of relationship commands.
    /// </summary>
    public static class RelationshipCommandCreator
    {
        #region Methods

        /// <summary>
        /// Creates a relationship command.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <param name="targetPersonId">The unique identifier of the target person.</param>
        /// <param name="targetPersonName">The name of the target person.</param>
        /// <param name="relationshipRole">The kinship role of the relationship.</param>
        /// <returns>The command that was created.</returns>
        public static IRelationshipCommand Create<T>(int? targetPersonId, string targetPersonName, string relationshipRole)
            where T : IRelationshipCommand
        {
            // The kinship role is passed through a localization function node so the history shows
            // a translated role and not the raw string.
            if (typeof(T) == typeof(CommandAttachPerson))
            {
                // Attaching is tagged Edit rather than Create, because it links existing people.
                var command = new CommandAttachPerson(CommandOwner.Person, targetPersonId, CommandOperationType.Edit);
                command.SetTitleAndDescription(
                    targetPersonName.ToOwnerNode(),
                    "RAT".ToTemplateNode(CommandDescription.Nodes.Function.LocalizedKinship.ToFunctionNode(relationshipRole)));
                return command;
            }

            return null;
        }

        /// <summary>
        /// Creates a relationship command.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <param name="targetPersonId">The unique identifier of the target person.</param>
        /// <param name="targetPersonName">The name of the target person.</param>
        /// <returns>The command that was created.</returns>
        public static IRelationshipCommand Create<T>(int? targetPersonId, string targetPersonName)
            where T : IRelationshipCommand
        {
            // Both commands share this overload's signature and are told apart only by T.
            if (typeof(T) == typeof(CommandDetachPerson))
            {
                var command = new CommandDetachPerson(CommandOwner.Person, targetPersonId, CommandOperationType.Edit);
                command.SetTitleAndDescription(
                    targetPersonName.ToOwnerNode(),
                    "RDT".ToTemplateNode());
                return command;
            }

            if (typeof(T) == typeof(CommandSetRelationshipOrder))
            {
                // This constructor is given no operation type, unlike detach.
                var command = new CommandSetRelationshipOrder(CommandOwner.Person, targetPersonId);
                command.SetTitleAndDescription(
                    targetPersonName.ToOwnerNode(),
                    "RSSO".ToTemplateNode());
                return command;
            }

            return null;
        }

        /// <summary>
        /// Creates a relationship command.
        /// </summary>
        /// <typeparam name="T">The type of command to create.</typeparam>
        /// <param name="targetPersonId">The unique identifier of the target person.</param>
        /// <param name="targetPersonName">The name of the target person.</param>
        /// <param name="relationshipRole">The kinship role of the relationship.</param>
        /// <returns>The command that was created.</returns>
        public static IRelationshipCommand Create<T>(int? targetPersonId, string targetPersonName, RelationshipNature relationshipRole)
            where T : IRelationshipCommand
        {
            // The enum is turned into its name with ToString before localization, so renaming a
            // RelationshipNature member changes the lookup key.
            if (typeof(T) == typeof(CommandSetPreferredRelationship))
            {
                var command = new CommandSetPreferredRelationship(CommandOwner.Person, targetPersonId, CommandOperationType.Edit);
                command.SetTitleAndDescription(
                    targetPersonName.ToOwnerNode(),
                    "RSP".ToTemplateNode(CommandDescription.Nodes.Function.LocalizedRelationshipNature.ToFunctionNode(relationshipRole.ToString())));
                return command;
            }

            return null;
        }

        #endregion
    }
}
