using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// A row that owns facts (a person or a relationship). A fact belongs to its owner through
    /// LinkID and LinkTableID; the fact manager keeps one preferred fact per owner and type.
    /// </summary>
    public abstract class NextDbFactContainer : NextDbRecord, IDbFactContainer
    {
        protected NextDbFactContainer(DbDataManager manager)
            : base(manager)
        {
        }

        private DbFactManager FactManager => Manager.Database.DbFactManagerImpl;

        public IList<IDbFact> Facts => FactManager.FactsOf(Table.LinkTableID, ID).Cast<IDbFact>().ToList();

        public IList<IDbFact> PreferredFacts => FactManager.FactsOf(Table.LinkTableID, ID).Where(f => f.IsPreferred).Cast<IDbFact>().ToList();

        public int FactCount => NextDbLinks.Count(FactManager, ID, Table.LinkTableID);

        public IDbFact CreateFact(int id, int factTypeId)
        {
            if (ID <= 0) Save();
            var fact = FactManager.NewFact();
            if (id > 0) fact.Data[0] = id;
            fact.SetOwner(this);
            fact.FactTypeId = factTypeId;
            fact.IsPreferred = FactManager.PreferredOf(Table.LinkTableID, ID, factTypeId) == null;
            return fact;
        }

        public IDbFact CreateFactPreferred(int id, int factTypeId, bool save)
        {
            var fact = CreateFact(id, factTypeId);
            fact.IsPreferred = true;
            if (save) fact.Save();
            return fact;
        }

        public IDbFact GetFactPreferred(int factTypeId) => FactManager.PreferredOf(Table.LinkTableID, ID, factTypeId);

        public void SetFactPreferred(IDbFact fact)
        {
            if (fact == null) throw new ArgumentNullException(nameof(fact));
            if (fact.LinkId != ID || fact.TableId != Table.LinkTableID)
                throw new ArgumentException("The fact does not belong to " + this + ".", nameof(fact));
            if (fact.IsPreferred && fact.ID > 0) return;
            fact.IsPreferred = true;
            fact.Save();
        }

        public void ClearFactPreferred(int factTypeId)
        {
            foreach (var fact in FactManager.FactsOf(Table.LinkTableID, ID, factTypeId).Where(f => f.IsPreferred))
            {
                fact.IsPreferred = false;
                fact.Save();
            }
        }

        public void AddFact(IDbFact fact)
        {
            if (!(fact is NextDbFact f)) throw new ArgumentException("Not a fact row of this tree.", nameof(fact));
            if (ID <= 0) Save();
            bool moved = f.LinkId != ID || f.TableId != Table.LinkTableID;
            f.SetOwner(this);
            if (moved)
                f.IsPreferred = FactManager.PreferredOf(Table.LinkTableID, ID, f.FactTypeId) == null;
            f.Save();
        }

        public void Remove(IDbDataObject item) => FactOwner.RemoveLinked(this, item);
    }

    /// <summary>The removal of the rows that belong to a row (its facts, link rows, citations, media).</summary>
    internal static class FactOwner
    {
        /// <summary>
        /// Detaches one of the owner's facts (its row stays, without owner); unlinks a citation
        /// from the owner; deletes the link rows that attach a media file; deletes any other row
        /// that belongs to the owner (note, task, web link, tag link, citation link, media link).
        /// </summary>
        internal static void RemoveLinked(NextDbRecord owner, IDbDataObject item)
        {
            var db = Db(owner);
            int ownerTable = owner.Table.LinkTableID;
            switch (item)
            {
                case null:
                    throw new ArgumentNullException(nameof(item));
                case NextDbFact fact when fact.LinkId == owner.ID && fact.TableId == ownerTable:
                    fact.SetOwner(null);
                    fact.IsPreferred = false;
                    fact.Save();
                    return;
                case IDbSource source:
                    foreach (var link in NextDbLinks.Rows<IDbSourceLink>(db.DbCitationLinkManagerImpl, owner.ID, ownerTable).Where(l => l.SourceID == source.ID))
                        db.DbCitationLinkManagerImpl.RemoveObject(link);
                    return;
                case IDbMediaFile media:
                    foreach (var link in NextDbLinks.Rows<IDbMediaLink>(db.DbMediaLinkManagerImpl, owner.ID, ownerTable).Where(l => l.MediaFileID == media.ID))
                        db.DbMediaLinkManagerImpl.RemoveObject(link);
                    return;
                case NextDbRecord row when IsOwnedBy(row, owner):
                    row.Manager.RemoveObject(row);
                    return;
                default:
                    throw new ArgumentException("The row does not belong to " + owner + ".", nameof(item));
            }
        }

        /// <summary>Deletes every row of the link tables that belongs to the owner (the owner's facts excepted).</summary>
        internal static void RemoveAllLinked(NextDbRecord owner)
        {
            var db = Db(owner);
            foreach (var manager in NextDbLinks.LinkManagers(db).ToList())
            {
                if (manager == db.DbFactManagerImpl) continue;
                foreach (var row in NextDbLinks.Rows<NextDbRecord>(manager, owner.ID, owner.Table.LinkTableID))
                    manager.RemoveObject(row);
            }
        }

        private static bool IsOwnedBy(NextDbRecord row, NextDbRecord owner) =>
            row is IDbLinkObject link && link.LinkId == owner.ID && link.TableId == owner.Table.LinkTableID;

        private static FtmDatabaseNext Db(NextDbRecord owner) => owner.Manager.Database;
    }
}
