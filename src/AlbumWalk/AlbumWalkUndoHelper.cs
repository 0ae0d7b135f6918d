/*
 * Records edits to one spot in a tap media's album-walk tap file (its center string, radius and
 * linked person) as change-data commands added to a media command boundary. Each Register, Assign
 * and Remove method builds closures over the pool, media and spot id, creates a media command in a
 * using block, and adds a change-data command holding those closures and values. The setters look
 * up the tap file and spot again whenever they run, write through the tap file and then call
 * SaveStory. A null spot id or a media without a filename produces closures that do nothing.
 */
using FTM.Data.Commands;
using CommandCreators = FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Media;
using FTM.Data.Commands.TapMedia;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.Commands;
using System;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.AlbumWalk
{
    public static class AlbumWalkUndoHelper
    {
        /// <summary>
        /// Lookup goes solely through the pool's indexer, keyed by the media object.
        /// </summary>
        public static IAlbumWalkTapFile FindTapFile(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia) => tapFilePool[tapMedia];

        /// <summary>
        /// A null file or no matching spot gives null; the first spot whose Id equals spotId wins,
        /// so duplicate ids resolve to the earliest.
        /// </summary>
        private static IAWTapSpotMetadata FindSpotMetadata(IAlbumWalkTapFile albumWalkTapFile, string spotId)
        {
            if (albumWalkTapFile == null)
                return null;

            var spot =
                albumWalkTapFile.TapData.TapFile.Spots.FirstOrDefault(c => c.Id == spotId);
            return spot?.Metadata;
        }

        private static IAWTapSpot FindSpot(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId) => FindSpot(FindTapFile(tapFilePool, tapMedia), spotId);

        private static IAWTapSpot FindSpot(IAlbumWalkTapFile albumWalkTapFile, string spotId)
        {
            if (albumWalkTapFile == null)
                return null;

            return albumWalkTapFile.TapData.TapFile.Spots.FirstOrDefault(spot => spot.Id == spotId);
        }

        public static IAWTapSpotMetadata FindSpotMetadata(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId) => FindSpotMetadata(FindTapFile(tapFilePool, tapMedia), spotId);

        /// <summary>
        /// The old value comes from the caller and is never compared with the new one, so equal
        /// values still add a command.
        /// </summary>
        public static void RegisterCenterChange(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, string oldValue, string newValue)
        {
            var setter = GetCenterSetter(tapFilePool, tapMedia, spotId);

            // The change is added only if the created command is a CommandBoundary, and the using
            // block disposes the command afterwards either way.
            using (var command = CommandCreators.MediaCommandCreator.Create<CommandMoveTapMediaSoundSpot>(tapMedia))
            {
                var changeDataCommand = new FtmDelayedChangeDataCommand<string>(setter, oldValue, newValue);
                (command as CommandBoundary)?.Add(changeDataCommand);
            }
        }

        public static void RegisterCenterChange(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, string newValue)
        {
            var getter = GetCenterGetter(tapFilePool, tapMedia, spotId);
            var setter = GetCenterSetter(tapFilePool, tapMedia, spotId);

            // A null current center counts as empty: stored null with newValue "" returns early,
            // but newValue null never matches because "" differs from null.
            if (string.Equals(getter() ?? string.Empty, newValue, StringComparison.Ordinal))
                return;

            using (var command = CommandCreators.MediaCommandCreator.Create<CommandMoveTapMediaSoundSpot>(tapMedia))
            {
                var changeDataCommand = new FtmChangeDataCommand<string>(getter, setter, newValue);
                (command as CommandBoundary)?.Add(changeDataCommand);
            }
        }

        /// <summary>
        /// The guarded case returns a constant null getter; otherwise each call searches the pool
        /// again and yields null when the spot is gone.
        /// </summary>
        private static Func<string> GetCenterGetter(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId)
        {
            if (spotId == null || string.IsNullOrEmpty(tapMedia?.Filename))
                return () => null;

            return () =>
            {
                var spot = FindSpot(tapFilePool, tapMedia, spotId);
                return spot?.Center;
            };
        }

        /// <summary>
        /// If the spot has vanished by the time the setter runs, nothing is written or saved;
        /// otherwise the center is set before SaveStory.
        /// </summary>
        private static Action<string> GetCenterSetter(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId)
        {
            if (spotId == null || string.IsNullOrEmpty(tapMedia?.Filename))
                return x => { };
            return x =>
            {
                var tapFile = FindTapFile(tapFilePool, tapMedia);
                var spot = FindSpot(tapFile, spotId);

                if (spot == null)
                    return;

                tapFile.SetStorySpotCenter(spotId, x, false);
                tapFile.SaveStory();
            };
        }

        /// <summary>
        /// Radius counterpart of the five-argument center overload: the values come from the caller
        /// and are not compared.
        /// </summary>
        public static void RegisterRadiusChange(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, double oldRadius, double newRadius)
        {
            var setter = GetRadiusSetter(tapFilePool, tapMedia, spotId);

            using (var command = CommandCreators.MediaCommandCreator.Create<CommandResizeTapMediaSoundSpot>(tapMedia))
            {
                var changeDataCommand = new FtmDelayedChangeDataCommand<double>(setter, oldRadius, newRadius);
                (command as CommandBoundary)?.Add(changeDataCommand);
            }

        }


        public static void RegisterRadiusChange(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, double newValue)
        {
            var getter = GetRadiusGetter(tapFilePool, tapMedia, spotId);
            var setter = GetRadiusSetter(tapFilePool, tapMedia, spotId);

            var oldValue = getter();
            // NaN means the spot was missing. Since double.Epsilon is the smallest positive
            // double, only an exact match returns, e.g. 2.5 and 2.5, not 2.5 and 2.5000001.
            if (double.IsNaN(oldValue) || Math.Abs(oldValue - newValue) < double.Epsilon)
                return;

            using (var command = CommandCreators.MediaCommandCreator.Create<CommandResizeTapMediaSoundSpot>(tapMedia))
            {
                var changeDataCommand = new FtmChangeDataCommand<double>(getter, setter, newValue);
                (command as CommandBoundary)?.Add(changeDataCommand);
            }
        }

        /// <summary>
        /// The guarded case yields 0, not NaN, so the NaN early return in RegisterRadiusChange
        /// covers only a spot missing at call time.
        /// </summary>
        private static Func<double> GetRadiusGetter(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId)
        {
            if (spotId == null || string.IsNullOrEmpty(tapMedia?.Filename))
                return () => 0;

            return () =>
            {
                var spot = FindSpot(tapFilePool, tapMedia, spotId);
                return spot?.Radius ?? double.NaN;
            };
        }

        /// <summary>
        /// Same guard and lookup as the center setter, writing the radius instead.
        /// </summary>
        private static Action<double> GetRadiusSetter(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId)
        {
            if (spotId == null || string.IsNullOrEmpty(tapMedia?.Filename))
                return x => { };
            return x =>
            {
                var tapFile = FindTapFile(tapFilePool, tapMedia);
                var spot = FindSpot(tapFile, spotId);

                if (spot == null)
                    return;

                tapFile.SetStorySpotRadius(spotId, x, false);
                tapFile.SaveStory();
            };
        }

        /// <summary>
        /// The recorded change goes from null to person; the person is also passed to the command
        /// creator.
        /// </summary>
        public static void AssignLinkedPerson(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, IPerson person)
        {
            var setter = GetLinkedPersonSetter(tapFilePool, tapMedia, spotId);

            using (var command = CommandCreators.MediaCommandCreator.Create<CommandAssignPersonTapMedia>(tapMedia, person))
            {
                var changeDataCommand = new FtmDelayedChangeDataCommand<IPerson>(setter, null, person);
                (command as CommandBoundary)?.Add(changeDataCommand);
            }

        }

        /// <summary>
        /// Reverse of AssignLinkedPerson: the recorded change goes from person to null.
        /// </summary>
        public static void RemoveLinkedPerson(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId, IPerson person)
        {
            var setter = GetLinkedPersonSetter(tapFilePool, tapMedia, spotId);

            using (var command = CommandCreators.MediaCommandCreator.Create<CommandRemovePersonTapMedia>(tapMedia, person))
            {
                var changeDataCommand = new FtmDelayedChangeDataCommand<IPerson>(setter, person, null);
                (command as CommandBoundary)?.Add(changeDataCommand);
            }

        }
        /// <summary>
        /// Shared by assign and remove, so a null person reaches SetStorySpotLinkedPerson
        /// unchanged.
        /// </summary>
        private static Action<IPerson> GetLinkedPersonSetter(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia, string spotId)
        {
            if (spotId == null || string.IsNullOrEmpty(tapMedia?.Filename))
                return _ => { };
            return p =>
            {
                var tapFile = FindTapFile(tapFilePool, tapMedia);
                var spot = FindSpot(tapFile, spotId);

                if (spot == null)
                    return;

                tapFile.SetStorySpotLinkedPerson(spotId, p, false);
                tapFile.SaveStory();
            };
        }
    }
}
