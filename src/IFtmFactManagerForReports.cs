/*
 * Yields integer and fact pairs for the given person ids, with a preferred-only flag.
 */
using TaldaTor.Shared.Interfaces;
using System;
using System.Collections.Generic;

namespace FTM.Data
{
    public interface IFtmFactManagerForReports
    {
        IEnumerable<Tuple<int, IFact>> GetPersonFactsForUnDocumentedFactsReport(IEnumerable<int> personIds, bool preferredOnly);
    }
}
