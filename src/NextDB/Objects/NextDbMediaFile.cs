/*
 * Wraps one MediaFile row, which is a file or a folder, with typed access to its columns, links
 * read from other managers, and a path resolved under the tree's media folder. The thumbnail is
 * stored as PNG bytes, decoded lazily and cached until the stored byte array changes. The nested
 * hash service keeps column 12 in three states: null when hashing is off, empty when the hash is
 * stale, otherwise an MD5. MediaFileContentChanged marks a live hash stale and saves the row,
 * while the service itself leaves saving to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// A media file or folder. The record offers its hash service: the FileHash column is null
    /// while hashing is off for the file, empty while the hash is stale, else the MD5 of the file.
    /// </summary>
    public class NextDbMediaFile : NextDbRecord, IDbMediaFile, IMediaServiceContainer
    {
        /// <summary>
        /// The byte array that the cached image was decoded from; it is matched by reference
        /// against column 10.
        /// </summary>
        private byte[] _thumbnailBytes;
        private Image _thumbnail;
        private HashService _hashService;

        internal NextDbMediaFile(DbMediaFileManager manager)
            : base(manager)
        {
        }

        private DbMediaFileManager MediaManager => (DbMediaFileManager)Manager;

        public string FileName
        {
            get => GetString(1);
            set => Set(1, value);
        }

        public string Caption
        {
            get => GetString(2);
            set => Set(2, value);
        }

        public string Description
        {
            get => GetString(3);
            set => Set(3, value);
        }

        public string FileDate
        {
            get => GetString(4);
            set => Set(4, value);
        }

        public bool IsPrivate
        {
            get => GetBool(5);
            set => Set(5, value);
        }

        public int ParentID
        {
            get => GetInt(6);
            set => Set(6, value);
        }

        public MediaID PID => Guid.TryParse(GetString(7), out Guid pid) ? (MediaID)pid : MediaID.None;

        internal string PIDText
        {
            get => GetString(7);
            set => Set(7, value);
        }

        public int FileType
        {
            get => GetInt(8);
            internal set => Set(8, value);
        }

        public bool IsFolder
        {
            get => GetBool(9);
            internal set => Set(9, value);
        }

        public Image Thumbnail
        {
            get
            {
                byte[] bytes = Get<byte[]>(10);
                if (bytes == null) return null;
                // A different array instance in column 10 means new content, so the image is
                // decoded again; an unchanged array reuses the decoded image.
                if (!ReferenceEquals(bytes, _thumbnailBytes))
                {
                    _thumbnail = NextDbUtil.FromPng(bytes);
                    _thumbnailBytes = bytes;
                }
                return _thumbnail;
            }
            set
            {
                byte[] bytes = value == null ? null : NextDbUtil.ToPng(value);
                Set(10, bytes);
                _thumbnailBytes = bytes;
                // The given image becomes the cache directly, so the PNG just written is not
                // decoded again.
                _thumbnail = value;
            }
        }

        public long? WatermarkId
        {
            get => (long?)Data[11];
            set => Set(11, value);
        }

        public string FileHash
        {
            get
            {
                string hash = GetString(12);
                // Both hashing-off (null) and stale (empty) read as null, so callers see no hash
                // in either case.
                return string.IsNullOrEmpty(hash) ? null : hash;
            }
        }

        public DateTime FileModifiedTime
        {
            get => Data[13] is DateTime time ? time : DateTime.MinValue;
            set => Set(13, value);
        }

        internal DateTime CreateDate
        {
            get => Data[14] is DateTime time ? time : DateTime.MinValue;
            set => Set(14, value);
        }

        public IList<IDbMediaFile> ChildMedia => MediaManager.GetChildren(ID);

        public IList<IDbPerson> AssociatedPeople => Manager.Database.DbMediaLinkManagerImpl.GetAssociatedPeople(this).ToList();

        public IList<IDbPerson> AllAssociatedPeople => Manager.Database.DbMediaLinkManagerImpl.GetAllAssociatedPeople(this, true).ToList();

        public IEnumerable<IDbSource> AssociatedSources => Manager.Database.DbMediaLinkManagerImpl.GetAssociatedSources(this);

        public IEnumerable<IDbMediaLink> MediaLinks => Manager.Database.DbMediaLinkManagerImpl.GetLinksOfMedia(ID);

        /// <summary>The file's path: FileName, under the tree's media folder when it is relative.</summary>
        internal string FullPath
        {
            get
            {
                string name = FileName;
                if (string.IsNullOrEmpty(name)) return null;
                try
                {
                    // A rooted name is used as it is; a relative one such as Photos\a.jpg is
                    // joined to MediaDirectory.
                    return Path.IsPathRooted(name) ? name : Path.Combine(Manager.Database.MediaDirectory, name);
                }
                catch (ArgumentException)
                {
                    // A name that Path rejects with an ArgumentException is returned unchanged
                    // instead of failing.
                    return name;
                }
            }
        }

        public void MediaFileContentChanged()
        {
            Thumbnail = null;
            // Only a live hash is made stale; a null column means hashing is off, and it stays
            // off.
            if (GetString(12) != null) Set(12, string.Empty);
            string path = FullPath;
            // FileModifiedTime takes the file's UTC last-write time only when the file exists;
            // otherwise the old value stays.
            if (path != null && File.Exists(path)) FileModifiedTime = File.GetLastWriteTimeUtc(path);
            Save();
        }

        public void MediaItemUpdateCreationDateToNowUtc()
        {
            CreateDate = DateTime.UtcNow;
            Save();
        }

        /// <summary>
        /// One service per record, created on first request and then reused.
        /// </summary>
        public IMediaHashService GetHashService() => _hashService ?? (_hashService = new HashService(this));

        /// <summary>No path service is offered.</summary>
        public IMediaPathService GetPathService() => null;

        /// <summary>Keeps the FileHash column; the caller saves the record.</summary>
        private sealed class HashService : IMediaHashService
        {
            private readonly NextDbMediaFile _media;

            public HashService(NextDbMediaFile media) => _media = media;

            private string Stored
            {
                get => _media.GetString(12);
                set => _media.Set(12, value);
            }

            /// <summary>
            /// A folder never counts as enabled, whatever the column holds.
            /// </summary>
            public bool IsEnabled => Stored != null && !_media.IsFolder;

            public string CalculateFileHash() => HashUtil.GetFileMd5(_media.FullPath);

            public void UpdateFileHash()
            {
                // A null result from the MD5 helper leaves the hash stale (empty) instead of
                // switching hashing off.
                if (IsEnabled) Stored = CalculateFileHash() ?? string.Empty;
            }

            public void SetFileHash(string fileHash) => Stored = fileHash;

            public void Postpone()
            {
                if (IsEnabled) Stored = string.Empty;
            }

            public void EnableCalculation()
            {
                // Turns hashing on only for a file whose hashing is off, so this never gives a
                // folder a hash.
                if (!IsEnabled && !_media.IsFolder) Stored = CalculateFileHash() ?? string.Empty;
            }

            public void DisableCalculation() => Stored = null;

            public void OnIsEnabledRequirementsChanged()
            {
                // IsEnabled ensures Stored is not null before Length is read; only a stale (empty)
                // hash is recomputed.
                if (IsEnabled && Stored.Length == 0) UpdateFileHash();
            }

            public bool IsEqual(string path)
            {
                string stored = Stored;
                // A stale or switched-off hash never matches. Otherwise the stored MD5 is compared
                // with the MD5 of the file at path, ignoring case, so ABC1 equals abc1.
                return !string.IsNullOrEmpty(stored) && string.Equals(stored, HashUtil.GetFileMd5(path), StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
