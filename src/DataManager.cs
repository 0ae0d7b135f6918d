using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.DF.sqlite;
using FTM.Data.DF.MSSQLite;
using FTM.Data.Kinship;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Objects;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.HistoricalWeather;
using TaldaTor.Shared.Interfaces;
using FTM.Data.DF.Utils;
using FTM.Data.Managers;
using System.Collections.Concurrent;
using FTM.Data.Models.RelationshipCalculator;
using FTM.Data.Models;
using FTM.Data.NextDB.Objects.Managers;

namespace FTM.Data
{
    /// <summary>
    /// Controls access and modification of data is Family Tree Maker.
    /// </summary>
    public sealed partial class DataManager : IHistoricalWeatherContainer, IDataService, IDisposable, IMediaContainer, IGeneralCitationContainer, ITaskContainer, IKinshipManager, IManagersProvider, IKinshipManagerTransactionService, IFactContainer
    {
        private IDynamicFilterManager _dynamicFilter = null;
        /// <summary>
        /// Gets the dynamic-filters manager.
        /// </summary>
        /// <value>The dynamic-filters manager.</value>
        public IDynamicFilterManager DynamicFilter
        {
            get
            {
                CheckDisposed();

                // Created lazily on first access, without locking.
                if (null == _dynamicFilter)
                {
                    InitializeDynamicFilter();
                }

                return _dynamicFilter;
            }
        }
        private void InitializeDynamicFilter()
        {
            _dynamicFilter = new FtmDynamicFilterManager(this);
        }

        /// <summary>
        /// Gets list of all media categories
        /// </summary>
        /// <remarks>This method is simply an alias for the GetMediaCategories() method.</remarks>
        /// <returns>List of Media Categories</returns>
        public IList<String> GetCategories()
        {
            // Unlike the typed overload, this always returns media categories.
            CheckDisposed();
            return GetMediaCategories();
        }
        /// <summary>
        /// Gets list of all passed category type
        /// </summary>
        /// <returns>List of Category type</returns>
        public IList<String> GetCategories(CategoryType type)
        {
            CheckDisposed();
            switch (type)
            {
                case CategoryType.Media:
                    return GetMediaCategories();
                case CategoryType.Task:
                    return GetTaskCategories();
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Gets the value that indicates whether the category is used in the tree.
        /// </summary>
        /// <param name="category">The media category name.</param>
        /// <returns>true if the category is used, false if the category is not used.</returns>
        /// <exception cref="System.ObjectDisposedException">Thrown if the object has been disposed of.</exception>
        public Boolean IsCategoryUsed(CategoryType type, String category)
        {
            CheckDisposed();
            switch (type)
            {
                case CategoryType.Media:
                    IDbTag tag = _dbNext.DbTagManager.GetTag(category, NextDbUtil.MediaFile);
                    // A category with no tag row counts as unused.
                    if (tag == null)
                        return false;
                    return _dbNext.DbTagLinkManager.HasAssociatedObject(tag);
                case CategoryType.Task:
                    // Usage lookup is implemented for media tags only.
                    throw new NotSupportedException(GlobalStrings.OnlySupportedForMediaCategories);
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
        /// <summary>
        /// Gets the ID of category.
        /// </summary>
        /// <param name="type">CategoryType in which the categoryName is contained.</param>
        /// <param name="categoryName">Name of category of which ID is required.</param>
        /// <returns>ID of the category having categoryName else null.</returns>
        public int? GetCategoryId(CategoryType type, String categoryName)
        {
            // Null or empty names return null before the disposed check runs. A type other than
            // Media or Task also yields null here, where GetCategories throws instead.
            if (string.IsNullOrEmpty(categoryName))
            {
                return null;
            }

            int? categoryID = null;

            CheckDisposed();
            switch (type)
            {
                case CategoryType.Media:
                    categoryID = _dbNext.DbTagManager.GetTag(categoryName, NextDbUtil.MediaFile)?.ID;
                    break;
                case CategoryType.Task:
                    categoryID = _dbNext.DbTagManager.GetTag(categoryName, NextDbUtil.Task)?.ID;
                    break;
            }
            return categoryID;
        }

        /// <summary>
        /// Gets the type of the category by id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public CategoryType? GetCategoryTypeById(int id)
        {
            CheckDisposed();
            // Any lookup failure is swallowed and reported as null, as are tags from tables other
            // than the two category tables.
            try
            {
                var tag = _dbNext.DbTagManager.Get(id);
                if (tag == null)
                    return null;

                switch (tag.TableId)
                {
                    case NextDbUtil.MediaFile:
                        return CategoryType.Media;
                    case NextDbUtil.Task:
                        return CategoryType.Task;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        private IList<string> GetTaskCategories()
        {
            CheckDisposed();
            // Built once from the tag table and then served from the cache until a tag save or
            // FlushCache clears it.
            if (null == _taskCategories)
            {
                List<IDbTag> dbTaskCategories = new List<IDbTag>(_dbNext.DbTagManager.GetAllTags(NextDbTaskMetaData.Table.LinkTableID));
                _taskCategories = new ManagedCollection<string>(dbTaskCategories.ConvertAll<string>(t => t.Name));
                _taskCategories.Sort((x, y) => { return string.Compare(x, y, true); });

                _taskCategories.ItemAdded += _taskCategories_ItemAdded;
                _taskCategories.ItemRemoved += _taskCategories_ItemRemoved;
                _taskCategories.ItemReplaced += _taskCategories_ItemReplaced;
                _taskCategories.ItemsCleared += _taskCategories_ItemsCleared;
            }

            return _taskCategories;
        }

        private IList<String> GetMediaCategories()
        {
            if (null == _mediaCategories)
            {
                List<IDbTag> dbMediaCategories = new List<IDbTag>(_dbNext.DbTagManager.GetAllTags(NextDbMediaFileMetaData.Table.LinkTableID));
                _mediaCategories = new ManagedCollection<String>(dbMediaCategories.ConvertAll<string>(t => t.Name));
                _mediaCategories.Sort((x, y) => { return String.Compare(x, y); });

                _mediaCategories.ItemAdded += _mediaCategories_ItemAdded;
                _mediaCategories.ItemRemoved += _mediaCategories_ItemRemoved;
                _mediaCategories.ItemReplaced += _mediaCategories_ItemReplaced;
                _mediaCategories.ItemsCleared += _mediaCategories_ItemsCleared;
            }

            return _mediaCategories;
        }

        /// <summary>
        /// Both category caches are dropped on any tag save, so the next read rebuilds them from
        /// the database. Collections handed out earlier keep their handlers and still write
        /// through.
        /// </summary>
        private void DB_TagSaved(object sender, DataEventArgs e)
        {
            _mediaCategories = null;
            _taskCategories = null;
        }

        /// <summary>
        /// Clearing the list deletes every tag row of this table, whether or not it was in the
        /// cached list.
        /// </summary>
        private void _mediaCategories_ItemsCleared(object sender, EventArgs e)
        {
            foreach (IDbTag tag in _dbNext.DbTagManager.GetAllTags(NextDbMediaFileMetaData.Table.LinkTableID))
            {
                _dbNext.DbTagManager.RemoveObject(tag);
            }
        }

        /// <summary>
        /// Edits to the cached category list are written straight to the tag table. Each edit
        /// re-sorts the list case-insensitively to keep it in display order.
        /// </summary>
        private void _mediaCategories_ItemAdded(object sender, EventArgs<string> e)
        {
            (sender as ManagedCollection<String>).Sort((x, y) => { return string.Compare(x, y, true); });
            _dbNext.DbTagManager.CreateTag(0, e.Data, false, null, false, NextDbMediaFileMetaData.Table.LinkTableID);
        }

        private void _mediaCategories_ItemRemoved(object sender, EventArgs<string> e)
        {
            (sender as ManagedCollection<String>).Sort((x, y) => { return string.Compare(x, y, true); });
            _dbNext.DbTagManager.RemoveObject(_dbNext.DbTagManager.GetTag(e.Data, NextDbUtil.MediaFile));
        }


        private void _mediaCategories_ItemReplaced(object sender, EventArgs<Replacement<string>> e)
        {
            (sender as ManagedCollection<String>).Sort((x, y) => { return string.Compare(x, y, true); });
            IDbTag tag = _dbNext.DbTagManager.GetTag(e.Data.Old, NextDbUtil.MediaFile);
            tag.Name = e.Data.New;
            tag.Save();
        }

        private void _taskCategories_ItemsCleared(object sender, EventArgs e)
        {
            foreach (IDbTag tag in _dbNext.DbTagManager.GetAllTags(NextDbTaskMetaData.Table.LinkTableID))
            {
                _dbNext.DbTagManager.RemoveObject(tag);
            }
        }

        private void _taskCategories_ItemAdded(object sender, EventArgs<string> e)
        {
            (sender as ManagedCollection<String>).Sort((x, y) => { return string.Compare(x, y, true); });
            _dbNext.DbTagManager.CreateTag(0, e.Data, false, null, false, NextDbTaskMetaData.Table.LinkTableID);
        }

        private void _taskCategories_ItemRemoved(object sender, EventArgs<string> e)
        {
            (sender as ManagedCollection<String>).Sort((x, y) => { return string.Compare(x, y, true); });
            _dbNext.DbTagManager.RemoveObject(_dbNext.DbTagManager.GetTag(e.Data, NextDbUtil.Task));
        }


        private void _taskCategories_ItemReplaced(object sender, EventArgs<Replacement<string>> e)
        {
            (sender as ManagedCollection<String>).Sort((x, y) => { return string.Compare(x, y, true); });
            IDbTag tag = _dbNext.DbTagManager.GetTag(e.Data.Old, NextDbUtil.Task);
            tag.Name = e.Data.New;
            tag.Save();
        }

        /// <summary>
        /// Occurs when the data manager is disposing.
        /// </summary>
        /// <remarks>
        /// <para>
        /// It is important to remove any event subscriptions to the data manager your application
        /// makes before the data manager is disposed.
        /// </para>
        /// <para>
        /// This event fires before any other event when Dispose is called.
        /// </para>
        /// </remarks>
        /// <see cref="Disposing"/>
        public event EventHandler Disposing;

        /// <summary>
        /// Occurs when an attempt is made to modify a read-only tree.
        /// </summary>
        /// <see cref="IsReadOnly"/>
        public event EventHandler<AccessDeniedEventArgs> AccessDenied;

        private ManagedCollection<String> _mediaCategories = null;
        private ManagedCollection<String> _taskCategories = null;

        /// <summary>
        /// Runs once per AppDomain, before the first DataManager is created or any static member is
        /// used, so the shared default formatters start without caches.
        /// </summary>
        static DataManager()
        {
            DateFormatInfo.Default.Cache = null;
            PlaceNameFormatInfo.Default.Cache = null;
            PersonNameFormatInfo.Default.Cache = null;
            FactFormatInfo.Default.Cache = null;
            SexFormatInfo.Default.Cache = null;
            FactTypeFormatInfo.Default.Cache = null;
        }

        private bool _disposed;
        private bool _readOnly;
        private KinshipManagerWrapper _kinship = null;
        private long _suspendCount = 0;
        private IFtmDatabaseNext _dbNext;
        private Settings _settings;
        private Task _loadingKinshipTask = null;
        readonly object _kinshipLock = new object();
        Func<IFtmDatabaseNext> _singleThreadReadonlyFastNextDBCreator;

        private KinshipManagerTransaction _currentKinshipManagerTransaction = null;

        private FtmChildRelationshipManager _cildRelationshipMgr;
        private StickyNoteManager _stickyNoteManager;
        private FactManager _facts;
        private DictionaryCache<IFact> _factCache;
        private FactTypeManager _factTypes;
        private PublicationManager _publications;
        private SourceManager _sources;
        private MediaManager _media;
        private NoteManager _notes;
        private FtmPersonManager _people;
        private PlaceManager _places;
        private FtmRelationshipManager _relationships;
        private RepositoryManager _repositories;
        private GeneralCitationManager _citations;
        private TaskManager _tasks;

        /// <summary>
        /// Gets or sets the historical weather manager.
        /// </summary>
        public IHistoricalWeatherManager HistoricalWeather { get; set; }

        private void CheckDisposed()
        {
            if (_disposed)
            {
                throw new System.ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// With an AccessDenied subscriber the event is raised and no exception is thrown. Without
        /// one, a SecurityException is thrown. In both cases a true result tells the caller to
        /// abandon the change, as CompactDatabase does.
        /// </summary>
        internal bool CheckReadOnly()
        {
            Boolean isReadOnly = IsReadOnly;
            if (isReadOnly)
            {
                Exception exception = new SecurityException(Data.Properties.Resources.MessageReadOnly);
                if (null != AccessDenied)
                {
                    AccessDenied(this, new AccessDeniedEventArgs(exception));
                }
                else
                {
                    throw exception;
                }
            }

            return isReadOnly;
        }

        /// <summary>
        /// Returns the NextDB database object.
        /// Should be removed after all DB interaction code moved to NextDB.
        /// </summary>
        public IFtmDatabaseNext NextDB => _dbNext;

        /// <summary>
        /// The creator runs on every call, so each call returns a new database object. Null is
        /// returned when no creator was given.
        /// </summary>
        public IFtmDatabaseNext GetSingleThreadReadonlyFastNextDB()
        {
            IFtmDatabaseNext SingleThreadReadonlyFastNextDB = null;
            if (_singleThreadReadonlyFastNextDBCreator != null)
            {
                SingleThreadReadonlyFastNextDB = _singleThreadReadonlyFastNextDBCreator();
            }
            return SingleThreadReadonlyFastNextDB;
        }

        bool _isNeedDataProviderClose = true;
        private ThreadLocal<bool> _isReadonlyModeTemporaryDisabled = new ThreadLocal<bool>() { Value = false };

        /// <inheritdoc />
        public DataManager(IFtmDatabaseNext dataProvider, bool isReadOnly, bool isNeedDataProviderClose = true)
        {
            this._readOnly             = isReadOnly;
            this._isNeedDataProviderClose = isNeedDataProviderClose;
            Initialize(dataProvider);
        }

        /// <summary>
        /// This constructor is used for convenience, to allow to create
        /// a DataManager, with an IFtmDatabaseNext and a function to create
        /// a single thread readonly fast IFtmDatabaseNext
        /// This is useful for multi thread new window.
        /// Optimizations are done in our databases usage,
        /// so we have optimized connections having read and write access
        /// and we have another set of connections, with readonly access
        /// (those connection are not fast at all, they are just able
        /// to access our databases without error)
        /// These slow connections are under a resource lock,
        /// so in singel threaded mode we don't need to wait for the lock.
        /// A new single thread fast connection to do all the manipulations
        /// we need, without access the readonly locled resources
        /// </summary>
        public DataManager(IFtmDatabaseNext dataProvider, Func<IFtmDatabaseNext> singleThreadReadonlyFastNextDBCreator)
            : this(dataProvider)
        {
            _singleThreadReadonlyFastNextDBCreator = singleThreadReadonlyFastNextDBCreator;
        }

        /// <inheritdoc />
        public DataManager(IFtmDatabaseNext dataProvider)
        {
            Initialize(dataProvider);
        }

        /// <summary>
        /// Shared by every constructor. Settings and facts are built here, while kinship,
        /// categories and the dynamic filter are loaded on first use.
        /// </summary>
        private void Initialize(IFtmDatabaseNext dataProvider)
        {
            _dbNext = dataProvider;
            _settings = new Settings(this);
            InitializeFacts();
        }

        /// <summary>
        /// Tries to get the action title.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <param name="historyEntryType">Type of the history entry.</param>
        /// <param name="title">The object name.</param>
        /// <returns></returns>
        private bool TryGetActionTitle(int objectId, HistoryEntryType historyEntryType, out string title)
        {
            // Returns true for every handled type, even when the object no longer exists and title
            // ends up null. Returns false only for types not listed here.
            title = null;
            switch (historyEntryType)
            {
                case HistoryEntryType.Person:
                    title = People.Get((PersonID)objectId)?.Name?.ToString(NameFormat.Given);
                    break;
                case HistoryEntryType.Place:
                    title = Places.Get((PlaceID)objectId)?.Name?.ToString();
                    break;
                case HistoryEntryType.Media:
                    var media = Media?.Get((MediaID)objectId);
                    if (media == null)
                    {
                        title = string.Empty;
                    }
                    else
                    {
                        try
                        {
                            // The name shown is the file name only, without its folder.
                            title = Path.GetFileName(FileUtils.GetValidatedFilePath(Media.Get((MediaID)objectId).Filename));
                        }
                        catch (ArgumentException)
                        {
                            // this exception could rarely occurs for media in "One Drive" folder.
                            title = Media.Get((MediaID)objectId).Filename;
                        }
                    }
                    break;
                case HistoryEntryType.Source:
                    title = Citations.Get((SourceID)objectId)?.ToString();
                    break;
                case HistoryEntryType.Tree:
                    title = string.Empty;
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the all history.
        /// </summary>
        /// <returns></returns>
        public IList<HistoryEntry> GetAllHistory()
        {
            IList<HistoryEntry> history = new List<HistoryEntry>();
            foreach (IDbHistoryList historyItem in _dbNext.DbHistoryListManager.GetAll())
            {
                string title = historyItem.ActionTitle;

                // A stored title wins. Otherwise one is derived from the current object. Entries
                // whose type TryGetActionTitle does not handle are left out of the result.
                if (!string.IsNullOrEmpty(title) || TryGetActionTitle(historyItem.ChangedObjectID, (HistoryEntryType)historyItem.ChangedObjectType, out title))
                {
                    // A deleted object still yields true from TryGetActionTitle with a null title,
                    // so the entry is kept with an empty title. Stored dates are turned into local
                    // time here.
                    HistoryEntry historyEntry = new HistoryEntry(historyItem.ChangedObjectID, title ?? string.Empty, historyItem.ActionDescription, (HistoryEntryType)historyItem.ChangedObjectType, historyItem.HistoryDate.ToLocalTime());
                    history.Add(historyEntry);
                }
            }

            return history;
        }

        /// <summary>
        /// Adds the history entry.
        /// </summary>
        /// <param name="historyEntry">The history entry.</param>
        public void AddHistoryEntry(HistoryEntry historyEntry)
        {
            string actionTitle = historyEntry.ActionTitle;

            // Entries of a type that has no stored title and no title lookup are silently not
            // recorded.
            if (!string.IsNullOrEmpty(actionTitle) || TryGetActionTitle(historyEntry.ID, historyEntry.Type, out actionTitle))
            {
                NextDB.DbHistoryListManager.AddHistoryItem(historyEntry.ID, actionTitle, historyEntry.Description, historyEntry.Type, historyEntry.Time);
            }
        }

        /// <summary>
        /// Removes the provided history entry.
        /// </summary>
        /// <param name="historyEntry">The history entry.</param>
        /// <returns>Number of history entries removed.</returns>
        public int RemoveHistoryEntry(HistoryEntry historyEntry)
        {
            return NextDB.DbHistoryListManager.RemoveHistoryItem(historyEntry.ID, historyEntry.Type);
        }

        /// <summary>
        /// Removes the top history entry.
        /// </summary>
        /// <returns>True if most recent history is removed, else False.</returns>
        public bool RemoveTopHistoryEntry()
        {
            return NextDB.DbHistoryListManager.RemoveTopHistoryItem();
        }

        /// <summary>
        /// This is a workaround method used to called in PersonKinshipForm only.
        /// Once EditPerson and related methods are carefully removed
        /// from data manager, it can be removed.
        /// Purpose:
        /// when new person is added, the person hasn't ever been
        /// in kinship manager, so we have to force a reload of the whole
        /// kinship tree.
        /// it farther allows to avoid exception when then kinship name of a person is
        /// needed
        /// So please DON'T improve, it only works because we just remove
        /// the kinship manager and EnsureKinshipLoaded is called afterward.
        /// </summary>
        /// <param name="p"></param>
        public void ResetKinshipManager(IPerson p)
        {
            // Clearing _kinship and then reading MyKinship forces a synchronous rebuild from the
            // database while the lock is held. The lock is re-entrant, so the nested lock inside
            // MyKinship does not deadlock. A pending background load is awaited instead of
            // rebuilding.
            lock (_kinshipLock)
            {
                _kinship = null;
                _kinship = MyKinship;
            }
        }

        /// <summary>
        /// Double-checked read: the unlocked test serves the common loaded case, and
        /// InitializeKinship assigns _kinship only after the graph is fully built, so a non-null
        /// value seen here is always complete.
        /// </summary>
        internal KinshipManagerWrapper MyKinship
        {
            get
            {
                if (_kinship != null)
                {
                    return _kinship;
                }

                lock (_kinshipLock)
                {
                    if (_kinship == null)
                    {
                        // A background load started by BeginInitializeKinship is awaited rather
                        // than duplicated. If that task failed or was cancelled, _kinship stays
                        // null and null is returned; the task reference is cleared, so the next
                        // access loads synchronously.
                        if (_loadingKinshipTask != null)
                        {
                            try
                            {
                                _loadingKinshipTask.Wait();
                            }
                            catch (AggregateException)
                            {
                                /*task may get cancelled*/
                            }

                            _loadingKinshipTask = null;
                        }
                        else
                        {
                            InitializeKinship();
                        }
                    }
                }

                return _kinship;
            }
        }

        /// <summary>
        /// In theory, this code could be called in ctor.
        /// DM initialization is too slow. this method allows to
        /// initialize kinship and kinship name in parallel
        /// </summary>
        public void BeginInitializeKinship()
        {
            if (_kinship != null)
            {
                return;
            }

            // Re-checked under the lock so that two callers cannot start two loads. The task is
            // consumed, and its reference cleared, in MyKinship.
            lock (_kinshipLock)
            {
                if (_kinship == null && _loadingKinshipTask == null)
                {
                    _loadingKinshipTask = Task.Factory.StartNew(() => { InitializeKinship(); });
                }
            }
        }

        /// <summary>
        /// Runs either on a pool thread (BeginInitializeKinship) or under _kinshipLock (MyKinship).
        /// Only ids are streamed into the graph, with no person or relationship objects built.
        /// Initializing stays true for the whole bulk load.
        /// </summary>
        private void InitializeKinship()
        {
            var kinship = new KinshipManagerWrapper(this);
            kinship.Initializing = true;

            // pre-load all persons into memory, but don't create objects for any of them
            NextDB.DbPersonManager.IteratePersonID((int id) => { kinship.AddPersonHelper(id); });

            // iterate relationships into memory, no objects
            NextDB.DbRelationshipManager.IterateRelationship((id, person1Id, person2Id) =>
            {
                kinship.AddRelationship((RelationshipID)id, (PersonID)person1Id, (PersonID)person2Id);
            });

            // iterate child relationships into memory, no objects
            NextDB.DbChildRelationshipManager.IterateChildRelationship((relId, childId) =>
            {
                kinship.AddChild((RelationshipID)relId, (PersonID)childId);
            });
            kinship.Initializing = false;

            // Handlers are removed before being added so that a reload through ResetKinshipManager
            // leaves one subscription per event, not one per load.
            NextDB.DbPersonManager.PersonSaved      -= DB_PersonSaved;
            NextDB.DbRelationshipManager.RelationshipSaved -= DB_RelationshipSaved;
            NextDB.DbChildRelationshipManager.ChildRelationshipSaved  -= DB_ChildRelationshipSaved;
            NextDB.DbTagManager.TagSaved       -= DB_TagSaved;

            NextDB.DbPersonManager.PersonSaved += DB_PersonSaved;
            NextDB.DbRelationshipManager.RelationshipSaved += DB_RelationshipSaved;
            NextDB.DbChildRelationshipManager.ChildRelationshipSaved += DB_ChildRelationshipSaved;
            NextDB.DbTagManager.TagSaved += DB_TagSaved;

            // Published last so that readers outside the lock never see a partly built graph.
            _kinship = kinship;
        }

        IKinshipBuilder KinshipBuilder
        {
            get
            {
                // While a transaction is open, kinship edits from the save events are collected in
                // the transaction instead of the live graph. Commit replays them onto MyKinship,
                // which may trigger a load, and rollback drops them.
                if (_currentKinshipManagerTransaction != null)
                {
                    return _currentKinshipManagerTransaction;
                }
                return MyKinship;
            }
        }

        void IKinshipManagerTransactionService.BeginTransaction()
        {
            // A new Begin replaces any open transaction, and edits already collected in it are
            // discarded.
            _currentKinshipManagerTransaction = new KinshipManagerTransaction();
        }

        void IKinshipManagerTransactionService.CommitTransaction()
        {
            _currentKinshipManagerTransaction.Commit(MyKinship);
            _currentKinshipManagerTransaction = null;
        }

        void IKinshipManagerTransactionService.RollbackTransaction()
        {
            _currentKinshipManagerTransaction = null;
        }
        #region kinship name, db change events

        /// <summary>
        /// Person data the database has updated - may or may not
        /// modify the kinship tree.
        /// </summary>
        /// <param name="sender">Person</param>
        /// <param name="e">DataEventArgs containing person object</param>
        private void DB_PersonSaved(object sender, DataEventArgs e)
        {
            // OldValues null with NewValues set marks a create, and the reverse marks a delete.
            // Person updates carry both and are ignored because they do not change the graph.
            if (e.OldValues == null && e.NewValues != null)
            {
                // create
                KinshipBuilder.AddPerson((PersonID)e.Data.ID);
            }
            else if (e.OldValues != null && e.NewValues == null)
            {
                // delete
                KinshipBuilder.RemovePerson((PersonID)e.Data.ID);
            }
        }

        private void DB_RelationshipSaved(object sender, DataEventArgs e)
        {
            if (e.OldValues == null && e.NewValues != null)
            {
                // NewValues holds the two partner ids at indexes 1 and 2. A null partner becomes
                // id 0.
                KinshipBuilder.AddRelationship((RelationshipID)e.Data.ID, (PersonID)IntegralUnboxing.ToInt32(e.NewValues[1] ?? 0), (PersonID)IntegralUnboxing.ToInt32(e.NewValues[2] ?? 0));
            }
            else if (e.OldValues != null && e.NewValues == null)
            {
                KinshipBuilder.RemoveRelationship((RelationshipID)e.Data.ID);
            }
            else if (e.OldValues != null && e.NewValues != null)
            {
                // Both value sets present means an edit, and the partners are replaced in place.
                KinshipBuilder.UpdateRelationship((RelationshipID)e.Data.ID, (PersonID)IntegralUnboxing.ToInt32(e.NewValues[1] ?? 0), (PersonID)IntegralUnboxing.ToInt32(e.NewValues[2] ?? 0));
            }
        }

        private void DB_ChildRelationshipSaved(object sender, DataEventArgs e)
        {
            // update kinship name
            int oldRelId  = e.OldValues == null ? 0 : (int)(e.OldValues[2] ?? 0);
            int newRelId = e.NewValues == null ? 0 : IntegralUnboxing.ToInt32(e.NewValues[2] ?? 0);

            int oldChildId = e.OldValues == null ? 0 : (int)(e.OldValues[1] ?? 0);
            int newChildId = e.NewValues == null ? 0 : IntegralUnboxing.ToInt32(e.NewValues[1] ?? 0);

            // A move detaches and then reattaches. Child 5 moving from relationship 10 to 11 gives
            // RemoveChild(10, 5) followed by AddChild(11, 5). Saves that change neither id leave
            // the graph untouched. A create only adds, and a delete only removes.
            if (oldRelId != newRelId || oldChildId != newChildId)
            {
                if (oldRelId != 0 && oldChildId != 0)
                {
                    KinshipBuilder.RemoveChild((RelationshipID)oldRelId, (PersonID)oldChildId);
                }

                if (newRelId != 0 && newChildId != 0)
                {
                    KinshipBuilder.AddChild((RelationshipID)newRelId, (PersonID)newChildId);
                }
            }
        }
        #endregion

        public string FileName
        {
            get
            {
                CheckDisposed();
                return _dbNext.FileName;
            }
        }

        public string MediaDirectory
        {
            get
            {
                CheckDisposed();
                return _dbNext.MediaDirectory;
            }
        }

        public Settings Settings
        {
            get
            {
                CheckDisposed();
                return _settings;
            }
        }

        public void CompactDatabase()
        {
            // Returns without compacting when the tree is read-only and a subscriber handled
            // AccessDenied.
            if (CheckReadOnly())
            {
                return;
            }

            _dbNext.CompactAndRepairDatabase();
        }

        public void FlushCache(TaldaTor.Shared.Interfaces.FlushOption option)
        {
            // Only managers that have already been created and that implement ICaching are
            // flushed.
            if (_people != null && _people is ICaching)
            {
                ((ICaching)_people).FlushCache(option);
            }

            if (_places != null && _places is ICaching)
            {
                ((ICaching)_places).FlushCache(option);
            }

            if (_relationships != null && _relationships is ICaching)
            {
                ((ICaching)_relationships).FlushCache(option);
            }

            // FlushOption is a flag set, so Categories can come together with other options. Only
            // the media category cache is cleared, and the task category cache is kept.
            if ((option & FlushOption.Categories) > 0)
            {
                _mediaCategories = null;
            }
        }
    }
}
