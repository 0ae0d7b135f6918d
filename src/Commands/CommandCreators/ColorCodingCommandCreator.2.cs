/*
 * Builds a color-coding command whose concrete class is picked by comparing the generic argument T
 * against a fixed set of command types, and returns null when T matches none of them. Each branch
 * wraps a new ColorCodingMacroCommand, sets the owner and operation type, then passes the command
 * to CommandCreatorHelper.SetTitleAndDescription with a title node and a template-key description
 * node. The first overload always refreshes after both execute and unexecute. The second overload
 * covers only four ancestor-related types and takes both refresh flags from the caller.
 */
using TaldaTor.Shared.Interfaces;

using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.ColorCoding;
using FTM.Shared.Commands;
namespace FTM.Data.Commands.CommandCreators
{
    public static class ColorCodingCommandCreator
    {
        /// <summary>
        /// The type test uses exact equality, so a class derived from one of the listed commands
        /// does not match and the method returns null. The person is ignored for the clear-all
        /// branch.
        /// </summary>
        public static IColorCodingCommand Create<T>(IPerson person = null)
            where T : IColorCodingCommand
        {
            if (typeof(T) == typeof(CommandColorCodingClearAll))
            {
                // Clear-all never has a person: it is always application-owned, has a null person
                // ID, and uses the "CLC" template node as its title.
                CommandColorCodingClearAll command = new CommandColorCodingClearAll(new ColorCodingMacroCommand("", true, true), CommandOwner.Application, null, CommandOperationType.Delete);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("CLC"), CommandCreatorHelper.ToTemplateNode("CLDAL"));
                return command;
            }
            else
            {
                // A null person leaves both the ID and the owner name null, so the command becomes
                // application-owned with a null ID. For example,
                // Create<CommandColorCodingAddColor>() yields an Application owner and uses the
                // "CLC" template node as its title.
                var personID = person?.ID;
                string ownerName = person?.ToString();
                // Ownership follows the ID, but the title follows ToString. A person whose
                // ToString returns null is therefore person-owned yet still titled with the "CLC"
                // template node.
                var ownerType = personID != null ? CommandOwner.Person : CommandOwner.Application;
                var ownerNode = ownerName == null ? CommandCreatorHelper.ToTemplateNode("CLC") : CommandCreatorHelper.ToOwnerNode(ownerName);

                if (typeof(T) == typeof(CommandColorCodingAddColor))
                {
                    // The ID is cast to int for the constructor, and null is kept as a null int?.
                    // The operation type follows the kind of change: Add for adding, Update for
                    // the change branches, and Delete for the clear and delete branches.
                    CommandColorCodingAddColor command = new CommandColorCodingAddColor(new ColorCodingMacroCommand("", true, true), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Add);
                    CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLA"));
                    return command;
                }
                else if (typeof(T) == typeof(CommandColorCodingChangeColor))
                {
                    CommandColorCodingChangeColor command = new CommandColorCodingChangeColor(new ColorCodingMacroCommand("", true, true), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Update);
                    CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLE"));
                    return command;
                }
                else if (typeof(T) == typeof(CommandColorCodingChangeDescendantsColor))
                {
                    CommandColorCodingChangeDescendantsColor command = new CommandColorCodingChangeDescendantsColor(new ColorCodingMacroCommand("", true, true), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Update);
                    CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLED"));
                    return command;
                }
                else if (typeof(T) == typeof(CommandColorCodingClearDescendantsColor))
                {
                    CommandColorCodingClearDescendantsColor command = new CommandColorCodingClearDescendantsColor(new ColorCodingMacroCommand("", true, true), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Delete);
                    CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLDD"));
                    return command;
                }
                else if (typeof(T) == typeof(CommandColorCodingDeleteColor))
                {
                    CommandColorCodingDeleteColor command = new CommandColorCodingDeleteColor(new ColorCodingMacroCommand("", true, true), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Delete);
                    CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLD"));
                    return command;
                }
                else if (typeof(T) == typeof(CommandColorCodingChangeAncestorsColors))
                {
                    CommandColorCodingChangeAncestorsColors command = new CommandColorCodingChangeAncestorsColors(new ColorCodingMacroCommand("", true, true), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Update);
                    CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLEFA"));
                    return command;
                }
                else if (typeof(T) == typeof(CommandColorCodingClearAncestorsColors))
                {
                    CommandColorCodingClearAncestorsColors command = new CommandColorCodingClearAncestorsColors(new ColorCodingMacroCommand("", true, true), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Delete);
                    CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLEAA"));
                    return command;
                }
                else if (typeof(T) == typeof(CommandColorCodingChangeAncestorsColor))
                {
                    CommandColorCodingChangeAncestorsColor command = new CommandColorCodingChangeAncestorsColor(new ColorCodingMacroCommand("", true, true), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Update);
                    CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLEA"));
                    return command;
                }
                else if (typeof(T) == typeof(CommandColorCodingClearAncestorsColor))
                {
                    CommandColorCodingClearAncestorsColor command = new CommandColorCodingClearAncestorsColor(new ColorCodingMacroCommand("", true, true), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Delete);
                    CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLDA"));
                    return command;
                }
            }
            // Reached when T is not one of the command types tested above, so callers must be
            // ready for a null result.
            return null;
        }

        /// <summary>
        /// Only the four ancestor-related types below are handled. Any other T, including clear-all
        /// or add, returns null, and this overload has no special application-only case. The two
        /// flags go straight into the macro command instead of the fixed true, true used by the
        /// other overload.
        /// </summary>
        public static IColorCodingCommand Create<T>(IPerson person, bool refreshAfterExecute, bool refreshAfterUnexecute)
            where T : IColorCodingCommand
        {
            var personID = person?.ID;
            string ownerName = person?.ToString();
            var ownerType = personID != null ? CommandOwner.Person : CommandOwner.Application;
            var ownerNode = ownerName == null ? CommandCreatorHelper.ToTemplateNode("CLC") : CommandCreatorHelper.ToOwnerNode(ownerName);
            // The owner and title rules match the first overload. A null person gives an
            // Application owner with a null ID and the "CLC" title node.
            if (typeof(T) == typeof(CommandColorCodingChangeAncestorsColor))
            {
                CommandColorCodingChangeAncestorsColor command = new CommandColorCodingChangeAncestorsColor(new ColorCodingMacroCommand("", refreshAfterExecute, refreshAfterUnexecute), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Update);
                CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLEFA"));
                return command;
            }
            else if (typeof(T) == typeof(CommandColorCodingClearAncestorsColor))
            {
                CommandColorCodingClearAncestorsColor command = new CommandColorCodingClearAncestorsColor(new ColorCodingMacroCommand("", refreshAfterExecute, refreshAfterUnexecute), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Delete);
                CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLEAA"));
                return command;
            }
            else if (typeof(T) == typeof(CommandColorCodingChangeAncestorsColors))
            {
                // The template key chosen for each type here is not always the one the first
                // overload uses for the same type, so the same command can get a different
                // description depending on which overload builds it.
                CommandColorCodingChangeAncestorsColors command = new CommandColorCodingChangeAncestorsColors(new ColorCodingMacroCommand("", refreshAfterExecute, refreshAfterUnexecute), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Update);
                CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLEA"));
                return command;
            }
            else if (typeof(T) == typeof(CommandColorCodingClearAncestorsColors))
            {
                CommandColorCodingClearAncestorsColors command = new CommandColorCodingClearAncestorsColors(new ColorCodingMacroCommand("", refreshAfterExecute, refreshAfterUnexecute), ownerType, personID == null ? (int?)null : (int)personID.Value, CommandOperationType.Delete);
                CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLDA"));
                return command;
            }         
            // Any T outside the four ancestor types falls through to here and returns null.
            return null;
        }
    }
}
