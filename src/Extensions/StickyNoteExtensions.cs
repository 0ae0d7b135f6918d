/*
 * Copies a database sticky-note record onto an IStickyNote: the creator alias, creator email and
 * create date go into the author and date fields, and a null source leaves the target unchanged.
 */
using FTM.Data.DB;
using TaldaTor.Shared;

namespace FTM.Data.Extensions
{
    public static class StickyNoteExtensions
    {
        public static void LoadData(this IStickyNote target, IDbStickyNote source)
        {
            if (source == null)
                return;

            target.AuthorID = source.AuthorID;
            target.Author = source.CreatorAlias;
            target.AuthorEmail = source.CreatorEmail;
            target.Text = source.Text;
            target.Date = source.CreateDate;
            target.Status = source.ProcessingStatus;
            // A missing person ID is stored as -1, so the target always holds a plain integer.
            target.PersonID = source.PersonID ?? -1;
            target.PersonName = source.PersonName;
            target.AuthorPersonID = source.AuthorPersonID;
            target.NoteID = source.NoteID;
            target.IsLiked = source.IsLiked;
            target.IsDeleted = source.IsDeleted;
            target.PendingChanges = source.PendingChanges;
        }
    }
}
