using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.Media;
using FTM.Data.Commands.TapMedia;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FTM.Data.Commands.CommandCreators
{
    /// <summary>
    /// Picks a concrete command by comparing typeof(T) exactly, so a subclass of a listed command
    /// type matches no branch and yields null.
    /// </summary>
    public static class MediaCommandCreator
    {   /// <summary>
        /// Creates a media command.
        /// </summary>
        /// <param name="mediaList">The media list.</param>
        /// <param name="mediaContainer">The media container.</param>
        public static IMediaCommand Create<T>(IList<IMedia> mediaList, IMediaContainer? mediaContainer = null, bool historyEnable = true, bool undoable = true) where T : class, IMediaCommand
        {
            // Add
            if (typeof(T) == typeof(CommandAddMedia))
                return GetAddMediaCommand(mediaList);
            // Delete
            else if (typeof(T) == typeof(CommandDeleteMedia))
                return GetDeleteMediaCommand(mediaList);
            // Edit
            else if (typeof(T) == typeof(CommandEditMedia))
                return GetEditMediaCommand(mediaList, historyEnable, undoable);
            // Link
            else if (typeof(T) == typeof(CommandLinkMedia))
                return GetLinkMediaCommand(mediaContainer, mediaList);
            // Unlink
            else if (typeof(T) == typeof(CommandUnlinkMedia))
                return GetUnlinkMediaCommand(mediaContainer, mediaList);
            // Rename
            else if (typeof(T) == typeof(CommandRenameMedia))
                return GetRenameMediaCommand(mediaList?.FirstOrDefault());
            // Relink
            else if (typeof(T) == typeof(CommandRelinkMedia))
                return GetRelinkMediaCommand(mediaList);
            // No branch matched T, so callers get null despite the non-nullable return; the
            // null-forgiving operator only silences the warning.
            return null!;
        }
        /// <summary>
        /// Only CommandLinkMedia is supported by this overload; any other T yields null.
        /// </summary>
        public static IMediaCommand Create<T>(IList<IMedia> mediaList, int countOfMediaOwnersList) where T : class, IMediaCommand
        {
            // Link
            if (typeof(T) == typeof(CommandLinkMedia))
                return GetLinkMediaCommandForMultipleOwners(countOfMediaOwnersList, mediaList);
            return null!;
        }
        /// <summary>
        /// Create media TAP backupd commands
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="media"><see cref="IMedia"/>extended property will be used so this type of object is expected</param>
        public static IMediaCommand Create<T>(IMedia media) where T : class, IMediaCommand
        {
            // Edit TAP media background
            if (typeof(T) == typeof(CommandEditTapMediaBackground))
                return GetEditTapMediaBackground(media);
            // Replace TAP media background
            else if (typeof(T) == typeof(CommandReplaceTapMediaBackground))
                return GetReplaceTapMediaBackground(media);
            // Restore TAP media background
            else if (typeof(T) == typeof(CommandRestoreTapMediaBackground))
                return GetRestoreTapMediaBackground(media);
            // Move TAP media sound spot
            else if(typeof(T) == typeof (CommandMoveTapMediaSoundSpot))
                return GetMoveTapMediaSoundSpot(media);
            // Resize TAP media sound spot
            else if (typeof(T) == typeof (CommandResizeTapMediaSoundSpot))
                return GetResizeTapMediaSoundSpot(media);
            // Edit TAP media transcription
            else if (typeof(T) == typeof(CommandEditTapMediaTranscription))
                return GetEditTapMediaTranscription(media);
            return null;
        }
        /// <summary>
        /// Creates a media command.
        /// </summary>
#pragma warning disable CS8603 // Possible null reference return.
        public static IMediaCommandPostUpdate Create<T>() where T : class, IMediaCommandPostUpdate => (IMediaCommandPostUpdate)Create<T>(null, null, true, true);
        #region private methods
        /// <summary>
        /// Gets the Media add command.
        /// </summary>
        /// <param name="mediaList">The media list.</param>
        private static CommandAddMedia GetAddMediaCommand(IList<IMedia> mediaList)
        {
            // The owner id starts null and the title is left to UpdateCommand, which gets the
            // whole list.
            CommandAddMedia retVal = new CommandAddMedia(CommandOwner.Media, null, CommandOperationType.INSERT);
            InitializeAddMediaCommand(retVal, mediaList);
            return retVal;
        }
        /// <summary>
        /// Initializes the Media add command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="mediaList">The media list.</param>
        private static void InitializeAddMediaCommand(CommandAddMedia command, IList<IMedia> mediaList) => command?.UpdateCommand(mediaList);

        /// <summary>
        /// Gets delete Media command.
        /// </summary>
        /// <param name="mediaList">The Media list.</param>
        /// <returns>A instance of <see cref="CommandDeleteMedia" /> class.</returns>
        private static CommandDeleteMedia GetDeleteMediaCommand(IList<IMedia> mediaList)
        {
            CommandDeleteMedia retVal = new CommandDeleteMedia(CommandOwner.Media, null, CommandOperationType.DELETE);
            InitializeDeleteMediaCommand(retVal, mediaList);
            return retVal;
        }

        /// <summary>
        /// Initializes the delete Media command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="mediaList">The Media list.</param>
        private static void InitializeDeleteMediaCommand(CommandBoundary command, IList<IMedia> mediaList)
        {
            if (command == null)
                return;
            // Only a count of exactly 1 gets the per-item title with OwnerId set; zero items fall
            // through to the multi-item branch, so an empty list yields a "MFDC" description with
            // count 0 rather than an exception.
            int cMediaList = mediaList.Count;
            if (cMediaList == 1)
            {
                var Media = mediaList.First();
                // The description names the media by caption, or by file name when the caption is
                // empty (see GetMediaName).
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(Media), CommandCreatorHelper.ToTemplateNode("MFD", GetMediaName(Media)));
                // The cast assumes the media ID fits in an int; a larger value wraps or throws
                // depending on the checked context.
                command.OwnerId = (int)Media.ID;
            }
            else
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("MF"), CommandCreatorHelper.ToTemplateNode("MFDC", cMediaList));
        }

        /// <summary>
        /// Gets link Media command.
        /// </summary>
        /// <param name="mediaContainer">The media parent.</param>
        /// <returns>A instance of <see cref="CommandLinkMedia" /> class.</returns>
        private static IMediaCommand GetLinkMediaCommand(IMediaContainer mediaContainer, IList<IMedia> mediaList)
        {
            var (owner, ownerId, ownerName) = ExtractOwnerInfo(mediaContainer);
            CommandLinkMedia retVal = new CommandLinkMedia(owner, ownerId, CommandOperationType.UPDATE);
            // Title falls back to the generic "MF" template when the container is not a person,
            // source or citation, because ExtractOwnerInfo then returns a null name. With 2+ items
            // the description carries the count; with 0 or 1 it carries the first item's text, or
            // an empty string when the list is empty.
            CommandCreatorHelper.SetTitleAndDescription(retVal, GenerateTitleByOwnerName(ownerName), mediaList.Count > 1 ? CommandCreatorHelper.ToTemplateNode("MFL", mediaList.Count) : CommandCreatorHelper.ToTemplateNode("MLC", mediaList.FirstOrDefault()?.ToString() ?? string.Empty));
            return retVal;
        }
        /// <summary>
        /// Used for Source and Citations, where the command has no specific owner
        /// </summary>
        private static IMediaCommand GetLinkMediaCommandForMultipleOwners(int countOfOwners, IList<IMedia> mediaList)
        {
            // No container is available here, so the owner is Empty with no id and the title is
            // always the generic one; countOfOwners is not used in building the command.
            CommandLinkMedia retVal = new CommandLinkMedia(CommandOwner.Empty, null, CommandOperationType.UPDATE);
            CommandCreatorHelper.SetTitleAndDescription(retVal, GenerateTitleByOwnerName(null), mediaList.Count > 1 ? CommandCreatorHelper.ToTemplateNode("MFL", mediaList.Count) : CommandCreatorHelper.ToTemplateNode("MLC", mediaList.FirstOrDefault()?.ToString() ?? string.Empty));
            return retVal;
        }
        /// <summary>
        /// Gets unlink Media command.
        /// </summary>
        /// <param name="mediaContainer">The media parent.</param>
        /// <returns>A instance of <see cref="CommandUnlinkMedia" /> class.</returns>
        private static IMediaCommand GetUnlinkMediaCommand(IMediaContainer mediaContainer, IList<IMedia> mediaList)
        {
            var (owner, ownerId, ownerName) = ExtractOwnerInfo(mediaContainer);
            CommandUnlinkMedia retVal = new CommandUnlinkMedia(owner, ownerId, CommandOperationType.UPDATE);
            CommandCreatorHelper.SetTitleAndDescription(retVal, GenerateTitleByOwnerName(ownerName), mediaList.Count > 1 ? CommandCreatorHelper.ToTemplateNode("MFU", mediaList.Count) : CommandCreatorHelper.ToTemplateNode("MLD", mediaList.FirstOrDefault()?.ToString() ?? string.Empty));
            return retVal;
        }
        /// <summary>
        /// Generate title by given owner name
        /// </summary>
        private static BaseNode GenerateTitleByOwnerName(string ownerName)=> ownerName != null ? CommandCreatorHelper.ToOwnerNode(ownerName) : CommandCreatorHelper.ToTemplateNode("MF");

        /// <summary>
        /// Maps the container to the owner recorded on the command. Anything other than a person,
        /// source or citation, including null, becomes Empty with no id and a null name.
        /// </summary>
        private static (CommandOwner owner, int? ownerId, string ownerName) ExtractOwnerInfo(IMediaContainer mediaContainer)
        {
            switch (mediaContainer)
            {
                // Order matters if one object implements several of these interfaces: the first
                // matching case wins, so a container that is both a person and a source is
                // recorded as a person.
                case IPerson person:
                    return (CommandOwner.Person, (int)person.ID, person.ToString());
                case ISource source:
                    return (CommandOwner.Source, (int)source.ID, source.ToString());
                case ICitation citation:
                    return (CommandOwner.Citation, (int)citation.ID, citation.ToString());
                default:
                    return (CommandOwner.Empty, null, null);
            }
        }
        
        /// <summary>
        /// Gets rename media command
        /// </summary>
        private static CommandRenameMedia GetRenameMediaCommand(IMedia media)
        {
            // A null media still builds a command, with a null owner id and a null title node,
            // instead of throwing.
            CommandRenameMedia command = new CommandRenameMedia(CommandOwner.Media, (int?)media?.ID, CommandOperationType.UPDATE);
            CommandCreatorHelper.SetTitleAndDescription(command, media != null ? CommandCreatorHelper.ToOwnerNode(media.Caption) : null, CommandCreatorHelper.ToTemplateNode("MFRM"));
            return command;
        }

        /// <summary>
        /// Gets edit Media command.
        /// </summary>
        /// <param name="mediaList">The Media list.</param>
        /// <returns>A instance of <see cref="CommandEditMedia" /> class.</returns>
        private static CommandEditMedia GetEditMediaCommand(IList<IMedia> mediaList, bool historyEnable = true, bool undoable = true)
        {
            // Unlike the other builders, the owner and owner id are left null here; the title and
            // description are set by UpdateCommand on the command itself.
            CommandEditMedia retVal = new CommandEditMedia(undoable, historyEnable, null, null, CommandOperationType.UPDATE);
            InitializeEditMediaCommand(retVal, mediaList);
            return retVal;
        }

        /// <summary>
        /// Initializes the edit Media command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="mediaList">The Media list.</param>
        private static void InitializeEditMediaCommand(CommandEditMedia? command, IList<IMedia> mediaList) => command?.UpdateCommand(mediaList);

        /// <summary>
        /// Gets relink Media command.
        /// </summary>
        /// <param name="mediaList">The Media list.</param>
        /// <returns>A instance of <see cref="CommandRelinkMedia" /> class.</returns>
        private static CommandRelinkMedia GetRelinkMediaCommand(IList<IMedia> mediaList)
        {
            CommandRelinkMedia retVal = new CommandRelinkMedia(CommandOwner.Media, null, CommandOperationType.UPDATE);
            InitializeRelinkMediaCommand(retVal, mediaList);
            return retVal;
        }

        /// <summary>
        /// Initializes the relink Media command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="mediaList">The Media list.</param>
        private static void InitializeRelinkMediaCommand(CommandBoundary command, IList<IMedia> mediaList)
        {
            if (command == null)
                return;
            // Same split as the delete initializer: one item sets OwnerId and a per-item title,
            // while zero or several items share the generic "MF" title with the count in the
            // description.
            int cMediaList = mediaList.Count;
            if (cMediaList == 1)
            {
                var Media = mediaList.First();
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(Media), CommandCreatorHelper.ToTemplateNode("MFR"));
                command.OwnerId = (int)Media.ID;
            }
            else
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("MF"), CommandCreatorHelper.ToTemplateNode("MFFR", cMediaList));
        }
        /// <summary>
        /// Gets edit tap media background command.
        /// </summary>
        private static IMediaCommand GetEditTapMediaBackground(IMedia media) => new CommandEditTapMediaBackground(media);

        /// <summary>
        /// Gets replace image content tap media background command.
        /// </summary>
        private static IMediaCommand GetReplaceTapMediaBackground(IMedia media) => new CommandReplaceTapMediaBackground(media);

        /// <summary>
        /// Gets restore default tap media background command.
        /// </summary>
        private static IMediaCommand GetRestoreTapMediaBackground(IMedia media) => new CommandRestoreTapMediaBackground(media);
        /// <summary>
        /// Gets move sound spot tap media command.
        /// </summary>
        private static IMediaCommand GetMoveTapMediaSoundSpot(IMedia media) => new CommandMoveTapMediaSoundSpot(media);
        /// <summary>
        /// Gets resize sound spot tap media command.
        /// </summary>
        private static IMediaCommand GetResizeTapMediaSoundSpot(IMedia media) => new CommandResizeTapMediaSoundSpot(media);
        /// <summary>
        /// Gets edit tap media transcription command.
        /// </summary>
        private static IMediaCommand GetEditTapMediaTranscription(IMedia media) => new CommandEditTapMediaTranscription(media);

        /// <summary>
        /// Prefers the caption; for example, an empty caption with Filename "C:\pics\a.jpg" gives
        /// "a.jpg". A null Filename gives null, from Path.GetFileName.
        /// </summary>
        private static string GetMediaName(IMedia media)
        {
            if (!string.IsNullOrEmpty(media.Caption))
            {
                return media.Caption;
            }
            return Path.GetFileName(media.Filename);
        }
        #endregion
    }
}
