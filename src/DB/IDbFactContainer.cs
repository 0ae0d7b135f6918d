using System.Collections.Generic;

namespace FTM.Data.DB
{
    /// <summary>The facts of a row that owns facts (a person or a relationship).</summary>
    public interface IDbFactContainer : IDbDataObject
    {
        /// <summary>The owner's facts, in id order.</summary>
        IList<IDbFact> Facts { get; }

        /// <summary>The owner's preferred facts, one per fact type.</summary>
        IList<IDbFact> PreferredFacts { get; }

        int FactCount { get; }

        /// <summary>A new fact of the owner (not saved); id 0 lets the database choose it. It is preferred when the owner has no preferred fact of the type yet.</summary>
        IDbFact CreateFact(int id, int factTypeId);

        /// <summary>A new preferred fact of the owner; saved at once when save is true.</summary>
        IDbFact CreateFactPreferred(int id, int factTypeId, bool save);

        /// <summary>The preferred fact of the type, or null.</summary>
        IDbFact GetFactPreferred(int factTypeId);

        /// <summary>Makes the fact (one of the owner's) the preferred one of its type.</summary>
        void SetFactPreferred(IDbFact fact);

        /// <summary>Leaves the owner without a preferred fact of the type.</summary>
        void ClearFactPreferred(int factTypeId);

        /// <summary>Moves a fact to this owner and saves it.</summary>
        void AddFact(IDbFact fact);

        /// <summary>Detaches one of the owner's facts (it keeps its row), or deletes one of the owner's link rows (web link, task, note, media link, citation link).</summary>
        void Remove(IDbDataObject item);
    }
}
