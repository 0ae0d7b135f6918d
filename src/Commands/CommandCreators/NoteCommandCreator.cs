/*
 * Builds note commands for whatever object owns a note, filling in the command owner, owner id, a
 * title naming the owner, and a description chosen by operation type. Both Create overloads first
 * call ExtractOwnerInfo. It turns the INoteItemOwner into an owner kind, an id, a display name and
 * an optional description factory, and that factory is later called with the command's operation
 * type. Facts are looked up through the data service so the note is filed under the person or
 * relationship that owns the fact. When T matches no note class, the overloads return null.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.Notes;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using System;
using static FTM.Data.Commands.CommandCreators.CommandCreatorHelper;

namespace FTM.Data.Commands.CommandCreators
{
    /// <summary>
    /// Factory class to create different Note commands from <see cref="INoteCommand"/>
    /// Cancel create commands of type Notes, overwrite title and/or description
    /// </summary>
    public static class NoteCommandCreator
    {
        /// <summary>
        /// Create note command <see cref="CommandSetNotePrivacy"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="noteOwner">Note owner</param>
        /// <param name="flag">Note private flag</param>
        /// <returns></returns>
        public static INoteCommand Create<T>(INoteItemOwner noteOwner, IDataService dbManager, bool flag) where T : INoteCommand
        {
            // Owner info is gathered before the type test, so the fact lookup through dbManager
            // runs even when T matches nothing.
            var (owner, ownerId, noteOwnerName, _) = ExtractOwnerInfo(noteOwner, dbManager);

            if (typeof(T) == typeof(CommandSetNotePrivacy))
            {
                var command = new CommandSetNotePrivacy(owner, ownerId, CommandOperationType.SaveChanges);
                // A true flag picks NEPT1 and a false one picks NEPT0. The description comes from
                // this flag, not from the owner's description factory.
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(noteOwnerName), flag ? CommandCreatorHelper.ToTemplateNode("NEPT1") : CommandCreatorHelper.ToTemplateNode("NEPT0"));
                return command;
            }

            return null;
        }

        /// <summary>
        /// Create note commands <see cref="CommandCreateNote"/>, <see cref="CommandDeleteNote"/> or <see cref="CommandEditNote"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="noteOwner">Note owner</param>
        /// <returns></returns>
        public static INoteCommand Create<T>(INoteItemOwner noteOwner, IDataService dbManager) where T : INoteCommand
        {
            // commandDescMethod is null for an unresolved fact or an unknown owner kind. The
            // null-conditional calls below then give a null description.
            var (owner, ownerId, noteOwnerName, commandDescMethod) = ExtractOwnerInfo(noteOwner, dbManager);

            CommandBoundary command = null;
            BaseNode description = null;

            // These tests are separate ifs, not else-ifs. Because typeof(T) can equal at most one
            // of the classes, only one branch runs.
            if (typeof(T) == typeof(CommandCreateNote))
            {
                command = new CommandCreateNote(owner, ownerId, CommandOperationType.SaveAndCloseChanges);
                description = commandDescMethod?.Invoke(CommandOperationType.SaveAndCloseChanges);
            }

            if (typeof(T) == typeof(CommandEditNote))
            {
                command = new CommandEditNote(owner, ownerId, CommandOperationType.SaveChanges);
                description = commandDescMethod?.Invoke(CommandOperationType.SaveChanges);
            }

            if (typeof(T) == typeof(CommandDeleteNote))
            {
                command = new CommandDeleteNote(owner, ownerId, CommandOperationType.DeleteAndSaveChanges);
                description = commandDescMethod?.Invoke(CommandOperationType.DeleteAndSaveChanges);
            }

            if (command is not null)
            {
                // The title is set from the owner name even when that name is null.
                CommandCreatorHelper.SetTitle(command, CommandCreatorHelper.ToOwnerNode(noteOwnerName));

                // A null description is skipped, whether it comes from a missing factory or an
                // unmapped operation type.
                if (description is not null)
                {
                    CommandCreatorHelper.SetDescription(command, description);
                }

                return (INoteCommand)command;
            }
            return null;
        }

        /// <summary>
        /// Returns the owner kind, id, display name and a function that maps an operation type to a
        /// description node. The id and name are null when the owning object is missing.
        /// </summary>
        private static (CommandOwner owner, int? ownerId, string ownerName, Func<CommandOperationType, BaseNode> CommandDescMethod) ExtractOwnerInfo(INoteItemOwner noteOwner, IDataService dbManager)
        {
            // A null noteOwner makes this value null, so it falls to the default case.
            switch (noteOwner?.NoteOwner)
            {
                case NoteOwner.Person:
                    return (CommandOwner.Person, (int?)noteOwner.Person?.ID, noteOwner.Person?.ToString(), GetNoteDescription);
                case NoteOwner.Relationship:
                    return (CommandOwner.ChildRelationship, (int?)noteOwner.Relationship?.ID, noteOwner.Relationship?.ToString(), GetRelationNoteDescription);
                case NoteOwner.Media:
                    return (CommandOwner.Media, (int?)noteOwner.Media?.ID, noteOwner.Media?.ToString(), GetNoteDescription);
                case NoteOwner.Source:
                    // Source notes are filed under the Citation owner. The source's text is passed
                    // through RTFToPlainText before it is used as the name.
                    return (CommandOwner.Citation, (int?)noteOwner.Source?.ID, noteOwner.Source?.ToString()?.RTFToPlainText(true), GetNoteDescription);
                case NoteOwner.Place:
                    return (CommandOwner.Place, (int?)noteOwner.Place?.ID, noteOwner.Place?.ToString(), GetNoteDescription);
                case NoteOwner.Fact:
                    // The fact is fetched again by ID to find its owner. A null fact, a null
                    // service, or a fetched fact that is not IOwned drops to the fallback below.
                    if (noteOwner.Fact is not null && dbManager?.Facts?.Get(noteOwner.Fact.ID) is IOwned owned)
                    {
                        switch (owned.Owner)
                        {
                            case IPerson ownerPerson:
                                // The lambda captures the type label of the fact passed in, not of
                                // the fetched copy.
                                return (CommandOwner.Person, (int?)ownerPerson.ID, ownerPerson.ToString(), x => GetFactNoteDescription(x, noteOwner.Fact.Type.Label));
                            case IRelationship relationship:
                                // Facts owned by a relationship use the relationship templates, so
                                // the fact type does not appear in the description.
                                return (CommandOwner.ChildRelationship, (int?)relationship.ID, relationship.ToString(), GetRelationNoteDescription);
                        }
                    }
                    // An unresolved fact still reports Person but carries no id, name or factory,
                    // so the command gets no description.
                    return (CommandOwner.Person, null, null, null);
                default:
                    return (CommandOwner.None, null, null, null);
            }
        }

        /// <summary>
        /// Maps the create, edit and delete operations to their note templates. Any other operation
        /// type yields null, which Create skips.
        /// </summary>
        private static BaseNode GetNoteDescription(CommandOperationType action)
        {
            return action switch
            {
                CommandOperationType.SaveAndCloseChanges => CommandCreatorHelper.ToTemplateNode("NA"),
                CommandOperationType.SaveChanges => CommandCreatorHelper.ToTemplateNode("NES"),
                CommandOperationType.DeleteAndSaveChanges => CommandCreatorHelper.ToTemplateNode("ND"),
                _ => null,
            };
        }

        /// <summary>
        /// Uses the same operation mapping as GetNoteDescription, with the relationship template
        /// keys.
        /// </summary>
        private static BaseNode GetRelationNoteDescription(CommandOperationType action)
        {
            return action switch
            {
                CommandOperationType.SaveAndCloseChanges => CommandCreatorHelper.ToTemplateNode("NAR"),
                CommandOperationType.SaveChanges => CommandCreatorHelper.ToTemplateNode("NER"),
                CommandOperationType.DeleteAndSaveChanges => CommandCreatorHelper.ToTemplateNode("NDR"),
                _ => null,
            };
        }

        /// <summary>
        /// For each of the three operations, factName is wrapped in a LocalizedFactType function
        /// node and passed as the template argument.
        /// </summary>
        private static BaseNode GetFactNoteDescription(CommandOperationType action, string factName)
        {
            return action switch
            {
                CommandOperationType.SaveAndCloseChanges => CommandCreatorHelper.ToTemplateNode("NAF", CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, factName)),
                CommandOperationType.SaveChanges => CommandCreatorHelper.ToTemplateNode("NEFT", CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, factName)),
                CommandOperationType.DeleteAndSaveChanges => CommandCreatorHelper.ToTemplateNode("NDF", CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, factName)),
                _ => null,
            };
        }
    }
}
