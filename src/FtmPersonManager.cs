/*
 * Adapts the NextDB person store to the application's IPerson model by wrapping database records
 * in FtmPerson objects, with the base PersonManager's Inner* hooks for get, create, delete and
 * find. It listens to the database's person-saved and fact-saved events for as long as it is not
 * disposed, and uses them to keep a lazily loaded surname count table current and to forward
 * changes to already loaded FtmPerson objects. Sorting, report, tag, media, email and
 * living-person queries are handed to the database manager or its optional extended interfaces,
 * and each returned record is wrapped through InflateImpl or InnerInflate. GetAverageLifespan also
 * recomputes the earliest and most recent birth persons, which the two birthdate accessors only
 * return afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Objects;
using FTM.Data.DB;
using FTM.Data.DF;
using FTM.Data.DF.Utils;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared.Data;
using System.Threading.Tasks;
using FTM.Data.NextDB.Managers.Extended;
using System.Runtime.CompilerServices;
using FTM.Data.Sort;
using FTM.Shared;

namespace FTM.Data
{
  /// <summary>
  /// Person manager for FTM data access
  /// </summary>
  public class FtmPersonManager : PersonManager, ICaching, IFtmPersonManager, IFtmSortedPersonProvider, IFtmPersonManagerForReports, IFtmPersonManagerForMerge
  {
    #region Surnames

    /// <summary>
    /// Surname to number of persons carrying it; null means not loaded yet, and while null the
    /// increment and decrement helpers do nothing, so counts are only kept between a GetSurnames
    /// load and the next FlushCache.
    /// </summary>
    private IDictionary<string, int> _surnames;

    #endregion

    #region Fields

    /// <summary>
    /// Set only by GetAverageLifespan, so EarliestBirthdate returns null until that method has run.
    /// </summary>
    private IPerson _earliestPerson;
    /// <summary>
    /// Set only by GetAverageLifespan, so MostRecentBirthdate returns null until that method has
    /// run.
    /// </summary>
    private IPerson _mostRecentPerson;
    private IDbPersonManager _dbPersonManager;
    private IManagersProvider _managersProvider;
    private IFtmPersonSortedList _listSortedBySequence;

    #endregion

    #region Construction / Destruction

    /// <summary>
    /// Subscribes to the person and fact save events here; Dispose removes the same two handlers,
    /// so each instance must be disposed to stop receiving database notifications.
    /// </summary>
    public FtmPersonManager(IManagersProvider managersProvider, bool useCache = true)
      : base(useCache)
    {
      try
      {
        _dbPersonManager = managersProvider.NextDB.DbPersonManager;
        _managersProvider = managersProvider;
        // Registered after the fields are assigned because the handlers read both _dbPersonManager
        // and _managersProvider.
        _dbPersonManager.PersonSaved += DB_PersonSaved;
        _managersProvider.NextDB.DbFactManager.FactSaved += DB_FactSaved;
      }
      catch
      {
      }
    }

    protected override void Dispose(bool bDisposing)
    {
      if(bDisposing)
      {
        // Unsubscribes before base disposal so no save event reaches a half-disposed manager.
        _dbPersonManager.PersonSaved -= DB_PersonSaved;
        _managersProvider.NextDB.DbFactManager.FactSaved -= DB_FactSaved;

        if(_listSortedBySequence != null)
        {
          _listSortedBySequence.Dispose();
          _listSortedBySequence = null;
        }
      }

      base.Dispose(bDisposing);
    }

    /// <summary>
    /// Reads the event as insert when OldValues is null, delete when NewValues is null, and update
    /// when both are set. Surname counts are decremented for the old value before the new one is
    /// incremented, so saving Smith as Jones with Smith at 1 removes Smith and adds Jones at 1,
    /// while saving Smith unchanged nets zero.
    /// </summary>
    private void DB_PersonSaved(object sender, DataEventArgs e)
    {
      // A loaded person is told about the save first, before the surname table and cache are
      // touched.
      if(Get(e.Data.ID) is FtmPerson person)
        person.OnRecordSaved(e);

      if (e.OldValues == null)
        AddPerson((PersonID)e.Data.ID);

      if (e.OldValues != null)
      {
        var oldSurname = e.OldValues[NextDbPersonMetaData.FamilyName]?.ToString();
        _DecrementSurnameCount(oldSurname);
      }

      if(e.NewValues != null)
      {
        var newSurname = e.NewValues[NextDbPersonMetaData.FamilyName]?.ToString();

        UpdatePerson((PersonID)e.Data.ID);
        _IncrementSurnameCount(newSurname);
      }

      // A deleted record is dropped from the cache and disposed through DeletePerson.
      if (e.NewValues == null)
        DeletePerson(e.Data.ID);
    }

    /// <summary>
    /// Decides whether a fact change belongs to a person: for updates and deletes the old values'
    /// third entry is compared with the person table's link ID, and for inserts the fact's own
    /// TableId is compared. Facts owned by any other table return early.
    /// </summary>
    private void DB_FactSaved(object sender, DataEventArgs e)
    {
      var fact = e.Data as IDbFact;

      int ownerTableID = NextDbPersonMetaData.Table.LinkTableID;
      int? ltId = default(int?);

      try
      {
        // A value that cannot be converted leaves ltId null, which fails the comparison below and
        // makes an update return early.
        ltId = IntegralUnboxing.ToNInt32(e.OldValues?[2]);
      }
      catch
      {
      }

      if (e.OldValues != null && ltId != ownerTableID)
        return;

      if (e.OldValues == null && fact.TableId != ownerTableID)
        return;

      var linkID = 0;

      // For changed rows the owner is read from the old values' second entry, so a fact moved to
      // another person is forwarded to the person it was attached to before; a missing or
      // unconvertible entry gives 0.
      if (e.OldValues != null)
      {
        int? oldLinkId = default(int?);

        try
        {
          oldLinkId = IntegralUnboxing.ToNInt32(e.OldValues?[1]);
        }
        catch
        {
        }

        linkID = oldLinkId ?? 0;
      }
      else
      {
        linkID = fact.LinkId;
      }

      // Only a person already present through Get receives the fact event; a linkID of 0 or an
      // unknown ID finds no one.
      if (Get(linkID) is FtmPerson person)
        person.DB_FactSaved(sender, e);

      // Only preferred also-known-as and nickname facts reach UpdatePerson, and they use the fact's
      // current LinkId.
      if (fact.IsPreferred)
      {
        if (fact.FactTypeId == CoreFactTypeId.AlsoKnownAs || fact.FactTypeId == CoreFactTypeId.Nickname)
        {
          UpdatePerson((PersonID)fact.LinkId);
        }
      }
    }

    #endregion

    #region Properties

    public IDbPersonManager DbManager
    {
      get { return _dbPersonManager; }
    }

    /// <summary>
    /// Comes from the database person count, not from the number of cached objects.
    /// </summary>
    public override int Count
    {
      get { return _dbPersonManager.PersonCount; }
    }

    #endregion

    #region Interface implementation

    public IList<IPerson> Search(string query, int startIndex, int count, PersonID[] idsToExclude)
    {
      // Each result is inflated with its own positive ID, so search hits never get the AKA
      // formatter.
      return DbManager.Search(query, startIndex, count, idsToExclude).ToList()
        .ConvertAll<IPerson>(dbPerson => Inflate(dbPerson.ID, dbPerson));
    }

    /// <summary>
    /// Get a person from db manager
    /// </summary>
    /// <param name="id">id of person, -id is for a person associated with a LDS source</param>
    /// <returns>IPerson way</returns>
    protected override IPerson InnerGet(int id)
    {
      // A negative id selects the same database record as its absolute value; Inflate receives the
      // signed id so that InnerInflate can tell the AKA form apart, e.g. -42 loads record 42 and
      // wraps its formatter.
      IPerson person = null;
      var dbPerson = _dbPersonManager.Get(Math.Abs(id));
      if(dbPerson != null)
        person = Inflate(id, dbPerson);

      return person;
    }

    [System.Obsolete("XYZ.DV: Should be removed")]
    protected override IList<IPerson> InnerGetAll()
    {
      return DbManager.GetAll().ToList()
        .ConvertAll<IPerson>(dbPerson => Inflate(dbPerson.ID, dbPerson));
    }

    /// <summary>
    /// A negative id keeps the person's existing formatter but wraps it in PersonAKAFormatInfo;
    /// positive ids leave the default formatter in place.
    /// </summary>
    protected override IPerson InnerInflate(int id, object dbObj)
    {
      var person = new FtmPerson(_managersProvider, dbObj as IDbPerson);
      if (id < 0)
        ((IFormattableEx)person).Formatter = new PersonAKAFormatInfo(((IFormattableEx)person).Formatter);

      return person;
    }

    /// <summary>
    /// Ignores null or empty names and names not in the table, and removes a surname once its count
    /// reaches 0 so GetSurnames never lists surnames nobody carries.
    /// </summary>
    private void _DecrementSurnameCount(string surname)
    {
      if(_surnames != null && !string.IsNullOrEmpty(surname))
      {
        if(_surnames.ContainsKey(surname))
        {
          _surnames[surname]--;

          if(_surnames[surname] == 0)
            _surnames.Remove(surname);
        }
      }
    }

    /// <summary>
    /// Adds an unseen surname with count 1; does nothing while the table is not loaded.
    /// </summary>
    private void _IncrementSurnameCount(string surname)
    {
      if (_surnames != null && !string.IsNullOrEmpty(surname))
      {
        if (_surnames.ContainsKey(surname))
          _surnames[surname]++;
        else
          _surnames.Add(surname, 1);
      }
    }

    private void UpdatePerson(PersonID id)
    {
    }

    private void AddPerson(PersonID id)
    {
    }

    /// <summary>
    /// Removes the cached object for the ID and disposes it when it implements IDisposable; an ID
    /// that was never cached is a no-op.
    /// </summary>
    private void DeletePerson(int id)
    {
      IPerson person = Cache.Remove(id);
      if (person != null && person is IDisposable disposable)
        disposable.Dispose();
    }

    /// <summary>
    /// Returns null without writing when the provider reports read-only. Otherwise it creates the
    /// database record, inflates it and, when both the Name and Sex fact types exist, attaches one
    /// fact of each; if either fact type is missing the person is returned without these facts.
    /// </summary>
    protected override IPerson InnerCreate(PersonData data)
    {
      IPerson person = null;

      if (_managersProvider.CheckReadOnly())
        return null;

      // The command owner scope carries the person's name for the duration of the record and fact
      // writes.
      using (CommandDescription.DefaultCommandOwnerTitleScope.OpenPersonScope(data.Name))
      {
        // If data.PID is valid, use it, otherwise generate a new one.
        Guid pid = data.PID.IsValid ? new Guid(data.PID.ToString()) : Guid.NewGuid();
        // The PID is passed as a Guid built from its string form, so a valid data.PID is kept as
        // the record's identity.
        var dbPerson = _dbPersonManager.CreatePerson((int)data.ID, pid);
        if (dbPerson != null)
        {
          person = Inflate(dbPerson.ID, dbPerson);
          if (person != null)
          {
            // We want to add NAME and SEX facts
            var nameFactType = _managersProvider.FactTypeManager.Get(FactTypeID.Name);
            var sexFactType = _managersProvider.FactTypeManager.Get(FactTypeID.Sex);

            if(nameFactType != null && sexFactType != null)
            {
              FactData factData1 = new FactData(new FactTypeData(nameFactType), data.Name, null, null);
              // Sex is stored as the enum's integer value in decimal text, e.g. a Sex whose value
              // is 1 is written as "1".
              FactData factData2 = new FactData(new FactTypeData(sexFactType), new Text(((int)data.Sex).ToString("D")), null, null);

              IFact newFact1 = null;
              IFact newFact2 = null;

              try
              {
                newFact1 = person.Facts.Create(factData1);
                newFact2 = person.Facts.Create(factData2);

                return person;
              }
              catch
              {
                // Deletes whichever of the two facts was created before the failure, then rethrows
                // the original exception; errors from that cleanup are dropped so they cannot hide
                // it.
                try
                {
                  if (newFact1 != null)
                    person.Facts.Delete(newFact1);
                  if (newFact2 != null)
                    person.Facts.Delete(newFact2);
                }
                catch
                { }
                throw;
              }
            }
          }
        }
      }

      return person;
    }

    /// <summary>
    /// Takes the PersonData snapshot before the record is removed, so the returned data still
    /// reflects the person; read-only mode returns null and deletes nothing.
    /// </summary>
    protected override PersonData InnerDelete(IPerson p)
    {
      if (_managersProvider.CheckReadOnly())
        return null;

      PersonData personData = new PersonData(p);
      // The photo is cleared before the record is removed.
      p.Photo = null;
      _dbPersonManager.RemoveObject(((FtmPerson)p).Record);

      // The default formatter's cache is flushed only when married-name formatting is switched on.
      if ((PersonFormatInfo.Default.Options & PersonFormatInfo.FormatOptions.UseMarriedName) != 0)
      {
        PersonFormatInfo.Default.FlushCache();
      }

      return personData;
    }

    /// <summary>
    /// Picks a person to move to from id: among the children, the first one in ChildDateComparer
    /// birth order whose kinship from the home person IsAncestor reports true, else the first child
    /// in that order; with no children the father, then the mother, then the spouse; otherwise the
    /// home person unless that is id itself, in which case PersonID.None.
    /// </summary>
    public PersonID FindNextOfKin(PersonID id)
    {
      var person = Get(id);

      var children = new List<IChild>(person.GetChildren());
      if (children.Count > 0)
      {
        var pivot = Get(_managersProvider.HomePerson);
        children.Sort(new ChildDateComparer(FactTypeID.Birth));

        // Fallback when no child passes the ancestor test.
        IChild nkChild = children[0];

        foreach (IChild child in children)
        {
          var kinship = _managersProvider.KinshipManager.CalculateKinship(pivot.ID, child.Person.ID);
          if (_managersProvider.KinshipManager.IsAncestor(kinship))
          {
            nkChild = child;
            break;
          }
        }

        return nkChild.Person.ID;
      }
      else if (person.Father != null)
        return person.Father.ID;
      else if (person.Mother != null)
        return person.Mother.ID;
      else if (person.Spouse != null)
        return person.Spouse.ID;

      PersonID hpID = _managersProvider.HomePerson;
      if (hpID != id)
        return hpID;

      return PersonID.None;
    }

    /// <summary>
    /// Loads the surname table once under _syncObj and returns a fresh copy of its keys, so callers
    /// may change the list without touching the counts; a failed load leaves the table null so the
    /// next call retries.
    /// </summary>
    public IList<string> GetSurnames()
    {
      lock (_syncObj)
      {
        if (_surnames == null)
        {
          try
          {
            _surnames = _managersProvider.NextDB.DbPersonManager.GetSurnames();
          }
          catch
          {
            _surnames = null;
            throw;
          }
        }
      }

      return new List<string>(_surnames.Keys);
    }
    #endregion

    #region Earliest/MostRecent/AverageLifespan methods

    public IPerson MostRecentBirthdate()
    {
      return _mostRecentPerson;
    }

    public IPerson EarliestBirthdate()
    {
      return _earliestPerson;
    }

    /// <summary>
    /// Walks every database person once, tracking the earliest and latest birth date that has a
    /// year and resetting both stored persons first. Ties keep the person met first because only a
    /// strict comparer result of 1 or -1 replaces the current one.
    /// </summary>
    public double GetAverageLifespan()
    {
      // Get an average lifespan for a person.
      // This is a calculated value as we don't care if the person is still living.
      double lifespanCount = 0;
      double totalLifespanDays = 0;

      _mostRecentPerson = null;
      _earliestPerson = null;

      var persons = _dbPersonManager.GetAll();
      IDate earliestBirthDate = null;
      IDate mostRecentBirthDate = null;
      IComparer<IDate> dateComparer = new DateComparer();
      foreach (IDbPerson person in persons)
      {
        var birthDate = DateExtensions.DecodeDate(person.BirthDate);
        var deathDate = DateExtensions.DecodeDate(person.DeathDate);

        if (birthDate != null)
        {
          if (birthDate.Year.HasValue)
          {
            if (earliestBirthDate == null)
            {
              earliestBirthDate = birthDate;
              _earliestPerson = Inflate(person.ID, person);
            }
            else if (dateComparer.Compare(earliestBirthDate, birthDate) == 1)
            {
              earliestBirthDate = birthDate;
              _earliestPerson = Inflate(person.ID, person);
            }

            if (mostRecentBirthDate == null)
            {
              mostRecentBirthDate = birthDate;
              _mostRecentPerson = Inflate(person.ID, person);
            }
            else if (dateComparer.Compare(mostRecentBirthDate, birthDate) == -1)
            {
              mostRecentBirthDate = birthDate;
              _mostRecentPerson = Inflate(person.ID, person);
            }
          }
        }

        // Calculate the lifespan of the person.
        if (birthDate is SDNDate && deathDate is SDNDate)
        {
          var age = new Age((SDNDate)birthDate, (SDNDate)deathDate, false);
          if (age.InDays > 0)
          {
            lifespanCount++;
            totalLifespanDays += (double)age.InDays;
          }
        }
      }
      // Converts total days to years with a 365-day year, e.g. 54750 days over 2 persons gives
      // 54750 / 365 / 2 = 75; with no qualifying person the result is 0 / 0, which is NaN for
      // doubles.
      return totalLifespanDays / 365 / lifespanCount;
    }

    /// <summary>
    /// Only the Objects flag has any effect; the surname table is dropped so the next GetSurnames
    /// reloads it from the database.
    /// </summary>
    void ICaching.FlushCache(FlushOption option)
    {
      if ((option & FlushOption.Objects) != 0)
      {
        if (_surnames != null)
        {
          _surnames.Clear();
          _surnames = null;
        }

        base.FlushCache(false);
      }
    }
    #endregion

    #region Filter (NEXT) methods

    /// <summary>
    /// Passed as a method group to ConvertAll, Select and the sorted-list wrappers so every record
    /// is inflated with its own positive ID.
    /// </summary>
    private IPerson InflateImpl(IDbPerson dbPerson)
    {
      return Inflate(dbPerson.ID, dbPerson);
    }

    protected override IList<IPerson> InnerFindAll(Predicate<IPerson> match)
    {
      IList<IPerson> list = null;

      // A media filter predicate is answered by the media link manager instead of testing each
      // person; the filter's _deep flag chooses GetAllAssociatedPeople over GetAssociatedPeople.
      // Any other predicate goes to the base implementation.
      if (match.Target is DataManager.PersonMediaFilter mediaFilter)
      {
        var dbMediaFile = _managersProvider.NextDB.DbMediaFileManager.Get((int)mediaFilter._media.ID);

        if (mediaFilter._deep)
        {
          list = _managersProvider.NextDB.DbMediaLinkManager.GetAllAssociatedPeople(dbMediaFile, true).ToList().
            ConvertAll<IPerson>(InflateImpl);
        }
        else
        {
          list = _managersProvider.NextDB.DbMediaLinkManager.GetAssociatedPeople(dbMediaFile).ToList().
            ConvertAll<IPerson>(InflateImpl);
        }
      }
      else
      {
        list = base.InnerFindAll(match);
      }

      // A null result becomes an empty list so callers always get a list.
      return list ?? new List<IPerson>();
    }

    public IList<IPerson> GetLinkedPersons(ICitation citation)
    {
      // The citation must be an FtmSourceCitation; its Record is what the database manager
      // queries.
      return DbManager.GetAssociatedPeople(((FtmSourceCitation)citation).Record).ToList().ConvertAll<IPerson>(InflateImpl);
    }

    public IList<IPerson> GetAllPersonsForSurmaneReport()
    {
      // Each report query returns an empty list when the database manager lacks the reports
      // interface, and otherwise inflates results through InnerInflate directly rather than
      // Inflate.
      var dbPersonManager = this.DbManager as IDbPersonManagerForReports;
      if (dbPersonManager == null)
      {
        return new List<IPerson>();
      }
      return dbPersonManager.GetAllPersonsForSurmaneReport().ToList().ConvertAll(c => InnerInflate(c.ID, c));
    }

    public IList<IPerson> GetAllPersonsForListOfIndividualsReport()
    {
      var dbPersonManager = this.DbManager as IDbPersonManagerForReports;
      if (dbPersonManager == null)
      {
        return new List<IPerson>();
      }
      return dbPersonManager.GetAllPersonsForListOfIndividualsReport().ToList().ConvertAll(c => InnerInflate(c.ID, c));
    }

    public IList<IPerson> GetAllPersonsForDataErrorsReport()
    {
      var dbPersonManager = this.DbManager as IDbPersonManagerForReports;
      if (dbPersonManager == null)
      {
        return new List<IPerson>();
      }
      return dbPersonManager.GetAllPersonsForDataErrorsReport().ToList().ConvertAll(c => InnerInflate(c.ID, c));
    }

    public IList<IPerson> GetAllPersonsForLdsSummaryReport()
    {
      var dbPersonManager = this.DbManager as IDbPersonManagerForReports;
      if (dbPersonManager == null)
      {
        return new List<IPerson>();
      }
      return dbPersonManager.GetAllPersonsForLdsSummaryReport().ToList().ConvertAll(c => InnerInflate(c.ID, c));
    }

    #endregion

    #region Sorting methods

    #region Person sorting

    public FtmPersonSortOrder DefSortPrimarySortOrder
    {
      get
      {
        // FullNameReversed is used only when the AKA, title and married-name name options are all
        // off; when any of them is on, sorting goes through the reversed name formatter function
        // so the order follows the displayed name.
        return !(FTM.Shared.Settings.Default.NameOptionsUseAKA || FTM.Shared.Settings.Default.NameOptionsUseTitle || FTM.Shared.Settings.Default.NameOptionsUseMarriedName) ? FtmPersonSortOrder.FullNameReversed : FtmPersonSortOrder.PersonNameFormatterFunctionReversed;
      }
    }

    public FtmPersonSortOrder DefSortAlternateSortOrder { get; } = FtmPersonSortOrder.BirthDate;

    /// <summary>
    /// Sorts by the primary and alternate defaults above, both ascending, with the default person
    /// formatter.
    /// </summary>
    public Task<IFtmPersonSortedList> GetSorted()
    {
      return GetSortedBySortOrder(DefSortPrimarySortOrder, DefSortAlternateSortOrder, PersonFormatInfo.Default);
    }

    /// <summary>
    /// Guards the lazy load of _surnames in GetSurnames.
    /// </summary>
    private object _syncObj = new object();

    /// <summary>
    /// Sorts all database IDs in memory: PersonIDComparer resolves each ID through Get, compares
    /// with the "R" PersonComparer, and falls back to birth dates for ties.
    /// </summary>
    public PersonList GetSorted_Old()
    {
      var personIDs = DbManager.GetAllIDs();
      IComparer<PersonID> c = new PersonIDComparer(Get, new CachableComparer<IPerson>(new PersonComparer(@"R"), new PersonDateComparer(FactTypeID.Birth)));
      return new PersonList(personIDs.ToList().ConvertAll(id => (PersonID)id), c);
    }

    public Tuple<FtmPersonSortOrder, FtmPersonSortOrder> GetCurrentSortedOrder()
    {
      return Tuple.Create(this.DefSortPrimarySortOrder, this.DefSortAlternateSortOrder);
    }

    /// <summary>
    /// Converts both orders to the database enum and asks the database manager for a two-level
    /// sort. The continuation rethrows the first inner exception of a faulted task and otherwise
    /// wraps the result so entries are inflated through InflateImpl.
    /// </summary>
    public Task<IFtmPersonSortedList> GetSortedBySortOrder(FtmPersonSortOrder primarySortOrder, bool isPrimaryAscending, FtmPersonSortOrder alternateSortOrder, bool isAlternateAscending, PersonFormatInfo formatInfo)
    {
      var nextPrimarySortOrder = ConvertFtmPersonSortOrderToPersonOrderEnum(primarySortOrder);
      var nextAlternateSortOrder = ConvertFtmPersonSortOrderToPersonOrderEnum(alternateSortOrder);

      var task = DbManager.GetSortedBySortOrder(new[]
      {
        Tuple.Create(nextPrimarySortOrder, isPrimaryAscending, formatInfo),
        Tuple.Create(nextAlternateSortOrder, isAlternateAscending, formatInfo)
      }).ContinueWith<IFtmPersonSortedList>(t =>
      {
        if (t.Status == TaskStatus.Faulted)
          throw t.Exception.InnerException;
        else
          return new FtmPersonSortedList(t.Result, InflateImpl);
      });

      return task.IgnoreExceptions();
    }

    /// <summary>
    /// Same as the two-level overload but accepts any number of sort keys, each with its own
    /// direction and parameter, in the order given.
    /// </summary>
    public Task<IFtmPersonSortedList> GetSortedBySortOrder(params (FtmPersonSortOrder primarySortOrder, bool isAscending, object parameter)[] sortParams)
    {
      var task = DbManager.GetSortedBySortOrder(sortParams.Select(c => Tuple.Create(ConvertFtmPersonSortOrderToPersonOrderEnum(c.primarySortOrder), c.isAscending, c.parameter))).ContinueWith<IFtmPersonSortedList>(t =>
      {
        if (t.Status == TaskStatus.Faulted)
          throw t.Exception.InnerException;
        else
          return new FtmPersonSortedList(t.Result, InflateImpl);
      });

      return task.IgnoreExceptions();
    }

    public Task<IFtmPersonSortedList> GetSortedBySortOrder(FtmPersonSortOrder primarySortOrder, FtmPersonSortOrder alternateSortOrder, PersonFormatInfo formatInfo)
    {
      return GetSortedBySortOrder(primarySortOrder, true, alternateSortOrder, true, formatInfo);
    }

    /// <summary>
    /// Maps one to one, except StickyNode, which maps to LDSName, and MarrDate to MarriageDate; any
    /// value not listed throws ArgumentOutOfRangeException.
    /// </summary>
    private static PersonSortOrder ConvertFtmPersonSortOrderToPersonOrderEnum(FtmPersonSortOrder sortOrder)
    {
      switch (sortOrder)
      {
        case FtmPersonSortOrder.FamilyName:
          return PersonSortOrder.FamilyName;
        case FtmPersonSortOrder.GivenName:
          return PersonSortOrder.GivenName;
        case FtmPersonSortOrder.BirthDate:
          return PersonSortOrder.BirthDate;
        case FtmPersonSortOrder.MarrDate:
          return PersonSortOrder.MarriageDate;
        case FtmPersonSortOrder.DeathDate:
          return PersonSortOrder.DeathDate;
        case FtmPersonSortOrder.FullName:
          return PersonSortOrder.FullName;
        case FtmPersonSortOrder.StickyNode:
          return PersonSortOrder.LDSName;
        case FtmPersonSortOrder.FullNameReversed:
          return PersonSortOrder.FullNameReversed;
        case FtmPersonSortOrder.PersonNameFormatterFunction:
          return PersonSortOrder.PersonNameFormatterFunction;
        case FtmPersonSortOrder.PersonNameFormatterFunctionReversed:
          return PersonSortOrder.PersonNameFormatterFunctionReversed;
        case FtmPersonSortOrder.Age:
          return PersonSortOrder.Age;
        case FtmPersonSortOrder.Predicate:
          return PersonSortOrder.Predicate;
        default:
          throw new ArgumentOutOfRangeException(nameof(sortOrder), sortOrder, null);
      }
    }

    /// <summary>
    /// These three year queries are passed straight to the database manager with the same defaults.
    /// </summary>
    public List<int> GetAllSortedBirthDateYears(bool bAscending = true, bool addAka = false, IList<int> idFilter = null)
    {
      return _dbPersonManager.GetAllSortedBirthDateYears(bAscending, addAka, idFilter);
    }

    public List<int> GetAllSortedDeathDateYears(bool bAscending = true, bool addAka = false, IList<int> idFilter = null)
    {
      return _dbPersonManager.GetAllSortedDeathDateYears(bAscending, addAka, idFilter);
    }

    public List<int> GetAllSortedMarriageDateYears(bool bAscending = true, bool addAka = false, IList<int> idFilter = null)
    {
      return _dbPersonManager.GetAllSortedMarriageDateYears(bAscending, addAka, idFilter);
    }

    public Task<IFtmPersonWithAKAEntitiesSortedList> GetSortedWithAKAEntitiesBySortOrder(FtmPersonSortOrder primarySortOrder, FtmPersonSortOrder alternateSortOrder, PersonFormatInfo formatInfo)
    {
      return GetSortedWithAKAEntitiesBySortOrder(primarySortOrder, true, alternateSortOrder, true, formatInfo);
    }

    /// <summary>
    /// Same continuation handling as GetSortedBySortOrder, but the database result also carries AKA
    /// entries and is wrapped in FtmPersonWithAKAEntitiesSortedList.
    /// </summary>
    public Task<IFtmPersonWithAKAEntitiesSortedList> GetSortedWithAKAEntitiesBySortOrder(FtmPersonSortOrder primarySortOrder, bool isPrimaryAscending, FtmPersonSortOrder alternateSortOrder, bool isAlternateAscending, PersonFormatInfo formatInfo)
    {
      var nextPrimarySortOrder = ConvertFtmPersonSortOrderToPersonOrderEnum(primarySortOrder);
      var nextAlternateSortOrder = ConvertFtmPersonSortOrderToPersonOrderEnum(alternateSortOrder);

      var task = DbManager.GetSortedPeopleWithAKAEntities(new[]
      {
        Tuple.Create(nextPrimarySortOrder, isPrimaryAscending, formatInfo),
        Tuple.Create(nextAlternateSortOrder, isAlternateAscending, formatInfo)
      }).ContinueWith<IFtmPersonWithAKAEntitiesSortedList>(t =>
      {
        if (t.Status == TaskStatus.Faulted)
          throw t.Exception.InnerException;
        else
          return new FtmPersonWithAKAEntitiesSortedList(t.Result, InflateImpl);
      });

      return task.IgnoreExceptions();
    }

    /// <summary>
    /// This method returns a person with an AKA format.
    /// </summary>
    /// <param name="personID">The person ID.</param>
    /// <returns>A person</returns>
    public IPerson GetPersonWithAKAFormat(int personID)
    {
      // Get the person from the database
      var dbPerson = DbManager.Get(personID);
      // An unknown ID returns null instead of throwing.
      if(dbPerson == null)
        return null;

      // Create an FTM person with the AKA format info
      var person = new FtmPerson(_managersProvider, dbPerson);
      ((IFormattableEx)person).Formatter = new PersonAKAFormatInfo(((IFormattableEx)person).Formatter);

      // Return the person
      return person;
    }
    #endregion
    #endregion

    /// <summary>
    /// Returns null when no person has the given external record ID; otherwise the person is
    /// fetched through Get.
    /// </summary>
    public IPerson GetPersonByPersonExternalId(int personExternalRecordId)
    {
      var personId = _dbPersonManager.GetPersonByPersonExternalId(personExternalRecordId);
      if(!personId.HasValue)
      {
        return null;
      }
      return this.Get(personId.Value);
    }

    public IEnumerable<IPerson> GetPersonsByFactId(int factId) => PersonsOwning(_managersProvider.NextDB.DbFactManager.Get(factId));

    public IEnumerable<IPerson> GetPersonByNoteId(int noteId) => PersonsOwning(_managersProvider.NextDB.DbNoteManager.Get(noteId));

    public IEnumerable<IPerson> GetPersonsByWebLinkId(int webLinkId) => PersonsOwning(_managersProvider.NextDB.DbWebLinkManager.Get(webLinkId));

    /// <summary>
    /// The int is cast to TagID; a tag that does not exist gives an empty sequence, otherwise only
    /// persons linked through the person table are returned.
    /// </summary>
    public IEnumerable<IPerson> GetPersonsByTagId(int tagId)
    {
      var tag = _managersProvider.NextDB.DbTagManager.Get((TagID)tagId);
      if(tag == null)
      {
        return Enumerable.Empty<IPerson>();
      }
      return _managersProvider.NextDB.DbTagLinkManager.GetAssociatedObjects<IDbPerson>(tag, NextDbPersonMetaData.Table.LinkTableID).Select(InflateImpl).ToList();
    }

    /// <summary>The persons without a death or burial kind of fact.</summary>
    public IEnumerable<IPerson> GetLiving() => _dbPersonManager.GetAll().Where(dbPerson => dbPerson.IsLiving(false)).Select(InflateImpl).ToList();

    /// <summary>The person that owns the row, or the partners of the relationship that owns it; none for a missing row or another owner.</summary>
    private IEnumerable<IPerson> PersonsOwning(IDbLinkObject row)
    {
      // A fact, note or web link owned by a person gives that person; one owned by a relationship
      // gives its primary and secondary partners, e.g. a marriage note yields both spouses. Null
      // entries are filtered out, so a missing person or relationship shortens the list rather
      // than adding nulls.
      if(row?.TableId == NextDbPersonMetaData.Table.LinkTableID)
      {
        return new[] { Get(row.LinkId) }.Where(p => p != null).ToList();
      }
      if(row?.TableId == NextDbRelationshipMetaData.Table.LinkTableID)
      {
        var relationship = _managersProvider.RelationshipManager.Get((RelationshipID)row.LinkId);
        return new[] { relationship?.Primary, relationship?.Secondary }.Where(p => p != null).ToList();
      }
      return Enumerable.Empty<IPerson>();
    }

    /// <summary>
    /// Returns all adult living or adult with email persons.
    /// </summary>
    /// <returns>Returns all adult living or adult with email persons.</returns>
    public IEnumerable<int> GetAdultLivingOrHasEmail()
    {
      // Returns an empty sequence when the database manager does not implement
      // IExtendedDbPersonManager.
      var extendedDbPersonManager = this._dbPersonManager as IExtendedDbPersonManager;
      if(extendedDbPersonManager != null)
      {
        return extendedDbPersonManager.GetAdultLivingOrHasEmailIDs();
      }

      return Enumerable.Empty<int>();
    }

    public IEnumerable<long> GetIsLivingAdultPersonIds()
    {
      // Same fallback as GetAdultLivingOrHasEmail, but with long IDs.
      var extendedDbPersonManager = this._dbPersonManager as IExtendedDbPersonManager;
      if(extendedDbPersonManager != null)
      {
        return extendedDbPersonManager.GetIsLivingAdultPersonIds();
      }

      return Enumerable.Empty<long>();
    }

    /// <summary>
    /// Returns all adult living or adult with email persons and all IsLiving persons.
    /// </summary>
    /// <returns>Returns all adult living or adult with email persons and all IsLiving persons.</returns>
    public (IEnumerable<int> adultLivingOrHasEmail, IEnumerable<int> isLivingAdultPersonId) GetAdultLivingOrHasEmailAndIsLiving()
    {
      // Both sets come from one database call; without the extended interface both are empty.
      var extendedDbPersonManager = this._dbPersonManager as IExtendedDbPersonManager;
      if(extendedDbPersonManager != null)
      {
        var result = extendedDbPersonManager.GetAdultLivingOrHasEmailAndIsLivingIDs();
        return (result.Item1, result.Item2);
      }

      return (Enumerable.Empty<int>(), Enumerable.Empty<int>());
    }


    /// <summary>
    /// Unlike the methods above, returns null rather than an empty sequence when the extended
    /// interface is missing, so callers must check for null.
    /// </summary>
    public IEnumerable<PersonID> FilterChangedAdultLivingOrHasEmail(IEnumerable<int> personsToFilter)
    {
      var managerExtended = _dbPersonManager as IExtendedDbPersonManager;
      if(managerExtended != null)
      {
        return managerExtended.FilterChangedAdultLivingOrHasEmail(personsToFilter.Select(id => id)).Select(i => (PersonID)i);
      }
      return null;
    }

    /// <summary>
    /// Gets a dictionary with keys person ids and values lists containing emails for the given person id.
    /// </summary>
    /// <param name="isEmailValid">A predicate that returns if an email string is valid.</param>
    /// <returns>A a dictionary with keys person ids and values lists containing emails for the given person id.</returns>
    public IDictionary<long, IList<string>> GetPersonsEmailFacts(Predicate<string> isEmailValid)
    {
      // The predicate is handed to the database manager, which decides per email string whether it
      // is included.
      return _dbPersonManager.GetPersonsEmailFacts(isEmailValid);
    }
  }
}
