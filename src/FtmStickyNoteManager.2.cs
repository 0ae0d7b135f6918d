/*
 * Serves sticky notes from a database manager through a keyed cache, and raises update and count
 * events for each person. Reads go through InnerGet and InnerInflate, which wrap each database
 * record in a new StickyNote. Create, delete and read-marking write to the database and then raise
 * events. Changes pushed by an attached sync provider refresh cached entries in place before they
 * are forwarded as events. Deletion and RemoveAllStickyNotes mark records as processed rather than
 * removing rows.
 */
using FTM.Data.DB;
using FTM.Data.Extensions;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Managers.StickyNotes;
using FTM.Data.StickyNotes;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FTM.Data
{
	public class FtmStickyNoteManager : StickyNoteManager
	{
		#region Override Events
		public override event EventHandler<StickyNotesUpdatedEventArgs> StickyNotesUpdated;
		public override event EventHandler<PersonStickyNoteCountChangedEventArgs> PersonStickyNoteCountChanged;
		#endregion

		#region Fields
		private IDbStickyNoteManager _dbManager;
		private IStickyNoteSyncServiceProvider _snSyncSrvProvider;
		/// <summary>
		/// Ids waiting to be marked read by the current batch in ReadStickyNote. The list also
		/// serves as that batch's lock object.
		/// </summary>
		private readonly List<int> _idsToRead = new List<int>();
		#endregion

		#region Constructs
		public FtmStickyNoteManager(IDbStickyNoteManager dbStickyNoteManager) : base(new DictionaryCache<IStickyNote>())
		{
			_dbManager = dbStickyNoteManager;
		}
		#endregion

		#region Tool Methods
		/// <summary>
		/// Forwards a provider count change as this manager's event, converting the person id to
		/// int.
		/// </summary>
		private void SnSyncSrvProvider_StickyNotesCountChaged(object sender, StickyNotesCountChagedArgs e)
		{
			var handler = PersonStickyNoteCountChanged;
			if (handler != null)
			{
				var argsNew = new PersonStickyNoteCountChangedEventArgs
				{
					PersonID = (int)e.PersonID,
					Count = e.Count
				};
				handler(this, argsNew);
			}
		}
		/// <summary>
		/// Cached notes are refreshed before the event args are built, so Get(sn.ID) hands handlers
		/// the refreshed objects. Null Added or Updated lists become empty lists, while DeletedIds
		/// is passed through unchanged.
		/// </summary>
		private void SnSyncSrvProvider_StickyNotesChaged(object sender, StickyNotesChagedArgs e)
		{
			var handler = StickyNotesUpdated;

			if (e.Updated != null)
			{
				foreach (var item in e.Updated)
				{
					UpdateCacheValue(item);
				}
			}

			if (handler != null)
			{
				var args = new StickyNotesUpdatedEventArgs
				{
					PersonID = (int)e.PersonID,
					Added = e.Added?.Select(sn => this.Get(sn.ID)).ToList() ?? new List<IStickyNote>(),
					Updated = e.Updated?.Select(sn => this.Get(sn.ID)).ToList() ?? new List<IStickyNote>(),
					DeletedIds = e.DeletedIds
				};
				handler(this, args);
			}
		}
		#endregion

		/// <summary>
		/// Unsubscribes from the previous provider before subscribing to the new one, so handlers
		/// are never attached twice. Passing null only detaches the current provider.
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

		#region Inherit Methods

		/// <summary>
		/// Returns null when the database has no record for the id, or when the record is not an
		/// IDbStickyNote.
		/// </summary>
		protected override IStickyNote InnerGet(int id)
		{
			var entity = _dbManager.GetDataObject(id) as IDbStickyNote;
			if (entity != null)
			{
				return InnerInflate(entity.ID, entity);
			}
			return null;
		}

		public override int CountStickyNotesByPersonId(int personId)
		{
			return _dbManager.GetNotesCountForPerson(personId);
		}

		public override int GetUnreadStickyNoteCount(int personId)
		{
			return 0;
		}
		/// <summary>
		/// Batches read-marking. Only the call that finds the pending list empty goes on to process
		/// it. Calls made while the batch is pending just add their id and return. Task.Yield lets
		/// those calls add their ids before the batch runs.
		/// </summary>
		public override async void ReadStickyNote(IStickyNote stickyNote)
		{
			if (_idsToRead.Contains(stickyNote.ID)) return;
			lock (_idsToRead)
			{
				var @do = _idsToRead.Count > 0;
				_idsToRead.Add(stickyNote.ID);
				if (@do) return;
			}
			await Task.Yield();
			// Each note that is still unread is marked read, saved and dropped from the cache, so
			// the next Get reloads it. The changed notes are then grouped by person, and one
			// update event is raised per person. An exception from a handler stops the remaining
			// groups. The finally block clears the list, so the next call starts a fresh batch.
			lock (_idsToRead)
			{
				try
				{
				using (var cmd = new CommandBoundary("Read Sticky Note"))
				{
					var list = new List<IDbStickyNote>(_idsToRead.Count);
					foreach (var id in _idsToRead)
					{
						var entity = _dbManager.GetDataObject(id) as IDbStickyNote;
						if (entity != null && !entity.IsRead)
						{
							entity.IsRead = true;
							entity.Save();
							Cache.Remove(GetCacheKey(id));
							list.Add(entity);
						}
					}
					try
					{
						foreach (var idbStickyNotes in list.GroupBy(i => i.PersonID))
						{
							var asn = new StickyNotesUpdatedEventArgs
							{
								PersonID = (int)idbStickyNotes.Key.Value,
								Updated = idbStickyNotes.Select(i => InnerInflate(i.ID, i)).ToList(),
								Added = new List<IStickyNote>(),
								DeletedIds = new List<int>()
							};
							StickyNotesUpdated?.Invoke(this, asn);
						}
					}
					catch
					{
					}
					_idsToRead.Clear();
				}
				}
				catch
				{
				}
				finally
				{
					_idsToRead.Clear();
				}
			}
		}

		/// <summary>
		/// Returns null, not an empty list, when the manager returns null.
		/// </summary>
		public override IList<IStickyNote> GetNotesByPersonId(int personId)
		{
			var entities = _dbManager.GetNotesForPerson(personId);
			if (entities == null) return null;
			return entities.Select(entity => InnerInflate(entity.ID, entity)).ToList();
		}

		/// <summary>
		/// Returns null when the manager has no record for the id.
		/// </summary>
		public override bool? GetIsProcessedByStickyNoteId(int stickyNoteId)
		{
			return ((IDbStickyNote)_dbManager.GetDataObject(stickyNoteId))?.IsProcessed;
		}

		/// <summary>
		/// Detaches every note from the person and marks it processed. Each note is saved through
		/// the manager, and no events are raised.
		/// </summary>
		public override void RemoveAllStickyNotes(long personId)
		{
			foreach (var item in _dbManager.GetAllNotesForPerson(personId))
			{
				item.IsProcessed = true;
				item.PersonID = null;
				_dbManager.SaveDataObject(item);
			}
		}

		public override void RaiseCountChangedEvent(long personId)
		{
			PersonStickyNoteCountChanged?.Invoke(this, new PersonStickyNoteCountChangedEventArgs
			{
				PersonID = (int)personId,
				Count = _dbManager.GetNotesCountForPerson(personId)
			});
		}

		public override void RaiseStickyNoteUpdateEvent(StickyNotesUpdatedEventArgs e)
		{
			StickyNotesUpdated?.Invoke(this, e);
		}

		#endregion
		#region Manager methods

		/// <summary>
		/// Deletion only flags the record as processed and saves it without a timestamp. The row
		/// itself stays in the database.
		/// </summary>
		protected override StickyNote InnerDelete(IStickyNote item)
		{
			var entity = _dbManager.GetDataObject(item.ID) as IDbStickyNote;
			if (entity != null)
			{
				entity.IsProcessed = true;
				entity.SaveWithoutTimeStamp();
				
				// Fire event for deletion
				var handler = StickyNotesUpdated;
				// A note with no person, as after RemoveAllStickyNotes, raises no events.
				if (handler != null && entity.PersonID.HasValue)
				{
					var args = new StickyNotesUpdatedEventArgs
					{
						PersonID = (int)entity.PersonID.Value,
						DeletedIds = new List<int> { entity.ID }
					};
					handler(this, args);
				}
				
				// Fire count changed event
				var countHandler = PersonStickyNoteCountChanged;
				if (countHandler != null && entity.PersonID.HasValue)
				{
					var args = new PersonStickyNoteCountChangedEventArgs
					{
						PersonID = (int)entity.PersonID.Value,
						Count = CountStickyNotesByPersonId((int)entity.PersonID.Value)
					};
					countHandler(this, args);
				}
			}

			// Returns the caller's item when the record existed, and null when it did not.
			return entity == null ? null : (StickyNote)item;
		}

		/// <summary>
		/// Exceptions are swallowed. If CreateStickyNote throws, null is returned. If an event
		/// handler throws, the already inflated note is still returned.
		/// </summary>
		protected override IStickyNote InnerCreate(StickyNote data)
		{
			IStickyNote note = null;
			try
			{
				var entity = _dbManager.CreateStickyNote(data.PersonID, data.NoteID, data.Text, data.AuthorEmail, data.Author, data.AuthorID, data.AuthorPersonID, data.Date, DateTime.UtcNow);
				note = InnerInflate(entity.ID, entity);
				
				// Fire event for the newly created sticky note (local update)
				var handler = StickyNotesUpdated;
				if (handler != null)
				{
					var args = new StickyNotesUpdatedEventArgs
					{
						PersonID = (int)note.PersonID,
						Added = new List<IStickyNote> { note },
					};
					handler(this, args);
				}

				var countArgs = PersonStickyNoteCountChanged;
				if (countArgs != null)
				{
					var args = new PersonStickyNoteCountChangedEventArgs
					{
						PersonID = (int)note.PersonID,
						Count = CountStickyNotesByPersonId((int)note.PersonID)
					};
					countArgs(this, args);
				}

			}
			catch
			{

			}
			
			return note;
		}

		/// <summary>
		/// Comes from the database manager, not from the cache.
		/// </summary>
		public override int Count => _dbManager.ObjectsCount;

		#endregion

		#region IManager2<int,IStickyNote> Members

		protected override IStickyNote InnerInflate(int id, object data)
		{
			var er = data as IDbStickyNote;
			var result = new StickyNote(er.ID);
			result.LoadData(er);
			return result;
		}

		#endregion

        /// <summary>
        /// Only entries already in the cache are reloaded in place. Notes that are not cached are
        /// left out, not added.
        /// </summary>
        private void UpdateCacheValue(IDbStickyNote newValueSource)
		{
			if (newValueSource == null || Cache == null) return;
			var cacheKey = GetCacheKey(newValueSource.ID);
			if (Cache.ContainsKey(cacheKey))
			{
				var cachedValue = Cache[cacheKey];
				if (cachedValue != null)
				{
					cachedValue.LoadData(newValueSource);
				}
			}
		}

	}
}
