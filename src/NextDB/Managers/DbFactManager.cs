using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The Fact table. Saving a preferred fact clears the flag on the owner's other facts of the
    /// type; when the preferred fact leaves its owner or type, or is deleted, the owner's first
    /// remaining fact of the type becomes preferred. (Undo and redo replay the recorded rows, so
    /// these follow-up changes are not made again then.)
    /// </summary>
    public class DbFactManager : DbDataManager<NextDbFact>, IDbFactManager
    {
        /// <summary>The tags of the fact types that imply death other than death itself.</summary>
        private static readonly string[] DeathRelatedTags = { "BURI", "CREM" };

        public DbFactManager(FtmDatabaseNext database)
            : base(database, NextDbFactMetaData.Table)
        {
            // The preferred flags are settled first, then the person columns follow them (the
            // person manager is made before this one).
            Saved += KeepOnePreferred;
            database.DbPersonManagerImpl?.ListenToFacts(this);
        }

        protected override NextDbRecord NewRecordObject() => new NextDbFact(this);

        public event EventHandler<DataEventArgs> FactSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        IDbFact IDbFactManager.Get(int id) => Get(id);

        IList<IDbFact> IDbFactManager.GetAll() => GetAll().Cast<IDbFact>().ToList();

        public int ObjectsCount => Count;

        public IList<IDbFact> GetAllFactsOfType(int factTypeId) => Where("FactTypeID = @p0", factTypeId).Cast<IDbFact>().ToList();

        public IList<IDbFact> GetFacts(IDbDataObject owner, int factTypeId)
        {
            if (!(owner is NextDbRecord record)) return new List<IDbFact>();
            return FactsOf(record.Table.LinkTableID, record.ID, factTypeId).Cast<IDbFact>().ToList();
        }

        public bool HasAnyDeathFact(IDbPerson person) =>
            person != null && CountOf(NextDbPersonMetaData.Table.LinkTableID, person.ID, CoreFactTypeId.Death) > 0;

        public bool HasDeathRelatedFact(IDbPerson person) =>
            person != null && person.ID > 0 &&
            Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [Fact] WHERE LinkID = @p0 AND LinkTableID = @p1 AND FactTypeID IN (SELECT ID FROM [FactType] WHERE UPPER(Tag) IN (" +
                                   string.Join(",", DeathRelatedTags.Select(t => "'" + t + "'")) + "))", person.ID, NextDbPersonMetaData.Table.LinkTableID)) > 0;

        public bool IsDeathRelatedFact(int factTypeId)
        {
            var type = Database.DbFactTypeManagerImpl.Get(factTypeId);
            return type != null && DeathRelatedTags.Contains(type.Tag ?? string.Empty, StringComparer.OrdinalIgnoreCase);
        }

        public bool PersonHasAKA(int personId) =>
            CountOf(NextDbPersonMetaData.Table.LinkTableID, personId, CoreFactTypeId.AlsoKnownAs) > 0;

        public IEnumerable<int> PeopleWithAKA =>
            NextDbLinks.Ids(Database, "SELECT DISTINCT LinkID FROM [Fact] WHERE LinkTableID = @p0 AND FactTypeID = @p1 ORDER BY LinkID",
                            NextDbPersonMetaData.Table.LinkTableID, CoreFactTypeId.AlsoKnownAs);

        public IDictionary<string, int> GetFactDescriptions(int[] excludedFactTypeIds)
        {
            var result = new Dictionary<string, int>();
            string sql = "SELECT Text, COUNT(*) FROM [Fact] WHERE Text IS NOT NULL AND Text <> ''" +
                         (excludedFactTypeIds != null && excludedFactTypeIds.Length > 0
                             ? " AND FactTypeID NOT IN (" + string.Join(",", excludedFactTypeIds) + ")"
                             : "") + " GROUP BY Text";
            using (var cmd = Database.CreateCommand(sql))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read()) result[reader.GetString(0)] = Convert.ToInt32(reader.GetValue(1));
            }
            return result;
        }

        /// <summary>Deletes the fact with the rows that belong to it (citation links, media links, notes, ...).</summary>
        public new void RemoveObject(IDbDataObject obj)
        {
            if (obj is NextDbFact fact && fact.ID > 0)
                FactOwner.RemoveAllLinked(fact);
            base.RemoveObject(obj);
        }

        /// <summary>A new fact row (not saved).</summary>
        internal NextDbFact NewFact() => Create();

        /// <summary>The owner's facts, in id order.</summary>
        internal List<NextDbFact> FactsOf(int ownerTableId, int ownerId) =>
            ownerId <= 0 ? new List<NextDbFact>() : Where("LinkID = @p0 AND LinkTableID = @p1", ownerId, ownerTableId);

        /// <summary>The owner's facts of the type, in id order.</summary>
        internal List<NextDbFact> FactsOf(int ownerTableId, int ownerId, int factTypeId) =>
            ownerId <= 0 ? new List<NextDbFact>() : Where("LinkID = @p0 AND LinkTableID = @p1 AND FactTypeID = @p2", ownerId, ownerTableId, factTypeId);

        /// <summary>The owner's preferred fact of the type, or null.</summary>
        internal NextDbFact PreferredOf(int ownerTableId, int ownerId, int factTypeId) =>
            ownerId <= 0 ? null : Where("LinkID = @p0 AND LinkTableID = @p1 AND FactTypeID = @p2 AND Preferred = 1", ownerId, ownerTableId, factTypeId).FirstOrDefault();

        /// <summary>The facts that name the place, in id order.</summary>
        internal List<NextDbFact> FactsAt(int placeId) => Where("PlaceID = @p0", placeId);

        internal int CountOf(int ownerTableId, int ownerId, int factTypeId) =>
            ownerId <= 0 ? 0 : Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [Fact] WHERE LinkID = @p0 AND LinkTableID = @p1 AND FactTypeID = @p2", ownerId, ownerTableId, factTypeId));

        /// <summary>Every fact of the owner table (persons: 1) of one of the types, in id order.</summary>
        internal List<NextDbFact> FactsOfTypes(int ownerTableId, params int[] factTypeIds) =>
            Where("LinkTableID = @p0 AND FactTypeID IN (" + string.Join(",", factTypeIds) + ")", ownerTableId);

        private void KeepOnePreferred(object sender, DataEventArgs e)
        {
            if (CommandManager.Executing || Database.IsReadOnly) return;
            var fact = e.Data as NextDbFact;
            if (fact == null) return;

            if (e.NewValues != null && (bool)(e.NewValues[4] ?? false) && fact.LinkId > 0)
            {
                foreach (var other in FactsOf(fact.TableId, fact.LinkId, fact.FactTypeId).Where(f => f.IsPreferred && f.ID != fact.ID))
                {
                    other.IsPreferred = false;
                    other.Save();
                }
            }

            if (e.OldValues != null && (bool)(e.OldValues[4] ?? false))
            {
                int oldOwner = (int)(e.OldValues[1] ?? 0), oldTable = (int)(e.OldValues[2] ?? 0), oldType = (int)(e.OldValues[3] ?? 0);
                bool left = e.NewValues == null || oldOwner != fact.LinkId || oldTable != fact.TableId || oldType != fact.FactTypeId;
                if (left && oldOwner > 0 && PreferredOf(oldTable, oldOwner, oldType) == null)
                {
                    var next = FactsOf(oldTable, oldOwner, oldType).FirstOrDefault(f => f.ID != fact.ID);
                    if (next != null)
                    {
                        next.IsPreferred = true;
                        next.Save();
                    }
                }
            }
        }
    }
}
