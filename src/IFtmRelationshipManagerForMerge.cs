/*
 * Finds relationships that reference a given integer note id.
 */
using TaldaTor.Shared.Interfaces;
using System.Collections.Generic;

namespace FTM.Data
{
    public interface IFtmRelationshipManagerForMerge
    {
        IEnumerable<IRelationship> GetRelationshipByNoteId(int noteId);
    }
}
