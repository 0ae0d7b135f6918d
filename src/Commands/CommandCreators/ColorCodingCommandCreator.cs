/*
 * Builds color-coding commands by comparing the requested generic type with a fixed set of command
 * classes. Each command gets a new ColorCodingMacroCommand with an empty string and two flags, an
 * owner kind, an optional owner id and an operation type, then a title and description from
 * template nodes. The owner comes from the optional person: with one, the owner is Person, the id
 * is the person's ID as an int and the title is the person's formatted text. Without one, the
 * owner is Dynamic with a null id. A type with no matching branch yields null.
 */
using FTM.Data.Commands.ColorCoding;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.CommandCreators
{
    public static class ColorCodingCommandCreator
    {
        /// <summary>
        /// The person is optional. Example: Create&lt;CommandColorCodingAddColor&gt;() gives owner
        /// Dynamic, ownerId null and the "CLC" template as title. Passing a person whose ID
        /// converts to 42 gives owner Person, ownerId 42 and the person's text as title. Both flags
        /// of the macro are true on every branch of this overload.
        /// </summary>
        public static IColorCodingCommand Create<T>(IPerson person = null) where T : IColorCodingCommand
        {
            // Clear-all is tested before any owner values are worked out, so it ignores the person
            // entirely.
            if (typeof(T) == typeof(CommandColorCodingClearAll))
            {
                // Clear-all is always Dynamic-owned with no owner id and a Delete operation,
                // whatever person was passed.
                var command = new CommandColorCodingClearAll(new ColorCodingMacroCommand(string.Empty, true, true), CommandOwner.Dynamic, null, CommandOperationType.Delete);
                command.SetTitleAndDescription(CommandCreatorHelper.ToTemplateNode("CLC"),
                                               CommandCreatorHelper.ToTemplateNode("CLDAL"));
                return command;
            }

            // A null person leaves personId null; since it is a Nullable of PersonID, it has a
            // value exactly when a person was given.
            PersonID? personId = person?.ID;
            // The explicit cast requires the person to implement IFormattableEx; otherwise it
            // throws InvalidCastException before any command is built.
            string personName = person != null ? ((IFormattableEx)person).ToString() : null;
            CommandOwner owner = personId.HasValue ? CommandOwner.Person : CommandOwner.Dynamic;
            // personName and personId are null together, so the title falls back to the "CLC"
            // template only in the no-person case.
            var ownerNode = personName == null ? CommandCreatorHelper.ToTemplateNode("CLC") : CommandCreatorHelper.ToOwnerNode(personName);
            // The PersonID is converted to int for the command's owner id; without a person the id
            // stays null to match the Dynamic owner.
            int? ownerId = personId.HasValue ? (int)personId.Value : (int?)null;

            if (typeof(T) == typeof(CommandColorCodingAddColor))
            {
                var command = new CommandColorCodingAddColor(new ColorCodingMacroCommand(string.Empty, true, true), owner, ownerId, CommandOperationType.Add);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLA"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingChangeColor))
            {
                var command = new CommandColorCodingChangeColor(new ColorCodingMacroCommand(string.Empty, true, true), owner, ownerId, CommandOperationType.Change);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLE"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingChangeDescendantsColor))
            {
                var command = new CommandColorCodingChangeDescendantsColor(new ColorCodingMacroCommand(string.Empty, true, true), owner, ownerId, CommandOperationType.Change);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLED"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingClearDescendantsColor))
            {
                var command = new CommandColorCodingClearDescendantsColor(new ColorCodingMacroCommand(string.Empty, true, true), owner, ownerId, CommandOperationType.Delete);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLDD"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingDeleteColor))
            {
                var command = new CommandColorCodingDeleteColor(new ColorCodingMacroCommand(string.Empty, true, true), owner, ownerId, CommandOperationType.Delete);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLD"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingChangeAncestorsColors))
            {
                var command = new CommandColorCodingChangeAncestorsColors(new ColorCodingMacroCommand(string.Empty, true, true), owner, ownerId, CommandOperationType.Change);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLEFA"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingClearAncestorsColors))
            {
                var command = new CommandColorCodingClearAncestorsColors(new ColorCodingMacroCommand(string.Empty, true, true), owner, ownerId, CommandOperationType.Delete);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLEAA"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingChangeAncestorsColor))
            {
                var command = new CommandColorCodingChangeAncestorsColor(new ColorCodingMacroCommand(string.Empty, true, true), owner, ownerId, CommandOperationType.Change);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLEA"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingClearAncestorsColor))
            {
                var command = new CommandColorCodingClearAncestorsColor(new ColorCodingMacroCommand(string.Empty, true, true), owner, ownerId, CommandOperationType.Delete);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLDA"));
                return command;
            }
            // Callers must handle null, which comes back for any IColorCodingCommand type not
            // listed above.
            return null;
        }

        /// <summary>
        /// Covers only four ancestor-related command types and lets the caller set both macro flags
        /// instead of fixing them to true. The person may be null, giving the same Dynamic owner,
        /// null id and "CLC" title as the first overload.
        /// </summary>
        public static IColorCodingCommand Create<T>(IPerson person, bool refreshAfterExecute, bool refreshAfterUnexecute) where T : IColorCodingCommand
        {
            PersonID? personId = person?.ID;
            string personName = person != null ? ((IFormattableEx)person).ToString() : null;
            CommandOwner owner = personId.HasValue ? CommandOwner.Person : CommandOwner.Dynamic;
            var ownerNode = personName == null ? CommandCreatorHelper.ToTemplateNode("CLC") : CommandCreatorHelper.ToOwnerNode(personName);
            int? ownerId = personId.HasValue ? (int)personId.Value : (int?)null;

            if (typeof(T) == typeof(CommandColorCodingChangeAncestorsColor))
            {
                var command = new CommandColorCodingChangeAncestorsColor(new ColorCodingMacroCommand(string.Empty, refreshAfterExecute, refreshAfterUnexecute), owner, ownerId, CommandOperationType.Change);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLEFA"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingClearAncestorsColor))
            {
                var command = new CommandColorCodingClearAncestorsColor(new ColorCodingMacroCommand(string.Empty, refreshAfterExecute, refreshAfterUnexecute), owner, ownerId, CommandOperationType.Delete);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLEAA"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingChangeAncestorsColors))
            {
                var command = new CommandColorCodingChangeAncestorsColors(new ColorCodingMacroCommand(string.Empty, refreshAfterExecute, refreshAfterUnexecute), owner, ownerId, CommandOperationType.Change);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLEA"));
                return command;
            }
            if (typeof(T) == typeof(CommandColorCodingClearAncestorsColors))
            {
                var command = new CommandColorCodingClearAncestorsColors(new ColorCodingMacroCommand(string.Empty, refreshAfterExecute, refreshAfterUnexecute), owner, ownerId, CommandOperationType.Delete);
                command.SetTitleAndDescription(ownerNode, CommandCreatorHelper.ToTemplateNode("CLDA"));
                return command;
            }
            // Every other type returns null, including types the first overload does build, such
            // as add or clear-all.
            return null;
        }
    }
}
