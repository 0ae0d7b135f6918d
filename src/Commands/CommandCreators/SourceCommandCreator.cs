/*
 * Builds source and citation commands from a requested command type. Each Create overload compares
 * typeof(T) against a fixed set of concrete command classes and constructs the one that matches.
 * Except for the parameterless overload, it then gives the command a title and description built
 * through CommandCreatorHelper. A type with no matching branch yields null rather than an
 * exception, so callers must check the result. The fact-based overload first opens an owner title
 * scope for a person or relationship and hands it to the command it builds. GetOwnerInfo supplies
 * the owner kind, numeric id and display name that the attach and detach commands need.
 */
using FTM.Data.CommandDescription;
using FTM.Data.Commands.Sources;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;
using System;
using Function = FTM.Data.CommandDescription.Nodes.Function;

namespace FTM.Data.Commands.CommandCreators
{
    /// <summary>
    /// Provides factory methods for creating commands related to the source.
    /// </summary>
    public static class SourceCommandCreator
    {
        /// <summary>
        /// Returns a new command with no title or description for the five create and edit types
        /// listed. The comparisons are exact type equality, so any other T, including a subclass of
        /// a listed command, returns null.
        /// </summary>
        public static ISourceCommandPostUpdate Create<T>()
            where T : class, ISourceCommandPostUpdate
        {
            if (typeof(T) == typeof(CommandCreateSource))
            {
                return new CommandCreateSource();
            }

            if (typeof(T) == typeof(CommandEditSource))
            {
                return new CommandEditSource();
            }

            if (typeof(T) == typeof(CommandCreateCitation))
            {
                return new CommandCreateCitation();
            }

            if (typeof(T) == typeof(CommandEditCitation))
            {
                return new CommandEditCitation();
            }

            if (typeof(T) == typeof(CommandEditCitationReferenceNote))
            {
                return new CommandEditCitationReferenceNote();
            }

            return null;
        }

        /// <summary>
        /// This overload has no constraint on T, so any type compiles and unmatched ones return
        /// null. Both branches share one title template and put affectedCount into the description
        /// node; for example, a count of 3 is passed as 3 alongside the template for the chosen
        /// command.
        /// </summary>
        public static ISourceCommand Create<T>(int affectedCount)
        {
            if (typeof(T) == typeof(CommandDeleteMultipleCitation))
            {
                var command = new CommandDeleteMultipleCitation();
                command.SetTitleAndDescription(CommandCreatorHelper.ToTemplateNode("SCT"),
                                               CommandCreatorHelper.ToTemplateNode("SCDM", affectedCount));

                return command;
            }

            if (typeof(T) == typeof(CommandLinkMultipleCitations))
            {
                var command = new CommandLinkMultipleCitations();
                command.SetTitleAndDescription(CommandCreatorHelper.ToTemplateNode("SCT"),
                                               CommandCreatorHelper.ToTemplateNode("SCLM", affectedCount));

                return command;
            }

            return null;
        }

        /// <summary>
        /// The title is the caller's name string exactly as given, and the description is a fixed
        /// template per command type. The id is passed through unchanged, including null.
        /// </summary>
        public static ISourceCommand Create<T>(int? id, string name)
            where T : class, ISourceCommand
        {
            if (typeof(T) == typeof(CommandDeleteSource))
            {
                var command = new CommandDeleteSource(id: id);
                command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("MSD"));

                return command;
            }

            if (typeof(T) == typeof(CommandDeleteCitation))
            {
                var command = new CommandDeleteCitation(id: id);
                command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("SCD"));

                return command;
            }

            if (typeof(T) == typeof(CommandRateSource))
            {
                var command = new CommandRateSource(id: id);
                command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("SLERC"));

                return command;
            }

            if (typeof(T) == typeof(CommandCopyCitation))
            {
                // The id goes to the constructor's @base parameter here rather than to an id
                // parameter.
                var command = new CommandCopyCitation(@base: id);
                command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("SCMC"));

                return command;
            }

            if (typeof(T) == typeof(CommandCopyMultipleCitations))
            {
                // The object built for the multiple-copy type is a CommandCopyCitation carrying
                // the multiple-copy description template, returned as ISourceCommand.
                var command = new CommandCopyCitation(@base: id);
                command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("SCMCM"));

                return command;
            }

            if (typeof(T) == typeof(CommandReplaceCitation))
            {
                var command = new CommandReplaceCitation(id: id);
                command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("SCR"));

                return command;
            }

            if (typeof(T) == typeof(CommandReplaceSource))
            {
                var command = new CommandReplaceSource(id: id);
                command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("SCRS"));

                return command;
            }

            return null;
        }

        /// <summary>
        /// The scope is opened before the command is built because it is passed into the command's
        /// constructor; on the success path this method does not dispose it.
        /// </summary>
        public static ISourceCommand Create<T>(IFactContainer factOwner, IFact fact)
            where T : class, ISourceCommand
        {
            IDisposable scope = null;

            try
            {
                // Only persons and relationships open a scope; any other owner leaves scope null,
                // and that null is what the command receives.
                if (factOwner is IPerson invidual)
                {
                    scope = DefaultCommandOwnerTitleScope.OpenPersonScope(invidual.Name);
                }
                else if (factOwner is IRelationship relationship)
                {
                    // Null-conditional access lets a relationship with a missing primary or
                    // secondary person still open a scope, passing a null name for that side.
                    scope = DefaultCommandOwnerTitleScope.OpenRelationshipScope(relationship.Primary?.Name, 
                                                                                relationship.Secondary?.Name);
                }

                // For an owner that is neither a person nor a relationship, this yields Undefined,
                // a null id and a null name.
                var (owner, id, name) = GetOwnerInfo(factOwner);

                if (typeof(T) == typeof(CommandAttachCitation))
                {
                    var command = new CommandAttachCitation(owner, id, scope: scope);
                    // The description nests a function node over the fact type label; a null fact,
                    // type or label falls back to an empty string, which is what lets the
                    // single-argument overload pass a null fact.
                    command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("SLCF",
                                                                                CommandCreatorHelper.ToFunctionNode(Function.IDENTIFY, fact?.Type?.Label ?? string.Empty)));

                    return command;
                }

                else if (typeof(T) == typeof(CommandDetachCitation))
                {
                    var command = new CommandDetachCitation(owner, id, scope: scope);
                    command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("SLDF",
                                                                                CommandCreatorHelper.ToFunctionNode(Function.IDENTIFY, fact?.Type?.Label ?? string.Empty)));

                    return command;
                }

                else if (typeof(T) == typeof(CommandAttachMultipleCitations))
                {
                    // The object built for the multiple-attach type is a CommandAttachCitation
                    // carrying the multiple-attach template.
                    var command = new CommandAttachCitation(owner, id, scope: scope);
                    command.SetTitleAndDescription(name, CommandCreatorHelper.ToTemplateNode("SLCFM",
                                                                                CommandCreatorHelper.ToFunctionNode(Function.IDENTIFY, fact?.Type?.Label ?? string.Empty)));

                    return command;
                }

            }
            catch
            {
                // Disposes the scope only when building throws, so an opened scope is not left
                // behind; the exception is then rethrown unchanged.
                scope?.Dispose();

                throw;
            }

            return null;
        }

        public static CommandAttachCitation Create(IFactContainer factOwner)
        {
            // Attaches with no fact, so the fact label in the description becomes an empty string.
            return Create<CommandAttachCitation>(factOwner, null) as CommandAttachCitation;
        }

        /// <summary>
        /// Returns the owner kind, the owner's ID cast to int, and its ToString text, which serves
        /// as the command title. A null owner falls to the default case, because type patterns
        /// never match null.
        /// </summary>
        private static (CommandOwner owner, int? Id, string name) GetOwnerInfo(IFactContainer factOwner)
        {
            switch (factOwner)
            {
                case IPerson person:
                    return (CommandOwner.PersonProperty, (int)person.ID, person.ToString()); 

                case IRelationship relationship:
                    return (CommandOwner.RelationshipProperty, (int)relationship.ID, relationship.ToString());

                default:
                    return (CommandOwner.Undefined, null, null);
            }
        }
    }
}
