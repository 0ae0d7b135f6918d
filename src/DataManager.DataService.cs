using FTM.Data.DB;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.Kinship;
using FTM.Data.NextDB;
using FTM.Shared.Commands;
using FTM.Shared.ConfigManager;
using FTM.Shared.Logging;
using TaldaTor.Shared;
using TaldaTor.Shared.Cache;
using TaldaTor.Shared.DB;
using TaldaTor.Shared.Events;
using TaldaTor.Shared.FactTypes;
using TaldaTor.Shared.HistoricalWeather;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared.Settings;
using TaldaTor.Shared.Tasks;
using TaldaTor.Shared.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FTM.Data
{
    /// <summary>
    /// Provides access to all data in an FTM database.
    /// </summary>
    public sealed partial class DataManager : IHistoricalWeatherContainer, IDataService, IDisposable, IMediaContainer, IGeneralCitationContainer,
        ITaskContainer, IKinshipManager, IManagersProvider, IKinshipManagerTransactionService, IFactContainer
	{
		#region Properties

		#region IDataService Members

		#region Home Person

		/// <summary>
		/// Gets or sets the ID of the home person.
		/// </summary>
		public PersonID HomePerson
		{
			get
			{
				CheckDisposed();

				return (PersonID)(NextDB.DbSettingsManager.HomePerson);
			}
			set
			{
				// The check comes before CheckDisposed, so during undo and redo the setter returns
				// even on a disposed instance.
				if (CommandManager.Executing)
				{
					// don't want to set home person if we're just undoing and redoing commands
					return;
				}

				CheckDisposed();

				NextDB.DbSettingsManager.HomePerson = (int)value;
			}
		}

		/// <summary>
		/// Gets the sex of the home person.
		/// </summary>
		public Sex HomePersonSex
		{
			get
			{
				CheckDisposed();
				return NextDB.DbSettingsManager.HomePersonSex;
			}
			set
			{
				if (CommandManager.Executing)
				{
					// don't want to set home person's sex if we're just undoing and redoing commands
					return;
				}

				CheckDisposed();
				NextDB.DbSettingsManager.HomePersonSex = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the home person.
		/// </summary>
		public string HomePersonName
		{
			get
			{
				CheckDisposed();
				return NextDB.DbSettingsManager.HomePersonName;
			}
			set
			{
				if (CommandManager.Executing)
				{
					// don't want to set home person's name if we're just undoing and redoing commands
					return;
				}

				CheckDisposed();
				NextDB.DbSettingsManager.HomePersonName = value;
			}
		}

		public System.Drawing.Image HomePersonPicture
		{
			get
			{
				CheckDisposed();

				return NextDB.DbSettingsManager.HomePersonPicture;
			}
			set
			{
				if (CommandManager.Executing)
				{
					// don't want to set home person's picture if we're just undoing and redoing commands
					return;
				}

				CheckDisposed();
				NextDB.DbSettingsManager.HomePersonPicture = value;
			}
		}

		#endregion // Home Person

		#region Current Person

		/// <summary>
		/// Gets or sets the ID of the current person.
		/// </summary>
		public PersonID CurrentPerson
		{
			get
			{
				CheckDisposed();

				return (PersonID)(NextDB.DbSettingsManager.CurrentPerson);
			}
			set
			{
				// don't want to set current person if we're just undoing and redoing commands
				if (CommandManager.Executing)
				{
					return;
				}
				CheckDisposed();

				NextDB.DbSettingsManager.CurrentPerson = (int)value;
			}
		}

		#endregion // Current Person
		#region Yourself Person
		/// <summary>
		/// Gets the ID of the yourself person.
		/// </summary>
		public PersonID YourselfPerson
		{
			get
			{
				CheckDisposed();

				return (PersonID)NextDB.DbSettingsManager.YourselfPerson;
			}
		}

		#endregion

		#endregion // IDataServiceMembers

		#endregion
		/// <summary>
		/// Gets count of generations (Descendants and Ascendants)
		/// </summary>
		public int GetGenerationCount(PersonID id)
		{
			CheckDisposed();

			// Both directions are counted: the person's ancestor and descendant generations.
			return ((IKinshipManager)this).CountGenerations(id, true, true);
		}

		/// <summary>
		/// Retrieves the number of marriages in the database.
		/// </summary>
		public int MarriageCount
		{
			get
			{
				CheckDisposed();

				// Returns 0 for a closed database instead of querying it.
				return _dbNext.IsOpen ? _dbNext.DbRelationshipManager.MarriageCount : 0;
			}
		}

		public int SurnameCount
		{
			get
			{
				CheckDisposed();

				// Blank and whitespace-only surnames are not counted, so this can be lower than
				// the number of entries GetSurnames returns.
				return ((FtmPersonManager)People).GetSurnames().Where(c => !string.IsNullOrWhiteSpace(c)).ToList().Count;
			}
		}
		
		public double AverageLifespan
		{
			get
			{
				CheckDisposed();

				return ((FtmPersonManager)People).GetAverageLifespan();
			}
		}
		public IPerson EarliestBirthDate
		{
			get
			{
				CheckDisposed();

				return ((FtmPersonManager)People).EarliestBirthdate();
			}
		}
		public IPerson MostRecentBirthDate
		{
			get
			{
				CheckDisposed();

				return ((FtmPersonManager)People).MostRecentBirthdate();
			}
		}


		/// <summary>
		/// Retrieves the list of surnames in this database.
		/// </summary>
		/// <returns>Returns a list of all distinct surnames in this file.</returns>
		[Obsolete("Use PersonManager.GetSurnames", false)]
		public List<string> GetSurnames()
		{
			// The result is cast directly to List, so any other collection type returned by the
			// manager throws InvalidCastException.
			return (List<string>)((FtmPersonManager)People).GetSurnames();
		}

		#region Internal and private methods

		/// <summary>
		/// The type name prefix keeps equal IDs of different types apart. For example,
		/// GenerateCacheKey(5) gives "Int32:5". Only Name is used, so two ID types sharing a simple
		/// name in different namespaces produce the same key. A null reference-type id throws.
		/// </summary>
		internal static string GenerateCacheKey<T>(T id)
		{
			return typeof(T).Name + ":" + id.ToString();
		}

		#endregion

		/// <summary>
		/// Retrieves a person's ancestors.
		/// </summary>
		/// <returns>Returns the person's ancestors.</returns>
		public Collection<IPerson> GetAncestors(IPerson person)
		{
			CheckDisposed();

			Collection<IPerson> ancestors = new Collection<IPerson>();
			AddAncestors(ancestors, person, false);
			return ancestors;
		}

		// Note: includeSelf must be false when called from GetAncestors
		// or from GetAncestorCount.
		private void AddAncestors(Collection<IPerson> ancestors, IPerson person, bool includeSelf)
		{
			// The Contains check is the visited set. It stops the recursion from running forever
			// when the tree has a loop, and it keeps a person reached through several lines
			// (pedigree collapse) from being listed twice. The root is not added when includeSelf
			// is false, so the root turns up in its own result only when a loop leads back to it.
			if (person != null && !ancestors.Contains(person))
			{
				if (includeSelf)
				{
					ancestors.Add(person);
				}

				foreach (IRelationship parent in person.GetParents())
				{
					AddAncestors(ancestors, parent.Primary, true);
					AddAncestors(ancestors, parent.Secondary, true);
				}
			}
		}

		/// <summary>
		/// Retrieves a person's descendants.
		/// </summary>
		/// <returns>Returns the person's descendants.</returns>
		public Collection<IPerson> GetDescendants(IPerson person)
		{
			CheckDisposed();

			Collection<IPerson> descendants = new Collection<IPerson>();
			AddDescendants(descendants, person, false);
			return descendants;
		}

		// Note: includeSelf must be false when called from GetDescendants or
		// from GetDescendantCount
		private void AddDescendants(Collection<IPerson> descendants, IPerson person, bool includeSelf)
		{
			// Same visited-set rule as AddAncestors: it bounds the recursion on loops and drops
			// duplicates reached through several partnerships.
			if (person != null && !descendants.Contains(person))
			{
				if (includeSelf)
				{
					descendants.Add(person);
				}
				foreach (IRelationship partnershipRel in person.GetRelationships(false))
				{
					foreach (IChild child in partnershipRel.GetChildren(true))
					{
						AddDescendants(descendants, child.Person, true);
					}
				}
			}
		}

		/// <summary>
		/// Retrieves a person's ancestors and descendants.
		/// </summary>
		/// <returns>Returns the person's ancestors and descendants.</returns>
		public Collection<IPerson> GetAncestorsDescendants(IPerson person)
		{
			CheckDisposed();

			Collection<IPerson> ancestors = new Collection<IPerson>();
			AddAncestors(ancestors, person, false);

			Collection<IPerson> descendants = new Collection<IPerson>();
			AddDescendants(descendants, person, false);

			Collection<IPerson> ancestorsAndDescendants = new Collection<IPerson>();
			// The two lists are joined without removing duplicates. Someone who is both an
			// ancestor and a descendant, which is possible only through a loop, appears twice.
			ancestorsAndDescendants.AddRange(ancestors);
			ancestorsAndDescendants.AddRange(descendants);

			return ancestorsAndDescendants;
		}

        /// <summary>
        /// Retrieves a person's descendants for color coding.
        /// </summary>
        /// <returns>Returns the person's descendants.</returns>
        public Collection<IPerson> GetDescendantsForColorCoding(IPerson person)
        {
            CheckDisposed();

            Collection<IPerson> descendants = new Collection<IPerson>();
            AddDescendantsForColorCoding(descendants, person, false);
            return descendants;
        }

        // Note: includeSelf must be false when called from GetDescendantsForColorCoding
        private void AddDescendantsForColorCoding(Collection<IPerson> descendants, IPerson person, bool includeSelf)
        {
            if (person != null && !descendants.Contains(person))
            {
                if (includeSelf)
                {
                    descendants.Add(person);
                }
                foreach (IRelationship partnershipRel in person.GetRelationships(false))
                {
                    foreach (IChild child in partnershipRel.GetChildren(true))
                    {
                        AddDescendantsForColorCoding(descendants, child.Person, true);
                    }
                }
            }
        }
        #region IDataService Members

        #region Misc.

        /// <summary>
        /// Tests if the person has any AKA.
        /// </summary>
        /// <param name="id">The pesron id.</param>
        /// <returns>True if person has AKA(s), false otherwise.</returns>
        bool IDataService.PersonHasAKA(PersonID id)
        {
            return _dbNext.DbFactManager.PersonHasAKA((int)id);
        }
        /// <summary>
        /// Retrieves a the persons that have an alternate name.
        /// </summary>
        IEnumerable<PersonID> IDataService.PeopleWithAKA
        {
            get { return _dbNext.DbFactManager.PeopleWithAKA.Select(i => (PersonID)i); }
        }
        #endregion // Misc.

        #endregion 

        #region public Find methods

        /// <summary>
        /// Searches for an element that matches the conditions defined by the
        /// predicate and returns the first occurrence within the entire
        /// System.Collections.Generic.List.
        /// </summary>
        /// <param name="items">The list to search.</param>
        /// <param name="match">The System.Predicate delegate that defines the conditions
        /// of the element to search for.</param>
        /// <returns>The first element that matches the conditions defined by the
        /// specified predicate, if found; otherwise, the default value for type T.</returns>
        internal T Find<T>(IList<T> items, Predicate<T> match)
        {
            CheckDisposed();

            // A multicast predicate invoked directly returns only the last delegate's result, so
            // each delegate in the invocation list is called separately and their results are
            // ORed. An item matches when any one of them returns true, and the remaining delegates
            // are skipped once one does. A null match throws before any item is read.
            Delegate[] invocationList = match.GetInvocationList();

            foreach (T item in items)
            {
                bool result = false;

                foreach (Predicate<T> thisMatch in invocationList)
                {
                    result = result || thisMatch(item);

                    if (result)
                    {
                        break;
                    }
                }

                if (result)
                {
                    return item;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Retrieves all the elements that match the conditions defined by the
        /// specified predicate.
        /// </summary>
        /// <param name="items">The list to search.</param>
        /// <param name="match">The System.Predicate delegate that defines the conditions
        /// of the elements to search for.</param>
        /// <returns></returns>
        internal IList<T> FindAll<T>(IList<T> items, Predicate<T> match)
        {
            CheckDisposed();

            List<T> results = new List<T>();

            Delegate[] invocationList = match.GetInvocationList();

            foreach (T item in items)
            {
                bool result = false;

                foreach (Predicate<T> thisMatch in invocationList)
                {
                    // Same OR-across-delegates rule as Find: the item is kept when any delegate in
                    // the invocation list accepts it.
                    result = result || thisMatch(item);

                    if (result)
                    {
                        break;
                    }
                }

                if (result)
                {
                    results.Add(item);
                }
            }

            return results;
        }

        #endregion

        #region IDispose-related

		~DataManager()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases unmanaged and managed resources used by this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);

			// Once disposed, the finalizer has nothing left to do, so finalization is suppressed.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets a value indicating whether this instance is disposed.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is disposed; otherwise, <c>false</c>.
		/// </value>
		public bool IsDisposed
		{
			get { return _disposed; }
		}

		private void Dispose(bool disposing)
        {
            // Dispose(false) from the finalizer skips everything. Managed objects are never
            // touched on the finalizer thread.
            if (disposing && !_disposed)
            {
                // Disposing is raised before anything is torn down, so handlers can still read the
                // managers and the database.
                Disposing?.Invoke(this, EventArgs.Empty);
                // The save events are unhooked before the managers are dropped, so later database
                // saves never call back into a disposed instance.
                NextDB.DbPersonManager.PersonSaved -= DB_PersonSaved;
                NextDB.DbRelationshipManager.RelationshipSaved -= DB_RelationshipSaved;
                NextDB.DbChildRelationshipManager.ChildRelationshipSaved -= DB_ChildRelationshipSaved;
                NextDB.DbTagManager.TagSaved -= DB_TagSaved;

                _citations?.Dispose();
                _citations = null;
                _factTypes?.Dispose();
                _factTypes = null;
                (_facts as DataManager.MyFactManager)?.Unsibscribe();
                _facts = null;
                _people?.Dispose();
                _people = null;
                _places?.Dispose();
                _places = null;
                _notes?.Dispose();
                _notes = null;
                _publications?.Dispose();
                _publications = null;
                _relationships?.Dispose();
                _relationships = null;
                _repositories?.Dispose();
                _repositories = null;
                _sources?.Dispose();
                _sources= null;
                _taskCategories = null;
                _mediaCategories = null;
                _media?.Dispose();
                _media = null;

				// NextDB is closed only when _isNeedDataProviderClose is set. Otherwise the
				// provider is left open.
				if (_isNeedDataProviderClose)
				{
					NextDB.Close();
				}
				// After this, IsReadOnly reports true because _dbNext is null.
				_dbNext = null;

                _kinship?.Dispose();
                _kinship = null;
                //Dispose managed resources
                _isReadonlyModeTemporaryDisabled?.Dispose();
                _isReadonlyModeTemporaryDisabled = null;

				// The flag is set last, so a second Dispose call does nothing and the teardown
				// runs at most once.
				_disposed = true;
			}
        }
		#endregion

		public void ResetFilter()
		{
			_dbNext.ResetFilter();
		}

		#region ITaldaTorData Members

		public bool IsReadOnly
        {
			get
			{
				// A disposed instance or one without storage is always read-only.
				if (_dbNext?.Storage == null || _disposed)
				{
					return true;
				}

				// The temporary disable lifts only the _readOnly setting. Read-only storage or a
				// privatized file still make the data read-only.
				return (_dbNext.Storage.IsReadOnly ||
					_dbNext.IsPrivitized ||
					(_readOnly && !_isReadonlyModeTemporaryDisabled.Value));
			}
		}
		#endregion

		#region ITaldaTorData Members



		/// <summary>
		/// DataManager implements IKinshipManager itself, so both Kinship and KinshipManager return
		/// this same instance.
		/// </summary>
		public IKinshipManager Kinship
		{
			get { return this; }
		} 

		public IKinshipManager KinshipManager
		{
			get { return this; }
		} 
		
		#endregion


		/// <summary>
		/// Retrieves the bookmarks from the currently loaded database.
		/// </summary>
		/// <returns>Returns a list of the id's of the bookmarked people.</returns>
		public IList<PersonID> BookmarkedPeople
		{
			get
			{
				// Returns null, not an empty list, when the bookmark tag does not exist, so
				// callers must check for null.
				IDbTag bookmarkTag = _dbNext.DbTagManager.GetTag("SYS_BOOKMARK", NextDbUtil.Person);

                if (bookmarkTag != null)
                {
                    return _dbNext.DbTagLinkManager.GetAssociatedObjects<IDbPerson>(
                        bookmarkTag,
                        NextDbUtil.Person).Select(p => (PersonID)p.ID).ToList();
                }

				return null;
			}
		}

        // By default, NOT a bookmark
        public bool DoesPersonHaveABookmark(int personID)
        {
            IDbTag bookmarkTag = _dbNext.DbTagManager.GetTag("SYS_BOOKMARK", NextDbUtil.Person);

            // A missing bookmark tag means no one is bookmarked.
            return bookmarkTag != null && _dbNext.DbTagLinkManager.IsIdPresentAmongAssociatedObjects(
                bookmarkTag,
                NextDbUtil.Person, personID);
        }

        /// <summary>
        /// Adds a bookmark to the specified person.
        /// </summary>
        /// <param name="personId">The ID of the person you want to bookmark.</param>
        public void AddBookmark(PersonID personId)
		{
			IPerson person = People.Get(personId);

			if (person != null)
			{
				IDbPerson dbp = ((FtmPerson)person).Record;
				IDbTag bmTag = _dbNext.DbTagManager.GetTag("SYS_BOOKMARK", NextDbUtil.Person);

				// The bookmark tag is never created here. When it is missing, or the person is not
				// found, the call does nothing.
				if (bmTag != null)
				{
					_dbNext.DbTagLinkManager.AttachTag(dbp, bmTag);
				}
			}
		}

		/// <summary>
		/// Removes the bookmark for the specified person.
		/// </summary>
		/// <param name="personId">The ID of the person you want to remove the bookmark for.</param>
		public void RemoveBookmark(PersonID personId)
		{
			IPerson person = People.Get(personId);

			if (person != null)
			{
				IDbPerson dbp = ((FtmPerson)person).Record;
				IDbTag bmTag = _dbNext.DbTagManager.GetTag("SYS_BOOKMARK", NextDbUtil.Person);

				// When the tag or the person is missing, nothing is detached and no error is
				// raised.
				if (bmTag != null)
				{
					_dbNext.DbTagLinkManager.DetachTag(dbp, bmTag);
				}
			}
		}
		#region IDataService Members



		/// <summary>
		/// When a person is to be selected, check it against the possibilities that one
		/// of its relatives is already in the database, leading to impossible loops
		/// in family trees and data inconsistency
		/// </summary>
		/// <param name="sourcePerson">Contains the selected person</param>
		/// <param name="destPerson">Contains a person supposed to have the input family member</param>
		/// <returns></returns>
		public bool ValidateSelectedPerson(IPerson sourcePerson, IPerson destPerson)
		{
			// Linking is refused when the source is already an ancestor or descendant of the
			// destination, or is the destination itself, because the link would close a loop. A
			// null destination gives empty ancestor and descendant lists and reaches the final
			// check, which returns false.
			if (this.GetAncestors(destPerson).Contains(sourcePerson))
			{
				return false;
			}
			if (this.GetDescendants(destPerson).Contains(sourcePerson))
			{
				return false;
			}
			// The default comparer also handles a null source without throwing.
			if (EqualityComparer<IPerson>.Default.Equals(sourcePerson, destPerson))
			{
				return false;
			}
			return (destPerson != null);
		}

        /// <summary>
        /// When a person is to be selected, check it against the possibilities that one
        /// of its relatives is already in the database, leading to impossible loops
        /// in family trees and data inconsistency
        /// </summary>
        /// <param name="sourcePersonId">Contains the selected person</param>
        /// <param name="destPersonId">Contains a person supposed to have the input family member</param>
        /// <returns></returns>
        public bool ValidateSelectedPerson(TaldaTor.Shared.Interfaces.PersonID sourcePersonId, TaldaTor.Shared.Interfaces.PersonID destPersonId)
        {
            // The root is filtered out of both ID lists here, and the same-person case is rejected
            // separately below.
            var ancestors = _dbNext.DbPersonManager.GetAncestorsByRootPersonId((int)destPersonId).Where(id => (PersonID)id != destPersonId).ToList();
            var descendants = _dbNext.DbPersonManager.GetDescendantsByRootPersonId((int)destPersonId).Where(id => (PersonID)id != destPersonId).ToList();

            if (ancestors.Contains((int)sourcePersonId))
            {
                return false;
            }
            if (descendants.Contains((int)sourcePersonId))
            {
                return false;
            }
            if (EqualityComparer<TaldaTor.Shared.Interfaces.PersonID>.Default.Equals(sourcePersonId, destPersonId))
            {
                return false;
            }

            return (destPersonId != (TaldaTor.Shared.Interfaces.PersonID)(string)null);
        }

        #endregion

        #region Dynamic filters

        public int AddRegularDynamicFilter(Color? color, string name, bool isFroze = false)
        {
            // A null result from the manager is reported as 0, the value the other filter methods
            // treat as "no filter".
            return _dbNext.DbDynamicFilterManager.AddDynamicFilter(Enumerable.Empty<long>(), name, DynamicFilterType.Regular, 0, color, isFroze, false)?.ID ?? 0;
        }

        public int AddCustomGroup(IEnumerable<long> persons, Color? color, string name)
        {
            return (int)_dbNext.DbDynamicFilterManager.CreateCustomGroup(persons, color, name);
        }

        public int AddDynamicFilterItem(int filterId, string json, string sql, int operationID, int includeID, int includeFilter,
                                        long invalidatingTables, int parent)
        {
            return _dbNext.DbDynamicFilterItemManager.AddDynamicFilterItem(filterId, json, sql, operationID, includeID, includeFilter,
                                                     invalidatingTables, parent);
        }

		public int AddOldVersionDynamicFilterItem(int filterId, int oldFilterID, string json, string sql, int operationID, int includeID, int includeFilter,
											int orderNum, int parent)
		{
			// The item is first added with empty SQL and a zero table mask only to obtain its ID,
			// because its SQL must name a list table built from that ID. For example, itemID 42
			// gives "SELECT ID FROM FilterItemList_42". The update that stores this SQL must
			// therefore come after the add.
			int itemID = _dbNext.DbDynamicFilterItemManager.AddDynamicFilterItem(filterId, json, string.Empty, operationID, includeID, includeFilter,
											 0, parent);

			string tempSql = string.Format("SELECT ID FROM FilterItemList_{0}", itemID);

			_dbNext.DbDynamicFilterItemManager.UpdateDynamicFilterItem(itemID, filterId, json, tempSql, operationID, includeID, includeFilter, orderNum,
										 parent, 0);
			// Copies the old filter's stored person list into the new item's list, so the item
			// keeps its earlier results without re-running a query.
			_dbNext.DbDynamicFilterItemManager.CopyFilterItemList(oldFilterID, itemID);

			// An itemID of 0 means no item was created, and only then is the refresh skipped.
			if (itemID != 0)
			{
				_dbNext.DbDynamicFilterManager.RefreshFilter(filterId, true);
			}

			return itemID;
		}

        public void UpdateDynamicFilterItem(int filterItemId, int filterId, string json, string sql, int operationID, int includeID,
                                            int includeFilter, int orderNum, int parent, long invalidatingTables)
        {
            // Zero IDs are ignored without error.
            if (filterItemId != 0 && filterId != 0)
            {
                _dbNext.DbDynamicFilterItemManager.UpdateDynamicFilterItem(filterItemId, filterId, json, sql, operationID, includeID, includeFilter, orderNum,
                                                     parent, (TableIDMask)invalidatingTables);
            }
        }

        public int GetPersonsCountInFilterItemList(int itemID)
        {
            if (itemID > 0)
            {
                return _dbNext.DbDynamicFilterManager.GetPersonsCountInFilterItemList(itemID);
            }

            // -1 marks an invalid ID, so it cannot be confused with a valid list holding 0 people.
            return -1;
        }

        public List<int> GetPersonsFromFilterItemList(int itemID)
        {
            if (itemID > 0)
            {
                return _dbNext.DbDynamicFilterManager.GetPersonsFromFilterItemList(itemID);
            }

            // Callers always get a list, never null, for an invalid ID.
            return new List<int>();
        }

        public string CreateTempFilterItemListWithIDs(List<int> personIDs)
        {
            // Both a null list and an empty list return an empty string without touching the
            // database.
            if (personIDs?.Count > 0)
            {
                return _dbNext.DbDynamicFilterManager.CreateTempFilterItemListWithIDs(personIDs);
            }

            return string.Empty;
        }

        public void RefreshDynamicFilter(int filterId)
        {
            if (filterId > 0)
            {
                // Refreshes the filter now. QueueRefreshDynamicFilter only records the filter for
                // a later update.
                _dbNext.DbDynamicFilterManager.RefreshFilter(filterId, false);
            }
        }

        public void QueueRefreshDynamicFilter(int filterId)
        {
            if (filterId > 0)
            {
                _dbNext.DbDynamicFilterManager.AddFilterToUpdate(filterId);
            }
        }

        public List<int> GetPersonsFromFilterData(List<Tuple<string, int>> applyData)
        {
            List<int> persons = new List<int>();
            // Null or empty apply data gives an empty list without querying.
            if ((applyData?.Count ?? 0) > 0)
            {
                persons = _dbNext.DbDynamicFilterManager.GetPersonsFromFilterData(applyData);
            }
            return persons;
        }

        public bool IsValidFilter(int filterID)
        {
            return _dbNext.DbDynamicFilterManager.Get(filterID) != null;
        }

        public void RemoveAllFiltersItems(int rootFilterID, bool removeRoot = false)
        {
            _dbNext.DbDynamicFilterManager.RemoveAllFiltersItems(rootFilterID, removeRoot);
        }

        public void RemoveDynamicFilterItem(int itemId)
        {
            IDbDynamicFilterItem removeItem = _dbNext.DbDynamicFilterItemManager.Get(itemId);

            if (removeItem != null)
            {
                // Items with IncludeID 1 own a separate person list, which is removed before the
                // item record itself.
                if (removeItem.IncludeID == 1)
                {
                    _dbNext.DbDynamicFilterItemManager.RemoveFilterList(itemId);
                }

                _dbNext.DbDynamicFilterItemManager.RemoveObject(removeItem);
            }
        }

        public IEnumerable<int> GetAllDynamicFilterItemIds(int rootFilterID)
        {
            // IDs are returned in OrderNum order, not in storage order.
            return
                _dbNext.DbDynamicFilterItemManager.GetAllItemsForFilter(rootFilterID).OrderBy(i => i.OrderNum).Select(
                    i => i.ID);
        }

        public void GetDynamicFilterItem(int itemId, out string json, out string sql, out int operationID,
                                         out int includeID, out int includeFilter, out int orderNum,
                                         out long invalidatingTables, out int parent)
        {
            // itemId must exist, because a missing item makes the first field read throw.
            IDbDynamicFilterItem item = _dbNext.DbDynamicFilterItemManager.Get(itemId);
            json = item.FilterItemJson;
            sql = item.FilterItemSQL;
            operationID = item.OperationID;
            includeID = item.IncludeID;
            includeFilter = item.IncludeFilter;
            orderNum = item.OrderNum;
            parent = item.ParentItem;
            invalidatingTables = (long)item.TableIDMask;
        }

        public void SetDynamicFilterOrderNum(int itemId, int orderNum)
        {
            // itemId must exist, and only the in-memory record's OrderNum is changed here.
            _dbNext.DbDynamicFilterItemManager.Get(itemId).OrderNum = orderNum;
        }

        public object GetFilterJSON(int filterID)
        {
            return _dbNext.DbDynamicFilterItemManager.GetFilterItemJSON(filterID);
        }

        public IEnumerable<long> GetDynamicFilterPersons(int filterID)
        {
            return _dbNext.DbDynamicFilterManager.GetDynamicFilterPersons(filterID);
        }

        public IEnumerable<IPersonGroupInfo> GetDynamicFilters()
        {
            List<IPersonGroupInfo> groups = new List<IPersonGroupInfo>();

            foreach (PersonGroup group in _dbNext.DbDynamicFilterManager.GetAllGroups(false))
            {
                groups.Add(new PersonGroupInfo(group));
            }

            return groups;
        }

        #endregion

        #region Kinship

        IKinship IKinshipManager.CalculateKinship(PersonID ego, PersonID other)
        {
            return MyKinship.CalculateKinship(ego, other);
        } 

        #endregion
    }

}
