/*
 * Builds relationship commands; each sets the owner to the target person and gives a title from
 * that person's name. The description templates can nest function nodes that localize a kinship or
 * relationship-nature value, or nest another template. Overloads differ by the type of the third
 * argument, and any unmatched T returns null.
 */
using FTM.Data.Commands.Relationship;
using FTM.Shared.Commands;
using FTM.Data.CommandDescription.Nodes;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.CommandCreators
{
    public static class RelationshipCommandCreator
    {
        #region relation
        /// <summary>
        /// Not generic and never null; the flag goes straight to the constructor.
        /// </summary>
        public static CommandRelations CreateRelationsCommand(bool childRelationship)
        {
            return new CommandRelations(childRelationship);
        }

        public static IRelationshipCommand Create<T>(int? targetPersonId, string targetPersonName, string relationshipRole) where T : IRelationshipCommand
        {
            if (typeof(T) == typeof(CommandAttachPerson))
            {
                var command = new CommandAttachPerson(CommandOwner.Person, targetPersonId, CommandOperationType.Edit);
                // The role string is wrapped in a LocalizedKinship function node, which becomes
                // the argument of the description template.
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(targetPersonName),
                    CommandCreatorHelper.ToTemplateNode("RAT", CommandCreatorHelper.ToFunctionNode(Function.LocalizedKinship, relationshipRole)));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Detach and set-order share this signature and differ only in type and template key.
        /// </summary>
        public static IRelationshipCommand Create<T>(int? targetPersonId, string targetPersonName) where T : IRelationshipCommand
        {
            if (typeof(T) == typeof(CommandDetachPerson))
            {
                var command = new CommandDetachPerson(CommandOwner.Person, targetPersonId, CommandOperationType.Edit);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(targetPersonName), CommandCreatorHelper.ToTemplateNode("RDT"));
                return command;
            }

            if (typeof(T) == typeof(CommandSetRelationshipOrder))
            {
                // This constructor takes no CommandOperationType.
                var command = new CommandSetRelationshipOrder(CommandOwner.Person, targetPersonId);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(targetPersonName), CommandCreatorHelper.ToTemplateNode("RSSO"));
                return command;
            }

            return null;
        }

        public static IRelationshipCommand Create<T>(int? targetPersonId, string targetPersonName, RelationshipNature relationshipRole) where T : IRelationshipCommand
        {
            if (typeof(T) == typeof(CommandSetPreferredRelationship))
            {
                var command = new CommandSetPreferredRelationship(CommandOwner.Person, targetPersonId, CommandOperationType.Edit);
                // The enum value is passed by its ToString member name into a
                // LocalizedRelationshipNature function node.
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(targetPersonName),
                    CommandCreatorHelper.ToTemplateNode("RSP", CommandCreatorHelper.ToFunctionNode(Function.LocalizedRelationshipNature, relationshipRole.ToString())));
                return command;
            }
            return null;
        }

        /// <summary>
        /// The description template depends on which sides of rel are present.
        /// </summary>
        public static IRelationshipCommand Create<T>(int? targetPersonId, string targetPersonName, IRelationship rel) where T : IRelationshipCommand
        {

            if (typeof(T) == typeof(CommandSetPreferredParent))
            {
                var command = new CommandSetPreferredParent(CommandOwner.Person, targetPersonId, CommandOperationType.Edit);
                BaseNode template = null;
                // Both sides present: an outer template wraps an inner one holding both sides as
                // strings. Only Primary: a single-argument template with Primary. Only Secondary:
                // a different template with Secondary.
                if (rel.Primary != null && rel.Secondary != null)
                    template = CommandCreatorHelper.ToTemplateNode("CRSPP", CommandCreatorHelper.ToTemplateNode("RTU", rel.Primary.ToString(), rel.Secondary.ToString()));
                else if (rel.Primary != null)
                    template = CommandCreatorHelper.ToTemplateNode("CRSPF", rel.Primary.ToString());
                else if (rel.Secondary != null)
                    template = CommandCreatorHelper.ToTemplateNode("CRSPM", rel.Secondary.ToString());

                // If both sides are null, no template is chosen. The command already built is
                // discarded and the caller gets null.
                if (template == null)
                    return null;
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(targetPersonName), template);
                return command;
            }

            return null;
        }

        #endregion
    }
}
