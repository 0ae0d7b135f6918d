using System.Collections.Generic;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// Relationships prepared facts storage (cache).
    /// </summary>
    internal class RelationshipsPreparedFactsBox : IRelationShipsPreparedFactsBox
    {
        /// <summary>
        /// The caller's dictionary is stored as is. Removing entries here also removes them from
        /// that caller's view.
        /// </summary>
        private readonly IDictionary<int, IEnumerable<IFact>> _relationshipsPreparedFacts;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RelationshipsPreparedFactsBox(IDictionary<int, IEnumerable<IFact>> relationshipsPreparedFacts)
        {
            _relationshipsPreparedFacts = relationshipsPreparedFacts;
        }

        /// <summary>
        /// Gets all prepared facts for Relationship with id <paramref name="relationshipId"/>.
        /// </summary>
        public IList<IFact> GetPreparedFactsForRelationship(int relationshipId)
        {
            if (_relationshipsPreparedFacts.ContainsKey(relationshipId))
            {
                // A new list is built on every call. Changing it leaves the stored facts
                // untouched.
                return _relationshipsPreparedFacts[relationshipId].ToList();
            }

            return new List<IFact>();
        }
        
        /// <summary>
        /// Gets prepared fact with type <paramref name="factTypeId"/> for Relationship with id <paramref name="relationshipId"/>.
        /// </summary>
        public IFact GetPreparedFactForRelationship(int relationshipId, int factTypeId)
        {
            // Null covers both an unknown relationship and a relationship lacking the requested
            // fact type.
            if (!_relationshipsPreparedFacts.ContainsKey(relationshipId)) return null;

            return _relationshipsPreparedFacts[relationshipId].FirstOrDefault(c => (int)c.Type.ID == factTypeId);
        }

        /// <summary>
        /// Clear all prepared boxes related to RelationshipsBox.
        /// </summary>
        public void Clear(bool dispose)
        {
            // Disposal has to come first, since the facts cannot be reached once the dictionary is
            // cleared. Without dispose they are simply released.
            if (dispose)
            {
                _relationshipsPreparedFacts.DisposePreparedFacts();
            }

            _relationshipsPreparedFacts.Clear();
        }
    }
}
