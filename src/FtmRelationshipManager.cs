/*
 * Wraps database relationship records in FtmRelationship objects and keeps those wrappers in step
 * with database saves. Lookups, creation and deletion go to the database relationship manager
 * first, and every record found is passed through Inflate to become an FtmRelationship. The
 * constructor subscribes handlers for relationship and fact saves. Those handlers forward each
 * event to the matching wrapper and evict cache entries for removed records, and Dispose must run
 * to detach them. Bulk queries for reports and merges inflate each returned record right away into
 * lists or dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.Kinship;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Objects;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data;

public class FtmRelationshipManager : RelationshipManager, IFtmRelationshipManager, IFtmRelationshipManagerForReports, IFtmRelationshipManagerForMerge
{
    private IDbRelationshipManager _dbRelationManager;

    private IKinshipBuilder _kinshipBuilder;

    private IManagersProvider _managersProvider;

    public IDbRelationshipManager DbManager => _dbRelationManager;

    /// <summary>
    /// Subscribing to both save events here keeps this manager referenced by the NextDB managers
    /// until Dispose unsubscribes it.
    /// </summary>
    internal FtmRelationshipManager(IManagersProvider managersProvider, IKinshipBuilder kinshipBuilder)
        : base(CacheFactory.CreateDefaultCache<IRelationship>())
    {
        _managersProvider = managersProvider;
        _kinshipBuilder = kinshipBuilder;
        _dbRelationManager = managersProvider.NextDB.DbRelationshipManager;
        _dbRelationManager.RelationshipSaved += DB_RelationshipSaved;
        _managersProvider.NextDB.DbFactManager.FactSaved += DB_FactSaved;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _dbRelationManager.RelationshipSaved -= DB_RelationshipSaved;
            _managersProvider.NextDB.DbFactManager.FactSaved -= DB_FactSaved;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Notifies the wrapper of the saved record, then treats a save with no new values as a
    /// removal: the cache entry is taken out and disposed if it is disposable. Invalid IDs have no
    /// cache key, so nothing is evicted for them.
    /// </summary>
    private void DB_RelationshipSaved(object sender, DataEventArgs e)
    {
        if (Get(e.Data.ID) is FtmRelationship ftmRelationship)
        {
            ftmRelationship.OnRecordSaved(e);
        }

        if (e.NewValues == null)
        {
            string key = ((base.Cache != null) ? GetCacheKey(e.Data.ID) : null);
            if (key != null && base.Cache.Remove(key) is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Routes fact saves to the relationship they belong to. It handles only facts whose old values
    /// carry the relationship link table ID at index 2, and then reads index 1 as the relationship
    /// ID. Facts with no old values are ignored.
    /// </summary>
    internal void DB_FactSaved(object sender, DataEventArgs e)
    {
        if (e.OldValues != null && (int)e.OldValues[2] == NextDbRelationshipMetaData.Table.LinkTableID)
        {
            FtmRelationship ftmRelationship = InnerGet((RelationshipID)(int)e.OldValues[1]) as FtmRelationship;
            if (ftmRelationship != null)
            {
                ftmRelationship.DB_FactSaved(sender, e);
            }
        }
    }

    protected override IRelationship InnerInflate(RelationshipID id, object dbObj)
    {
        return new FtmRelationship(dbObj as IDbRelationship, _managersProvider, _kinshipBuilder);
    }

    /// <summary>
    /// Returning null for invalid IDs is what lets DB_RelationshipSaved skip eviction for them.
    /// </summary>
    protected override string GetCacheKey(RelationshipID id)
    {
        if (!id.IsValid)
        {
            return null;
        }

        return base.GetCacheKey(id);
    }

    public override int Count => DbManager.RelationshipProvider.GetCount(false);

    [Obsolete("JALTALOR.ST: Should be removed")]
    protected override IList<IRelationship> InnerGetAll()
    {
        return (from dbRelationship in _dbRelationManager.GetAll()
            select Inflate(dbRelationship.ID, dbRelationship)).ToList();
    }

    /// <summary>
    /// Returns null when CheckReadOnly reports true or the database does not create the record.
    /// Primary and Secondary must be FtmPerson instances or null, or the casts throw
    /// InvalidCastException.
    /// </summary>
    protected override IRelationship InnerCreate(RelationshipData data)
    {
        if (_managersProvider.CheckReadOnly())
        {
            return null;
        }

        FtmPerson ftmPerson = null;
        FtmPerson ftmPerson2 = null;
        if (data.Primary != null)
        {
            ftmPerson = (FtmPerson)data.Primary;
        }

        if (data.Secondary != null)
        {
            ftmPerson2 = (FtmPerson)data.Secondary;
        }

        IDbRelationship dbRelationship = _dbRelationManager.CreateRelationshipWithID(data.ID, ftmPerson?.Record, ftmPerson2?.Record);
        if (dbRelationship == null)
        {
            return null;
        }

        // Every new relationship starts as a spouse pairing with married-no-divorce status, and
        // the record is saved before it is wrapped and linked.
        dbRelationship.Nature = (int)RelationshipNature.Spouse;
        dbRelationship.Status = (int)RelationshipStatus.MarriedNoDivorce;
        dbRelationship.Save();
        FtmRelationship ftmRelationship = (FtmRelationship)Inflate(dbRelationship.ID, dbRelationship);
        // Only the people actually supplied get the relationship added, so with one person given,
        // only that side is linked.
        ftmPerson?.AddRelationship(ftmRelationship);
        ftmPerson2?.AddRelationship(ftmRelationship);
        return ftmRelationship;
    }

    /// <summary>
    /// The relationship must already be detached from both people, or InvalidOperationException is
    /// thrown before anything is removed. When CheckReadOnly reports true, null is returned.
    /// </summary>
    protected override RelationshipData InnerDelete(IRelationship item)
    {
        if (_managersProvider.CheckReadOnly())
        {
            return null;
        }

        if (item.Primary != null)
        {
            throw new InvalidOperationException();
        }

        if (item.Secondary != null)
        {
            throw new InvalidOperationException();
        }

        // The snapshot is taken before the record is removed; if the record is no longer
        // available, null is returned instead of the snapshot.
        RelationshipData result = new RelationshipData(item);
        try
        {
            _dbRelationManager.RemoveObject(((FtmRelationship)item).Record);
        }
        catch (DataIsNotAvailableException)
        {
            result = null;
        }

        return result;
    }

    protected override IRelationship InnerGet(RelationshipID id)
    {
        IRelationship result = null;
        IDbRelationship dbRelationship = _dbRelationManager.Get(id);
        if (dbRelationship != null)
        {
            result = Inflate(dbRelationship.ID, dbRelationship);
        }

        return result;
    }

    /// <summary>
    /// Looks up the single relationship linking two people, or null if the database has none.
    /// </summary>
    public override IRelationship Get(PersonID p1, PersonID p2)
    {
        IRelationship result = null;
        IDbRelationship peopleRelationship = _dbRelationManager.GetPeopleRelationship(p1, p2);
        if (peopleRelationship != null)
        {
            result = Inflate(peopleRelationship.ID, peopleRelationship);
        }

        return result;
    }

    private IRelationship InflateImpl(IDbRelationship dbObj)
    {
        return Inflate(dbObj.ID, dbObj);
    }

    public IList<IRelationship> GetAll()
    {
        return _dbRelationManager.GetAll().ToList().ConvertAll(InflateImpl);
    }

    public IEnumerable<IRelationship> GetReleatedRelationshipsSync(IList<int> lookupPersonsIDs, bool isSortedByWife = false)
    {
        return _dbRelationManager.GetReleatedRelationshipsSync(lookupPersonsIDs, isSortedByWife).ToList().ConvertAll(InflateImpl);
    }

    public IDictionary<int, IRelationship> GetPreferredRelationships(IList<int> lookupPersonsIDs)
    {
        return _dbRelationManager.GetPreferredRelationships(lookupPersonsIDs).ToDictionary((KeyValuePair<int, IDbRelationship> c) => c.Key, (KeyValuePair<int, IDbRelationship> c) => InflateImpl(c.Value));
    }

    public IDictionary<int, IEnumerable<IRelationship>> GetPeopleRelationships(IList<int> lookupPersonsIDs)
    {
        Dictionary<int, IEnumerable<IRelationship>> dictionary = new Dictionary<int, IEnumerable<IRelationship>>();
        foreach (KeyValuePair<int, IEnumerable<IDbRelationship>> peopleRelationship in _dbRelationManager.GetPeopleRelationships(lookupPersonsIDs))
        {
            // ToList inflates each person's relationships immediately; Add throws
            // ArgumentException if a person ID repeats.
            dictionary.Add(peopleRelationship.Key, peopleRelationship.Value.Select(InflateImpl).ToList());
        }

        return dictionary;
    }

    /// <summary>
    /// When the database manager does not support report queries, an empty dictionary is returned
    /// rather than null, so callers can enumerate the result either way.
    /// </summary>
    public IDictionary<int, IEnumerable<int>> GetRelationshipsByPersonID(IList<int> lookupPersonsIDs)
    {
        if (!(_dbRelationManager is IDbRelationshipManagerForReports dbRelationshipManagerForReports))
        {
            return new Dictionary<int, IEnumerable<int>>();
        }

        return dbRelationshipManagerForReports.GetRelationshipsByPersonID(lookupPersonsIDs);
    }

    /// <summary>
    /// Each note-linked ID is resolved through Get, one at a time, like any other lookup by ID.
    /// </summary>
    public IEnumerable<IRelationship> GetRelationshipByNoteId(int noteId)
    {
        return (from x in _dbRelationManager.GetRelationshipIdsByNoteId(noteId)
            select Get((RelationshipID)x)).ToList();
    }
}
