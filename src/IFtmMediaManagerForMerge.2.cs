/*
 * Merge-side lookups that return media by note id or by tag id.
 */
namespace FTM.Data
{
    using System.Collections.Generic;

    using TaldaTor.Shared.Interfaces;

    public interface IFtmMediaManagerForMerge
    {
        IEnumerable<IMedia> GetMediaByNoteId(int noteId);
        IEnumerable<IMedia> GetMediaByTagId(int tagId);
    }
}
