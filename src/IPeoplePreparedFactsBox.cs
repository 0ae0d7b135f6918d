/*
 * Prepared box returning a person's prepared facts, or one fact for a fact type.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IPeoplePreparedFactsBox : IPreparedBox
    {
        IList<IFact> GetPreparedFactsForPerson(int personId);
        IFact GetPreparedFactForPerson(int personId, int factTypeId);
    }
}
