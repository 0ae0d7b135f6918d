/*
 * Merge-side lookup that returns relationships by note id.
 */
using System.Collections.Generic;

using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmRelationshipManagerForMerge
    {
        IEnumerable<IRelationship> GetRelationshipByNoteId(int noteId);
    }
}
