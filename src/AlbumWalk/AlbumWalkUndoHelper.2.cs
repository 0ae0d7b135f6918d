/*
 * Records undoable edits to the center, radius and transcript text of spots in a tap media file's
 * story. Each public Register or Apply method first finds the spot or its metadata through the tap
 * file pool and returns quietly when it is missing. It then builds a getter and setter that
 * capture only the spot id, opens a media command of a matching type and adds a change-data
 * command to it. The setters write through the current tap file and save its story. The transcript
 * setter also refreshes the media's modified time and file hash.
 */
using System;
using System.Linq;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.TapMedia;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.AlbumWalk
{
    public static class AlbumWalkUndoHelper
    {
        /// <summary>
        /// The pool is indexed by the media itself; the helpers below treat a null tap file as not
        /// found rather than failing.
        /// </summary>
        public static IAlbumWalkTapFile FindTapFile(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia)
        {
            return tapFilePool[tapMedia];
        }

        /// <summary>
        /// String == is ordinal, so ids must match exactly; with duplicate ids the first metadata
        /// in story order wins, and a null tap file or no match gives null.
        /// </summary>
        private static IAWSpotMetadata FindSpotMetadata(IAlbumWalkTapFile albumWalkTapFile, string spotId)
        {
            if (albumWalkTapFile == null)
            {
                return null;
            }

            return albumWalkTapFile.Story.SpotMetadatas.FirstOrDefault(spotMetadata => spotMetadata.Id == spotId);
        }

        /// <summary>
        /// Chaining the pool lookup into the spot search means every call sees whichever tap file
        /// the pool holds at that moment.
        /// </summary>
        private static IAWSpot FindSpot(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId)
        {
            return FindSpot(FindTapFile(tapFilePool, tapMedia), spotId);
        }

        /// <summary>
        /// Same search as for metadata but over Story.Spots: the first exact id match wins, and
        /// null comes back when nothing matches.
        /// </summary>
        private static IAWSpot FindSpot(IAlbumWalkTapFile albumWalkTapFile, string spotId)
        {
            if (albumWalkTapFile == null)
            {
                return null;
            }

            return albumWalkTapFile.Story.Spots.FirstOrDefault(spot => spot.Id == spotId);
        }

        public static IAWSpotMetadata FindSpotMetadata(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId)
        {
            return FindSpotMetadata(FindTapFile(tapFilePool, tapMedia), spotId);
        }

        /// <summary>
        /// Two-value overload: nothing is read or compared here, and the caller's old and new
        /// centers go, with the setter, to a delayed change command inside a move-sound-spot
        /// command.
        /// </summary>
        public static void RegisterCenterChange(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, string oldValue, string newValue)
        {
            var spot = FindSpot(tapFilePool, tapMedia, spotId);
            if (spot == null)
                return;

            // This variable holds the setter, which is what the delayed command receives.
            var getter = GetCenterSetter(tapFilePool, tapMedia, spot);
            // The media command is disposed at the end of the block, and the change is added only
            // when it is a CommandBoundary.
            using (var command = MediaCommandCreator.Create<CommandMoveTapMediaSoundSpot>(tapMedia))
            {
                var cmd = new FtmDelayedChangeDataCommand<string>(getter, oldValue, newValue);
                (command as CommandBoundary)?.Add(cmd);
            }
        }

        /// <summary>
        /// One-value overload: it reads the current center and records a change command only when
        /// the value really differs; the command is added but not executed here.
        /// </summary>
        public static void RegisterCenterChange(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, string newValue)
        {
            var spot = FindSpot(tapFilePool, tapMedia, spotId);
            if (spot == null)
                return;

            var getter = GetCenterGetter(tapFilePool, tapMedia, spot);
            var setter = GetCenterSetter(tapFilePool, tapMedia, spot);
            // A null center counts as empty, so setting "" on a spot with no center records
            // nothing.
            var oldValue = getter() ?? string.Empty;

            // The comparison is ordinal, so "A" to "a" counts as a change.
            if (string.Equals(oldValue, newValue, StringComparison.Ordinal))
            {
                return;
            }

            using (var command = MediaCommandCreator.Create<CommandMoveTapMediaSoundSpot>(tapMedia))
            {
                var cmd = new FtmChangeDataCommand<string>(getter, setter, newValue);
                (command as CommandBoundary)?.Add(cmd);
            }
        }

        /// <summary>
        /// Only the id is captured, so each call finds the tap file and spot again instead of
        /// reading the spot object found now; a spot missing at call time gives null. A null spot
        /// or a media without a file name yields a getter that always returns null.
        /// </summary>
        private static Func<string> GetCenterGetter(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, IAWSpot spot)
        {
            if (spot == null || string.IsNullOrEmpty(tapMedia?.Filename))
            {
                return () => null;
            }

            string activeSpotId = spot.Id;
            return () => FindSpot(tapFilePool, tapMedia, activeSpotId)?.Center;
        }

        /// <summary>
        /// Each call fetches the current tap file again, writes only while the spot still exists,
        /// and saves the story after the write. Without a spot or file name the setter does
        /// nothing.
        /// </summary>
        private static Action<string> GetCenterSetter(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, IAWSpot spot)
        {
            if (spot == null || string.IsNullOrEmpty(tapMedia?.Filename))
            {
                return _ => { };
            }

            string activeSpotId = spot.Id;
            return newCenter =>
            {
                var activeTapFile = FindTapFile(tapFilePool, tapMedia);

                // only set the center if the spot is not missing from the story
                if (FindSpot(activeTapFile, activeSpotId) == null)
                    return;

                activeTapFile.SetStorySpotCenter(activeSpotId, newCenter, false);
                activeTapFile.SaveStory();
            };
        }


        /// <summary>
        /// Radius counterpart of the two-value center overload, using a resize command; both radii
        /// come from the caller.
        /// </summary>
        public static void RegisterRadiusChange(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, double oldRadius, double newRadius)
        {
            var spot = FindSpot(tapFilePool, tapMedia, spotId);
            if (spot == null)
                return;

            var getter = GetRadiusSetter(tapFilePool, tapMedia, spot);
            using (var command = MediaCommandCreator.Create<CommandResizeTapMediaSoundSpot>(tapMedia))
            {
                var cmd = new FtmDelayedChangeDataCommand<double>(getter, oldRadius, newRadius);
                (command as CommandBoundary)?.Add(cmd);
            }
        }

        public static void RegisterRadiusChange(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, double newValue)
        {
            var spot = FindSpot(tapFilePool, tapMedia, spotId);
            if (spot == null)
                return;

            var getter = GetRadiusGetter(tapFilePool, tapMedia, spot);
            var setter = GetRadiusSetter(tapFilePool, tapMedia, spot);
            // The getter gives NaN when the spot can no longer be found, and NaN stops recording
            // below.
            var oldValue = getter();

            // double.Epsilon is the smallest positive double, so only an exact match is skipped:
            // 2.5 to 2.5 returns, while 2.5 to 2.5000001 records a resize.
            if (double.IsNaN(oldValue) || Math.Abs(oldValue - newValue) < double.Epsilon)
            {
                return;
            }

            using (var command = MediaCommandCreator.Create<CommandResizeTapMediaSoundSpot>(tapMedia))
            {
                var cmd = new FtmChangeDataCommand<double>(getter, setter, newValue);
                (command as CommandBoundary)?.Add(cmd);
            }
        }

        /// <summary>
        /// A null spot or empty file name gives a constant 0, while a spot missing at call time
        /// gives NaN; only NaN stops RegisterRadiusChange.
        /// </summary>
        private static Func<double> GetRadiusGetter(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, IAWSpot spot)
        {
            if (spot == null || string.IsNullOrEmpty(tapMedia?.Filename))
            {
                return () => 0d;
            }

            string activeSpotId = spot.Id;
            return () => FindSpot(tapFilePool, tapMedia, activeSpotId)?.Radius ?? double.NaN;
        }

        /// <summary>
        /// Mirrors the center setter: fetch the tap file again, skip when the spot is gone, write
        /// the radius, save the story.
        /// </summary>
        private static Action<double> GetRadiusSetter(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, IAWSpot spot)
        {
            if (spot == null || string.IsNullOrEmpty(tapMedia?.Filename))
            {
                return _ => { };
            }

            string activeSpotId = spot.Id;
            return newRadius =>
            {
                var activeTapFile = FindTapFile(tapFilePool, tapMedia);

                // only set the radius if the spot is not missing from the story
                if (FindSpot(activeTapFile, activeSpotId) == null)
                    return;

                activeTapFile.SetStorySpotRadius(activeSpotId, newRadius, false);
                activeTapFile.SaveStory();
            };
        }

        /// <summary>
        /// Works on spot metadata, not the spot, and unlike the center and radius methods it
        /// applies the new text itself before adding the command.
        /// </summary>
        public static void ApplyAndRegisterTranscriptChange(IAlbumWalkTapFilePool tapFilePool, IMedia media, string spotId, string newValue)
        {
            var spotMetadata = FindSpotMetadata(tapFilePool, media, spotId);
            if (spotMetadata == null)
                return;

            var getter = GetTranscriptGetter(tapFilePool, media, spotMetadata);
            var setter = GetTranscriptSetter(tapFilePool, media, spotMetadata);
            // A null transcript counts as empty, so an unchanged or empty-to-empty edit returns
            // before any command is created.
            var oldValue = getter() ?? string.Empty;
            if (string.Equals(oldValue, newValue, StringComparison.Ordinal))
            {
                return;
            }

            using (var command = MediaCommandCreator.Create<CommandEditTapMediaTranscription>(media))
            {
                var cmd = new FtmChangeDataCommand<string>(getter, setter, newValue);
                // Execute applies the new text now, through the setter below.
                cmd.Execute();
                (command as CommandBoundary)?.Add(cmd);
            }
        }

        /// <summary>
        /// Unlike the center and radius guards, this checks only that media is not null, not its
        /// file name; each call reads CitationText from the metadata found again by the captured
        /// id.
        /// </summary>
        private static Func<string> GetTranscriptGetter(IAlbumWalkTapFilePool tapFilePool, IMedia media, IAWAlbumMetadata metadata)
        {
            if (metadata == null || media == null)
            {
                return () => null;
            }

            string activeSpotId = metadata.Id;
            return () => FindSpotMetadata(tapFilePool, media, activeSpotId)?.CitationText;
        }

        /// <summary>
        /// Each call finds the metadata again in the current tap file and does nothing when it is
        /// gone.
        /// </summary>
        private static Action<string> GetTranscriptSetter(IAlbumWalkTapFilePool tapFilePool, IMedia media, IAWAlbumMetadata metadata)
        {
            if (metadata == null || media == null)
            {
                return _ => { };
            }

            string activeSpotId = metadata.Id;
            return x =>
            {
                var activeTapFile = FindTapFile(tapFilePool, media);
                var activeMetadata = FindSpotMetadata(activeTapFile, activeSpotId);
                if (activeMetadata == null)
                    return;

                activeMetadata.CitationText = x;
                activeTapFile.SaveStory();
                // The story is saved first, so the write time read here includes that save; the
                // hash update runs only when the media exposes a hash service.
                media.FileModifiedTime = System.IO.File.GetLastWriteTimeUtc(media.Filename);
                (media as IMediaServiceContainer)?.GetHashService()?.UpdateFileHash();
            };
        }
    }
}
