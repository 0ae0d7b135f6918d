/*
 * Exposes sticky notes stored through an IDbStickyNoteManager as StickyNote objects, keeping a
 * base-class cache in step with database changes and with a sync service provider. Reads and
 * counts go straight to the database manager, and every returned entity is wrapped into a new
 * StickyNote by InnerInflate. Changes from the sync provider refresh cached notes in place and are
 * re-raised as StickyNotesUpdated and PersonStickyNoteCountChanged. ReadStickyNote batches ids in
 * a shared list so that calls arriving close together are marked Read in one CommandBoundary.
 */
using System.Linq;
using FTM.Data.DB;
using FTM.Data.Extensions;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using FTM.Shared.Mapping;
using TaldaTor.Shared;

using System.Threading.Tasks;
using FTM.Shared.Commands;
using System.Collections.Generic;

using System;
using FTM.Data.StickyNotes;
using FTM.Data.NextDB.Managers.StickyNotes;
using FTM.Data.DF.IO;
using FTM.Shared.Trees;


namespace FTM.Data
{
    public class FtmStickyNoteManager : StickyNoteManager
    {
        /// <summary>
        /// Source of all persisted notes and counts; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        private IDbStickyNoteManager _dbManager;
        /// <summary>
        /// Held only so its handlers can be detached when the provider is replaced or cleared.
        /// </summary>
        private IStickyNoteSyncServiceProvider _snSyncSrvProvider;

        public FtmStickyNoteManager(IDbStickyNoteManager dbStickyNoteManager)
            : base(CacheFactory.CreateDefaultCache<IStickyNote>())
        {
            _dbManager = dbStickyNoteManager;
        }

        /// <summary>
        /// Passing null only detaches the current provider. Old handlers are removed before new
        /// ones are added, so passing the same provider twice still leaves one subscription per
        /// event.
        /// </summary>
        public void SetStickyNoteSyncServiceProvider(IStickyNoteSyncServiceProvider snSyncSrvProvider)
        {
            if (_snSyncSrvProvider != null)
            {
                _snSyncSrvProvider.StickyNotesChaged -= SnSyncSrvProvider_StickyNotesChaged;
                _snSyncSrvProvider.StickyNotesCountChaged -= SnSyncSrvProvider_StickyNotesCountChaged;
                _snSyncSrvProvider = null;
            }

            if (snSyncSrvProvider != null)
            {
                _snSyncSrvProvider = snSyncSrvProvider;
                _snSyncSrvProvider.StickyNotesChaged += SnSyncSrvProvider_StickyNotesChaged;
                _snSyncSrvProvider.StickyNotesCountChaged += SnSyncSrvProvider_StickyNotesCountChaged;
            }

        }

        /// <summary>
        /// Re-raises the provider's count change as this manager's event, narrowing PersonID to
        /// int, and does nothing when there are no subscribers.
        /// </summary>
        private void SnSyncSrvProvider_StickyNotesCountChaged(object sender, StickyNotesCountChagedArgs e)
        {
            if (PersonStickyNoteCountChanged != null)
            {
                var ev = new PersonStickyNoteCountChangedEventArgs()
                {
                    PersonID = (int)e.PersonID,
                    Count = e.Count
                };

                PersonStickyNoteCountChanged(this, ev);
            }
        }

        /// <summary>
        /// Cached notes are refreshed before the event is built, so any cached instance returned by
        /// Get while building it already holds the new data. The cache is refreshed even when
        /// nobody listens to StickyNotesUpdated.
        /// </summary>
        private void SnSyncSrvProvider_StickyNotesChaged(object sender, StickyNotesChagedArgs e)
        {
            if (e.Updated != null)
            {
                foreach (var sn in e.Updated)
                {
                    UpdateCacheValue(sn);
                }
            }

            if (StickyNotesUpdated != null)
            {
                var ev = new StickyNotesUpdatedEventArgs()
                {
                    PersonID = (int)e.PersonID,
                    Added = e.Added?.Select(sn => Get(sn.ID)).ToList() ?? new List<IStickyNote>(),
                    Updated = e.Updated?.Select(sn => Get(sn.ID)).ToList() ?? new List<IStickyNote>(),
                    DeletedIds = e.DeletedIds
                };

                StickyNotesUpdated(this, ev);
            }
        }

        /// <summary>
        /// Returns null when the row is missing or is not an IDbStickyNote.
        /// </summary>
        protected override IStickyNote InnerGet(int id)
        {
            var entity = _dbManager.GetDataObject(id) as IDbStickyNote;
            if (entity != null)
                return InnerInflate(entity.ID, entity);

            return null;
        }

        public override int GetStickyNoteCount(StickyNoteProcessingStatus status)
        {
            return _dbManager.GetNotesCount(status);
        }

        public override int CountStickyNotesByPersonId(int personId)
        {
            return _dbManager.GetNotesCountForPerson(personId);
        }

        public override int CountStickyNotesByCreatorEmail(string creatorEmail)
        {
            return _dbManager.GetNotesCountByCreator(creatorEmail);
        }

        public override int GetDeletedNotesCountByCreator(string creatorEmail)
        {
            return _dbManager.GetDeletedNotesCountByCreator(creatorEmail);
        }

        public override int GetNotCompletedStickyNoteCountByPersonId(int personId)
        {
            return _dbManager.GetNotCompletedNotesCountForPerson(personId);
        }

        public override int GetReadStickyNoteCount()
        {
            return _dbManager.GetReadNotesCount();
        }

        public override int GetUnreadStickyNoteCount()
        {
            return _dbManager.GetUnreadNotesCount();
        }

        public override int GetCompletedStickyNoteCount()
        {
            return _dbManager.GetCompletedStickyNoteCount();
        }

        /// <summary>
        /// Derived from two separate queries, so with 10 notes of which 4 are completed the result
        /// is 6.
        /// </summary>
        public override int GetUncompletedStickyNoteCount()
        {
            return _dbManager.GetNotesCount() - GetCompletedStickyNoteCount();
        }

        public override int GetStickyNoteCount()
        {
            return _dbManager.GetNotesCount();
        }

        public override int GetDeletedNotesCount()
        {
            return _dbManager.GetDeletedNotesCount();
        }

        /// <summary>
        /// Ids waiting for the current read batch; it is also the lock object shared by both phases
        /// of ReadStickyNote.
        /// </summary>
        private readonly List<int> _idsToRead = new List<int>();

        /// <summary>
        /// Only the call that finds the list empty runs the batch. Later calls made before it runs
        /// just add their id and return. An id already queued is skipped.
        /// </summary>
        public override async void ReadStickyNote(IStickyNote stickyNote)
        {
            if (_idsToRead.Contains(stickyNote.ID))
                return;

            lock (_idsToRead)
            {
                var needToUpdate = _idsToRead.Count > 0;

                _idsToRead.Add(stickyNote.ID);

                if (needToUpdate)
                    return;
            }

            // Yields before processing so that other calls queued in the meantime can add their
            // ids to the same batch.
            await Task.Yield();

            lock (_idsToRead)
            {
                try
                {
                    using (var batch = new CommandBoundary("Read Sticky Note"))
                    {
                        var read = new List<IDbStickyNote>(_idsToRead.Count);

                        foreach (var noteId in _idsToRead)
                        {
                            var sn = _dbManager.GetDataObject(noteId) as IDbStickyNote;
                            // Only notes still NotProcessed move to Read, so notes already read,
                            // completed or removed are left alone and raise no event.
                            if (sn != null && sn.ProcessingStatus == ProcessingStatus.NotProcessed)
                            {
                                sn.ProcessingStatus = ProcessingStatus.Read;
                                _dbManager.SaveDataObject(sn);
                                // Removing the cached entry makes the next lookup reload the note
                                // with its new Read status.
                                Cache.Remove(GetCacheKey(noteId));
                                read.Add(sn);
                            }
                        }

                        try
                        {
                            // One event is raised per person: ids 5 and 6 for person 1 and id 7
                            // for person 2 give two events, one with two updated notes and one
                            // with a single note.
                            foreach (var group in read.GroupBy(i => i.PersonID))
                            {
                                var ev = new StickyNotesUpdatedEventArgs()
                                {
                                    PersonID = (int)group.Key.Value,
                                    Updated = group.Select(i => InnerInflate(i.ID, i)).ToList(),
                                    Added = new List<IStickyNote>(),
                                    DeletedIds = new List<int>()
                                };

                                StickyNotesUpdated?.Invoke(this, ev);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    // Clearing inside the lock makes the next read call start a new batch, also after a failed read.
                    _idsToRead.Clear();
                }
            }
        }

        /// <summary>
        /// A null result from the database manager is passed on as null. Otherwise each entity
        /// becomes a new StickyNote that is not put into the cache. The four methods below follow
        /// the same pattern.
        /// </summary>
        public override IList<IStickyNote> GetNotes()
        {
            var notes = _dbManager.GetNotes();
            if (notes == null)
                return null;

            return notes.Select(entity => InnerInflate(entity.ID, entity))
                .ToList();
        }

        public override IList<IStickyNote> GetDeletedStickyNotes()
        {
            var notes = _dbManager.GetDeletedNotes();
            if (notes == null)
                return null;

            return notes.Select(entity => InnerInflate(entity.ID, entity))
                .ToList();
        }

        public override IList<IStickyNote> GetNotesByPersonId(int personId)
        {
            var notes = _dbManager.GetNotesForPerson(personId);
            if (notes == null)
                return null;

            return notes.Select(entity => InnerInflate(entity.ID, entity))
                .ToList();
        }

        public override IList<IStickyNote> GetNotesByPersonIds(IList<int?> personIds)
        {
            var notes = _dbManager.GetNotesForPersons(personIds);
            if (notes == null)
                return null;

            return notes.Select(entity => InnerInflate(entity.ID, entity))
                .ToList();
        }


        public override IList<IStickyNote> GetNotesByCreatorEmail(string creatorEmail)
        {
            var notes = _dbManager.GetNotesByCreator(creatorEmail);
            if (notes == null)
                return null;

            return notes.Select(entity => InnerInflate(entity.ID, entity))
                .ToList();
        }

        public override bool? GetIsProcessedByStickyNoteId(int stickyNoteId)
        {
            return false;
        }

        public override DateTime? GetLastSNCreationDate(string creatorEmail)
        {
            return _dbManager.GetLastSNCreationDate(creatorEmail);
        }

        /// <summary>
        /// Soft-deletes by setting Removed and storing personName on each row. No cache entries are
        /// dropped and no events are raised, so callers that need listeners informed can use
        /// RaiseCountChangedEvent.
        /// </summary>
        public override void RemoveAllStickyNotes(long personId, string personName)
        {
            var sns = _dbManager.GetAllNotesForPerson(personId);
            foreach (var sn in sns)
            {
                sn.ProcessingStatus = ProcessingStatus.Removed;
                sn.PersonName = personName;
                _dbManager.SaveDataObject(sn);
            }
        }

        /// <summary>
        /// The count is queried when the event is raised, so it reflects whatever has been saved up
        /// to that point.
        /// </summary>
        public override void RaiseCountChangedEvent(long personId)
        {
            PersonStickyNoteCountChanged?.Invoke(this, new PersonStickyNoteCountChangedEventArgs()
            {
                PersonID = (int)personId,
                Count = _dbManager.GetNotesCountForPerson(personId)
            });
        }


        public override void RaiseStickyNoteUpdateEvent(StickyNotesUpdatedEventArgs e)
        {
            StickyNotesUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Each id from the database manager is narrowed to int.
        /// </summary>
        public override IList<int> GetStickyNotePersonIDs(bool includeArchived, bool includeUnassigned)
        {
            return _dbManager.GetStickyNotePersonIDs(includeArchived, includeUnassigned)
                .Select(id => (int)id)
                .ToList();
        }

        public override IList<string> GetAllCreatorEmails()
        {
            return _dbManager.GetAllCreatorEmails();
        }

        public override event EventHandler<StickyNotesUpdatedEventArgs> StickyNotesUpdated;
        public override event EventHandler<PersonStickyNoteCountChangedEventArgs> PersonStickyNoteCountChanged;

        /// <summary>
        /// The row is marked Removed rather than deleted, and it is saved without updating its
        /// timestamp.
        /// </summary>
        protected override StickyNote InnerDelete(IStickyNote item)
        {
            var entity = _dbManager.GetDataObject(item.ID) as IDbStickyNote;

            if (entity != null)
            {
                entity.ProcessingStatus = ProcessingStatus.Removed;
                entity.SaveWithoutTimeStamp();

                // Events are raised only when a row was found and it has a PersonID, and both read PersonID.Value.
                if (StickyNotesUpdated != null && entity.PersonID.HasValue)
                {
                    var ev = new StickyNotesUpdatedEventArgs
                    {
                        PersonID = (int)entity.PersonID.Value,
                        DeletedIds = new List<int>
                        {
                            entity.ID
                        }
                    };

                    StickyNotesUpdated(this, ev);
                }

                if (PersonStickyNoteCountChanged != null && entity.PersonID.HasValue)
                {
                    var ev = new PersonStickyNoteCountChangedEventArgs
                    {
                        PersonID = (int)entity.PersonID.Value,
                        Count = CountStickyNotesByPersonId((int)entity.PersonID.Value)
                    };

                    PersonStickyNoteCountChanged(this, ev);
                }
            }

            // A missing row gives null. Otherwise the caller's own item is returned, cast to
            // StickyNote, and not a reloaded copy.
            if (entity == null)
                return null;

            return (StickyNote)item;
        }

        /// <summary>
        /// The creation time is always DateTime.UtcNow, while data.Date is passed separately. Any
        /// exception is caught, so a failed insert returns null. If the insert succeeds but an
        /// event handler throws, the already-inflated note is still returned.
        /// </summary>
        protected override IStickyNote InnerCreate(StickyNote data)
        {
            IStickyNote result = null;

            try
            {
                var entity = _dbManager.CreateStickyNote(
                    data.PersonID, data.PersonName, data.NoteID, data.Text, data.AuthorEmail, data.Author,
                    data.AuthorID, data.AuthorPersonID, data.IsDeleted, data.Date, DateTime.UtcNow);

                result = InnerInflate(entity.ID, entity);

                if (StickyNotesUpdated != null)
                {
                    var ev = new StickyNotesUpdatedEventArgs()
                    {
                        PersonID = (int)result.PersonID,
                        Added = new List<IStickyNote>(1) { result },
                    };

                    StickyNotesUpdated(this, ev);
                }

                if (PersonStickyNoteCountChanged != null)
                {
                    var ev = new PersonStickyNoteCountChangedEventArgs()
                    {
                        PersonID = (int)result.PersonID,
                        Count = CountStickyNotesByPersonId((int)result.PersonID)
                    };

                    PersonStickyNoteCountChanged(this, ev);
                }
            }
            catch
            {

            }
            
            return result;
        }

        /// <summary>
        /// Taken from the database manager's object count and not from the cache.
        /// </summary>
        public override int Count => _dbManager.ObjectsCount;

        /// <summary>
        /// The cast assumes data is an IDbStickyNote, and the new StickyNote takes its ID from the
        /// entity itself.
        /// </summary>
        protected override IStickyNote InnerInflate(int id, object data)
        {
            var entity = data as IDbStickyNote;
            var item = new StickyNote(entity.ID);
            item.LoadData(entity);
            return item;
        }

        /// <summary>
        /// Only notes already in the cache are touched, and they are reloaded in place so that code
        /// holding the cached object sees the new values. Notes that are not cached are left to be
        /// loaded on their next lookup.
        /// </summary>
        private void UpdateCacheValue(IDbStickyNote newValueSource)
        {
            if (newValueSource == null || Cache == null)
                return;

            var key = GetCacheKey(newValueSource.ID);
            if (Cache.ContainsKey(key))
            {
                var value = Cache[key];
                if (value != null)
                {
                    value.LoadData(newValueSource);
                }
            }
        }
    }
}
