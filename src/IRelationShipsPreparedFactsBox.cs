/*
 * Prepared box returning a relationship's prepared facts, or the one for a given fact type id.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IRelationShipsPreparedFactsBox : IPreparedBox
    {
        IList<IFact> GetPreparedFactsForRelationship(int relationshipId);
        IFact GetPreparedFactForRelationship(int relationshipId, int factTypeId);
    }
}
