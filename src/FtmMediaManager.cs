/*
 * Exposes the media linked to one owning database record as media objects, built from the
 * media-file and media-link managers that the managers provider supplies. Database records become
 * objects through the base class's Inflate, which lands in InnerInflate: a linked-media wrapper
 * when a link between the file and the owner exists, a plain media wrapper otherwise. Create,
 * delete, attach and detach first check the provider's read-only flag and return null when it is
 * set. A subscription to the link manager's saved event refreshes cached linked media on update
 * and evicts cache entries on insert or delete, and Dispose(true) removes that subscription.
 * Sorted lists and counts are queried asynchronously, choosing a deep query for persons and facts
 * and an object-specific query for every other owner.
 */
using FTM.Data.DB;
using FTM.Data.DF;
using FTM.Data.DF.Utils;
using FTM.Data.NextDB.Managers;
using FTM.Data.Sort;
using FTM.Model;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.CustomDataProviders;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FTM.Data
{
    /// <summary>
    /// FTM's implementation for the IMediaManager interface
    /// </summary>
    /// <typeparam name="DBT">The DBT of the object that owns this MediaManager</typeparam>
    internal class FtmMediaManager<DBT> : MediaManager, IEditableObject, IMediaManager
        where DBT : IDbDataObject
    {
        #region members

        /// <summary>
        /// Owning managed object whose Record is the database row that every query, link and count
        /// in this manager is scoped to.
        /// </summary>
        protected BaseManaged23<DBT> _container;
        protected IManagersProvider _managersProvider;
        protected IDbMediaFileManager _dbMediaFileManager;
        protected IDbMediaFileOriginalManager _dbMediaFileOriginal;
        protected IDbMediaLinkManager _dbMediaLinkManager;
        #endregion

        #region ctor/dispose

        /// <summary>
        /// The base class receives a fresh default cache for this owner's media, and the
        /// saved-event handler is registered here; Dispose must remove the same handler with the
        /// same event name.
        /// </summary>
        internal FtmMediaManager(IManagersProvider managersProvider, BaseManaged23<DBT> container)
            : base(CacheFactory.CreateDefaultCache<IMedia>())
        {
            _container = container;
            _managersProvider = managersProvider;
            _dbMediaFileManager = _managersProvider.NextDB.DbMediaFileManager;
            _dbMediaLinkManager = _managersProvider.NextDB.DbMediaLinkManager;
            _dbMediaFileOriginal = _managersProvider.NextDB.DbMediaFileOriginalManager;
            WeakEventManagerHelper.AddHandler<IDbMediaLinkManager, DataEventArgs>(_dbMediaLinkManager, "MediaLinkSaved", DB_MediaLinkSaved);
        }
        protected override void Dispose(bool disposing)
        {
            // The handler is removed only on explicit disposal, not on the finalizer path where
            // disposing is false.
            if (disposing)
            {
                WeakEventManagerHelper.RemoveHandler<IDbMediaLinkManager, DataEventArgs>(_dbMediaLinkManager, "MediaLinkSaved", DB_MediaLinkSaved);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Treats null OldValues as an insert and null NewValues as a delete. The media ID is the
        /// fourth value of whichever side exists. For example, an insert with NewValues[3] = 42
        /// skips the lookup and evicts key 42. An update notifies the cached wrapper for 42 and
        /// keeps it. A delete notifies it and then evicts it.
        /// </summary>
        private void DB_MediaLinkSaved(object sender, DataEventArgs e)
        {
            // New values go through IntegralUnboxing to tolerate whatever integral type was boxed,
            // while old values are unboxed directly as int.
            MediaID mediaId = (MediaID)((e.OldValues == null) ? IntegralUnboxing.ToInt32(e.NewValues[3]) : (int)e.OldValues[3]);

            // On an insert the lookup is skipped, so Get is not called. The result is null
            // whenever the cached object is a plain media wrapper rather than a linked one.
            FtmLinkedMedia cachedMediaLink = (e.OldValues == null && e.NewValues != null) ? null : Get(mediaId) as FtmLinkedMedia;
            if (cachedMediaLink != null)
            {
                cachedMediaLink.OnRecordSaved(e);
            }
            // remove from cache if delete or add
            if (e.NewValues == null || e.OldValues == null)
            {
                // Without a cache there is nothing to evict. An evicted entry that is disposable
                // is disposed, so callers must not keep using it after the link changes.
                string key = (Cache == null) ? null : GetCacheKey(mediaId);
                if (key != null)
                {
                    (Cache.Remove(key) as IDisposable)?.Dispose();
                }
            }

        }
        #endregion
        // ------------------------ CRUD ---------------------------------------------

        #region private methods
        protected override IMedia InnerCreate(MyFamily.Shared.Interfaces.MediaData data)
        {
            // handle the case when read only is set
            if (_managersProvider.CheckReadOnly())
            {
                // Read-only mode yields null instead of throwing, so callers of Create must handle
                // a null result.
                return null;
            }

            // Create the mediafile object in the database
            IDbMediaFile dbMedia = _dbMediaFileManager.CreateMediaFile(_container.Record, data, -1);

            // The new record's ID becomes the MediaID, and Inflate turns the record into the
            // owner-specific media object.
            return Inflate((MediaID)dbMedia.ID, dbMedia);
        }

        /// <summary>
        /// Returns a snapshot of the media's data taken before the link manager's RemoveMediaFile
        /// runs for this owner and file, or null in read-only mode.
        /// </summary>
        protected override MyFamily.Shared.Interfaces.MediaData InnerDelete(MyFamily.Shared.Interfaces.IMedia item)
        {
            // handle the case when read only is set
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }

            // Only media objects produced by this layer can be deleted; any other IMedia
            // implementation makes the cast throw.
            FtmMedia ftmMedia = (FtmMedia)item;

            MyFamily.Shared.Interfaces.MediaData oldMediaData = new MyFamily.Shared.Interfaces.MediaData();
            // The snapshot must be built before the removal, while the record still describes the
            // linked file.
            DbMediaFileManager.InitializeMediaDataWithDbMedia(oldMediaData, ftmMedia.Record);

            // The backup step is skipped when the item has no backuper.
            item.Backuper?.DeleteBackup(false);

            _dbMediaLinkManager.RemoveMediaFile(_container.Record, ftmMedia.Record);
            
            return oldMediaData;
        }

        [Obsolete("GetAll should be removed")]
        protected override IList<IMedia> InnerGetAll()
        {
            // Inflates every media file associated with the owner and then orders the objects by
            // their Order values with OrderComparer, so every inflated item is expected to
            // implement IOrdered.
            List<IMedia> sortedMedias = new List<IDbMediaFile>(new List<IDbMediaFile>(_dbMediaFileManager.GetMediaFiles(_container.Record)))
                                        .ConvertAll(dbMedia => Inflate((MediaID)dbMedia.ID, dbMedia));

            sortedMedias.Sort((x, y) => new OrderComparer().Compare((x as IOrdered).Order, (y as IOrdered).Order));

            return sortedMedias;
        }

        /// <summary>
        /// Returns a media object only when the file exists and is among the owner's own files. For
        /// example, ID 7 belonging only to another person gives null here.
        /// </summary>
        protected override IMedia InnerGet(MediaID id)
        {
            IMedia retVal = null;
            IDbMediaFile dbMediaFile = _dbMediaFileManager.Get((int)id);
            if (dbMediaFile != null && _dbMediaFileManager.GetMediaFiles(_container.Record).Contains(dbMediaFile))
            {
                retVal = Inflate((MediaID)dbMediaFile.ID, dbMediaFile);
            }
            return retVal;
        }

        protected override long GetMediaIdByFileName(string fileName, bool ignoreCase)
        {
            return _dbMediaFileManager.GetMediaFileIdByFileName(fileName, ignoreCase);
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Creates a link between the owner and the given file, then inflates it. Because the link
        /// now exists, InnerInflate builds a linked-media wrapper.
        /// </summary>
        public override IMedia Attach(IMedia item)
        {
            // handle the case when read only is set
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }

            IDbMediaFile dbMediaFile = ((FtmMedia)item).Record;
            _dbMediaLinkManager.AddMediaFile(_container.Record, dbMediaFile, -1);

            return Inflate((MediaID)dbMediaFile.ID, dbMediaFile);
        }
        
        /// <summary>
        /// Removes the owner's link to the file. It then returns the media as seen by the
        /// provider's global media manager, so the result is no longer tied to this owner.
        /// </summary>
        public override IMedia Detach(IMedia item)
        {
            // handle the case when read only is set
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }

            IDbMediaFile dbMediaFile = ((FtmMedia)item).Record;

            // get the mediaFile by using the manager because the manager interface Get() may return me the link, we need its actual MediaFile
            _dbMediaLinkManager.RemoveMediaFile(_container.Record, dbMediaFile);

            return _managersProvider.MediaManager.Get((MediaID)dbMediaFile.ID);
        }

        /// <summary>
        /// Returns null when the provider has no NextDB. For a file with no link to this owner it
        /// returns a plain wrapper over the file record. When a link exists it returns a wrapper
        /// over the link, and any exception from that constructor is swallowed and reported as
        /// null.
        /// </summary>
        protected override IMedia InnerInflate(MediaID id, object dbObj)
        {
            if (_managersProvider.NextDB == null)
            {
                return null;
            }

            IDbMediaFile dbMediaFileGeneric = (IDbMediaFile)dbObj;

            IDbMediaLink mediaLink = _dbMediaLinkManager.GetMediaLink((int)id, _container.Record);

            if (mediaLink == null)
            {
                return new FtmMedia(_managersProvider, dbMediaFileGeneric);
            }
            else
            {
                try
                {
                    return new FtmLinkedMedia(_managersProvider, mediaLink);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Owners whose record keeps a media counter answer from the stored count of directly
        /// linked media without querying the database. Other owners count their media files through
        /// the file manager.
        /// </summary>
        public override int Count
        {
            get
            {
                if (_container.Record is IDbMediaCounter)
                {
                    return (_container.Record as IDbMediaCounter).MediaDirectlyLinkedCount;
                }
                return _dbMediaFileManager.GetMediaFilesCount(_container.Record);
            }
        }

        /// <summary>
        /// Counter-bearing records report their total linked count; other owners fall back to the
        /// base class's calculation.
        /// </summary>
        public override int CountAll
        {
            get
            {
                if (_container.Record is IDbMediaCounter)
                {
                    return (_container.Record as IDbMediaCounter).MediaLinkedCount;
                }
                return base.CountAll;
            }
        }

        /// <summary>
        /// Helper method that create a FtmLinkedMedia object from a media link.
        /// </summary>
        private FtmLinkedMedia InflateFromMediaLink(IDbMediaLink mediaLink)
        {
            // Passed as the item factory to the sorted list built in GetSortedAssociatedMedia, so
            // list entries become linked-media objects.
            return new FtmLinkedMedia(_managersProvider, mediaLink);
        }

        #endregion

        #region public methods
        
        /// <summary>
        /// Unsorted counterpart of InnerGetAll: it inflates each of the owner's media files in the
        /// order the file manager returns them.
        /// </summary>
        public IList<IMedia> GetAssociatedMedia()
        {
            return _dbMediaFileManager.GetMediaFiles(_container.Record).ToList()
                .ConvertAll<IMedia>(m => Inflate((MediaID)m.ID, m));
        }

        public IMedia FromDbMediaFile(IDbMediaFile mediaFile)
        {
            return Inflate((MediaID)mediaFile.ID, mediaFile);
        }
        #endregion

        /// <summary>
        /// A global setting selects sorting by translated caption or by translated file name.
        /// Persons and facts use the all-links query, which honours deep; every other owner uses
        /// the object-specific query, where deep is not passed.
        /// </summary>
        public Task<Sort.IFtmMediaSortedList> GetSortedAssociatedMedia(MediaFileFilter filter = MediaFileFilter.SameAsGlobal, bool deep = true, bool distinct = false, CancellationToken ct = default(CancellationToken))
        {
            NextDB.Managers.MediaFileSortOrder sortOrder = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename ? NextDB.Managers.MediaFileSortOrder.ByTranslatedCaption : NextDB.Managers.MediaFileSortOrder.ByTranslatedFileName;
            Task< NextDB.Sort.IDbUpdatableMediaLinkSortedList > result;
            if (_container.Record is IDbPerson || _container.Record is IDbFact)
            {
                result = _dbMediaLinkManager.GetSortedAllMediaLinksForObject(sortOrder, _container.Record, ct, filter, true, deep, distinct);
            } else
            {
                result = _dbMediaLinkManager.GetSortedForSpecificObjectBySortOrder(sortOrder, ct, _container.Record, filter, true, distinct);
            }

            
            // The continuation runs only when the task returned by IgnoreExceptions runs to
            // completion. Otherwise the task returned to the caller ends canceled, and it is also
            // canceled through ct.
            return result.IgnoreExceptions().ContinueWith(t=> {
                return (Sort.IFtmMediaSortedList)new Sort.FtmLinkedMediaSortedList(t.Result, InflateFromMediaLink); }, ct, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);

        }

        /// <summary>
        /// Uses the same branching as GetSortedAssociatedMedia, so a count matches the list built
        /// with the same filter, deep and distinct arguments.
        /// </summary>
        public Task<long> GetAssociatedMediaCount(MediaFileFilter filter= MediaFileFilter.SameAsGlobal, bool deep = true,
            bool distinct = false, CancellationToken ct = default(CancellationToken))
        {
            Task<long> result;
            if (_container.Record is IDbPerson || _container.Record is IDbFact)
            {
                result = _dbMediaLinkManager.GetCountOfAllMediaLinksForObject(_container.Record, filter, true, deep, distinct, ct);
            } else
            {
                result = _dbMediaLinkManager.GetCountForSpecificObject(_container.Record, filter, true, distinct,
                    ct);
            }

            // Unwraps the count through a continuation limited to successful completion, so a
            // query that does not complete shows up as a canceled task.
            return result.IgnoreExceptions().ContinueWith(t=>t.Result, ct, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
        }

        /// <summary>
        /// Support for <see cref="IEditableObject"/>: placeholder method BeginEdit()
        /// </summary>
        void IEditableObject.BeginEdit()
        {
        }

        /// <summary>
        /// Support for <see cref="IEditableObject"/>: placeholder method CancelEdit()
        /// </summary>
        void IEditableObject.CancelEdit()
        {
        }

        /// <summary>
        /// Support for <see cref="IEditableObject"/>: placeholder method EndEdit()
        /// </summary>
        void IEditableObject.EndEdit()
        {
        }

        /// <summary>
        /// Lists every link to the given media ID, ordered by the owner's text with person names
        /// formatted by personNameFormat.
        /// </summary>
        public override Task<IMediaLinksSortedByOwnerList> GetReferencesSortedByOwnerTitle(int mediaId, string personNameFormat, CancellationToken token = default(CancellationToken))
        {
            return _dbMediaLinkManager.GetLinksForMediaSortedByOwnerStringRepresentation(mediaId, personNameFormat, token)
                .ContinueWith(t =>
                {
                    if (t.Status == TaskStatus.Faulted)
                    {
                        // Rethrowing the inner exception lets callers see the query's own
                        // exception type inside the continuation's AggregateException, rather than
                        // an AggregateException nested in another one.
                        throw t.Exception.InnerException;
                    }
                    return (IMediaLinksSortedByOwnerList)new Sort.FtmMediaLinksSortedByOwnerList(t.Result);
                }, token);
        }

        /// <summary>
        /// Looks up the file by the PID's string form. A negative ID means no match and gives null.
        /// Otherwise the lookup goes through Get, so a file that is not among this owner's media
        /// can still come back null.
        /// </summary>
        public override IMedia FindMedia(MediaID pid)
        {
            // since Persons are linked to Instances (or is that the other way round?), and we have no easy access to the relationships involved here,
            // better directly access the database

            long id = _dbMediaFileManager.GetMediaFileIdByPID(pid.ToString());

            if (id < 0)
            {
                return null;
            }
            return Get((MediaID)(int)id);
        }
    }
}
