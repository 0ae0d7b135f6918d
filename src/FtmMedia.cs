/*
 * Wraps a media-file database record as an IMedia, and FtmLinkedMedia extends it with the link row
 * that attaches a media file to an owner. Property setters first check the provider's read-only
 * state, then write to the record and save it, either with or without a timestamp. Notes and tags
 * are built lazily. In read-only mode a thumbnail is held only in memory through a weak reference.
 * Hash operations route through this object, which acts as its own hash service, to the record's
 * hash service under a shared lock, and each change is followed by a save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Shared;
using FTM.Shared.AlbumWalk;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    #region Media

    public class FtmMedia : BaseManaged23<IDbMediaFile>, IMedia, IEquatable<IMedia>, ITaggable, IMediaServiceContainer, IMediaHashService, IFtmAwNodeContainer
    {
        private Lazy<NoteManager> _notes;
        private Lazy<TagManager> _tags;
        protected IManagersProvider _managersProvider;
        private IMediaBackuper _mediaBackuper;
        private const int MaxThumbnailSize = 128;
        private IFTMAwNode _ftmAwNode;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only managers whose Value was already created are disposed, so disposal never
                // triggers lazy construction. Setting the field to null afterwards makes Notes and
                // Tags return null through the null-conditional access.
                if (_notes?.IsValueCreated ?? false) { _notes.Value?.Dispose(); }
                _notes = null;

                if (_tags?.IsValueCreated ?? false) { _tags.Value?.Dispose(); }
                _tags = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Keeps a thumbnail assigned while the provider is read-only, without writing it to the
        /// record. Because the reference is weak, the image can be collected, and the getter then
        /// falls back to the record's value.
        /// </summary>
        private readonly WeakReference<Image> _readonlyImageRef = new WeakReference<Image>(null);

        /// <summary>
        /// Serializes the write and save of the thumbnail column.
        /// </summary>
        private readonly object _thumbSetLocker = new object();
        /// <summary>
        /// Shared by every hash-service call that changes hash state and saves the record, so that
        /// no two of them run at once.
        /// </summary>
        private readonly object _lockFileHashSaver = new object();

        internal FtmMedia(IManagersProvider managersProvider, IDbMediaFile dbMediaFile)
            : base(dbMediaFile)
        {
            _managersProvider = managersProvider;
            Initialize();
        }

        #region Methods

        private void Initialize()
        {
            // Both managers are built on first access, so creating a wrapper costs no database
            // work until notes or tags are read.
            _notes = new Lazy<NoteManager>(
                () => new FtmNoteManager<IDbMediaFile>(this, _managersProvider.NextDB.DbNoteManager, _managersProvider));

            _tags = new Lazy<TagManager>(
                () => new FtmTagManager<IDbMediaFile>(_managersProvider, this));
        }

        public override string ToString()
        {
            // The caption is shown only when it is non-empty and the user setting is on. Otherwise
            // the name part of the path is shown, so "C:\a\b.jpg" displays as "b.jpg".
            if (!string.IsNullOrEmpty(Record.Caption) && FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename)
                return Record.Caption;
            else
                return Path.GetFileName(Record.FileName);
        }

        #endregion

        #region IMedia Members

        MediaID IIdentifiable<MediaID>.ID
        {
            get
            {
                return Record.ID;
            }
        }

        MediaID IMedia.PID
        {
            get { return Record.PID; }
        }

        string IMedia.Filename
        {
            get { return Record.FileName; }
            set
            {
                // A new file makes the cached image, the stored thumbnail and the hash stale, so
                // all three are cleared or postponed before the single save.
                if (_managersProvider.CheckReadOnly()) return;
                Record.FileName = value;
                _readonlyImageRef.SetTarget(null);
                Record.Thumbnail = null;
                ((IMediaHashService) this)?.Postpone();
                Record.SaveWithoutTimeStamp();
            }
        }

        Image IMedia.Thumbnail
        {
            get
            {
                if (Record.IsFolder)
                {
                    return GlobalResources.MediaFolder;
                }
                Image result = Record.Thumbnail;
                _readonlyImageRef.TryGetTarget(out var imageRef);
                // The in-memory image is used only in read-only mode and only when the record has
                // no thumbnail. In every other case the record's thumbnail wins, even if it is
                // null.
                return _managersProvider.IsReadOnly && result == null && imageRef != null ? imageRef : result;
            }
            set
            {
                if (Record.IsFolder)
                {
                    return;
                }
                if (_managersProvider.IsReadOnly)
                {
                    _readonlyImageRef.SetTarget(value);
                    return;
                }
                _readonlyImageRef.SetTarget(null);
                // The hash is updated only when an old thumbnail exists. Clearing the thumbnail
                // (value null) skips the update if hashing is disabled, while replacing it with
                // another image always updates. This happens before the new thumbnail is stored.
                if (Record.Thumbnail != null)
                    UpdateFileHash(value == null);

                lock (_thumbSetLocker)
                {
                    Record.Thumbnail = value;
                    Record.SaveWithoutTimeStamp();
                }
            }
        }

        DateTime IMedia.FileModifiedTime
        {
            get { return Record.FileModifiedTime; }
            set
            {
                if (_managersProvider.IsReadOnly) return;
                Record.FileModifiedTime = value;
                Record.Save();
            }
        }

        string IMedia.Caption
        {
            get { return Record.Caption; }
            set
            {
                if (_managersProvider.CheckReadOnly()) return;
                Record.Caption = value;
                Record.Save();
            }
        }

        string IMedia.Date
        {
            get { return Record.FileDate; }
            set
            {
                if (_managersProvider.CheckReadOnly()) return;
                Record.FileDate = value;
                Record.Save();
            }
        }

        string IMedia.Description
        {
            get { return Record.Description; }
            set
            {
                if (_managersProvider.CheckReadOnly()) return;
                Record.Description = value;
                Record.Save();
            }
        }

        string IMedia.Type
        {
            // Type is not stored: reads always return null and writes are discarded.
            get { return null; }
            set { }
        }

        bool IMedia.IsPrivate
        {
            get { return Record.IsPrivate; }
            set
            {
                if (_managersProvider.CheckReadOnly()) return;
                Record.IsPrivate = value;
                Record.Save();
            }
        }

        long? IMedia.WatermarkId
        {
            get { return Record.WatermarkId; }
            set
            {
                if (_managersProvider.CheckReadOnly()) return;
                Record.WatermarkId = value;
                Record.Save();
            }
        }

        string IMedia.FileHash => Record.FileHash;

        public IList<IMedia> ChildMedia
        {
            get
            {
                // Each read builds new wrappers and a new list, so adding to or removing from the
                // returned list changes nothing in the database.
                return Record.ChildMedia.Select(c => (IMedia) new FtmMedia(_managersProvider, c)).ToList();
            }
        }

        public IMedia Parent
        {
            get
            {
                var pid = ((IMedia) this).ParentId;
                // A ParentId of 0 or below returns null without asking the media manager.
                if (pid <= 0)
                    return null;

                return _managersProvider.MediaManager.Get(pid);
            }
        }

        public FileTypeEnum FileType
        {
            get { return (FileTypeEnum) Record.FileType; }
        }

        bool IMedia.IsValid
        {
            get { return Record != null && Record.IsValid; }
        }

        bool IMedia.IsFolder
        {
            get { return Record.IsFolder; }
        }

        int IMedia.ParentId
        {
            get { return Record.ParentID; }
            set
            {
                if (_managersProvider.CheckReadOnly()) return;
                Record.ParentID = value;
                Record.Save();
            }
        }

        IMediaBackuper IMedia.Backuper
        {
            get
            {
                // Without a file name there is nothing to back up, so null is returned. Otherwise
                // the backuper is created once and cached with the file name and ID it was built
                // from.
                if (string.IsNullOrEmpty(Record?.FileName))
                    return null;
                return _mediaBackuper ??
                       (_mediaBackuper = new MediaBackuper(Record.FileName, Record.ID, _managersProvider.NextDB.DbMediaFileOriginalManager));
            }
        }

        IList<string> ICategorized<string>.Categories
        {
            get
            {
                // Each read builds a fresh collection of tag names, sorted case-insensitively,
                // whose add, remove, replace and clear events are turned into tag-link changes on
                // this record.
                List<IDbTag> categories = new List<IDbTag>(_managersProvider.NextDB.DbTagManager.GetTags(Record));
                var managedCategories = new ManagedCollection<string>(categories.ConvertAll(t => t.Name));
                managedCategories.Sort((x, y) => string.Compare(x, y, true));
                managedCategories.ItemAdded += categories_ItemAdded;
                managedCategories.ItemRemoved += categories_ItemRemoved;
                managedCategories.ItemReplaced += categories_ItemReplaced;
                managedCategories.ItemsCleared += categories_ItemsCleared;

                return managedCategories;
            }
        }

        private void categories_ItemAdded(object sender, EventArgs<string> e)
        {
            // In read-only mode the caller's collection keeps the change but no link is written.
            // The re-sort keeps names ordered after an append. A name that does not resolve to a
            // media-file tag is ignored.
            if (_managersProvider.CheckReadOnly()) return;
            (sender as ManagedCollection<string>).Sort((x, y) => string.Compare(x, y, true));
            IDbTag tag = _managersProvider.NextDB.DbTagManager.GetTag(e.Data, NextDbUtil.MediaFile);
            if (tag != null)
                _managersProvider.NextDB.DbTagLinkManager.AttachTag(Record, tag);
        }

        private void categories_ItemRemoved(object sender, EventArgs<string> e)
        {
            if (_managersProvider.CheckReadOnly()) return;
            (sender as ManagedCollection<string>).Sort((x, y) => string.Compare(x, y, true));
            IDbTag tag = _managersProvider.NextDB.DbTagManager.GetTag(e.Data, NextDbUtil.MediaFile);
            if (tag != null)
                _managersProvider.NextDB.DbTagLinkManager.DetachTag(Record, tag);
        }

        private void categories_ItemReplaced(object sender, EventArgs<Replacement<string>> e)
        {
            if (_managersProvider.CheckReadOnly()) return;
            (sender as ManagedCollection<string>).Sort((x, y) => string.Compare(x, y, true));
            // The old link is removed before the new one is added. Either step is skipped when its
            // name does not resolve to a tag.
            IDbTag oldTag = _managersProvider.NextDB.DbTagManager.GetTag(e.Data.Old, NextDbUtil.MediaFile);
            IDbTag newTag = _managersProvider.NextDB.DbTagManager.GetTag(e.Data.New, NextDbUtil.MediaFile);
            if (oldTag != null)
                _managersProvider.NextDB.DbTagLinkManager.DetachTag(Record, oldTag);
            if (newTag != null)
                _managersProvider.NextDB.DbTagLinkManager.AttachTag(Record, newTag);
        }

        private void categories_ItemsCleared(object sender, System.EventArgs e)
        {
            if (_managersProvider.CheckReadOnly()) return;
            // Every tag linked in the database is detached, not only the names the collection
            // held.
            foreach (IDbTag tag in _managersProvider.NextDB.DbTagManager.GetTags(Record))
                _managersProvider.NextDB.DbTagLinkManager.DetachTag(Record, tag);
        }

        void IMedia.MediaFileContentChanged()
        {
            Record.MediaFileContentChanged();
        }

        void IMedia.MediaItemUpdateCreationDateToNowUtc()
        {
            Record.MediaItemUpdateCreationDateToNowUtc();
        }

        #endregion

        #region INoteContainer

        NoteManager INoteContainer.Notes => _notes?.Value;

        #endregion

        #region System.IEquatable<IMedia>

        public override bool Equals(object obj)
        {
            if (obj is IMedia media)
                return ((IEquatable<IMedia>)this).Equals(media);
            else
                return base.Equals(obj);
        }

        bool IEquatable<IMedia>.Equals(IMedia other)
        {
            // Two media are equal when their record IDs match. GetHashCode returns the same ID, so
            // hashed collections agree with this test.
            return other != null && Record.ID == other.ID;
        }

        #endregion

        #region GetHashCode

        public override int GetHashCode()
        {
            return Record.ID;
        }

        #endregion

        #region System.ICloneable Members

        public object Clone()
        {
            // The new wrapper shares the same record but gets its own lazy managers, cached image
            // and backuper.
            return new FtmMedia(_managersProvider, Record);
        }

        #endregion

        #region ITaggable

        TagManager ITaggable.Tags => _tags?.Value;

        #endregion

        #region IMediaHashService

        public string CalculateFileHash()
        {
            // Returns null when the record is not a service container or has no hash service.
            return (Record as IMediaServiceContainer)?.GetHashService()?.CalculateFileHash();
        }

        void IMediaHashService.UpdateFileHash()
        {
            if (!(Record is IMediaServiceContainer naturalMediaFile))
                return;
            lock (_lockFileHashSaver)
            {
                naturalMediaFile.GetHashService()?.UpdateFileHash();
                Record.SaveWithoutTimeStamp();
            }
        }

        bool IMediaHashService.IsEnabled => Record is IMediaServiceContainer naturalMediaFile && (naturalMediaFile.GetHashService()?.IsEnabled ?? false);

        void IMediaHashService.EnableCalculation()
        {
            if (!(Record is IMediaServiceContainer mediaFile))
                return;
            // When no hash service exists, the ?? true stops the call, just as it does when
            // hashing is already enabled. Otherwise the hash is calculated now and stored through
            // SetFileHash.
            if (mediaFile.GetHashService()?.IsEnabled ?? true) return;
            SetFileHash(CalculateFileHash());
        }

        void IMediaHashService.DisableCalculation()
        {
            if (!(Record is IMediaServiceContainer mediaFile))
                return;
            // If IsEnabled is null, the negation is null and ?? true returns. If it is true, the
            // call goes on. If it is false, the call returns. So only an enabled service gets
            // disabled.
            if (!(mediaFile.GetHashService()?.IsEnabled) ?? true) return;
            lock (_lockFileHashSaver)
            {
                mediaFile.GetHashService().DisableCalculation();
                Record.SaveWithoutTimeStamp();
            }
        }

        void IMediaHashService.OnIsEnabledRequirementsChanged()
        {
            if (!(Record is IMediaServiceContainer mediaFile))
                return;
            lock (_lockFileHashSaver)
            {
                mediaFile.GetHashService()?.OnIsEnabledRequirementsChanged();
                Record.SaveWithoutTimeStamp();
            }
        }

        public void SetFileHash(string fileHash)
        {
            if (!(Record is IMediaServiceContainer naturalMediaFile))
                return;
            lock (_lockFileHashSaver)
            {
                naturalMediaFile.GetHashService()?.SetFileHash(fileHash);
                Record.SaveWithoutTimeStamp();
            }
        }

        void IMediaHashService.Postpone()
        {
            if (!(Record is IMediaServiceContainer mediaFile))
                return;
            lock (_lockFileHashSaver)
            {
                mediaFile.GetHashService()?.Postpone();
                Record.SaveWithoutTimeStamp();
            }
        }

        public bool IsEqual(string path)
        {
            // Returns false when the record has no hash service.
            return Record is IMediaServiceContainer mediaFile && (mediaFile.GetHashService()?.IsEqual(path) ?? false);
        }

        void UpdateFileHash(bool isNull)
        {
            // GetHashService returns this object, so the call below runs the locked, saving
            // UpdateFileHash implementation rather than reaching the record's service directly.
            if (!(this is IMediaServiceContainer mediaFile))
                return;
            var hashService = mediaFile.GetHashService();

            if (hashService == null)
                return;
            // A thumbnail being cleared does not trigger a hash update while hashing is disabled.
            if (isNull && !hashService.IsEnabled)
                return;

            hashService.UpdateFileHash();
        }

        #endregion

        #region IMediaServiceContainer

        IMediaHashService IMediaServiceContainer.GetHashService()
        {
            return this;
        }

        IMediaPathService IMediaServiceContainer.GetPathService()
        {
            return Record is IMediaServiceContainer mediaFile ? mediaFile.GetPathService() : null;
        }

        #endregion

        #region FtmAwNode

        public IFTMAwNode FtmAwNode
        {
            get
            {
                if (_ftmAwNode == null)
                {
                    // A node is made only for AW files or for file names ImageUtils.IsTap accepts.
                    // A null result is not cached, so the check runs again on every read.
                    if (FileType != FileTypeEnum.AW && !ImageUtils.IsTap(((IMedia)this).Filename))
                        return null;
                    _ftmAwNode = new FtmAlbumWalkNode(this, _managersProvider);
                }
                return _ftmAwNode;
            }
        }

        #endregion
    }

    #endregion

    #region FtmLinkedMedia

    /// <summary>
    /// The base wrapper holds the media-file record looked up by the link's MediaFileID. This class
    /// keeps the link row separately.
    /// </summary>
    public class FtmLinkedMedia : FtmMedia, IOwned, IOrdered
    {
        protected IDbMediaLink _dbObjLink;
        protected object _owner;

        internal FtmLinkedMedia(IManagersProvider managersProvider, IDbMediaLink dbMediaLink)
            : base(managersProvider, managersProvider.NextDB.DbMediaFileManager.Get(dbMediaLink.MediaFileID))
        {
            _dbObjLink = dbMediaLink;
        }

        /// <summary>
        /// A save event with no old values, some new values and this link's ID swaps in the event's
        /// object as the held link. An empty property name then tells listeners that every property
        /// may have changed.
        /// </summary>
        internal override void OnRecordSaved(DataEventArgs e)
        {
            if (e.OldValues == null && e.NewValues != null && _dbObjLink.ID == e.Data.ID)
                _dbObjLink = (IDbMediaLink)e.Data;

            NotifyPropertyChanged(String.Empty);
        }

        /// <summary>
        /// This hides the base Record only for code typed as FtmLinkedMedia. Base-class members
        /// still read and save the media-file record, not the link.
        /// </summary>
        internal new IDbMediaLink Record
        {
            get
            {
                return _dbObjLink;
            }
        }

        object IOwned.Owner
        {
            get
            {
                // A resolved owner is cached, so the link's owner is looked up only once.
                if (_owner != null)
                    return _owner;

                var owner = _dbObjLink?.LinkedDataObject;
                switch (owner)
                {
                    // IDbSource resolves through the citation manager, while IDbMasterSource
                    // resolves through the source manager.
                    case IDbPerson _:
                        _owner = _managersProvider.PersonManager.Get(owner.ID);
                        break;
                    case IDbSource _:
                        _owner = _managersProvider.CitationManager.Get(owner.ID);
                        break;
                    case IDbFact _:
                        _owner = _managersProvider.FactManager.Get(owner.ID);
                        break;
                    case IDbRelationship _:
                        _owner = _managersProvider.RelationshipManager.Get(owner.ID);
                        break;
                    case IDbMasterSource _:
                        _owner = _managersProvider.SourceManager.Get(owner.ID);
                        break;
                    default:
                        // Owner types not matched above are returned as the raw data object and
                        // are not cached. A missing link gives null here.
                        return owner;
                }

                return _owner;
            }
        }

        #region IOrdered Members

        public int Order
        {
            get { return _dbObjLink.FileOrder; }
            set
            {
                // The order is stored on the link row, so the same file can have a different order
                // under each owner.
                _dbObjLink.FileOrder = value;
                _dbObjLink.Save();
            }
        }

        #endregion

        #region ICloneable Members
        /// <summary>
        /// Because this hides rather than overrides the base Clone, a call through an
        /// FtmMedia-typed reference copies only the media-file wrapper, not the link.
        /// </summary>
        new public object Clone()
        {
            return new FtmLinkedMedia(_managersProvider, _dbObjLink);
        }
        #endregion
    }

    #endregion
}
