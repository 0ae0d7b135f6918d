/*
 * Relationship queries over person id lists: a flat synchronous sequence optionally sorted by
 * wife, a preferred relationship per integer key, and all relationships per key.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmRelationshipManager
    {
        IEnumerable<IRelationship> GetReleatedRelationshipsSync(IList<int> lookupPersonsIDs, bool isSortedByWife = false);
        IDictionary<int,IRelationship> GetPreferredRelationships(IList<int> lookupPersonsIDs);
        IDictionary<int, IEnumerable<IRelationship>> GetPeopleRelationships(IList<int> lookupPersonsIDs);
    }
}
