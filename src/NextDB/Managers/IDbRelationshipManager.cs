using System;
using System.Collections.Generic;
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The relationship rows of the tree.</summary>
    public interface IDbRelationshipManager
    {
        event EventHandler<DataEventArgs> RelationshipSaved;

        IDbRelationship Get(int id);

        IDbRelationship Get(RelationshipID id);

        IList<IDbRelationship> GetAll();

        /// <summary>Counts of the relationship rows.</summary>
        IRelationshipProvider RelationshipProvider { get; }

        /// <summary>The number of relationships of the spouse nature.</summary>
        int MarriageCount { get; }

        /// <summary>A new relationship of the two persons (either may be null), not saved; a valid id is kept for the row.</summary>
        IDbRelationship CreateRelationshipWithID(RelationshipID id, IDbPerson person1, IDbPerson person2);

        /// <summary>The relationship of the two persons (in either slot), or null.</summary>
        IDbRelationship GetPeopleRelationship(PersonID person1, PersonID person2);

        /// <summary>For each person, the relationships in which the person is a partner.</summary>
        IEnumerable<KeyValuePair<int, IEnumerable<IDbRelationship>>> GetPeopleRelationships(IList<int> personIds);

        /// <summary>For each person that has one, the preferred relationship.</summary>
        IEnumerable<KeyValuePair<int, IDbRelationship>> GetPreferredRelationships(IList<int> personIds);

        /// <summary>The relationships in which one of the persons is a partner, ordered by the wife (Person2) or else by the husband (Person1).</summary>
        IEnumerable<IDbRelationship> GetReleatedRelationshipsSync(IList<int> personIds, bool isSortedByWife);

        /// <summary>The relationship that owns the note (none or one).</summary>
        IEnumerable<int> GetRelationshipIdsByNoteId(int noteId);

        /// <summary>Calls the action with the id, Person1ID and Person2ID of every relationship.</summary>
        void IterateRelationship(Action<int, int, int> action);

        void RemoveObject(IDbDataObject obj);
    }

    /// <summary>Report queries of the relationship rows.</summary>
    public interface IDbRelationshipManagerForReports
    {
        /// <summary>For each person, the ids of the relationships in which the person is a partner.</summary>
        IDictionary<int, IEnumerable<int>> GetRelationshipsByPersonID(IList<int> personIds);
    }

    /// <summary>Counts of the relationship rows, without building relationship objects.</summary>
    public interface IRelationshipProvider
    {
        /// <summary>The number of relationships; with bothPartnersOnly only those whose two slots are filled.</summary>
        int GetCount(bool bothPartnersOnly);
    }
}
