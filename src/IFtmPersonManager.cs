/*
 * Sorted person provider that also lists the persons linked to a citation.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmPersonManager : IFtmSortedPersonProvider
    {
        IList<IPerson> GetLinkedPersons(ICitation citation);
    }
}
