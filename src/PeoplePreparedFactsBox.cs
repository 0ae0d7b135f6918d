using System.Collections.Generic;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// People prepared facts storage (cache).
    /// </summary>
    internal class PeoplePreparedFactsBox : IPeoplePreparedFactsBox
    {
        /// <summary>
        /// The dictionary is the caller's own instance, not a copy, so Clear empties it for
        /// everyone who holds it.
        /// </summary>
        private readonly IDictionary<int, IEnumerable<IFact>> _peoplePreparedFacts;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PeoplePreparedFactsBox(IDictionary<int, IEnumerable<IFact>> peoplePreparedFacts)
        {
            _peoplePreparedFacts = peoplePreparedFacts;
        }

        /// <summary>
        /// Gets all prepared facts for person with id <paramref name="personId"/>.
        /// </summary>
        public IList<IFact> GetPreparedFactsForPerson(int personId)
        {
            if (_peoplePreparedFacts.ContainsKey(personId))
            {
                // Each call returns a new list, so callers can change it without touching the
                // cache.
                return _peoplePreparedFacts[personId].ToList();
            }

            return new List<IFact>();
        }
        
        /// <summary>
        /// Gets prepared fact with type <paramref name="factTypeId"/> for person with id <paramref name="personId"/>.
        /// </summary>
        public IFact GetPreparedFactForPerson(int personId, int factTypeId)
        {
            // An unknown person and a person without that fact type both give null.
            if (!_peoplePreparedFacts.ContainsKey(personId)) return null;

            return _peoplePreparedFacts[personId].FirstOrDefault(c => (int)c.Type.ID == factTypeId);
        }

        /// <summary>
        /// Clear all prepared facts of people.
        /// </summary>
        public void Clear(bool dispose)
        {
            // Facts must be disposed before Clear, because afterwards they can no longer be
            // reached. With dispose false they are only dropped.
            if (dispose)
            {
                _peoplePreparedFacts.DisposePreparedFacts();
            }

            _peoplePreparedFacts.Clear();
        }
    }
}
