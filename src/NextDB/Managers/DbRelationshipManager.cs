/*
 * Manages the Relationship table, where each row joins Person1ID and Person2ID (0 for a missing
 * partner). Most lookups go through OfPerson or through filtered queries.
 * GetReleatedRelationshipsSync loads every row and sorts in memory. RemoveObject deletes
 * dependents in a fixed order: facts, child links, other linked rows, and the partners'
 * preferred-relationship ids, all before the row itself is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The Relationship table.</summary>
    public class DbRelationshipManager : DbDataManager<NextDbRelationship>, IDbRelationshipManager, IDbRelationshipManagerForReports, IRelationshipProvider
    {
        public DbRelationshipManager(FtmDatabaseNext database)
            : base(database, NextDbRelationshipMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbRelationship(this);

        public event EventHandler<DataEventArgs> RelationshipSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        IDbRelationship IDbRelationshipManager.Get(int id) => Get(id);

        public IDbRelationship Get(RelationshipID id) => base.Get((int)id);

        IList<IDbRelationship> IDbRelationshipManager.GetAll() => GetAll().Cast<IDbRelationship>().ToList();

        public IRelationshipProvider RelationshipProvider => this;

        /// <summary>
        /// With bothPartnersOnly, only rows where both partner ids are above 0 are counted.
        /// Otherwise Count includes rows with a missing partner.
        /// </summary>
        public int GetCount(bool bothPartnersOnly) =>
            bothPartnersOnly ? Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [Relationship] WHERE Person1ID > 0 AND Person2ID > 0")) : Count;

        public int MarriageCount => Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [Relationship] WHERE Nature = @p0", (int)RelationshipNature.Spouse));

        /// <summary>
        /// A null person stores 0. An invalid id leaves the id that Create assigned. The record is
        /// returned unsaved.
        /// </summary>
        public IDbRelationship CreateRelationshipWithID(RelationshipID id, IDbPerson person1, IDbPerson person2)
        {
            var relationship = Create();
            if (id.IsValid) relationship.Data[0] = (int)id;
            relationship.Person1ID = person1?.ID ?? 0;
            relationship.Person2ID = person2?.ID ?? 0;
            return relationship;
        }

        /// <summary>
        /// The pair matches in either order. When several rows join the same two people, the first
        /// row that Where returns is used.
        /// </summary>
        public IDbRelationship GetPeopleRelationship(PersonID person1, PersonID person2)
        {
            int a = (int)person1, b = (int)person2;
            return Where("(Person1ID = @p0 AND Person2ID = @p1) OR (Person1ID = @p1 AND Person2ID = @p0)", a, b).FirstOrDefault();
        }

        /// <summary>
        /// Distinct gives each person one entry, and every entry holds a list that has already been
        /// read.
        /// </summary>
        public IEnumerable<KeyValuePair<int, IEnumerable<IDbRelationship>>> GetPeopleRelationships(IList<int> personIds) =>
            personIds.Distinct().Select(id => new KeyValuePair<int, IEnumerable<IDbRelationship>>(id, OfPerson(id).Cast<IDbRelationship>().ToList())).ToList();

        /// <summary>
        /// People who are not found, or who have no preferred relationship, are left out, so the
        /// result can be shorter than personIds.
        /// </summary>
        public IEnumerable<KeyValuePair<int, IDbRelationship>> GetPreferredRelationships(IList<int> personIds)
        {
            var result = new List<KeyValuePair<int, IDbRelationship>>();
            foreach (int id in personIds.Distinct())
            {
                var relationship = Database.DbPersonManagerImpl.Get(id)?.PreferredRelationship;
                if (relationship != null) result.Add(new KeyValuePair<int, IDbRelationship>(id, relationship));
            }
            return result;
        }

        /// <summary>
        /// All relationships are loaded and filtered in memory, and ID breaks ties. For example,
        /// with personIds {5}, rows 3 (5,7) and 1 (9,5) come out as 3 then 1 when sorted by
        /// Person1ID. With isSortedByWife they come out as 1 then 3, because Person2ID 5 sorts
        /// before 7.
        /// </summary>
        public IEnumerable<IDbRelationship> GetReleatedRelationshipsSync(IList<int> personIds, bool isSortedByWife)
        {
            var ids = new HashSet<int>(personIds);
            var related = GetAll().Where(r => ids.Contains(r.Person1ID) || ids.Contains(r.Person2ID));
            var sorted = isSortedByWife ? related.OrderBy(r => r.Person2ID).ThenBy(r => r.Person1ID) : related.OrderBy(r => r.Person1ID).ThenBy(r => r.Person2ID);
            return sorted.ThenBy(r => r.ID).Cast<IDbRelationship>().ToList();
        }

        /// <summary>
        /// Yields at most one id: the note's LinkId, and only when the note is linked to this table
        /// with a positive id. Otherwise the array is empty.
        /// </summary>
        public IEnumerable<int> GetRelationshipIdsByNoteId(int noteId)
        {
            if (Database.DbNoteManagerImpl.GetDataObject(noteId) is IDbLinkObject note && note.TableId == Table.LinkTableID && note.LinkId > 0)
                return new[] { note.LinkId };
            return new int[0];
        }

        /// <summary>
        /// The action gets (id, person1, person2) in id order while the reader is still open.
        /// </summary>
        public void IterateRelationship(Action<int, int, int> action)
        {
            using (var cmd = Database.CreateCommand("SELECT ID, Person1ID, Person2ID FROM [Relationship] ORDER BY ID"))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    action(Convert.ToInt32(reader.GetValue(0)), Convert.ToInt32(reader.GetValue(1)), Convert.ToInt32(reader.GetValue(2)));
            }
        }

        /// <summary>
        /// Distinct runs before ToDictionary, so repeated person ids do not raise a duplicate-key
        /// error.
        /// </summary>
        public IDictionary<int, IEnumerable<int>> GetRelationshipsByPersonID(IList<int> personIds) =>
            personIds.Distinct().ToDictionary(id => id, id => (IEnumerable<int>)OfPerson(id).Select(r => r.ID).ToList());

        /// <summary>
        /// Deletes the relationship with its facts, child links and the rows that belong to it; a
        /// partner whose preferred relationship it was is left without one.
        /// </summary>
        public new void RemoveObject(IDbDataObject obj)
        {
            // Objects of another type, or with ID 0 or below, skip all cleanup but still reach
            // base.RemoveObject.
            if (obj is NextDbRelationship relationship && relationship.ID > 0)
            {
                foreach (var fact in Database.DbFactManagerImpl.FactsOf(Table.LinkTableID, relationship.ID))
                    Database.DbFactManagerImpl.RemoveObject(fact);
                foreach (var child in Database.DbChildRelationshipManagerImpl.OfRelationship(relationship.ID))
                    Database.DbChildRelationshipManagerImpl.RemoveObject(child);
                FactOwner.RemoveAllLinked(relationship);
                // Distinct means a partner who fills both slots is loaded and saved once.
                foreach (int personId in new[] { relationship.Person1ID, relationship.Person2ID }.Where(id => id > 0).Distinct())
                {
                    var person = Database.DbPersonManagerImpl.Get(personId);
                    if (person != null && person.PreferredRelationshipId == relationship.ID)
                    {
                        person.PreferredRelationshipId = 0;
                        person.Save();
                    }
                }
            }
            base.RemoveObject(obj);
        }

        /// <summary>The relationships in which the person is a partner, in id order.</summary>
        internal List<NextDbRelationship> OfPerson(int personId) =>
            personId <= 0 ? new List<NextDbRelationship>() : Where("Person1ID = @p0 OR Person2ID = @p0", personId);
    }
}
