/*
 * Copies a database sticky note onto an IStickyNote, taking creator alias and email as the author
 * fields and the update date as Date; a null source leaves the target unchanged.
 */
using FTM.Data.DB;
using TaldaTor.Shared;

namespace FTM.Data.Extensions
{
  public static class StickyNoteExtensions
  {
    public static void LoadData(this IStickyNote target, IDbStickyNote source)
    {
      if (source == null) return;
      target.AuthorID = source.AuthorID;
      target.Author = source.CreatorAlias;
      target.AuthorEmail = source.CreatorEmail;
      target.Text = source.Text;
      target.Date = source.UpdateDate;

      target.IsRead = source.IsRead;
      // A note with no person becomes -1.
      target.PersonID = source.PersonID ?? -1;
      target.AuthorPersonID = source.AuthorPersonID;
      target.NoteID = source.NoteID;
    }
  }
}
