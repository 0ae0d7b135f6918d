/*
 * Builds media command objects from a requested command type. Each Create overload compares
 * typeof(T) against known command classes in order and returns a configured instance, or null when
 * T matches none. Helpers construct the command with an owner and an operation type, then fill its
 * title and description through CommandCreatorHelper template nodes, choosing single-item or
 * count-based wording from the list size. Owner details for link and unlink come from
 * ExtractOwnerInfo, which maps a container, or a fact's owner, to a CommandOwner, an id and a
 * display name.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.Media;
using FTM.Data.Commands.TapMedia;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FTM.Data.Commands.CommandCreators
{
    /// <summary>
    /// CommandCreator that allow create specific media command.
    /// </summary>
    public static class MediaCommandCreator
    {
        /// <summary>
        /// Folder creation needs only a name, so it skips the type dispatch and returns the
        /// concrete command type.
        /// </summary>
        public static CommandCreateMediaFolder Create(string folderName)
        {
            return new CommandCreateMediaFolder(folderName);
        }
        /// <summary>
        /// The match is on exact type equality, so a subclass of a listed command falls through to
        /// null. Only link and unlink use mediaContainer, and only edit uses historyEnable and
        /// undoable.
        /// </summary>
        public static IMediaCommand? Create<T>(IList<IMedia> mediaList, IMediaContainer? mediaContainer = null, bool historyEnable = true, bool undoable = true) where T : class, IMediaCommand
        {
            if (typeof(T) == typeof(CommandAddMedia))
            {
                return GetAddMediaCommand(mediaList);
            }

            if (typeof(T) == typeof(CommandDeleteMedia))
            {
                return GetDeleteMediaCommand(mediaList);
            }

            if (typeof(T) == typeof(CommandEditMedia))
            {
                return GetEditMediaCommand(mediaList, historyEnable, undoable);
            }

            if (typeof(T) == typeof(CommandLinkMedia))
            {
                return GetLinkMediaCommand(mediaContainer, mediaList);
            }
            if (typeof(T) == typeof(CommandUnlinkMedia))
            {
                return GetUnlinkMediaCommand(mediaContainer, mediaList);
            }
            if (typeof(T) == typeof(CommandRenameMedia))
            {
                // Rename works on a single item: only the first element is used, and a null or
                // empty list passes null on.
                return GetRenameMediaCommand(mediaList?.FirstOrDefault());
            }

            if (typeof(T) == typeof(CommandRelinkMedia))
            {
                return GetRelinkMediaCommand(mediaList);
            }

            return null;
        }

        /// <summary>
        /// Only CommandLinkMedia is handled here; any other T returns null.
        /// </summary>
        public static IMediaCommand? Create<T>(IList<IMedia> mediaList, int countOfMediaOwnersList) where T : class, IMediaCommand
        {
            if (typeof(T) == typeof(CommandLinkMedia))
            {
                return GetLinkMediaCommandForMultipleOwners(countOfMediaOwnersList, mediaList);
            }

            return null;
        }

        /// <summary>
        /// These commands each take one media item and are built straight from it, with no title or
        /// description set in this class.
        /// </summary>
        public static IMediaCommand? Create<T>(IMedia media) where T : class, IMediaCommand
        {
            if (typeof(T) == typeof(CommandEditTapMediaBackground))
            {
                return GetEditTapMediaBackground(media);
            }
            if (typeof(T) == typeof(CommandReplaceTapMediaBackground))
            {
                return GetReplaceTapMediaBackground(media);
            }
            if (typeof(T) == typeof(CommandRestoreTapMediaBackground))
            {
                return GetRestoreTapMediaBackground(media);
            }
            if (typeof(T) == typeof(CommandMoveTapMediaSoundSpot))
            {
                return GetMoveTapMediaSoundSpot(media);
            }
            if (typeof(T) == typeof(CommandResizeTapMediaSoundSpot))
            {
                return GetResizeTapMediaSoundSpot(media);
            }
            if (typeof(T) == typeof(CommandEditTapMediaTranscription))
            {
                return GetEditTapMediaTranscription(media);
            }

            return null;
        }
        /// <summary>
        /// The person may be null and is handed to the command unchanged; any T other than the two
        /// listed returns null.
        /// </summary>
        public static IMediaCommand? Create<T>(IMedia media, IPerson? person) where T : class, IMediaCommand
        {
            if (typeof(T) == typeof(CommandRemovePersonTapMedia))
            {
                return new CommandRemovePersonTapMedia(media, person);
            }
            if (typeof(T) == typeof(CommandAssignPersonTapMedia))
            {
                return new CommandAssignPersonTapMedia(media, person);
            }

            return null;
        }

        /// <summary>
        /// This forwards to the list overload with a null list and default flags. When a branch
        /// matches, the returned object is an instance of T itself, so the cast holds; when none
        /// matches, the result is null.
        /// </summary>
        public static IMediaCommandPostUpdate? Create<T>() where T : class, IMediaCommandPostUpdate
        {
            return (IMediaCommandPostUpdate?)Create<T>(mediaList: null, mediaContainer: null, historyEnable: true, undoable: true);
        }

        // local
        private static CommandAddMedia GetAddMediaCommand(IList<IMedia> mediaList)
        {
            // The owner is Media with no id. The list reaches the command through UpdateCommand,
            // not through the constructor.
            var command = new CommandAddMedia(owner: CommandOwner.Media, ownerId: null, commandType: CommandOperationType.Add);
            InitializeAddMediaCommand(command, mediaList);
            return command;
        }
        private static void InitializeAddMediaCommand(CommandAddMedia command, IList<IMedia> mediaList)
        {
            command?.UpdateCommand(mediaList);
        }
        private static CommandDeleteMedia GetDeleteMediaCommand(IList<IMedia> mediaList)
        {
            var command = new CommandDeleteMedia(owner: CommandOwner.Media, ownerId: null, commandType: CommandOperationType.Delete);
            InitializeDeleteMediaCommand(command, mediaList);
            return command;
        }
        /// <summary>
        /// With exactly one item, the title is that item's owner node, the description is MFD with
        /// its caption or file name, and OwnerId becomes its ID. Any other count uses the generic
        /// MF title and MFDC with the count and leaves OwnerId null. For example, three items give
        /// MFDC with 3, and an empty list gives MFDC with 0.
        /// </summary>
        private static void InitializeDeleteMediaCommand(CommandBoundary command, IList<IMedia> mediaList)
        {
            if (command == null)
            {
                return;
            }

            var mediaCount = mediaList.Count;
            if (mediaCount == 1)
            {
                var media = mediaList.First();
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(media),
                    CommandCreatorHelper.ToTemplateNode("MFD", GetMediaName(media)));
                command.OwnerId = (int)media.ID;
            }
            else
            {
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("MF"),
                    CommandCreatorHelper.ToTemplateNode("MFDC", mediaCount));
            }
        }
        private static IMediaCommand GetLinkMediaCommand(IMediaContainer? mediaContainer, IList<IMedia> mediaList)
        {
            // The owner, id and name come from the container; a null or unrecognised container
            // yields None, a null id and the generic title.
            var (owner, ownerId, ownerName) = ExtractOwnerInfo(mediaContainer);

            var command = new CommandLinkMedia(owner: owner, ownerId: ownerId, commandType: CommandOperationType.Update);
            // More than one item gives MFL with the count. One item gives MLC with that item's
            // text, and an empty list gives MLC with an empty string.
            CommandCreatorHelper.SetTitleAndDescription(command, GenerateTitleByOwnerName(ownerName),
                mediaList.Count > 1
                    ? CommandCreatorHelper.ToTemplateNode("MFL", mediaList.Count)
                    : CommandCreatorHelper.ToTemplateNode("MLC", mediaList.FirstOrDefault()?.ToString() ?? string.Empty));
            return command;
        }
        private static IMediaCommand GetLinkMediaCommandForMultipleOwners(int countOfOwners,
            IList<IMedia> mediaList)
        {
            // With several owners there is no single owner to record, so the owner is None, the id
            // is null and the title is the generic MF node; the description follows the same count
            // rule as a single-owner link.
            var command = new CommandLinkMedia(owner: CommandOwner.None, ownerId: null, commandType: CommandOperationType.Update);
            CommandCreatorHelper.SetTitleAndDescription(command, GenerateTitleByOwnerName(null),
                mediaList.Count > 1
                    ? CommandCreatorHelper.ToTemplateNode("MFL", mediaList.Count)
                    : CommandCreatorHelper.ToTemplateNode("MLC", mediaList.FirstOrDefault()?.ToString() ?? string.Empty));
            return command;
        }

        private static IMediaCommand GetUnlinkMediaCommand(IMediaContainer? mediaContainer, IList<IMedia> mediaList)
        {
            var (owner, ownerId, ownerName) = ExtractOwnerInfo(mediaContainer);

            // Unlink mirrors link, using MFU for several items and MLD for one or none.
            var command = new CommandUnlinkMedia(owner: owner, ownerId: ownerId, commandType: CommandOperationType.Update);
            CommandCreatorHelper.SetTitleAndDescription(command, GenerateTitleByOwnerName(ownerName),
                    mediaList.Count > 1
                        ? CommandCreatorHelper.ToTemplateNode("MFU", mediaList.Count)
                        : CommandCreatorHelper.ToTemplateNode("MLD", mediaList.FirstOrDefault()?.ToString() ?? string.Empty));
            return command;
        }
        /// <summary>
        /// A known owner name becomes the title node. A null name means no recognised owner, and
        /// the generic MF template is used.
        /// </summary>
        private static BaseNode GenerateTitleByOwnerName(string? ownerName)
        {
            return ownerName != null 
                ? CommandCreatorHelper.ToOwnerNode(ownerName) 
                : CommandCreatorHelper.ToTemplateNode("MF");
        }
        /// <summary>
        /// The cases are tested in order, so a container that implements several of these
        /// interfaces maps to its first match: person, then source, then citation, then fact. Any
        /// other value, including null, falls to the final (None, null, null).
        /// </summary>
        private static (CommandOwner Owner, int? OwnerId, string? OwnerName) ExtractOwnerInfo(IMediaContainer? mediaContainer)
        {
            switch (mediaContainer)
            {
                case IPerson person:
                    return (CommandOwner.Person, (int)person.ID, person.ToString());
                case ISource source:
                    return (CommandOwner.Source, (int)source.ID, source.ToString());
                case ICitation citation:
                    return (CommandOwner.Citation, (int)citation.ID, citation.ToString());
                case IFact fact:
                    // Owner of the fact can be IPerson or IRelationship, based on it determine CommandOwner value and ownerId
                    switch ((fact as IOwned)?.Owner)
                    {
                        case IPerson factOwner:
                            return (CommandOwner.Person, (int)factOwner.ID, factOwner.ToString());
                        case IRelationship relationshipOwner:
                            return (CommandOwner.Relationship, (int)relationshipOwner.ID, relationshipOwner.ToString());
                    }

                    // A fact that is not IOwned, or whose owner is neither a person nor a
                    // relationship, reaches this break and gets the None result.
                    break;
            }

            return (CommandOwner.None, null, null);
        }
        /// <summary>
        /// A null media gives a null owner id and a null title node; the description is MFRM in
        /// either case.
        /// </summary>
        private static IMediaCommand GetRenameMediaCommand(IMedia? media)
        {
            var command = new CommandRenameMedia(owner: CommandOwner.Media, ownerId: (int?)media?.ID, commandType: CommandOperationType.Update);
            CommandCreatorHelper.SetTitleAndDescription(command, media != null ? CommandCreatorHelper.ToOwnerNode(media.Caption) : null,
                CommandCreatorHelper.ToTemplateNode("MFRM"));
            return command;
        }
        #region EditMedia local
        /// <summary>
        /// Edit has no owner; the two flags become the command's undoable and history settings, and
        /// the list goes in through UpdateCommand.
        /// </summary>
        private static IMediaCommand GetEditMediaCommand(IList<IMedia> mediaList, bool historyEnable = true, bool undoable = true)
        {
            var command = new CommandEditMedia(isUndoableCommand: undoable, historyEnable: historyEnable, owner: null, ownerId: null, commandType: CommandOperationType.Update);
            InitializeEditMediaCommand(command, mediaList);
            return command;
        }
        private static void InitializeEditMediaCommand(CommandEditMedia command, IList<IMedia> mediaList)
        {
            command?.UpdateCommand(mediaList);
        }
        #endregion

        #region RelinkMedia local
        private static IMediaCommand GetRelinkMediaCommand(IList<IMedia> mediaList)
        {
            var command = new CommandRelinkMedia(owner: CommandOwner.Media, ownerId: null, commandType: CommandOperationType.Update);
            InitializeRelinkMediaCommand(command, mediaList);
            return command;
        }
        /// <summary>
        /// With exactly one item, the title is its owner node, the description is MFR, and OwnerId
        /// becomes its ID. Any other count uses the MF title and MFFR with the count, so two items
        /// give MFFR with 2 and OwnerId stays null.
        /// </summary>
        private static void InitializeRelinkMediaCommand(CommandBoundary command, IList<IMedia> mediaList)
        {
            if (command == null)
            {
                return;
            }

            var mediaCount = mediaList.Count;
            if (mediaCount == 1)
            {
                var media = mediaList.First();
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(media), CommandCreatorHelper.ToTemplateNode("MFR"));
                command.OwnerId = (int)media.ID;
            }
            else
            {
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("MF"), CommandCreatorHelper.ToTemplateNode("MFFR", mediaCount));
            }
        }
        #endregion

        // TapMedia
        private static IMediaCommand GetEditTapMediaBackground(IMedia media) =>
            new CommandEditTapMediaBackground(media);
        private static IMediaCommand GetReplaceTapMediaBackground(IMedia media) =>
            new CommandReplaceTapMediaBackground(media);
        private static IMediaCommand GetRestoreTapMediaBackground(IMedia media) =>
            new CommandRestoreTapMediaBackground(media);
        private static IMediaCommand GetMoveTapMediaSoundSpot(IMedia media) =>
            new CommandMoveTapMediaSoundSpot(media);
        private static IMediaCommand GetResizeTapMediaSoundSpot(IMedia media) =>
            new CommandResizeTapMediaSoundSpot(media);
        private static IMediaCommand GetEditTapMediaTranscription(IMedia media) =>
            new CommandEditTapMediaTranscription(media);
        /// <summary>
        /// A non-empty caption wins. Otherwise the name part of Filename is used, so pics/photo.jpg
        /// gives photo.jpg, and a null Filename gives null from Path.GetFileName.
        /// </summary>
        private static string GetMediaName(IMedia media)
        {
            if (!string.IsNullOrEmpty(media.Caption))
                return media.Caption;

            return Path.GetFileName(media.Filename);
        }
    }
}
