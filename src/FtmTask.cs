/*
 * Wraps one stored task record as an ITask, exposing priority, due date, completion, text,
 * categories, tags and owner. Each setter first asks the managers provider whether the data is
 * read-only and silently drops the change if so; otherwise it writes the record and saves at once.
 * Categories come from the task's tag links and are handed out as a sorted collection whose edit
 * events attach or detach tag links in the database. The constructor subscribes to the task
 * manager's TaskSaved event so saves of this record reach OnRecordSaved, and Dispose removes that
 * subscription.
 */
using System;
using System.Collections.Generic;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    // This class is marked internal for forcing creating tasks with TaskManager
    internal class FtmTask : BaseManaged23<IDbTask>, ITask
    {
        TagManager _tags;
        object _owner;
        IManagersProvider _managersProvider;
        /// <summary>
        /// Sorted category list built lazily by the Categories getter; null means the next read
        /// rebuilds it from the stored tag links.
        /// </summary>
        ManagedCollection<string> _categoryCache;

        // FtmTask should not be created outside FtmTaskManager!
        internal FtmTask(IManagersProvider managersProvider, IDbTask dbTask, object owner)
            : base(dbTask)
        {

           _managersProvider = managersProvider;
            _owner = owner;
            Initialize();

            // Dispose removes this handler by the same event name and handler, so both places must
            // change together.
            WeakEventManagerHelper.AddHandler<IDbTaskManager, DataEventArgs>(_managersProvider.NextDB.DbTaskManager,
                                                                             "TaskSaved", DB_TaskSaved);
        }

        /// <summary>
        /// Sentinel stored in the record when a task has no due date; the DueDate getter turns it
        /// back into null.
        /// </summary>
        internal static readonly DateTime DefaultDate = new DateTime(2000, 1, 1);

       

        #region ITask Members

    
        
        TaskID IIdentifiable<TaskID>.ID
        {
            get { return this.Record.ID; }
        }

        private void Initialize()
        {
            _tags = new FtmTagManager<IDbTask>(_managersProvider, this);
            _categoryCache = null;
        }

        private void DB_TaskSaved(object sender, DataEventArgs e)
        {
            // TaskSaved is raised by the shared task manager for any saved task, so only events
            // whose record ID matches this task are forwarded.
            if (ID.Equals(e.Data.ID))
            {
                OnRecordSaved(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                WeakEventManagerHelper.RemoveHandler<IDbTaskManager, DataEventArgs>(_managersProvider.NextDB.DbTaskManager,
                                                                                    "TaskSaved", DB_TaskSaved);


                if (_categoryCache != null)
                {
                    _categoryCache = null;
                }
            }

            base.Dispose(disposing);
        }

        int ITask.Priority
        {
            get { return Record.Priority; }
            set
            {
                // In read-only mode the new priority is dropped without an error, so the getter
                // keeps returning the old value.
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }

                Record.Priority = value;
                Record.Save();
            }
        }

        DateTime? ITask.DueDate
        {
            get
            {
                if (Record.DueDate == DefaultDate)
                {
                    return null;
                }

                return Record.DueDate;
            }
            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }

                // Null is stored as DefaultDate, and the time of day is then cut off, so a value
                // at 15:30 is saved as midnight of the same day.
                Record.DueDate = value.HasValue ? value.Value : DefaultDate;
                Record.DueDate = Record.DueDate.Date;  
                Record.Save();
            }
        }

        DateTime ITask.CreateDate
        {
            get { return Record.CreateDate; }
        }

        bool ITask.IsComplete
        {
            get { return Record.Complete; }
            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }

                Record.Complete = value;
                Record.Save();
            }
        }

        bool ITask.IsSystemTask
        {
            get { return Record.SystemTask; }
        }

        string ITask.Text
        {
            get { return Record.Text; }
            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }

                Record.Text = value;
                Record.Save();
            }
        }

        // Categories are case insensitive
        IList<string> ICategorized<string>.Categories
        {
            get
            {
                if (_categoryCache != null)
                {
                    return _categoryCache;
                }
                // Tag names are read from the tags linked to this record and sorted
                // case-insensitively, so "b", "A" and "c" come out as A, b, c.
                var cats = new List<IDbTag>(_managersProvider.NextDB.DbTagManager.GetTags(Record)).ConvertAll(t => t.Name);
                var managedCats = new ManagedCollection<string>(cats);
                managedCats.Sort((x, y) => String.Compare(x, y, true));
                // These handlers push every later add, remove, replace or clear on the collection
                // through to the task's tag links.
                managedCats.ItemAdded += categories_ItemAdded;
                managedCats.ItemRemoved += categories_ItemRemoved;
                managedCats.ItemReplaced += categories_ItemReplaced;
                managedCats.ItemsCleared += categories_ItemsCleared;
                _categoryCache = managedCats;
                return managedCats;
            }
        }

        /// <summary>
        /// Unhooks the cached collection's handlers and drops it, so edits to a list handed out
        /// earlier no longer reach the database and the next Categories read builds a fresh one.
        /// </summary>
        public void ResetCategoryCache()
        {
            if (_categoryCache != null)
            {
                _categoryCache.ItemsCleared -= categories_ItemsCleared;
                _categoryCache.ItemReplaced -= categories_ItemReplaced;
                _categoryCache.ItemRemoved -= categories_ItemRemoved;
                _categoryCache.ItemAdded -= categories_ItemAdded;
                _categoryCache = null;
            }
        }

        void categories_ItemAdded(object sender, EventArgs<string> e)
        {
            // In read-only mode the collection has already changed in memory, but no link is
            // written and the cache is kept.
            if (_managersProvider.CheckReadOnly())
            {
                return;
            }

            // Dropping the cache makes the next Categories read rebuild the list from the
            // database, while the sender keeps its handlers, so further edits on the caller's copy
            // are still written through.
            _categoryCache = null;
            (sender as ManagedCollection<string>).Sort((x, y) => String.Compare(x, y, true));
            // The name is looked up as a task tag; when no tag is returned nothing is linked, and
            // the name exists only in the in-memory list.
            IDbTag newTag = _managersProvider.NextDB.DbTagManager.GetTag(e.Data, NextDbUtil.Task);

            if (newTag != null)
            {
                _managersProvider.NextDB.DbTagLinkManager.AttachTag(Record, newTag);
            }
        }

        void categories_ItemRemoved(object sender, EventArgs<string> e)
        {
            if (_managersProvider.CheckReadOnly())
            {
                return;
            }

            _categoryCache = null;
            (sender as ManagedCollection<string>).Sort((x, y) => String.Compare(x, y, true));

            IDbTag removedTag = _managersProvider.NextDB.DbTagManager.GetTag(e.Data, NextDbUtil.Task);
            if (removedTag != null)
            {
                _managersProvider.NextDB.DbTagLinkManager.DetachTag(Record, removedTag);
            }
        }

        void categories_ItemReplaced(object sender, EventArgs<Replacement<string>> e)
        {
            if (_managersProvider.CheckReadOnly())
            {
                return;
            }

            _categoryCache = null;
            (sender as ManagedCollection<string>).Sort((x, y) => String.Compare(x, y, true));

            // Both names are looked up before any link changes; the old link is detached before
            // the new one is attached, and each step is skipped when its tag is not found.
            IDbTag oldTag = _managersProvider.NextDB.DbTagManager.GetTag(e.Data.Old, NextDbUtil.Task);
            IDbTag newTag = _managersProvider.NextDB.DbTagManager.GetTag(e.Data.New, NextDbUtil.Task);

            if (oldTag != null)
            {
          
                _managersProvider.NextDB.DbTagLinkManager.DetachTag(Record, oldTag);
            }

            if (newTag != null)
            {
             
                _managersProvider.NextDB.DbTagLinkManager.AttachTag(Record, newTag);
            }
        }

        void categories_ItemsCleared(object sender, EventArgs e)
        {
            if (_managersProvider.CheckReadOnly())
            {
                return;
            }

            _categoryCache = null;

            // Clearing detaches every tag currently linked to the record, read back from the
            // database rather than from the collection's former contents.
            foreach (var dbTag in _managersProvider.NextDB.DbTagManager.GetTags(Record))
            {
                _managersProvider.NextDB.DbTagLinkManager.DetachTag(Record, dbTag);
            }
        }

        Object IOwned.Owner
        {
            get
            {
                var linkedDataObject = Record.LinkedDataObject;

                // The owner is resolved from the type of the record's linked object: a person or
                // place is fetched by LinkId from its manager, and anything else falls back to the
                // managers provider itself.
                if (linkedDataObject is IDbPerson)
                {
                    return _managersProvider.PersonManager.Get(Record.LinkId);
                }
                else if (linkedDataObject is IDbPlace)
                {
                    return _managersProvider.PlaceManager.Get((PlaceID)Record.LinkId);
                }

                return _managersProvider;
            }
        }


        #endregion
        public override bool Equals(object obj)
        {
            if (obj is FtmTask)
            {
                // Tasks compare by ID alone, so two wrappers over the same record are equal;
                // GetHashCode returns that same ID to stay consistent with this.
                return ID == (obj as FtmTask).ID;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return ID;
        }

        public bool Equals(ITask other)
        {
            // An ITask implemented by any other class is never equal to an FtmTask.
            return other is FtmTask ? ID == ((FtmTask)other).ID : false;
        }

        public bool Equals(FtmTask other)
        {
            return this.ID == other.ID;
        }

        TagManager ITaggable.Tags
        {
            get { return _tags; }
        }

        public override string ToString()
        {
            return ((ITask)this).Text ?? String.Empty;
        }
    }
}
