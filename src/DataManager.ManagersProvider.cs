/*
 * Implements part of a data-layer facade for a family-tree store. Kinship queries and spouse or
 * child edits are passed on to a kinship helper and to relationship objects. The per-entity
 * managers (people, places, facts, media and others) are created on first use and cached in
 * fields, and the IManagersProvider members hand out those same instances. Filter predicates for
 * master sources, media and people are built by looking up related rows in the NextDB layer. Facts
 * are converted in both directions between FactData and IDbFact, and an interlocked counter tracks
 * whether auto-save of all changes is suspended.
 */
using FTM.Data.Commands;
using FTM.Data.Commands.Fact;
using FTM.Data.Commands.FactType;
using CommandCreators = FTM.Data.Commands.CommandCreators;
using FTM.Data.DB;
using FTM.Data.Kinship;
using FTM.Data.NextDB;
using FTM.Shared;
using FTM.Shared.Disposables;
using TaldaTor.Shared.HistoricalWeather;
using QuikGraph;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FTM.Data
{
	public sealed partial class DataManager : IHistoricalWeatherContainer, MyFamily.Shared.Interfaces.IDataService, IDisposable, MyFamily.Shared.Interfaces.IMediaContainer, MyFamily.Shared.Interfaces.IGeneralCitationContainer, MyFamily.Shared.Interfaces.ITaskContainer, MyFamily.Shared.Interfaces.IKinshipManager, IManagersProvider, MyFamily.Shared.IKinshipManagerTransactionService, MyFamily.Shared.Interfaces.IFactContainer
	{
		#region Implement IKinshipManager

		/// <summary>
		/// Most IKinshipManager members below are explicit implementations that only forward to
		/// MyKinship, so their results and errors are MyKinship's.
		/// </summary>
		async Task<MyFamily.Shared.IKinship> MyFamily.Shared.Interfaces.IKinshipManager.CalculateKinshipAsync(MyFamily.Shared.Interfaces.PersonID ego, MyFamily.Shared.Interfaces.PersonID other, CancellationToken cancelToken)
		{
			return await MyKinship.CalculateKinshipAsync(ego, other, cancelToken);
		}

		MyFamily.Shared.IKinship[] MyFamily.Shared.Interfaces.IKinshipManager.CalculateKinships(MyFamily.Shared.Interfaces.PersonID ego, MyFamily.Shared.Interfaces.PersonID other)
		{
			return MyKinship.CalculateKinships(ego, other);
		}

		MyFamily.Shared.IKinship[] MyFamily.Shared.Interfaces.IKinshipManager.GetKinshipPath(MyFamily.Shared.IKinship kinship, bool includeEgo)
		{
			return MyKinship.GetKinshipPath(kinship, includeEgo);
		}

		MyFamily.Shared.IKinship[] MyFamily.Shared.Interfaces.IKinshipManager.GetKinshipSteps(MyFamily.Shared.IKinship kinship, bool includeEgo)
		{
			return MyKinship.GetKinshipSteps(kinship, includeEgo);
		}

		object MyFamily.Shared.Interfaces.IKinshipManager.GetKinshipApex(MyFamily.Shared.IKinship kinship)
		{
			return MyKinship.GetKinshipApex(kinship);
		}

		object MyFamily.Shared.Interfaces.IKinshipManager.GetKinshipPivot(MyFamily.Shared.IKinship kinship)
		{
			return MyKinship.GetKinshipPivot(kinship);
		}

		object MyFamily.Shared.Interfaces.IKinshipManager.GetCommonRelative(MyFamily.Shared.IKinship kinship)
		{
			return MyKinship.GetCommonRelative(kinship);
		}

		int MyFamily.Shared.Interfaces.IKinshipManager.GetCanonDegree(MyFamily.Shared.IKinship kinship)
		{
			return MyKinship.GetCanonDegree(kinship);
		}

		int MyFamily.Shared.Interfaces.IKinshipManager.GetCivilDegree(MyFamily.Shared.IKinship kinship)
		{
			return MyKinship.GetCivilDegree(kinship);
		}

		bool MyFamily.Shared.Interfaces.IKinshipManager.IsAncestor(MyFamily.Shared.IKinship kinship)
		{
			// A null kinship gives false instead of throwing, and the answer depends only on the
			// kinship's Role.
			if (kinship == null)
				return false;
			return KinshipWrapper.IsAncestor(kinship.Role);
		}

		bool MyFamily.Shared.Interfaces.IKinshipManager.IsDescendant(MyFamily.Shared.IKinship kinship)
		{
			if (kinship == null)
				return false;
			return KinshipWrapper.IsDescendant(kinship.Role);
		}

		int MyFamily.Shared.Interfaces.IKinshipManager.CountGenerations(MyFamily.Shared.Interfaces.PersonID ego, bool includeDescendants, bool includeAncestors)
		{
			return MyKinship.CountGenerations(ego, includeDescendants, includeAncestors);
		}

		/// <summary>
		/// Role "H" fills the family's Primary slot and "W" fills Secondary. string.Equals is
		/// ordinal and case-sensitive, so "h" or any other value throws, as does an occupied slot;
		/// a null role throws NullReferenceException. The return value is the person looked up
		/// again through People by the spouse's ID.
		/// </summary>
		MyFamily.Shared.Interfaces.IPerson MyFamily.Shared.Interfaces.IKinshipManager.AttachSpouse(string role, MyFamily.Shared.Interfaces.IPerson spouse, MyFamily.Shared.Interfaces.IRelationship family)
		{
			// The ID is read before any assignment so the same person can be fetched from People
			// after the family changes.
			MyFamily.Shared.Interfaces.PersonID personID = spouse.ID;

			if (role.Equals("H"))
			{
				if (family.Primary != null)
					throw new InvalidOperationException();
				family.Primary = spouse;
			}
			else if (role.Equals("W"))
			{
				if (family.Secondary != null)
					throw new InvalidOperationException();
				family.Secondary = spouse;
			}
			else
			{
				throw new InvalidOperationException();
			}

			return People.Get(personID);
		}

		MyFamily.Shared.Interfaces.IPerson MyFamily.Shared.Interfaces.IKinshipManager.DetachSpouse(string role, MyFamily.Shared.Interfaces.IRelationship family)
		{
			// None is only a starting value: every path that does not set a real ID throws before
			// reaching the lookup.
			MyFamily.Shared.Interfaces.PersonID personID = MyFamily.Shared.Interfaces.PersonID.None;

			if (role.Equals("H"))
			{
				if (family.Primary == null)
					throw new InvalidOperationException();
				// The ID must be copied before the slot is cleared, because Primary is null
				// afterwards.
				personID = family.Primary.ID;
				family.Primary = null;
			}
			else if (role.Equals("W"))
			{
				if (family.Secondary == null)
					throw new InvalidOperationException();
				personID = family.Secondary.ID;
				family.Secondary = null;
			}
			else
			{
				throw new InvalidOperationException();
			}

			return People.Get(personID);
		}

		MyFamily.Shared.Interfaces.IChild MyFamily.Shared.Interfaces.IKinshipManager.AttachChild(MyFamily.Shared.Interfaces.IPerson child, MyFamily.Shared.Interfaces.IRelationship family)
		{
			return family.AddChild(child);
		}

		MyFamily.Shared.Interfaces.IPerson MyFamily.Shared.Interfaces.IKinshipManager.DetachChild(MyFamily.Shared.Interfaces.IChild child, MyFamily.Shared.Interfaces.IRelationship family)
		{
			// The ID is read before RemoveChild so the person can still be looked up once it has
			// left the family.
			var personID = child.Person.ID;
			family.RemoveChild(child.Person);
			return People.Get(personID);
		}

		#endregion

		#region IManagersProvider

		/// <summary>
		/// Each provider member maps to the matching public property, so callers of either path
		/// share the same lazily created manager instances.
		/// </summary>
		bool IManagersProvider.IsReadOnly => IsReadOnly;
		bool IManagersProvider.CheckReadOnly() => CheckReadOnly();
		IFtmDatabaseNext IManagersProvider.NextDB => _dbNext;
		MyFamily.Shared.PlaceManager IManagersProvider.PlaceManager => Places;
		MyFamily.Shared.FactManager IManagersProvider.FactManager => Facts;
		MyFamily.Shared.RelationshipManager IManagersProvider.RelationshipManager => Relationships;
		MyFamily.Shared.PersonManager IManagersProvider.PersonManager => People;
		MyFamily.Shared.SourceManager IManagersProvider.SourceManager => MasterSources;
		MyFamily.Shared.CitationManager IManagersProvider.CitationManager => Citations;
		MyFamily.Shared.MediaManager IManagersProvider.MediaManager => Media;
		MyFamily.Shared.FactTypeManager IManagersProvider.FactTypeManager => FactTypes;
		MyFamily.Shared.TaskManager IManagersProvider.TaskManager => Tasks;
		MyFamily.Shared.RepositoryManager IManagersProvider.RepositoryManager => Repositories;
		FtmChildRelationshipManager IManagersProvider.FtmChildRelationshipManager
		{
			get
			{
				// Created on first access and then reused for the life of this object.
				if (_cildRelationshipMgr == null)
				{
					_cildRelationshipMgr = new FtmChildRelationshipManager(this);
				}
				return _cildRelationshipMgr;
			}
		}
		MyFamily.Shared.NoteManager IManagersProvider.NoteManager => Notes;
		#endregion

		public int LastVisitedWS
		{
			get
			{
				CheckDisposed();
				return NextDB.DbSettingsManager.LastVisitedWS;
			}
			set
			{
				// While a command is executing, writes to this setting are silently dropped and
				// the stored value is kept.
				if (FTM.Shared.Commands.CommandManager.Executing)
				{
					return;
				}
				CheckDisposed();
				NextDB.DbSettingsManager.LastVisitedWS = value;
			}
		}

		/// <summary>
		/// Suspension is a nesting count, not a flag: two suspends and one resume leave the count
		/// at 1, so auto-save stays suspended until the calls are balanced.
		/// </summary>
		public bool IsSuspendAutoSaveAllChanges => Interlocked.Read(ref _suspendCount) > 0;

		public void SuspendAutoSaveAllChanges()
		{
			Interlocked.Increment(ref _suspendCount);
		}

		public void ResumeAutoSaveAllChanges()
		{
			Interlocked.Decrement(ref _suspendCount);
		}

        public MyFamily.Shared.StickyNoteManager StickyNoteManager
        {
            get
            {
                if (_stickyNoteManager == null)
                {
                    // Wraps the NextDB sticky-note manager on first access and then reuses the
                    // wrapper.
                    _stickyNoteManager = new FtmStickyNoteManager(NextDB.DbStickyNoteManager);
                }
                return _stickyNoteManager;
            }
        }

        private IDisposable DisableReadonlyMode()
        {
			// The returned disposable sets the flag back to false, not to the value it held
			// before, so disposing an inner use also ends an outer one.
			_isReadonlyModeTemporaryDisabled.Value = true;
            return new AnonymousDisposable(() =>
            {
				_isReadonlyModeTemporaryDisabled.Value = false;
            });
        }

		public IDisposable EnableDataSafeMode()
		{
			CheckDisposed();
			// The caller owns the returned disposable; disposing it ends whatever EnableWalMode
			// started.
			return _dbNext.EnableWalMode();
		}

		public void ForceCleanup()
		{
			// Do the GC twice.
			GC.Collect();
			// Collecting and finalizing first releases unreachable objects before each manager
			// runs its own cleanup.
			GC.WaitForPendingFinalizers();

			// The null-conditional calls skip managers that were never created, so cleanup never
			// forces one into existence.
			_citations?.ForceCleanup();
			_factTypes?.ForceCleanup();
			(_facts as MyFactManager)?.ForceCleanup();
			_people?.ForceCleanup();			
			_places?.ForceCleanup();
			_notes?.ForceCleanup();
			_publications?.ForceCleanup();
			_relationships?.ForceCleanup();
			_repositories?.ForceCleanup();
			_sources?.ForceCleanup();
			_media?.ForceCleanup();

			// The database layer is cleaned after the managers, and a second collection then
			// reclaims whatever those cleanups let go.
			_dbNext.ForceCleanup();

			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// The fact manager and a fresh fact cache are always created together here.
		/// </summary>
		void InitializeFacts()
		{
			_facts = new MyFactManager(this);
			_factCache = new DictionaryCache<MyFamily.Shared.Interfaces.IFact>();
		}

        /// <summary>
        /// Copies FactData into a database fact and saves it. Text, date and place are written only
        /// when set in src, so null members leave dest's existing values alone, while the private
        /// flag is always copied.
        /// </summary>
        internal IDbFact Initialize(IDbFact dest, MyFamily.Shared.Interfaces.FactData src)
        {
            if (src.Text != null)
            {
                dest.Text = src.Text.Text;
            }
            if (src.Date != null)
            {
                dest.Date = ((MyFamily.Shared.Date)src.Date).EncodeDate();
			}
            if (src.Place != null)
            {
                MyFamily.Shared.Interfaces.PlaceID placeID = src.Place.ID;
                // A place with no valid ID is treated as new: one is created by name and its new
                // ID is stored.
                if (!placeID.IsValid)
                    placeID = Places.Create(src.Place.Name).ID;
                dest.PlaceID = (int)placeID;
            }

            dest.Private = src.IsPrivate;

            // Save runs after all fields are set, so the row is persisted once with the complete
            // values.
            dest.Save();

            return dest;
        }

        /// <summary>
        /// Fills FactData from a database fact. Empty or null text becomes null, and a PlaceID of
        /// zero or below leaves dest.Place as it was. The fact type is always rebuilt as a new
        /// FactTypeData from src.FactType.
        /// </summary>
        internal MyFamily.Shared.Interfaces.FactData Initialize(MyFamily.Shared.Interfaces.FactData dest, IDbFact src)
        {
			dest.Text = string.IsNullOrEmpty(src.Text) ? null : new MyFamily.Shared.Text(src.Text);
			dest.Date = src.Date.DecodeDate();
			if (src.PlaceID > 0)
				dest.Place = Places.Get((MyFamily.Shared.Interfaces.PlaceID)src.PlaceID);
			dest.IsPrivate = src.Private;
			dest.Type = new MyFamily.Shared.Interfaces.FactTypeData();
			FtmFactTypeManager.InitializeFactTypeDataWithDbFactType(dest.Type, src.FactType);

            dest.ID = (MyFamily.Shared.Interfaces.FactID)src.ID;
			return dest;
        }

        public MyFamily.Shared.FactManager Facts
        {
            get
            {
                if (_facts == null)
				{
					InitializeFacts();
				}

                return _facts;
            }
        }

		/// <summary>
		/// Does nothing in read-only mode. Otherwise the fact must be an FtmFact, because the cast
		/// throws for any other IFact implementation.
		/// </summary>
		public void ChangeFactType(MyFamily.Shared.Interfaces.IFact fact, MyFamily.Shared.Interfaces.IFactType newType)
		{
			if (CheckReadOnly())
			{
				return;
			}

			((FtmFact)fact).Type = newType;
		}

		/// <summary>
		/// Sets a note on the current person's fact of the given FBC type and returns that fact, or
		/// null when there is no current person. Read-only mode is lifted for the whole body. First
		/// the custom fact type is found by label, ignoring case, or created; then the person's
		/// preferred fact of that type is edited, or a new one is made.
		/// </summary>
		public MyFamily.Shared.Interfaces.IFact AddOrUpdateFBCFact(MyFamily.Shared.FBC.FBCFactTypes factType, string rtfNote)
		{
			MyFamily.Shared.Interfaces.IPerson person = People.Get(CurrentPerson);

			if (person == null)
				return null;

			using (DisableReadonlyMode())
			{
				// Add custom fact type (if not exists)

				string factTypeName = MyFamily.Shared.FBC.FBCFactTypeLabel.GetLabel(factType);

				MyFamily.Shared.Interfaces.IFactType factTypeEx =
					FactTypes.FindAll(MyFamily.Shared.Interfaces.FactTypeInfo.Custom)
						.Where(item => factTypeName.Equals(item.Label, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

				if (factTypeEx == null)
				{
					// The command object exists before the fact type is created and is then given
					// the new type's ID and name, since that ID does not exist until Create
					// returns.
					using (ICustomFactTypeCommandPostUpdate cmd = CommandCreators.CustomFactTypeCommandCreator.Create<CommandCreateCustomFactType>())
					{
						factTypeEx = FactTypes.Create(MyFamily.Shared.Interfaces.FactTypeInfo.Custom | MyFamily.Shared.Interfaces.FactTypeInfo.SubCustomFact, factTypeName);

						cmd.UpdateCommand((int)factTypeEx.ID, factTypeName);
					}
				}

				// Change fact
				MyFamily.Shared.Interfaces.IFact factEx = person.Facts.GetPreferred(factTypeEx.ID);
				if (factEx == null)
				{
					// A new fact carries only the found or created type and the note text.
					var data = new MyFamily.Shared.Interfaces.FactData(new MyFamily.Shared.Interfaces.FactTypeData(factTypeEx))
					{
						Text = new MyFamily.Shared.Text(rtfNote)
					};
					using (ICreateFactCommand cmd = CommandCreators.FactCommandCreator.Create<CommandCreateFact>(data))
					{
						cmd.Update(person);
						factEx = BusinessRules.Facts.CreateFact(person, data);
					}
				}
				else
				{
					// Only Text is set, and FactMember.Text is passed to both the command and the
					// edit, so only the text changes.
					var newData = new MyFamily.Shared.Interfaces.FactData()
					{
						Text = new MyFamily.Shared.Text(rtfNote)
					};
					using (CommandEditFact cmd = CommandCreators.FactCommandCreator.Create<CommandEditFact>(factEx))
					{
						cmd.Update(newData, MyFamily.Shared.Interfaces.FactMember.Text);
						factEx = BusinessRules.Facts.EditFact(factEx, newData, MyFamily.Shared.Interfaces.FactMember.Text, this);
					}
				}
				return factEx;
			}
		}

        public MyFamily.Shared.FactTypeManager FactTypes
        {
            get
            {
                if (_factTypes == null)
				{
					_factTypes = new FtmFactTypeManager(this);
				}

                return _factTypes;
            }
        }


        public MyFamily.Shared.PublicationManager Publications
        {
            get
            {
                if (_publications == null)
				{
					_publications = new MyPublicationManager(this);
				}

                return _publications;
            }
        }

		public MyFamily.Shared.SourceManager MasterSources
		{
			get
			{
				// Unlike Facts, FactTypes, Publications, Notes, People and Relationships, this
				// getter checks disposal before creating or returning the manager.
				CheckDisposed();
				if (_sources == null)
				{
					_sources = new MySourceManager(this);
				}

				return _sources;
			}
		}

		#region MasterSource

		Predicate<MyFamily.Shared.Interfaces.IMasterSource> MyFamily.Shared.Interfaces.IDataService.FilterMasterSource_ByRepository(MyFamily.Shared.Interfaces.RepositoryID id)
        {
			CheckDisposed();
			// CheckDisposed runs once, when the filter is built, not on each call. None matches
			// sources with no repository, Any matches sources with some repository, and any other
			// ID needs an exact match.
			return ms =>
			{
				if (id == MyFamily.Shared.Interfaces.RepositoryID.None)
					return ms.Repository == null;

				if (id == MyFamily.Shared.Interfaces.RepositoryID.Any)
					return ms.Repository != null;

				return (ms.Repository != null) && (ms.Repository.ID == id);
			};
		}

		Predicate<MyFamily.Shared.Interfaces.IMasterSource> MyFamily.Shared.Interfaces.IDataService.FilterMasterSource_ByCitation(MyFamily.Shared.Interfaces.SourceID id)
        {
			CheckDisposed();
			// None and Any are tested by counting the citations associated with the source's
			// database row, so each predicate call queries NextDB; any other ID is handled by
			// MasterSourceCitationFilter.
			if (id == MyFamily.Shared.Interfaces.SourceID.None)
				return ms => NextDB.DbCitationManager.GetAssociatedSources(NextDB.DbMasterSourceManager.Get((int)ms.ID)).Count == 0;
			if (id == MyFamily.Shared.Interfaces.SourceID.Any)
				return ms => NextDB.DbCitationManager.GetAssociatedSources(NextDB.DbMasterSourceManager.Get((int)ms.ID)).Count > 0;
			return new MasterSourceCitationFilter(this, id).Match;
		}

        Predicate<MyFamily.Shared.Interfaces.IMasterSource> MyFamily.Shared.Interfaces.IDataService.FilterMasterSource_ByMedia(MyFamily.Shared.Interfaces.MediaID id, bool deep)
		{
			CheckDisposed();
            // The IDs are compared as integers. With deep false, only the master source's own
            // media files count; with deep true, media on any of its associated citations count as
            // well.
            if ((int)id == (int)MyFamily.Shared.Interfaces.MediaID.None)
			{
				// The None filter matches only when no media are found: it rejects on the first
				// media file seen.
				return ms => {
					var dbms = NextDB.DbMasterSourceManager.Get((int)ms.ID);
					if (dbms.MediaFiles.Count > 0)
						return false;

					if (deep)
					{
						foreach (var dbs in NextDB.DbCitationManager.GetAssociatedSources(dbms))
						{
							if (dbs.MediaFiles.Count > 0)
								return false;
						}
					}

					return true;
				};
			}

            if ((int)id == (int)MyFamily.Shared.Interfaces.MediaID.Any)
			{
				// The Any filter is the opposite and accepts on the first media file seen.
				return ms => {
					var dbms = NextDB.DbMasterSourceManager.Get((int)ms.ID);
					if (dbms.MediaFiles.Count > 0)
						return true;

					if (deep)
					{
						foreach (var dbs in NextDB.DbCitationManager.GetAssociatedSources(dbms))
						{
							if (dbs.MediaFiles.Count > 0)
								return true;
						}
					}

					return false;
				};
			}

			return new MasterSourceMediaFilter(this, id, deep).Match;
        }
		#endregion
        
        public MyFamily.Shared.MediaManager Media
        {
            get
            {
				CheckDisposed();
                if (_media == null)
				{
					_media = new MyMediaManager(this);
				}

                return _media;
            }
        }

		#region Media

		Predicate<MyFamily.Shared.Interfaces.IMedia> MyFamily.Shared.Interfaces.IDataService.FilterMedia_All()
		{
			CheckDisposed();
			return (m) => true;
		}

		Predicate<MyFamily.Shared.Interfaces.IMedia> MyFamily.Shared.Interfaces.IDataService.FilterMedia_ByType(string type)
		{
			CheckDisposed();
			return (m) =>
			{
				// Only the Photos and Stories labels are recognized, and any other type matches no
				// media. An item matches by carrying the category or by a filename check, so an
				// uncategorized image file still counts as a photo.
				if (type == GlobalStrings.Photos)
				{
					if (m.Categories.Contains(GlobalStrings.Photos) || ImageUtils.IsImage(m.Filename))
					{
						return true;
					}
				}
				else if (type == GlobalStrings.Stories)
				{
					if (m.Categories.Contains(GlobalStrings.Stories) || ImageUtils.IsStory(m.Filename))
					{
						return true;
					}
				}
				return false;
			};
		}

		Predicate<MyFamily.Shared.Interfaces.IMedia> MyFamily.Shared.Interfaces.IDataService.FilterMedia_ByID(MyFamily.Shared.Interfaces.MediaID id)
        {
			CheckDisposed();
			return (m) => m.ID == id;
        }

		Predicate<MyFamily.Shared.Interfaces.IMedia> MyFamily.Shared.Interfaces.IDataService.FilterMedia_ByCategory(string category)
        {
			CheckDisposed();
			// A null or empty category selects media with no categories at all, rather than every
			// item.
			return (m) => { return string.IsNullOrEmpty(category) ? m.Categories.Count == 0 : m.Categories.Contains(category); };
		}

		Predicate<MyFamily.Shared.Interfaces.IMedia> MyFamily.Shared.Interfaces.IDataService.FilterMedia_ByPerson(MyFamily.Shared.Interfaces.PersonID id, bool deep)
        {
			CheckDisposed();
			return new MediaPersonFilter(this, id, deep).Match;
        }

		Predicate<MyFamily.Shared.Interfaces.IMedia> MyFamily.Shared.Interfaces.IDataService.FilterMedia_ByMasterSource(MyFamily.Shared.Interfaces.SourceID id, bool deep)
		{
			CheckDisposed();
			return new MediaMasterSourceFilter(this, id, deep).Match;
		}

        #endregion

        public MyFamily.Shared.NoteManager Notes
        {
            get
            {
				if (_notes == null)
				{
					InitializeNotes();
				}
                return _notes;
            }
        }

		void InitializeNotes()
		{
			_notes = new MyNoteManager(this);
		}

        void InitializePeople()
        {
			_people = new FtmPersonManager(this, true);
        }
        public MyFamily.Shared.PersonManager People
        {
            get
            {
				if (_people == null)
                    InitializePeople();

                return _people;
            }
        }

		#region Person

		Predicate<MyFamily.Shared.Interfaces.IPerson> MyFamily.Shared.Interfaces.IDataService.FilterPerson_All()
		{
			return (p) => true;
		}

		Predicate<MyFamily.Shared.Interfaces.IPerson> MyFamily.Shared.Interfaces.IDataService.FilterPerson_ByMedia(MyFamily.Shared.Interfaces.MediaID id, bool deep)
        {
            // With None, a person matches when its media list, including deeper media if deep is
            // set, is empty; this relies on the person implementing IMediaContainer.
            if (id == MyFamily.Shared.Interfaces.MediaID.None)
			{
				return (p) => ((p as MyFamily.Shared.Interfaces.IMediaContainer).Media.GetAll(deep)).Count == 0;
			}

            if (id == MyFamily.Shared.Interfaces.MediaID.Any)
            {
                return new PersonAnyMediaFilter(this, deep).Match;
            }

            // The media item is looked up once, when the filter is built, and not on each
            // predicate call.
            return new PersonMediaFilter(this, Media.Get(id), deep).Match;
        }

		Predicate<MyFamily.Shared.Interfaces.IPerson> MyFamily.Shared.Interfaces.IDataService.FilterPerson_ByCitation(MyFamily.Shared.Interfaces.SourceID id)
        {
			return new PersonCitationFilter(this, id).Match;
		}
        #endregion

        internal void Initialize(MyFamily.Shared.Place dest, IDbPlace src)
        {
            // Only the name is copied, decoded from its stored form.
            dest.Name = MyFamily.Shared.PlaceNameExtensions.DecodePlaceName(src.Name);
        }

        void InitializePlaces()
        {
            _places = new FtmPlaceManager(this);
        }
        public MyFamily.Shared.PlaceManager Places
        {
            get
            {
                CheckDisposed();
                if (_places == null)
					InitializePlaces();

                return _places;
            }
        }


        void InitializeRelationships()
        {
            // The relationship manager is given the same MyKinship helper that the kinship members
            // above forward to.
            _relationships = new FtmRelationshipManager(this, MyKinship);
        }
        public MyFamily.Shared.RelationshipManager Relationships
        {
            get
            {
                if (_relationships == null)
					InitializeRelationships();

                return _relationships;
            }
        }
    }
}
