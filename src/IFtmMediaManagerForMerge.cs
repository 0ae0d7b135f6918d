/*
 * Finds media linked to a note id or to a tag id.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmMediaManagerForMerge
    {
       IEnumerable<IMedia> GetMediaByNoteId(int noteId);
       IEnumerable<IMedia> GetMediaByTagId(int tagId);
    }
}
