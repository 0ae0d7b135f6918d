/*
 * Supplies the data manager's citation and task services, plus the filters that answer "which
 * records relate to this one" queries between people, citations, repositories and media. The
 * managers wrap database records in application objects through a cache. They create, fetch,
 * delete and count items through the database-layer managers exposed by the managers provider.
 * Each manager listens for the database's saved events and evicts a cached item when the event
 * carries no new values. Filters let a find-all call skip scanning every item: when the predicate
 * belongs to a filter, the citation manager returns that filter's pre-computed list instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared.Data;
using FTM.Data.NextDB;
using FTM.Bridge;
using FTM.Data.Sort;
using System.Runtime.CompilerServices;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared.HistoricalWeather;
using System.Threading.Tasks;

namespace FTM.Data
{
    /// <summary>
    /// This class class provides individual Data Management Services for the
    /// individual data item managers of the Family Tree Maker Application.
    /// </summary>
    public sealed partial class DataManager : IHistoricalWeatherContainer, IDataService, IDisposable, IMediaContainer, IGeneralCitationContainer, ITaskContainer, IKinshipManager, IManagersProvider, IKinshipManagerTransactionService, IFactContainer
    {
        #region PersonCitationFilter
        private partial class PersonCitationFilter : IFilter<IPerson>
        {
            /// <summary>
            /// Chooses one of three queries by the source id. SourceID.None returns people with no
            /// citations. SourceID.Any returns every person the database reports as having sources.
            /// Any other id returns the people linked to that one citation.
            /// </summary>
            public IList<IPerson> GetAll()
            {
                if (_id == SourceID.None)
                {
                    // Scans every person through the person manager and keeps those whose citation
                    // collection is empty.
                    return _managersProvider.PersonManager.FindAll(p => (p as ICitationContainer).Citations.Count == 0);
                }
                if (_id == SourceID.Any)
                {
                    // Database people are copied to a list so that ConvertAll can map each one to
                    // the application-level person by its id.
                    var people = new List<IDbPerson>(_managersProvider.NextDB.DbPersonManager.AllPeopleWithSources);
                    return people.ConvertAll<IPerson>(dbPerson => _managersProvider.PersonManager.Get(dbPerson.ID));
                }
                var associatedPeople = new List<IDbPerson>(_managersProvider.NextDB.DbPersonManager.GetAllAssociatedPeople(_managersProvider.NextDB.DbCitationManager.Get((int)_id)));
                return associatedPeople.ConvertAll<IPerson>(dbPerson => _managersProvider.PersonManager.Get(dbPerson.ID));
            }
        }
        #endregion PersonCitationFilter

        #region RepositoryCitationFilter
        private class RepositoryCitationFilter : IFilter<IRepository>
        {
            private DataManager _managersProvider;
            private ICitation _citation;

            /// <summary>
            /// The citation is resolved once here, so Match and GetAll work against that snapshot
            /// rather than looking it up on every call.
            /// </summary>
            internal RepositoryCitationFilter(DataManager manager, SourceID id)
            {
                _managersProvider = manager;
                _citation = _managersProvider.Citations.Get(id);
            }

            /// <summary>
            /// A repository matches when some master source belongs to it and that master source's
            /// associated sources include this citation. Every master source is loaded and scanned
            /// on each call, so the cost grows with the number of master sources.
            /// </summary>
            public bool Match(IRepository r)
            {
                IList<IDbMasterSource> mstrSources = _managersProvider.NextDB.DbMasterSourceManager.GetAll();
                IDbSource dbCitation = _managersProvider.NextDB.DbCitationManager.Get((int)_citation.ID);
                foreach (IDbMasterSource dbMstr in mstrSources)
                {
                    if ((RepositoryID)dbMstr.RepositoryID == r.ID && _managersProvider.NextDB.DbCitationManager.GetAssociatedSources(dbMstr).Contains(dbCitation))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Yields at most one repository: the one held by the citation's master source. The
            /// list is empty when the citation has no master source or the master source has no
            /// repository.
            /// </summary>
            public IList<IRepository> GetAll()
            {
                List<IRepository> associatedRepositories = new List<IRepository>();
                if (_citation.Master != null && _citation.Master.Repository != null)
                {
                    associatedRepositories.Add((_citation.Master.Repository));
                }
                return associatedRepositories;
            }
        }
        #endregion RepositoryCitationFilter

        #region MyCitationManager
        /// <summary>
        /// Citation manager backed by a default cache. It inflates database source records into
        /// FtmSourceCitation objects and keeps the cache in step with database save events.
        /// </summary>
        private class MyCitationManager : GeneralCitationManager, ISortedCitation, IFtmCitationManagerForMerge
        {
            private IManagersProvider _managersProvider;
            private IDbCitationManager _dbCitationManager;
            private IDbCitationLinkManager _dbCitationLinkManager;


            public MyCitationManager(IManagersProvider managersProvider) : base(CacheFactory.CreateDefaultCache<ICitation>())
            {
                _managersProvider = managersProvider;
                _dbCitationManager = managersProvider.NextDB.DbCitationManager;
                _dbCitationLinkManager = managersProvider.NextDB.DbCitationLinkManager;
                Initialize();
                // The handler is attached through a weak event helper, so the database manager
                // does not keep this manager alive. Dispose detaches it by the same event name.
                WeakEventManagerHelper.AddHandler<IDbCitationManager, DataEventArgs>(_dbCitationManager, "CitationSaved", new EventHandler<DataEventArgs>(DB_CitationSaved));
            }

            /// <summary>
            /// Forwards the save to the cached or freshly fetched citation so it can react to the
            /// record change. When NewValues is null, the entry is also evicted from the cache and
            /// disposed if it is disposable.
            /// </summary>
            void DB_CitationSaved(object sender, DataEventArgs e)
            {
                FtmSourceCitation citation = this.Get((SourceID)e.Data.ID) as FtmSourceCitation;
                if (citation != null)
                {
                    citation.OnRecordSaved(e);
                }
                if (e.NewValues == null)
                {
                    string key = this.Cache != null ? GetCacheKey((SourceID)e.Data.ID) : null;
                    if (key != null)
                    {
                        IDisposable disposable = this.Cache.Remove(key) as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // A newly built delegate is passed here; removal still works because delegates
                    // compare equal by target and method.
                    WeakEventManagerHelper.RemoveHandler<IDbCitationManager, DataEventArgs>(_dbCitationManager, "CitationSaved", new EventHandler<DataEventArgs>(DB_CitationSaved));
                }
                base.Dispose(disposing);
            }

            private void Initialize() { }

            public IDbCitationManager DbManager
            {
                get
                {
                    return _dbCitationManager;
                }
            }

            public IDbCitationLinkManager DbLinkManager
            {
                get
                {
                    return _dbCitationLinkManager;
                }
            }

            /// <summary>
            /// Returns null without touching the database when the tree is read-only or when the
            /// supplied data is empty. Otherwise it creates a database source, fills it from the
            /// data, and inflates it, which also places it in the cache.
            /// </summary>
            protected override ICitation InnerCreate(CitationData data)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }
                if (FtmSourceCitation.IsEmpty(data) == false)
                {
                    IDbSource dbCit = _dbCitationManager.CreateSource();
                    _managersProvider.NextDB.DbCitationManager.InitializeDbSourceWithCitationData(dbCit, data);

                    if (dbCit == null)
                    {
                        return null;
                    }
                    return Inflate((SourceID)dbCit.ID, dbCit);
                }
                return null;
            }

            /// <summary>
            /// Captures the citation's fields into a fresh CitationData before the record is
            /// removed, so the caller receives the deleted values. Returns null and deletes nothing
            /// when the tree is read-only.
            /// </summary>
            protected override CitationData InnerDelete(ICitation item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }
                FtmSourceCitation citation = (FtmSourceCitation)item;
                IDbSource dbSource = citation.Record;
                // A record that does not expose a media counter is treated as having zero linked
                // media.
                var mediaCount = (dbSource as IDbMediaCounter)?.MediaLinkedCount ?? 0;
                CitationData data = new CitationData();
                FTM.Data.NextDB.Managers.DbCitationManager.InitializeCitationDataWithDbSource(data, dbSource);

                SourceID id = item.ID;

                // Counts are adjusted before removal: one off the citation usage count and the
                // full linked-media count. For example, with three linked media the call is
                // UpdateCounts(-1, -3).
                dbSource.UpdateCounts(-1, -mediaCount);

                _managersProvider.NextDB.DbCitationManager.RemoveObject(dbSource);

                return data;
            }

            protected override IList<ICitation> InnerGetAll()
            {
                // Loads every database source and inflates each one, so every citation passes
                // through the cache.
                return new List<IDbSource>(_managersProvider.NextDB.DbCitationManager.GetAll()).ConvertAll<ICitation>(dbSource => Inflate((SourceID)dbSource.ID, dbSource));
            }


            protected override ICitation InnerGet(SourceID id)
            {
                ICitation citation = null;
                IDbSource dbSource = _managersProvider.NextDB.DbCitationManager.Get((int)id);
                if (dbSource != null)
                {
                    citation = Inflate((SourceID)dbSource.ID, dbSource);
                }
                return citation;
            }

            protected override ICitation InnerInflate(SourceID id, object dbObj)
            {
                return new FtmSourceCitation(_managersProvider, dbObj as IDbSource);
            }

            /// <summary>
            /// Resolves the citation behind a source link through the fact it is attached to. A
            /// fact id of zero means the link has no fact, and the result is null. The citation is
            /// taken from the fact's own citation collection rather than from this manager.
            /// </summary>
            private ICitation _Inflate(IDbSourceLink dbSourceLink)
            {
                ICitation citation = null;
                int factId = dbSourceLink.AssociatedFactID;
                if (factId == 0)
                {
                    return citation;
                }

                IFact fact = _managersProvider.FactManager.Get((FactID)factId);
                if (fact != null)
                {
                    citation = (fact as ICitationContainer).Citations.Get((SourceID)dbSourceLink.SourceID);
                }
                return citation;
            }

            /// <summary>
            /// When the predicate is a filter's Match method, the delegate's Target is that filter.
            /// Its GetAll returns the answer directly, without testing every citation. Any other
            /// predicate falls back to the base manager's item-by-item search.
            /// </summary>
            protected override IList<ICitation> InnerFindAll(Predicate<ICitation> match)
            {
                if (match.Target is IFilter<ICitation>)
                {
                    return (match.Target as IFilter<ICitation>).GetAll();
                }
                return base.InnerFindAll(match);
            }

            public override IEnumerable<ICitation> GetAssociatedCitations()
            {
                return _dbCitationManager.EnumerateAllObjects().ToList<IDbSource>().ConvertAll<ICitation>(dbs => this.Inflate((SourceID)dbs.ID, dbs));
            }

            public override IEnumerable<ICitation> GetUnlinkedCitations(SourceListFilterType filterType)
            {
                return _dbCitationManager.GetUnlinkedSources(filterType).ToList<IDbSource>().ConvertAll<ICitation>(dbs => this.Inflate((SourceID)dbs.ID, dbs));
            }

            /// <summary>
            /// Lazily yields one citation per source link of the record that resolves through a
            /// fact. Links without a fact, or whose fact is missing, are skipped.
            /// </summary>
            public override IEnumerable<ICitation> GetReferences(ICitation citation)
            {
                FtmSourceCitation ftmCitation = (FtmSourceCitation)citation;
                foreach (IDbSourceLink sourceLink in ftmCitation.Record.SourceLinks)
                {
                    ICitation c = _Inflate(sourceLink);
                    if (c != null)
                    {
                        yield return c;
                    }
                }
            }

            /// <summary>
            /// Read from the database's source count rather than from the cache, so it includes
            /// citations that were never inflated.
            /// </summary>
            public override int Count
            {
                get
                {
                    return _managersProvider.NextDB.DbCitationManager.SourceCount;
                }
            }

            /// <summary>
            /// Wraps the database-layer sorted list in an FtmCitationTextSortedList. Because the
            /// continuation runs only on completion, a database task that does not run to
            /// completion makes the returned task cancelled rather than yielding a list.
            /// </summary>
            public System.Threading.Tasks.Task< IFtmCitationTextSortedList> CreatePreparedCitationSortedList(IDictionary<int, string> preparedData)
            {
                return _dbCitationManager.CreatePrepareCitationSortedList(preparedData).IgnoreExceptions().ContinueWith(t => (IFtmCitationTextSortedList)(new FtmCitationTextSortedList(t.Result)), TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            public override ICitation FindCitation(ICitation testCitation)
            {
                // Invalid PIDs and a missing master source are passed as nulls, so the database
                // search matches on the remaining fields. Only an id greater than zero counts as a
                // hit; zero or a negative id returns null.
                int citationId = _dbCitationManager.FindCitation(testCitation.PID.IsValid ? testCitation.PID.ToString() : null, testCitation.CitationText, testCitation.Location, testCitation.Url, testCitation.Master?.ToString(), testCitation.Master != null ? testCitation.Master.PID.ToString() : null, (int?)testCitation.Master?.ID, FtmMasterSource.DefaultFormatter);
                return citationId > 0 ? this.Get((SourceID)citationId) : null;
            }

            public IEnumerable<ICitation> GetCitationsByWebLinkId(int webLinkId)
            {
                // ToList forces every lookup to run now, so the citations are fetched through the
                // cache before the method returns.
                return _dbCitationManager.GetCitationIdByWebLinkId(webLinkId).Select(sourceId => this.Get((SourceID)sourceId)).ToList();
            }
        }
        #endregion

        #region 2. CitationRepositoryFilter
        private class CitationRepositoryFilter : IFilter<ICitation>
        {
            private IManagersProvider _managersProvider;
            private RepositoryID _id;

            public CitationRepositoryFilter(IManagersProvider managersProvider, RepositoryID id)
            {
                _managersProvider = managersProvider;
                _id = id;
            }

            /// <summary>
            /// Loads the repository record and walks its master sources and each one's citations,
            /// returning true on the first citation whose id equals the candidate's id.
            /// </summary>
            public bool Match(ICitation c)
            {
                IDbRepository dbRepo = _managersProvider.NextDB.DbRepositoryManager.Get((int)_id);

                foreach (IDbMasterSource dbMstr in dbRepo.AssociatedMasterSources)
                {
                    foreach (IDbSource dbCitation in dbMstr.AssociatedSources)
                    {
                        if ((SourceID)dbCitation.ID == c.ID)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            public IList<ICitation> GetAll()
            {
                // Delegates to the repository's own citation collection.
                return (_managersProvider.RepositoryManager.Get(_id) as ICitationContainer).Citations.GetAll();
            }
        }
        #endregion

        #region 3. CitationPersonFilter
        private class CitationPersonFilter : IFilter<ICitation>
        {
            private IManagersProvider _managersProvider;
            private PersonID _id;

            public CitationPersonFilter(IManagersProvider managersProvider, PersonID id)
            {
                _managersProvider = managersProvider;
                _id = id;
            }

            /// <summary>
            /// True when the person record is among the people associated with the candidate
            /// citation. Both records are fetched from the database on every call.
            /// </summary>
            public bool Match(ICitation c)
            {
                return _managersProvider.NextDB.DbPersonManager.GetAssociatedPeople(_managersProvider.NextDB.DbCitationManager.Get((int)c.ID)).Contains(_managersProvider.NextDB.DbPersonManager.Get((int)_id));
            }

            public IList<ICitation> GetAll()
            {
                IPerson p = _managersProvider.PersonManager.Get(_id);


                // In a privatized database, citations of people who are not marked dead are
                // hidden, so an empty list is returned for them.
                if (_managersProvider.NextDB.IsPrivitized == true && p.IsDead == false)
                {
                    return new List<ICitation>();
                }
                return (p as ICitationContainer).Citations.GetAll();

            }
        }
        #endregion

        #region 4. CitationMediaFilter
        private class CitationMediaFilter: IFilter<ICitation>
        {
            private IMedia _media;
            private IManagersProvider _managersProvider;


            /// <summary>
            /// The media item is resolved once here and reused by Match and GetAll.
            /// </summary>
            internal CitationMediaFilter(IManagersProvider managersProvider, MediaID id)
            {
                _managersProvider = managersProvider;
                _media = _managersProvider.MediaManager.Get(id);
            }
            public bool Match(ICitation citation)
            {
                // Matching relies on the citation's media collection holding the same media object
                // that the constructor fetched.
                return (citation as IMediaContainer).Media.GetAll().Contains(this._media);
            }

            public IList<ICitation> GetAll()
            {
                // Reads the source links through the media's underlying database record, which
                // requires the media object to be an FtmMedia.
                List<IDbSource> citationAssociatedWithMedia = new List<IDbSource>(_managersProvider.NextDB.DbMediaLinkManager.GetAssociatedSources(((FtmMedia)_media).Record));
                return citationAssociatedWithMedia.ConvertAll<ICitation>(dbSource => _managersProvider.CitationManager.Get((SourceID)dbSource.ID));
            }
        }
        #endregion

        #region 5. MyTaskManager
        /// <summary>
        /// Task manager backed by a default cache. It inflates database task records into tasks and
        /// evicts cached tasks when the database reports a save without new values.
        /// </summary>
        private class MyTaskManager : TaskManager, IFtmTaskManagerForMerge
        {
            private IManagersProvider _managersProvider;
            private IDbTaskManager _dbTaskManager;


            public MyTaskManager(IManagersProvider managersProvider) : base(CacheFactory.CreateDefaultCache<ITask>())
            {
                _managersProvider = managersProvider;
                _dbTaskManager = managersProvider.NextDB.DbTaskManager;
                // Unlike the citation manager, this is an ordinary strong subscription, so Dispose
                // must run to detach it.
                _dbTaskManager.TaskSaved += new EventHandler<DataEventArgs>(DB_TaskSaved);
            }

            public IDbTaskManager DbManager
            {
                get
                {
                    return _dbTaskManager;
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _dbTaskManager.TaskSaved -= new EventHandler<DataEventArgs>(DB_TaskSaved);
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// When NewValues is null, the task's cache entry is removed and disposed if it is
            /// disposable.
            /// </summary>
            private void DB_TaskSaved(object sender, DataEventArgs e)
            {
                if (e.NewValues == null)
                {
                    string key = this.Cache != null ? this.GetCacheKey((TaskID)e.Data.ID) : null;
                    if (key != null)
                    {
                        IDisposable disposable = this.Cache.Remove(key) as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }

            /// <summary>
            /// A task linked to a person or a place is taken from that owner's task collection, so
            /// callers get the same instance the owner holds. A task with any other link becomes a
            /// new standalone FtmTask. Both the person and place branches assume the owner is found
            /// and that its collection holds an FtmTask.
            /// </summary>
            protected override ITask InnerInflate(TaskID id, object dbObj)
            {
                IDbTask dbtask = dbObj as IDbTask;
                ITask ftmTask = null;

                IDbDataObject linkedDbObject = (dbObj as IDbLinkObject).LinkedDataObject;
                if (linkedDbObject is IDbPerson)
                {
                    // For a person, the link id is passed to the person manager as it is; for a
                    // place it is cast to PlaceID.
                    ftmTask = (FtmTask)((ITaskContainer)this._managersProvider.PersonManager.Get((dbObj as IDbTask).LinkId)).Tasks.Get((TaskID)dbtask.ID);
                }
                else if (linkedDbObject is IDbPlace)
                {
                    ftmTask = (FtmTask)((ITaskContainer)this._managersProvider.PlaceManager.Get((PlaceID)(dbObj as IDbTask).LinkId)).Tasks.Get((TaskID)dbtask.ID);
                }
                else
                {
                    ftmTask = new FtmTask(_managersProvider, dbtask, _managersProvider);
                }
                return ftmTask;
            }

            protected override ITask InnerCreate(TaskData data)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }
                // A null TaskData, or one with null text, creates the task with empty text before
                // the remaining fields are copied from the data.
                IDbTask dbTask = _dbTaskManager.CreateTask((data != null ? data.Text : null) ?? string.Empty, -1);
                _dbTaskManager.InitializeDbTaskWithTaskData(dbTask, data);
                return Inflate((TaskID)dbTask.ID, dbTask);
            }

            /// <summary>
            /// Copies the task's fields into a new TaskData before removing the record, and returns
            /// that copy. Returns null without deleting when the tree is read-only.
            /// </summary>
            protected override TaskData InnerDelete(ITask item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                TaskID id = item.ID;
                IDbTask dbTask = ((FtmTask)item).Record;
                TaskData data = new TaskData();
                FTM.Data.NextDB.Managers.DbTaskManager.InitializeTaskDataWithDbTask(data, dbTask);

                _dbTaskManager.RemoveObject(dbTask);

                return data;
            }

            protected override IList<ITask> InnerGetAll()
            {
                // Every database task is inflated. For linked tasks this goes through the owner's
                // collection, so it may load the owning person or place.
                return new List<IDbTask>(_managersProvider.NextDB.DbTaskManager.GetAll()).ConvertAll<ITask>(dbTask => Inflate((TaskID)dbTask.ID, dbTask));
            }

            protected override ITask InnerGet(TaskID id)
            {
                IDbTask task = _dbTaskManager.Get((int)id);
                if (task != null)
                {
                    return Inflate((TaskID)task.ID, task);
                }
                return null;
            }

            /// <summary>
            /// Taken from the database manager's object count, so it includes tasks that are not
            /// cached.
            /// </summary>
            public override int Count
            {
                get
                {
                    return DbManager.ObjectsCount;
                }
            }

            /// <summary>
            /// ToList resolves every task id now, through Get and the cache, before returning.
            /// </summary>
            public IEnumerable<ITask> GetTasksByTagId(int tagId)
            {
                return _dbTaskManager.GetTaskIdsByTagId(tagId).Select(taskId => this.Get((TaskID)taskId)).ToList();
            }
        }
        #endregion
    }
}
