/*
 * Returns integer ids grouped under integer keys for given person ids.
 */
using System.Collections.Generic;

namespace FTM.Data
{
    public interface IFtmRelationshipManagerForReports
    {
        IDictionary<int, IEnumerable<int>> GetRelationshipsByPersonID(IList<int> lookupPersonsIDs);
    }
}
