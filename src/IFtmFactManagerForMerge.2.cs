/*
 * Merge-side lookups that return facts by place id or by note id.
 */
using System.Collections.Generic;

using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmFactManagerForMerge
    {
        IEnumerable<IFact> GetFactsByPlaceId(int placeId);
        IEnumerable<IFact> GetFactsByNoteId(int noteId);
    }
}
