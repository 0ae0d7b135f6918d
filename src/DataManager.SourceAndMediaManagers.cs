/*
 * Two nested managers adapt database-layer master source and media records into the in-memory
 * objects the rest of the data layer uses. Each takes its database manager from the managers
 * provider, wraps records through Inflate, and backs the base class cache created by CacheFactory.
 * Each also subscribes to its database manager's saved event so cached objects hear of saves, and
 * drops a cached object when a save carries no new values. Create and delete return null instead
 * of acting when the provider reports read-only mode. Sorted-list methods run the database
 * manager's sorted query as a task and wrap its result in a list type that inflates records
 * through a delegate.
 */
namespace FTM.Data
{
    using FTM.Data.DB;
    using FTM.Data.DF;
    using FTM.Data.DF.Addons;
    using FTM.Data.DF.ContainerXml;
    using FTM.Data.DF.ContainerXml.DataJson;
    using FTM.Data.DF.ContainerXml.DataXml;
    using FTM.Data.DF.DataObjectProvider;
    using FTM.Data.InternetPersonLinking;
    using FTM.Data.Interop;
    using FTM.Data.ModifyTracking;
    using FTM.Data.NextDB;
    using FTM.Data.NextDB.Managers;
    using FTM.Data.NextDB.Sort;
    using FTM.Data.NextDB.Updaters;
    using FTM.Data.NextDB.Updaters.ChangeRecords;
    using FTM.Data.NextDB.Vfs;
    using FTM.Data.ShowMe;
    using FTM.Data.Sort;
    using FTM.Data.Tasks;
    using FTM.Shared;
    using Ancestry.PersonModel;
    using FTM.Shared.Cryptography;
    using FTM.Shared.TimerX;
    using FTM.Shared.TimeZones;
    using FTM.Shared.Validation;
    using TaldaTor.Shared;
    using TaldaTor.Shared.CustomDataProviders;
    using TaldaTor.Shared.Data;
    using TaldaTor.Shared.Diagnostics;
    using TaldaTor.Shared.GenealogyObjectHelpers;
    using TaldaTor.Shared.GraphHelpers;
    using TaldaTor.Shared.HistoricalWeather;
    using TaldaTor.Shared.Interfaces;
    using TaldaTor.Shared.NumericalAge.Intervals;
    using TaldaTor.Shared.Patchers;
    using TaldaTor.Shared.PropertyValidation;
    using TaldaTor.Shared.TimeZones;
    using TaldaTor.Shared.Validation;
    using Newtonsoft.Json;
    using QuikGraph;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    public sealed partial class DataManager :    
        IHistoricalWeatherContainer,
        IDataService,
        IDisposable,
        IMediaContainer,
        IGeneralCitationContainer,
        ITaskContainer,
        IKinshipManager,
        IManagersProvider,
        IKinshipManagerTransactionService,
        IFactContainer
    {




        private partial class MySourceManager :
            SourceManager,
            IFtmMasterSourceManager
        {
            /// <summary>
            /// Used for read-only checks, for building the inflated objects, and for reaching the
            /// database layer.
            /// </summary>
            IManagersProvider _managersProvider;
            /// <summary>
            /// Stored once so Dispose detaches the SourceSaved handler from the same instance it
            /// was attached to.
            /// </summary>
            IDbMasterSourceManager _dbMasterSourceManager;

            /// <summary>
            /// Throws NullReferenceException if managersProvider or its NextDB is null, because
            /// both are dereferenced here.
            /// </summary>
            public MySourceManager(IManagersProvider managersProvider)
                : base(FTM.Shared.CacheFactory.CreateDefaultCache<IMasterSource>())
            {
                _managersProvider = managersProvider;
                _dbMasterSourceManager = managersProvider.NextDB.DbMasterSourceManager;

                // This is an ordinary event subscription, so the database manager keeps a
                // reference to this manager until Dispose removes the handler.
                _dbMasterSourceManager.SourceSaved += DB_SourceSaved;
            }

            public IDbMasterSourceManager DbManager => _dbMasterSourceManager;

            /// <summary>
            /// The handler is detached only on the disposing path; the finalizer path does not
            /// touch other managed objects.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _dbMasterSourceManager.SourceSaved -= DB_SourceSaved;
                }

                base.Dispose(disposing);
            }

            /// <summary>
            /// Runs on every save of a master source record; the object returned by Get for that ID
            /// is told of the save only when it is an FtmMasterSource.
            /// </summary>
            private void DB_SourceSaved(object sender, DataEventArgs e)
            {
                (Get(e.Data.ID) as FtmMasterSource)?.OnRecordSaved(e);

                // A save with no new values removes the cached object and disposes it if it is
                // IDisposable, so later lookups do not return a stale instance.
                if (e.NewValues == null)
                {
                    // The key is computed only when a cache exists; with no cache or no key there
                    // is nothing to evict.
                    var key = Cache == null ? null : GetCacheKey(e.Data.ID);

                    if (key != null)
                    {
                        (Cache.Remove(key) as IDisposable)?.Dispose();
                    }
                }
            }


            /// <summary>
            /// Callers must handle null, which is returned in read-only mode instead of an
            /// exception.
            /// </summary>
            protected override IMasterSource InnerCreate(MasterSourceData data)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    // Do not create objects in read-only mode
                    return null;
                }

                // The record is created with only the title (null when data is null), and the
                // remaining fields are copied on the next line.
                var dbSource = _dbMasterSourceManager.CreateMasterSource(data?.Title);
                _dbMasterSourceManager.InitializeDbMasterSourceWithMasterSourceData(dbSource, data);

                return Inflate(dbSource.ID, dbSource);
            }


            /// <summary>
            /// Returns a snapshot of the deleted source, or null in read-only mode.
            /// </summary>
            protected override MasterSourceData InnerDelete(IMasterSource item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    // Do not delete anything in read-only mode
                    return null;
                }

                // Throws InvalidCastException when the item is not an FtmMasterSource.
                var dbSource = ((FtmMasterSource)item).Record;

                var ret = new MasterSourceData();
                // The fields are copied out before the record is removed; reversing these steps
                // would read from a record that has already been removed.
                DbMasterSourceManager.InitializeMasterSourceDataWithDbMasterSource(
                    ret,
                    dbSource);

                _dbMasterSourceManager.RemoveObject(dbSource);

                return ret;
            }


            /// <summary>
            /// Loads every master source record, inflates each one, then sorts them by display
            /// text, ignoring case.
            /// </summary>
            protected override IList<IMasterSource> InnerGetAll()
            {
                var dbObjList = _managersProvider.NextDB.DbMasterSourceManager.GetAll();
                // Copied into a List so that ConvertAll and the in-place Sort below can be used.
                var ret = new List<IDbMasterSource>(dbObjList)
                    .ConvertAll(dbMS => Inflate(dbMS.ID, dbMS));

                var fmt = SourceFormatInfo.Default;

                // For the duration of the sort, a fresh DictionaryCache<string> is swapped in for
                // SourceFormatInfo.Default; disposing the swapper at the end of the using block
                // ends the swap.
                using (new FormatInfo.CacheSwapper(
                    new DictionaryCache<string>(),
                    fmt))
                {
                    // Null items compare as null strings, which string.Compare orders before any
                    // string; with ignoreCase true, "abc" versus "ABD" compares "abc" to "abd" and
                    // returns a negative value.
                    ret.Sort((x, y) =>
                    {
                        var s1 = x is null ? null : x.ToString();
                        var s2 = y is null ? null : y.ToString();

                        return string.Compare(s1, s2, true);
                    });
                }
                    
                return ret;
            }

            /// <summary>
            /// Returns null when the database has no record with this ID.
            /// </summary>
            protected override IMasterSource InnerGet(SourceID id)
            {
                var dbMasterSource = _dbMasterSourceManager.Get(id);

                if (dbMasterSource == null)
                {
                    return null;
                }

                return Inflate(dbMasterSource.ID, dbMasterSource);
            }


            /// <summary>
            /// The as cast passes null into FtmMasterSource when dbObj is not an IDbMasterSource.
            /// </summary>
            protected override IMasterSource InnerInflate(SourceID id, object dbObj) =>
                new FtmMasterSource(_managersProvider, dbObj as IDbMasterSource);

            /// <summary>
            /// Counted from the database rather than the cache, so records that were never inflated
            /// are included.
            /// </summary>
            public override int Count => DbManager.ObjectsCount;

            /// <summary>
            /// Matches the single-argument delegate shape that FtmMasterSourceSortedList uses to
            /// inflate records.
            /// </summary>
            IMasterSource InflateImpl(IDbMasterSource dbObj) => Inflate(dbObj.ID, dbObj);

            /// <summary>
            /// Because of OnlyOnRanToCompletion, the returned task ends canceled rather than
            /// faulted when the database query does not run to completion.
            /// </summary>
            public Task<IFtmMasterSourceSortedList> GetSortedByTitle() =>
                DbManager.GetSortedByTitle(TemplatizedSourceFormatInfo.Default, true).IgnoreExceptions().ContinueWith(t =>
                    (IFtmMasterSourceSortedList)new FtmMasterSourceSortedList(t.Result, InflateImpl),
                    TaskContinuationOptions.OnlyOnRanToCompletion);


        }


        private partial class MyMediaManager :
            MediaManager,
            IFtmMediaManager,
            IFtmMediaManagerForMerge
        {
            IManagersProvider _managersProvider;
            IDbMediaFileManager _dbMediaFileManager;
            IDbMediaLinkManager _dbMediaLinkManager;
            FtmMediaSortedList _listSortedMedia;
            readonly Dictionary<int, FtmMediaSortedList> _listSortedCategoryMedia =
                new Dictionary<int, FtmMediaSortedList>();

            /// <summary>
            /// Unlike the source manager, this subscribes through WeakEventManagerHelper, so the
            /// database manager's event does not keep this manager alive by itself.
            /// </summary>
            internal MyMediaManager(IManagersProvider managersProvider)
                : base(FTM.Shared.CacheFactory.CreateDefaultCache<IMedia>())
            {
                _managersProvider = managersProvider;
                _dbMediaFileManager = managersProvider.NextDB.DbMediaFileManager;
                _dbMediaLinkManager = managersProvider.NextDB.DbMediaLinkManager;

                WeakEventManagerHelper.AddHandler<IDbMediaFileManager, DataEventArgs>(
                     _dbMediaFileManager,
                     nameof(IDbMediaFileManager.MediaSaved),
                     DB_MediaSaved);
            }


            /// <summary>
            /// On the disposing path the weak handler is removed so no further MediaSaved calls
            /// reach this manager.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    WeakEventManagerHelper.RemoveHandler<IDbMediaFileManager, DataEventArgs>(
                        _dbMediaFileManager,
                        nameof(IDbMediaFileManager.MediaSaved),
                        DB_MediaSaved);
                }

                base.Dispose(disposing);
            }


            /// <summary>
            /// Works the same way as the master source handler: the cached FtmMedia is told of the
            /// save, and a save with no new values evicts and disposes the cached entry.
            /// </summary>
            private void DB_MediaSaved(object sender, DataEventArgs e)
            {
                (Get(e.Data.ID) as FtmMedia)?.OnRecordSaved(e);

                if (e.NewValues == null)
                {
                    var key = Cache == null ? null : GetCacheKey(e.Data.ID);

                    if (key != null)
                    {
                        (Cache.Remove(key) as IDisposable)?.Dispose();
                    }
                }
            }


            /// <summary>
            /// The as cast passes null into FtmMedia when dbObj is not an IDbMediaFile.
            /// </summary>
            protected override IMedia InnerInflate(MediaID id, object dbObj) =>
                new FtmMedia(_managersProvider, dbObj as IDbMediaFile);     


            /// <summary>
            /// Builds a linked media object for one media link only if the object owning the link
            /// still exists; returns null when the owner is missing or construction throws.
            /// </summary>
            IMedia _Inflate(IDbMediaLink dbMediaLink)
            {
                object linkedObj;

                // The link's TableId indexes NextDbUtil.DataObjects to get the owning table's
                // name, which selects the manager to query.
                var tableName = NextDbUtil.DataObjects[dbMediaLink.TableId].Table.TableName;

                switch (tableName)
                {
                    case "Person":
                        // Person lookups pass LinkId without conversion; the other cases cast it
                        // to the matching typed ID.
                        linkedObj = _managersProvider.PersonManager.Get(dbMediaLink.LinkId);
                        break;
                    case "Relationship":
                     
                        linkedObj = _managersProvider.RelationshipManager.Get((RelationshipID)dbMediaLink.LinkId);
                        break;
                    case "Fact":          
                        linkedObj = _managersProvider.FactManager.Get((FactID)dbMediaLink.LinkId);
                        break;
                    case "Source":            
                        // The "Source" table resolves through the citation manager, while
                        // "MasterSource" resolves through the source manager.
                        linkedObj = _managersProvider.CitationManager.Get((SourceID)dbMediaLink.LinkId);
                        break;
                    case "MasterSource":              
                        linkedObj = _managersProvider.SourceManager.Get((SourceID)dbMediaLink.LinkId);
                        break;
                    default:
                        // This throw is outside the try block below, so a link to any other table
                        // propagates out to GetReferences.
                        throw new NotSupportedException();
                }

                // A missing owner means the link is skipped rather than reported.
                if (linkedObj == null)
                {
                    return null;
                }

                try
                {
                    // The looked-up owner serves only as an existence check; FtmLinkedMedia is
                    // built from the link alone, and any exception it throws becomes a null
                    // result.
                    return new FtmLinkedMedia(_managersProvider, dbMediaLink);
                }
                catch (Exception)
                {
                    return null;
                }
            }


            /// <summary>
            /// Returns null in read-only mode; otherwise the database manager creates the file
            /// record from mediaData and the record is inflated by its new ID.
            /// </summary>
            protected override IMedia InnerCreate(MediaData mediaData)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    // Do not create objects in read-only mode.
                    return null;
                }

                var dbMedia = _dbMediaFileManager.CreateMediaFile(mediaData);

                return Inflate(dbMedia.ID, dbMedia);

            }


            /// <summary>
            /// Returns a snapshot of the deleted media, or null in read-only mode; throws
            /// InvalidCastException when the media is not an FtmMedia.
            /// </summary>
            protected override MediaData InnerDelete(IMedia media)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    // Do not delete anything in read-only mode.
                    return null;
                }

                var ftmMedia = (FtmMedia)media;

                var ret = new MediaData();
                // The snapshot is taken first because the record is removed two steps later.
                DbMediaFileManager.InitializeMediaDataWithDbMedia(ret, ftmMedia.Record);

                // Any backup is deleted before the record is removed; media without a Backuper
                // skips this step.
                media.Backuper?.DeleteBackup(false);

                _dbMediaFileManager.RemoveObject(ftmMedia.Record);

                return ret;
            }


            protected override IList<IMedia> InnerGetAll()
            {
                var dbObjList = _dbMediaFileManager.NextDB.DbMediaFileManager.GetAll();

                return new List<IDbMediaFile>(dbObjList)
                    .ConvertAll(dbMedia => Inflate(dbMedia.ID, dbMedia));
            }

            /// <summary>
            /// The deep flag has no effect here; both overloads return the same flat list.
            /// </summary>
            protected override IList<IMedia> InnerGetAll(bool deep) => InnerGetAll();


            protected override IMedia InnerGet(MediaID id)
            {
                IMedia ret = null;

                IDbMediaFile dbMedia = _dbMediaFileManager.Get(id);

                if (dbMedia != null)
                {
                    ret = Inflate(dbMedia.ID, dbMedia);
                }

                return ret;
            }


            protected override long GetMediaIdByFileName(string fileName, bool ignoreCase) =>
                _dbMediaFileManager.GetMediaFileIdByFileName(fileName, ignoreCase);


            /// <summary>
            /// Throws NullReferenceException when match is null.
            /// </summary>
            protected override IList<IMedia> InnerFindAll(Predicate<IMedia> match)
            {
                // Target is the object the predicate's method is bound to; when that object is an
                // IFilter<IMedia>, its GetAll answers directly without running the predicate on
                // each item, and a static or closure-free predicate falls through to the base
                // scan.
                if (match.Target is IFilter<IMedia>)
                {
                    return (match.Target as IFilter<IMedia>).GetAll();
                }

                return base.InnerFindAll(match);
            }

            /// <summary>
            /// Non-FtmMedia input yields an empty list; for example, three links where one person
            /// no longer exists yield two entries.
            /// </summary>
            public override IList<IMedia> GetReferences(IMedia media)
            {
                var ret = new List<IMedia>();

                if (media is FtmMedia)
                {
                    foreach (IDbMediaLink dbMediaLink in ((FtmMedia)media).Record.MediaLinks)
                    {
                        var m = _Inflate(dbMediaLink);

                        if (m != null)
                        {
                            ret.Add(m);
                        }
                    }
                }

                return ret;
            }




            /// <summary>
            /// Count, HasItems and HasImages come straight from the database manager, not from the
            /// cache.
            /// </summary>
            public override int Count => _dbMediaFileManager.MediaCount;


            public override bool HasItems => _dbMediaFileManager.HasItems;


            public bool HasImages => _dbMediaFileManager.HasImages;



            /// <summary>
            /// Matches the delegate shape that FtmMediaSortedList and FtmAlbumSortedList use to
            /// inflate records.
            /// </summary>
            IMedia InflateImpl(IDbMediaFile dbObj) => Inflate(dbObj.ID, dbObj);


            /// <summary>
            /// The sort key follows the caption setting: ByCaption when it is on, otherwise
            /// ByOnlyFileName; opt.Read returns the folder settings for folderId and sets
            /// deepFilter.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedPhotosMedia(
                MediaSortedListOptions opt,
                int folderId)
            {
                var sort = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename
                    ? MediaFileSortOrder.ByCaption : MediaFileSortOrder.ByOnlyFileName;

                var folderSettings = opt.Read(folderId, out var deepFilter, true);

                return _dbMediaFileManager
                    .GetSortedPhotosMedia(
                        sort, null, true, deepFilter, folderSettings)
                    .IgnoreExceptions().ContinueWith(t =>
                        (IFtmMediaSortedList)new FtmMediaSortedList(t.Result, InflateImpl),
                        TaskContinuationOptions.OnlyOnRanToCompletion);
            }            

            /// <summary>
            /// Uses the same sort choice, folder reading and completion-only continuation as
            /// GetSortedPhotosMedia, but runs the stories query.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedStoriesMedia(
                    MediaSortedListOptions opt,
                    int folderId)
            {
                var sort = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename
                   ? MediaFileSortOrder.ByCaption : MediaFileSortOrder.ByOnlyFileName;

                var folderSettings = opt.Read(folderId, out var deepFilter, true);

                return _dbMediaFileManager
                   .GetSortedStoriesMedia(
                       sort, null, true, deepFilter, folderSettings)
                   .IgnoreExceptions().ContinueWith(t =>
                        (IFtmMediaSortedList)new FtmMediaSortedList(t.Result, InflateImpl),
                        TaskContinuationOptions.OnlyOnRanToCompletion);
            }


            /// <summary>
            /// Albums are read by asking the database manager for media under the GlobalStrings.All
            /// tag for media files, using FoldersOnly options at folder 0 with the last Read
            /// argument false.
            /// </summary>
            public Task<IFtmAlbumSortedList> GetSortedAlbums()
            {
                var metaTag = _managersProvider.NextDB.DbTagManager.GetTag(
                    GlobalStrings.All, NextDbUtil.MediaFile);

                var sort = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename
                    ? MediaFileSortOrder.ByCaption : MediaFileSortOrder.ByOnlyFileName;

                var folderSettings = MediaSortedListOptions.FoldersOnly.Read(0, out var deepFilter, false);

                return _dbMediaFileManager.GetSortedForSpecificObjectBySortOrder(
                        sort, metaTag, deepFilter, true, folderSettings)
                    .IgnoreExceptions().ContinueWith(t =>
                        (IFtmAlbumSortedList)new FtmAlbumSortedList(t.Result,  InflateImpl),
                        TaskContinuationOptions.OnlyOnRanToCompletion);
            }


            /// <summary>
            /// The category name is resolved to a media file tag, and only media carrying that tag
            /// are listed, sorted the same way as the other lists.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedAssociatedMediaFilteredByCategory(
                string categoryName,
                MediaSortedListOptions opt,
                int folderId)
            {
                var metaTag = _managersProvider.NextDB.DbTagManager.GetTag(
                    categoryName, NextDbUtil.MediaFile);

                var sort = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename
                    ? MediaFileSortOrder.ByCaption : MediaFileSortOrder.ByOnlyFileName;

                var folderSettings = opt.Read(folderId, out var deepFilter, true);

                return _dbMediaFileManager.GetSortedForSpecificObjectBySortOrder(
                        sort, metaTag, deepFilter, true, folderSettings)
                    .IgnoreExceptions().ContinueWith(t =>
                        (IFtmMediaSortedList)new FtmMediaSortedList(t.Result, InflateImpl),
                        TaskContinuationOptions.OnlyOnRanToCompletion);
            }


            /// <summary>
            /// Lists media with no category, using the same sort choice and folder settings as the
            /// other list methods.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedUncategorizedMedia(
                MediaSortedListOptions opt,
                int folderId)
            {
                var sort = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename
                    ? MediaFileSortOrder.ByCaption : MediaFileSortOrder.ByOnlyFileName;

                var folderSettings = opt.Read(folderId, out var deepFilter, true);

                return _dbMediaFileManager
                    .GetSortedUncategorizedMedia(sort, true, deepFilter, folderSettings)
                    .IgnoreExceptions().ContinueWith(t =>
                        (IFtmMediaSortedList)new FtmMediaSortedList( t.Result, InflateImpl),
                        TaskContinuationOptions.OnlyOnRanToCompletion);
            }




            /// <summary>
            /// Lists media not linked to a person, using the same pattern.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedUnlinkedPersonMedia(
                MediaSortedListOptions opt, int folderId)
            {
                var sort = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename
                    ? MediaFileSortOrder.ByCaption : MediaFileSortOrder.ByOnlyFileName;

                var folderSettings = opt.Read(folderId, out var deepFilter, true);

                return _dbMediaFileManager
                    .GetSortedUnlinkedPersonMedia(sort, true, deepFilter, folderSettings)
                    .IgnoreExceptions().ContinueWith(t =>
                        (IFtmMediaSortedList)new FtmMediaSortedList(t.Result, InflateImpl),
                        TaskContinuationOptions.OnlyOnRanToCompletion);
            }


            /// <summary>
            /// Lists media not linked to a master source, using the same pattern.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedUnlinkedMasterSourceMedia(
                MediaSortedListOptions opt, int folderId)
            {
                var sort = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename
                    ? MediaFileSortOrder.ByCaption : MediaFileSortOrder.ByOnlyFileName;

                var folderSettings = opt.Read(folderId, out var deepFilter, true);

                return _dbMediaFileManager
                    .GetSortedUnlinkedMasterSourceMedia(sort, true, deepFilter, folderSettings)
                    .IgnoreExceptions().ContinueWith(t =>
                        (IFtmMediaSortedList)new FtmMediaSortedList(t.Result, InflateImpl),
                        TaskContinuationOptions.OnlyOnRanToCompletion);
            }



            /// <summary>
            /// Unlike the other list methods, this continuation runs for any outcome; passing token
            /// cancels the continuation if cancellation is requested before it starts.
            /// </summary>
            public override Task<IMediaLinksSortedByOwnerList> GetReferencesSortedByOwnerTitle(int mediaId, string personNameFormat, CancellationToken token = default(CancellationToken))
            {
                return _dbMediaLinkManager.GetLinksForMediaSortedByOwnerStringRepresentation(mediaId, personNameFormat, token)
                 .ContinueWith(t =>
                {
                    // Rethrowing the first inner exception makes the returned task carry that
                    // exception directly, instead of one AggregateException nested inside another.
                    if (t.Status == TaskStatus.Faulted)
                        throw t.Exception.InnerException;

                    return (IMediaLinksSortedByOwnerList) new FtmMediaLinksSortedByOwnerList(t.Result);
                }, token);
            }
        }
    }
}
