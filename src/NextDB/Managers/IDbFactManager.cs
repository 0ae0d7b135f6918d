using System;
using System.Collections.Generic;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The fact rows of the tree.</summary>
    public interface IDbFactManager
    {
        event EventHandler<DataEventArgs> FactSaved;

        IDbFact Get(int id);

        IList<IDbFact> GetAll();

        int ObjectsCount { get; }

        /// <summary>Every fact of the type, whoever owns it.</summary>
        IList<IDbFact> GetAllFactsOfType(int factTypeId);

        /// <summary>The owner's facts of the type (owner: a person, relationship or place row).</summary>
        IList<IDbFact> GetFacts(IDbDataObject owner, int factTypeId);

        /// <summary>True when the person has a death fact.</summary>
        bool HasAnyDeathFact(IDbPerson person);

        /// <summary>True when the person has a fact of a type that implies death other than death itself (burial, cremation).</summary>
        bool HasDeathRelatedFact(IDbPerson person);

        /// <summary>True for the fact types (by their tag) that imply death other than death itself.</summary>
        bool IsDeathRelatedFact(int factTypeId);

        /// <summary>True when the person has an also-known-as fact.</summary>
        bool PersonHasAKA(int personId);

        /// <summary>The persons that have an also-known-as fact.</summary>
        IEnumerable<int> PeopleWithAKA { get; }

        /// <summary>How many facts use each description (facts of the excluded types and empty descriptions not counted).</summary>
        IDictionary<string, int> GetFactDescriptions(int[] excludedFactTypeIds);

        void RegisterWeakOnSaveHandler(int id, EventHandler<DataEventArgs> handler);

        void UnregisterWeakOnSaveHandler(int id, EventHandler<DataEventArgs> handler);

        /// <summary>Deletes the fact with its citation links, media links and notes.</summary>
        void RemoveObject(IDbDataObject obj);
    }
}
