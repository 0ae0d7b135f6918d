/*
 * Keeps one tap file open. Its JSON is read and linked persons resolved on first use; spot edits
 * change the in-memory data and are reported to the aggregator; saves rewrite the whole file. The
 * background image is unpacked from base64 into a temp folder the first time its path is asked
 * for, and SaveStoryImageFile packs that working copy back. Backups copy the working image to the
 * tap path plus ".bak". One lock guards the cached data and image path, and since C# locks are
 * reentrant, members may call each other while holding it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.AlbumWalk.SerializationModels;
using Newtonsoft.Json;
using TaldaTor.Shared.Interfaces;

namespace FTM.Shared.AlbumWalk
{
    /// <summary>
    /// An open tap file. The file is JSON (<see cref="AWTapData"/>): the story with its spots and the
    /// background image (base64). The image is worked on as a file in a private temp folder
    /// (<see cref="ImageFilePath"/>); the backup of the original image is a file next to the tap file
    /// (tap file path + ".bak").
    /// </summary>
    public class AlbumWalkTapFile : IAlbumWalkTapFile, IIsDisposed
    {
        private readonly object _lock = new object();
        private readonly string _tapFilePath;
        private readonly IAlbumWalkSpotChangeAggregator _aggregator;
        private readonly Func<Guid[], IDictionary<Guid, IPerson>> _getPersonsByGuids;
        /// <summary>
        /// Null until first read through Data, and null again after Dispose, so any later read
        /// through Data throws ObjectDisposedException.
        /// </summary>
        private AWTapData _data;
        private string _workDir;
        /// <summary>
        /// Set together with _workDir on the first read of ImageFilePath; Dispose deletes that
        /// folder.
        /// </summary>
        private string _imageFilePath;

        /// <summary>
        /// Nothing is read from disk here; the file is loaded on first use of Data or
        /// ImageFilePath.
        /// </summary>
        public AlbumWalkTapFile(string tapFilePath, IAlbumWalkSpotChangeAggregator aggregator, IAWTapAlbum album,
            IReadOnlyList<Task<IAlbumWalkTapFile>> albumStoriesLazy, int indexInAlbum,
            Func<Guid[], IDictionary<Guid, IPerson>> getPersonsByGuids)
        {
            _tapFilePath = tapFilePath ?? throw new ArgumentNullException(nameof(tapFilePath));
            // May be null, in which case edits are applied but never reported.
            _aggregator = aggregator;
            Album = album;
            _getPersonsByGuids = getPersonsByGuids;
        }

        public IAWTapAlbum Album { get; }

        public bool IsDisposed { get; private set; }

        public bool IsValid => !IsDisposed && File.Exists(_tapFilePath);

        public IAWTapData TapData => Data;

        private string BackupFilePath => _tapFilePath + ".bak";

        public bool HasBackup => File.Exists(BackupFilePath);

        public string ImageFilePath
        {
            get
            {
                lock (_lock)
                {
                    if (_imageFilePath == null)
                    {
                        ThrowIfDisposed();
                        var data = Data;
                        // A tap file story.tap with no ImageName gives story.jpg in the new temp
                        // folder; otherwise only the file-name part of ImageName is kept. Empty
                        // ImageData yields a zero-byte file rather than an error.
                        _workDir = FileUtils.GetNextTempDir(true);
                        var name = string.IsNullOrEmpty(data.ImageName) ? Path.GetFileNameWithoutExtension(_tapFilePath) + ".jpg" : Path.GetFileName(data.ImageName);
                        var path = Path.Combine(_workDir, name);
                        File.WriteAllBytes(path, string.IsNullOrEmpty(data.ImageData) ? new byte[0] : Convert.FromBase64String(data.ImageData));
                        _imageFilePath = path;
                    }
                    return _imageFilePath;
                }
            }
        }

        private AWTapData Data
        {
            get
            {
                lock (_lock)
                {
                    if (_data == null)
                    {
                        ThrowIfDisposed();
                        _data = Load();
                    }
                    return _data;
                }
            }
        }

        private AWTapData Load()
        {
            // A missing file, or JSON that deserializes to null, starts an empty story; the next
            // steps fill null TapFile, Spots and Metadata so later code can dereference them
            // without checks.
            var data = (File.Exists(_tapFilePath) ? JsonConvert.DeserializeObject<AWTapData>(File.ReadAllText(_tapFilePath)) : null) ?? new AWTapData();
            if (data.TapFile == null)
                data.TapFile = new AWTapFile();
            if (data.TapFile.Spots == null)
                data.TapFile.Spots = new List<AWTapSpot>();
            foreach (var spot in data.TapFile.Spots.Where(s => s.Metadata == null))
                spot.Metadata = new AWTapSpotMetadata();

            // Linked persons are looked up in the tree in one call.
            var guids = data.TapFile.Spots.Where(s => s.Metadata.LinkedPersonGuid.HasValue)
                .Select(s => s.Metadata.LinkedPersonGuid.Value).Distinct().ToArray();
            // Distinct keeps one entry per person: three spots linking two persons ask for two
            // guids. Guids the lookup does not return leave LinkedPerson null, as do all links
            // when no lookup was given.
            if (guids.Length > 0 && _getPersonsByGuids != null)
            {
                var persons = _getPersonsByGuids(guids) ?? new Dictionary<Guid, IPerson>();
                foreach (var spot in data.TapFile.Spots.Where(s => s.Metadata.LinkedPersonGuid.HasValue))
                    spot.Metadata.LinkedPerson = persons.TryGetValue(spot.Metadata.LinkedPersonGuid.Value, out var p) ? p : null;
            }
            return data;
        }

        /// <summary>
        /// Returns the first spot with that id, or null; it goes through Data, so it loads the file
        /// on first call and throws once disposed.
        /// </summary>
        private AWTapSpot FindSpot(string spotId) => Data.TapFile.Spots.FirstOrDefault(s => s.Id == spotId);

        public void SetStorySpotCenter(string spotId, string center, bool registerChange)
        {
            // The old value is read under the lock and the aggregator is called after the lock is
            // released, so the lock is not held while reporting. An unknown spot id changes and
            // reports nothing.
            string old;
            lock (_lock)
            {
                var spot = FindSpot(spotId);
                if (spot == null)
                    return;
                old = spot.Center;
                spot.Center = center;
            }
            if (registerChange)
                _aggregator?.RegisterCenterChange(spotId, old, center);
        }

        public void SetStorySpotRadius(string spotId, double radius, bool registerChange)
        {
            double old;
            lock (_lock)
            {
                var spot = FindSpot(spotId);
                if (spot == null)
                    return;
                old = spot.Radius;
                spot.Radius = radius;
            }
            if (registerChange)
                _aggregator?.RegisterRadiusChange(spotId, old, radius);
        }

        public void SetStorySpotLinkedPerson(string spotId, IPerson person, bool registerChange)
        {
            IPerson old;
            lock (_lock)
            {
                var spot = FindSpot(spotId);
                if (spot == null)
                    return;
                old = spot.Metadata.LinkedPerson;
                // A null person, or one whose id is Guid.Empty, clears the stored link. The old
                // value reported is the resolved person, which is null when the earlier guid was
                // not found in the tree.
                var guid = person == null ? Guid.Empty : (Guid)person.PID;
                spot.Metadata.LinkedPersonGuid = guid == Guid.Empty ? (Guid?)null : guid;
                spot.Metadata.LinkedPerson = person;
            }
            if (registerChange)
                _aggregator?.RegisterLinkedPersonChange(spotId, old, person);
        }

        public void SaveStory()
        {
            lock (_lock)
            {
                ThrowIfDisposed();
                // Writes the whole JSON, with the base64 image as last loaded or packed; edits to
                // the working image file are not picked up here.
                Write(Data);
            }
        }

        public void SaveStoryImageFile()
        {
            lock (_lock)
            {
                var data = Data;
                // If the image was never unpacked, reading ImageFilePath first writes it out and
                // this then reads the same bytes back.
                data.ImageData = Convert.ToBase64String(File.ReadAllBytes(ImageFilePath));
                data.ImageName = Path.GetFileName(ImageFilePath);
                Write(data);
            }
        }

        public void CreateBackup()
        {
            // Copies the working image, so unsaved edits to it end up in the backup; an existing
            // backup is overwritten.
            lock (_lock)
                File.Copy(ImageFilePath, BackupFilePath, true);
        }

        public void RestoreBackup()
        {
            lock (_lock)
            {
                if (!HasBackup)
                    return;
                // Overwrites the working image, then stores it into the tap file; the backup file
                // is kept.
                File.Copy(BackupFilePath, ImageFilePath, true);
                SaveStoryImageFile();
            }
        }

        public void RemoveBackup()
        {
            lock (_lock)
                FileUtils.Delete(BackupFilePath);
        }

        /// <summary>Writes through a temp file, so a failed write leaves the old file whole.</summary>
        private void Write(AWTapData data)
        {
            // A ".tmp" file left by an earlier failed write is overwritten.
            var tmp = _tapFilePath + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(data, Formatting.Indented));
            if (File.Exists(_tapFilePath))
                File.Delete(_tapFilePath);
            File.Move(tmp, _tapFilePath);
        }

        private void ThrowIfDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(nameof(AlbumWalkTapFile), _tapFilePath);
        }

        public void Dispose()
        {
            lock (_lock)
            {
                // Repeated calls do nothing; the backup file next to the tap file stays.
                if (IsDisposed)
                    return;
                IsDisposed = true;
                _data = null;
                _imageFilePath = null;
                try
                {
                    // Errors deleting the temp folder are swallowed so Dispose does not throw.
                    if (_workDir != null && Directory.Exists(_workDir))
                        Directory.Delete(_workDir, true);
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }
    }
}
