/*
 * Builds merge commands, choosing the class by the exact generic type argument. Each command gets
 * a command owner and, in most cases, a title and description built from template nodes through
 * CommandCreatorHelper. The four Create overloads differ only in the data they need: nothing, a
 * count with a first fact, a name, or a count. Each overload compares typeof(T) with the concrete
 * command classes in turn and returns null when none matches, so callers must check for null. The
 * class is static and keeps no state between calls.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.Merge;
using FTM.Data.Commands.Person;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;
using System;
using static FTM.Data.Commands.CommandCreators.CommandCreatorHelper;

namespace FTM.Data.Commands.CommandCreators
{
    /// <summary>
    /// Factory class to create different Merge commands from <see cref="IMergeCommand"/>
    /// Cancel create commands of type MergeChild, overwrite title and/or description
    /// </summary>
    public static class MergeCommandCreator
    {
        /// <summary>
        /// Cancel create merge commands <see cref="CommandMergePerson"/> or <see cref="CommandWebMerge"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static IMergeCommandPostUpdate Create<T>() where T : IMergeCommandPostUpdate
        {
            // Matching is by exact type, so a subclass passed as T falls through to the null
            // return. The person and web merge commands get no title or description here, only an
            // owner of Person and the SaveChanges operation.
            if (typeof(T) == typeof(CommandMergePerson))
            {
                return new CommandMergePerson(CommandOwner.Person, null, CommandOperationType.SaveChanges);
            }

            if (typeof(T) == typeof(CommandWebMerge))
            {
                return new CommandWebMerge(CommandOwner.Person, null, CommandOperationType.SaveChanges);
            }

            if (typeof(T) == typeof(CommandMergeRelationship))
            {
                // This command is built with no owner, owner id or operation type, unlike the two
                // person cases above. Its title and description come only from fixed template
                // keys.
                var command = new CommandMergeRelationship(CommandOwner.None, null, null);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("RMS"), CommandCreatorHelper.ToTemplateNode("RM"));
                return command;
            }

            return null;
        }

        /// <summary>
        /// Create all merge commands in FacDataMergeUC <see cref="CommandMergeDuplicateFacts"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="count"></param>
        /// <returns></returns>
        public static IMergeCommand Create<T>(int count, IFact firstFact) where T : IMergeCommand
        {
            // Both the count and the label of firstFact's type go into the description template.
            if (typeof(T) == typeof(CommandMergeDuplicateFacts))
            {
                var command = new CommandMergeDuplicateFacts(CommandOwner.Person, null, CommandOperationType.SaveChanges);
                // A null fact, or one that is not IOwned, fails this pattern. The command then
                // comes back with no title, no description and no owner id.
                if (firstFact is not IOwned owned) { return command; }

                // An owner that is neither a person nor a relationship matches no case. The
                // command is then left as created: Owner is Person, with no owner id and no title.
                switch (owned.Owner)
                {
                    case IPerson person:
                        CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(person.ToString()), CommandCreatorHelper.ToTemplateNode("FDMD", count, CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, firstFact.Type.Label)));
                        // The owner id comes from the person's ID cast to int, and Owner stays
                        // Person from the constructor.
                        command.OwnerId = (int)person.ID;
                        break;
                    case IRelationship relationship:
                        CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(relationship.ToString()), CommandCreatorHelper.ToTemplateNode("FDMD", count, CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, firstFact.Type.Label)));
                        command.OwnerId = (int)relationship.ID;
                        // This overrides the Person owner passed to the constructor, so facts
                        // owned by a relationship are recorded under ChildRelationship.
                        command.Owner = CommandOwner.ChildRelationship;
                        break;
                }

                return command;
            }

            return null;
        }

        /// <summary>
        /// Create all merge commands <see cref="CommandMerge"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IMergeCommand Create<T>(string name) where T : IMergeCommand
        {
            // name is the only argument of the description template; the title template takes
            // none.
            if (typeof(T) == typeof(CommandMerge))
            {
                var command = new CommandMerge(null, null, null);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("BMT"), CommandCreatorHelper.ToTemplateNode("BMCT", name));
                return command;
            }

            return null;
        }

        /// <summary>
        /// Create all merge commands <see cref="CommandMergeMedia"/>, <see cref="CommandMergeCitations"/>,
        /// <see cref="CommandMergeFactTypes"/>, <see cref="CommandMergeRepositories"/> and <see cref="CommandMergeSources"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="count"></param>
        /// <returns></returns>
        public static IMergeCommand Create<T>(int count) where T : IMergeCommand
        {
            if (typeof(T) == typeof(CommandMergeMedia))
            {
                var command = new CommandMergeMedia(CommandOwner.Media, null, null);
                // A count above 1 picks the template that takes the count, otherwise the one
                // without it. For example, count 3 gives MFMC with 3, while 1, 0 or a negative
                // count gives MFM.
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("MF"), count > 1 ? CommandCreatorHelper.ToTemplateNode("MFMC", count) : CommandCreatorHelper.ToTemplateNode("MFM"));
                return command;
            }

            if (typeof(T) == typeof(CommandMergeCitations))
            {
                var command = new CommandMergeCitations(CommandOwner.Citation, null, null);
                // Unlike the other cases, citations always use the description that takes the
                // count, even when the count is 1.
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("SC"), CommandCreatorHelper.ToTemplateNode("SCMN", count));
                return command;
            }

            if (typeof(T) == typeof(CommandMergeFactTypes))
            {
                var command = new CommandMergeFactTypes(CommandOwner.None, null, null);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("FTMS"), count > 1 ? CommandCreatorHelper.ToTemplateNode("FTMC", count) : CommandCreatorHelper.ToTemplateNode("FTM"));
                return command;
            }

            if (typeof(T) == typeof(CommandMergeRepositories))
            {
                var command = new CommandMergeRepositories(CommandOwner.Repository, null, null);
                // Repositories and sources share the same title key and differ only in their
                // description keys.
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("SO"), count > 1 ? CommandCreatorHelper.ToTemplateNode("RPMC", count) : CommandCreatorHelper.ToTemplateNode("RPM"));
                return command;
            }

            if (typeof(T) == typeof(CommandMergeSources))
            {
                var command = new CommandMergeSources(CommandOwner.Source, null, null);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("SO"), count > 1 ? CommandCreatorHelper.ToTemplateNode("MSMC", count) : CommandCreatorHelper.ToTemplateNode("MSM"));
                return command;
            }

            if (typeof(T) == typeof(CommandMergeTasks))
            {
                // Tasks, like the plain merge above, are created with no owner, owner id or
                // operation type.
                var command = new CommandMergeTasks(null, null, null);
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("TAMT"), count > 1 ? CommandCreatorHelper.ToTemplateNode("TAMC", count) : CommandCreatorHelper.ToTemplateNode("TAM"));
                return command;
            }

            return null;
        }
    }
}
