namespace FTM.Data.NextDB.Objects
{
    /// <summary>The Note table: a note of an owner row; Category holds the note type as a number.</summary>
    public static class NextDbNoteMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Note", 12,
            "LinkID:i", "LinkTableID:i", "NoteText:s", "Category:s", "Private:b");
    }
}
