using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The fact operations that persons and relationships share, and the removal of a row's link
    /// rows. A fact belongs to its owner through LinkID and LinkTableID; the fact manager keeps one
    /// preferred fact per owner and type.
    /// </summary>
    internal static class FactOwner
    {
        internal static IList<IDbFact> Facts(NextDbRecord owner) =>
            Db(owner).DbFactManagerImpl.FactsOf(owner.Table.LinkTableID, owner.ID).Cast<IDbFact>().ToList();

        internal static IList<IDbFact> PreferredFacts(NextDbRecord owner) =>
            Db(owner).DbFactManagerImpl.FactsOf(owner.Table.LinkTableID, owner.ID).Where(f => f.IsPreferred).Cast<IDbFact>().ToList();

        internal static int FactCount(NextDbRecord owner) => Db(owner).DbFactManagerImpl.CountOf(owner.Table.LinkTableID, owner.ID);

        internal static IDbFact CreateFact(NextDbRecord owner, int id, int factTypeId)
        {
            if (owner.ID <= 0) owner.Save();
            var facts = Db(owner).DbFactManagerImpl;
            var fact = facts.NewFact();
            if (id > 0) fact.Data[0] = id;
            fact.LinkId = owner.ID;
            fact.TableId = owner.Table.LinkTableID;
            fact.FactTypeId = factTypeId;
            fact.IsPreferred = facts.PreferredOf(owner.Table.LinkTableID, owner.ID, factTypeId) == null;
            return fact;
        }

        internal static IDbFact CreateFactPreferred(NextDbRecord owner, int id, int factTypeId, bool save)
        {
            var fact = CreateFact(owner, id, factTypeId);
            fact.IsPreferred = true;
            if (save) fact.Save();
            return fact;
        }

        internal static IDbFact GetFactPreferred(NextDbRecord owner, int factTypeId) =>
            Db(owner).DbFactManagerImpl.PreferredOf(owner.Table.LinkTableID, owner.ID, factTypeId);

        internal static void SetFactPreferred(NextDbRecord owner, IDbFact fact)
        {
            if (fact == null) throw new ArgumentNullException(nameof(fact));
            if (fact.LinkId != owner.ID || fact.TableId != owner.Table.LinkTableID)
                throw new ArgumentException("The fact does not belong to " + owner + ".", nameof(fact));
            if (fact.IsPreferred && fact.ID > 0) return;
            fact.IsPreferred = true;
            fact.Save();
        }

        internal static void ClearFactPreferred(NextDbRecord owner, int factTypeId)
        {
            foreach (var fact in Db(owner).DbFactManagerImpl.FactsOf(owner.Table.LinkTableID, owner.ID, factTypeId).Where(f => f.IsPreferred))
            {
                fact.IsPreferred = false;
                fact.Save();
            }
        }

        internal static void AddFact(NextDbRecord owner, IDbFact fact)
        {
            if (!(fact is NextDbFact f)) throw new ArgumentException("Not a fact row of this tree.", nameof(fact));
            if (owner.ID <= 0) owner.Save();
            bool moved = f.LinkId != owner.ID || f.TableId != owner.Table.LinkTableID;
            f.LinkId = owner.ID;
            f.TableId = owner.Table.LinkTableID;
            if (moved)
                f.IsPreferred = Db(owner).DbFactManagerImpl.PreferredOf(owner.Table.LinkTableID, owner.ID, f.FactTypeId) == null;
            f.Save();
        }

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
                    fact.LinkId = 0;
                    fact.TableId = 0;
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

        private static bool IsOwnedBy(NextDbRecord row, NextDbRecord owner)
        {
            object linkId = NextDbLinks.GetColumn(row, "LinkID"), tableId = NextDbLinks.GetColumn(row, "LinkTableID");
            return linkId is int l && tableId is int t && l == owner.ID && t == owner.Table.LinkTableID;
        }

        private static FtmDatabaseNext Db(NextDbRecord owner) => owner.Manager.Database;
    }
}
