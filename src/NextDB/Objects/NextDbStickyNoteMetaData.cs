namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The StickyNote table: [1] PersonID (null: on nobody), [2] PersonName, [3] NoteID (the
    /// sharing service's id), [4] Text, [5] CreatorEmail, [6] CreatorAlias, [7] AuthorID,
    /// [8] AuthorPersonID, [9] IsDeleted, [10] IsLiked, [11] PendingChanges, [12] ProcessingStatus,
    /// [13] CreateDate (written by the author), [14] AddedDate (stored in this tree).
    /// </summary>
    public static class NextDbStickyNoteMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("StickyNote", 24,
            "PersonID:l", "PersonName:s", "NoteID:s", "Text:s", "CreatorEmail:s", "CreatorAlias:s", "AuthorID:s",
            "AuthorPersonID:l", "IsDeleted:b", "IsLiked:b", "PendingChanges:b", "ProcessingStatus:i", "CreateDate:t", "AddedDate:t");
    }
}
