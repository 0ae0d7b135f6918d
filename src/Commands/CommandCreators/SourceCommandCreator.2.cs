/*
 * Builds source and citation command objects from a generic type argument. Each Create overload
 * compares T against a fixed list of command types and returns a new instance of the first match,
 * or null when T matches none. The overloads differ by input: nothing, an affected count, an id
 * and name, or a fact owner and fact. Most branches then set a title and a template-keyed
 * description through CommandCreatorHelper.SetTitleAndDescription, while the parameterless
 * overload leaves both unset. For fact-based commands, GetOwnerInfo first turns the fact owner
 * into an owner kind, id and display name.
 */
namespace FTM.Data.Commands.CommandCreators
{
    using FTM.Data.Commands.Sources;
    using FTM.Data.CommandDescription.Nodes;
    using FTM.Shared.Commands;
    using TaldaTor.Shared.Interfaces;
    using System;

    public static class SourceCommandCreator
    {
        /// <summary>
        /// Every command built here carries a null id and no title or description. Create types get
        /// the Create operation and Edit types get Edit. Source types take the Source owner, and
        /// all three citation types take Citation.
        /// </summary>
        public static ISourceCommandPostUpdate Create<T>() where T : class, ISourceCommandPostUpdate
        {
            if (typeof(T) == typeof(CommandCreateSource))
            {
                return new CommandCreateSource(CommandOwner.Source, default(int?), CommandOperationType.Create);
            }

            if (typeof(T) == typeof(CommandEditSource))
            {
                return new CommandEditSource(CommandOwner.Source, default(int?), CommandOperationType.Edit);
            }
            if (typeof(T) == typeof(CommandCreateCitation))
            {
                return new CommandCreateCitation(CommandOwner.Citation, default(int?), CommandOperationType.Create);
            }
            if (typeof(T) == typeof(CommandEditCitation))
            {
                return new CommandEditCitation(CommandOwner.Citation, default(int?), CommandOperationType.Edit);
            }

            if (typeof(T) == typeof(CommandEditCitationReferenceNote))
            {
                return new CommandEditCitationReferenceNote(CommandOwner.Citation, default(int?), CommandOperationType.Edit);
            }

            // Any other T yields null, including a type that implements the interface but is not
            // listed, so callers must check the result.
            return null;
        }

        /// <summary>
        /// T has no constraint, so any type argument compiles, but only the two multiple-citation
        /// types produce a command. Both share one title template and pass affectedCount as the
        /// argument of their description template; a count of 3, for example, goes into the
        /// description node as 3. Neither constructor receives an id or operation type.
        /// </summary>
        public static ISourceCommand Create<T>(int affectedCount)
        {
            if (typeof(T) == typeof(CommandDeleteMultipleCitation))
            {
                CommandDeleteMultipleCitation command = new CommandDeleteMultipleCitation(CommandOwner.Source);
                CommandCreatorHelper.SetTitleAndDescription(command,
                    CommandCreatorHelper.ToTemplateNode("SCT"),
                    CommandCreatorHelper.ToTemplateNode("SCDM", affectedCount));
                return command;
            }
            if (typeof(T) == typeof(CommandLinkMultipleCitations))
            {
                CommandLinkMultipleCitations command = new CommandLinkMultipleCitations(CommandOwner.Source);
                CommandCreatorHelper.SetTitleAndDescription(command,
                    CommandCreatorHelper.ToTemplateNode("SCT"),
                    CommandCreatorHelper.ToTemplateNode("SCLM", affectedCount));
                return command;
            }
            return null;
        }

        /// <summary>
        /// id may be null and is handed to the constructor unchanged. name becomes the plain title
        /// text, while each branch picks its own description template key. Owner kinds vary by
        /// branch: Source for source delete and replace, Citation for citation delete, replace and
        /// rating, and Person for both copy branches.
        /// </summary>
        public static ISourceCommand Create<T>(int? id, string name) where T : class, ISourceCommand
        {
            if (typeof(T) == typeof(CommandDeleteSource))
            {
                CommandDeleteSource command = new CommandDeleteSource(CommandOwner.Source, id, CommandOperationType.Delete);
                CommandCreatorHelper.SetTitleAndDescription(command, name, CommandCreatorHelper.ToTemplateNode("MSD"));
                return command;
            }

            if (typeof(T) == typeof(CommandDeleteCitation))
            {
                CommandDeleteCitation command = new CommandDeleteCitation(CommandOwner.Citation, id, CommandOperationType.Delete);
                CommandCreatorHelper.SetTitleAndDescription(command, name, CommandCreatorHelper.ToTemplateNode("SCD"));
                return command;
            }
            if (typeof(T) == typeof(CommandRateSource))
            {
                CommandRateSource command = new CommandRateSource(CommandOwner.Citation, id, CommandOperationType.Edit);
                CommandCreatorHelper.SetTitleAndDescription(command, name, CommandCreatorHelper.ToTemplateNode("SLERC"));
                return command;
            }
            if (typeof(T) == typeof(CommandCopyCitation))
            {
                CommandCopyCitation command = new CommandCopyCitation(CommandOwner.Person, id, CommandOperationType.Create);
                CommandCreatorHelper.SetTitleAndDescription(command, name, CommandCreatorHelper.ToTemplateNode("SCMC"));
                return command;
            }
            if (typeof(T) == typeof(CommandCopyMultipleCitations))
            {
                CommandCopyCitation command = new CommandCopyCitation(CommandOwner.Person, id, CommandOperationType.Create);
                CommandCreatorHelper.SetTitleAndDescription(command, name, CommandCreatorHelper.ToTemplateNode("SCMCM"));
                return command;
            }
            if (typeof(T) == typeof(CommandReplaceCitation))
            {
                CommandReplaceCitation command = new CommandReplaceCitation(CommandOwner.Citation, id, CommandOperationType.Edit);
                CommandCreatorHelper.SetTitleAndDescription(command, name, CommandCreatorHelper.ToTemplateNode("SCR"));
                return command;
            }
            if (typeof(T) == typeof(CommandReplaceSource))
            {
                CommandReplaceSource command = new CommandReplaceSource(CommandOwner.Source, id, CommandOperationType.Edit);
                CommandCreatorHelper.SetTitleAndDescription(command, name, CommandCreatorHelper.ToTemplateNode("SCRS"));
                return command;
            }
            return null;
        }

        /// <summary>
        /// The owner kind, id and title all come from factOwner through GetOwnerInfo, so the same
        /// fact gives a Person owner for a person and a Relationship owner for a relationship. The
        /// description embeds the fact's type label as a localized-fact-type function node. A null
        /// fact, or a fact with no type, gives an empty label rather than an exception.
        /// </summary>
        public static ISourceCommand Create<T>(IFactContainer factOwner, IFact fact) where T : class, ISourceCommand
        {
            var ownerInfo = GetOwnerInfo(factOwner);
            var owner = ownerInfo.owner;
            var id = ownerInfo.id;
            var name = ownerInfo.name;

            if (typeof(T) == typeof(CommandAttachCitation))
            {
                CommandAttachCitation command = new CommandAttachCitation(owner, id, CommandOperationType.Edit, null);
                CommandCreatorHelper.SetTitleAndDescription(command, name,
                    CommandCreatorHelper.ToTemplateNode("SLCF",
                        CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, fact?.Type?.Label ?? string.Empty)));
                return command;
            }
            if (typeof(T) == typeof(CommandAttachMultipleCitations))
            {
                CommandAttachCitation command = new CommandAttachCitation(owner, id, CommandOperationType.Edit, null);
                CommandCreatorHelper.SetTitleAndDescription(command, name,
                    CommandCreatorHelper.ToTemplateNode("SLCFM",
                        CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, fact?.Type?.Label ?? string.Empty)));
                return command;
            }
            if (typeof(T) == typeof(CommandDetachCitation))
            {
                CommandDetachCitation command = new CommandDetachCitation(owner, id, CommandOperationType.Edit, null);
                CommandCreatorHelper.SetTitleAndDescription(command, name,
                    CommandCreatorHelper.ToTemplateNode("SLDF",
                        CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, fact?.Type?.Label ?? string.Empty)));
                return command;
            }
            return null;
        }

        public static CommandAttachCitation Create(IFactContainer factOwner)
        {
            // With no fact, the description's fact-type label is empty. The as-cast matches
            // because the CommandAttachCitation branch returns exactly that type.
            var command = Create<CommandAttachCitation>(factOwner, default(IFact)) as CommandAttachCitation;
            return command;
        }

        /// <summary>
        /// A person yields the Person owner, its ID cast to int and its IFormattableEx string form.
        /// A relationship yields the Relationship owner, its ID and ToString. Any other owner,
        /// including null, returns the default owner value with a null id and a null name, and
        /// callers pass these on unchanged.
        /// </summary>
        private static (CommandOwner owner, int? id, string name) GetOwnerInfo(IFactContainer factOwner)
        {
            if (factOwner is IPerson person)
            {
                return (CommandOwner.Person, (int)person.ID, ((IFormattableEx)person).ToString());
            }
            else if (factOwner is IRelationship relationship)
            {
                return (CommandOwner.Relationship, (int)relationship.ID, relationship.ToString());
            }
            return (default(CommandOwner), default(int?), default(string));
        }
    }
}
