/*
 * Declares the boundary commands for sources and citations, each built on the current command
 * manager with its owner data. Most are markers with no behaviour, and two of them fix their
 * operation type and take no owner ID. Create and edit kinds share a base whose UpdateCommand,
 * called after construction, sets the owner ID and a plain-text title, then lets the subclass set
 * a fixed description. Attach and detach citation commands take an IDisposable title scope and
 * dispose it when the command itself is disposed; attach can also describe itself from a fact's
 * type label.
 */
using FTM.Shared.Commands;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using System;
using FTM.Data.Commands.CommandCreators;

namespace FTM.Data.Commands.Sources
{
    /// <summary>
    /// Plain marker boundary; owner, owner ID and operation type pass straight to the base.
    /// </summary>
    public class CommandAttachMultipleCitations : CommandBoundary, ISourceCommand
    {
        internal CommandAttachMultipleCitations(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
                    : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {

        }
    }

    public class CommandCopyMultipleCitations : CommandBoundary, ISourceCommand
    {
        internal CommandCopyMultipleCitations(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
                   : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {

        }
    }

    /// <summary>
    /// Shared base for create and edit kinds whose text is set after construction from the saved
    /// item's ID and name.
    /// </summary>
    public abstract class CommandCreateEditSourceBase : CommandBoundary, ISourceCommandPostUpdate
    {
        protected CommandCreateEditSourceBase(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        /// <summary>
        /// Overwrites the owner ID, sets the title from the name converted from RTF to plain text,
        /// then has the subclass set its description.
        /// </summary>
        public void UpdateCommand(int id, string name)
        {
            OwnerId = id;
            CommandCreatorHelper.SetTitle(this, name.RTFToPlainText(true));
            // Called last, so the description is set after the new owner ID and title are in
            // place.
            UpdateCommandDescription();
        }

        /// <summary>
        /// Each subclass sets one fixed description template with no arguments.
        /// </summary>
        protected abstract void UpdateCommandDescription();
    }

    public class CommandDeleteMultipleCitation : CommandBoundary, ISourceCommand
    {
        /// <summary>
        /// Takes no owner ID or operation type; the type is always Delete.
        /// </summary>
        internal CommandDeleteMultipleCitation(CommandOwner? owner)
            : base(manager: CommandManager.Current, owner: owner, commandType: CommandOperationType.Delete)
        {
        }
    }

    /// <summary>
    /// Description is fixed; the title and owner ID still come from the base UpdateCommand.
    /// </summary>
    public class CommandEditCitationReferenceNote : CommandCreateEditSourceBase
    {
        internal CommandEditCitationReferenceNote(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(owner, ownerId, commandType)
        {
        }

        protected override void UpdateCommandDescription()
        {
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("SCURN"));
        }
    }

    public class CommandLinkMultipleCitations : CommandBoundary, ISourceCommand
    {
        /// <summary>
        /// Like the multiple delete, it takes no owner ID and always uses the Edit type.
        /// </summary>
        internal CommandLinkMultipleCitations(CommandOwner? owner)
            : base(manager: CommandManager.Current, owner: owner, commandType: CommandOperationType.Edit)
        {
        }
    }

    public class CommandReplaceSource : CommandBoundary, ISourceCommand
    {
        internal CommandReplaceSource(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }
    }

    public class CommandRateSource : CommandBoundary, ISourceCommand
    {
        internal CommandRateSource(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }
    }

    /// <summary>
    /// Holds a title scope handed in by its creator and ends it when this command is disposed.
    /// </summary>
    public class CommandAttachCitation : CommandBoundary, ISourceCommand
    {
        /// <summary>
        /// Owned by this command from construction and set to null once disposed, so it is released
        /// at most once.
        /// </summary>
        private IDisposable _commandOwnerTitleScope;

        internal CommandAttachCitation(CommandOwner? owner, int? ownerId, CommandOperationType? commandType, IDisposable commandOwnerTitleScope)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
            _commandOwnerTitleScope = commandOwnerTitleScope;
        }

        public void Update(IFact fact)
        {
            // A null fact or fact type gives an empty label, so the description is still set.
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("SLCF", 
                  CommandCreatorHelper.ToFunctionNode(FTM.Data.CommandDescription.Nodes.Function.LocalizedFactType, fact?.Type?.Label ?? string.Empty)));
        }

        /// <summary>
        /// Disposes the scope a single time; later calls find the field null and do nothing.
        /// </summary>
        protected override void OnDisposed()
        {
            if (_commandOwnerTitleScope != null)
            {
                _commandOwnerTitleScope.Dispose();
                _commandOwnerTitleScope = null;
            }
        }
    }

    public class CommandCopyCitation : CommandBoundary, ISourceCommand
    {
        internal CommandCopyCitation(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }
    }

    public class CommandCreateCitation : CommandCreateEditSourceBase
    {
        internal CommandCreateCitation(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(owner, ownerId, commandType)
        {
        }

        protected override void UpdateCommandDescription()
        {
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("SCC"));
        }
    }

    public class CommandCreateSource : CommandCreateEditSourceBase
    {
        internal CommandCreateSource(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(owner, ownerId, commandType)
        {
        }

        protected override void UpdateCommandDescription()
        {
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("MSC"));
        }
    }

    public class CommandDeleteCitation : CommandBoundary, ISourceCommand
    {
        internal CommandDeleteCitation(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }
    }

    public class CommandDeleteSource : CommandBoundary, ISourceCommand
    {
        internal CommandDeleteSource(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }
    }

    /// <summary>
    /// Same scope handling as the attach command, without a description update.
    /// </summary>
    public class CommandDetachCitation : CommandBoundary, ISourceCommand
    {
        private IDisposable _commandOwnerTitleScope;

        internal CommandDetachCitation(CommandOwner? owner, int? ownerId, CommandOperationType? commandType, IDisposable commandOwnerTitleScope)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
            _commandOwnerTitleScope = commandOwnerTitleScope;
        }

        protected override void OnDisposed()
        {
            if (_commandOwnerTitleScope != null)
            {
                _commandOwnerTitleScope.Dispose();
                _commandOwnerTitleScope = null;
            }
        }
    }

    public class CommandEditCitation : CommandCreateEditSourceBase
    {
        internal CommandEditCitation(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(owner, ownerId, commandType)
        {
        }

        protected override void UpdateCommandDescription()
        {
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("SCE"));
        }
    }

    public class CommandEditSource : CommandCreateEditSourceBase
    {
        internal CommandEditSource(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(owner, ownerId, commandType)
        {
        }

        protected override void UpdateCommandDescription()
        {
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("MSE"));
        }
    }

    public class CommandReplaceCitation : CommandBoundary, ISourceCommand
    {
        internal CommandReplaceCitation(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }
    }
}
