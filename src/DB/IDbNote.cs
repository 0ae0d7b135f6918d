namespace FTM.Data.DB
{
    /// <summary>A note of an owner row.</summary>
    public interface IDbNote : IDbLinkObject
    {
        /// <summary>The id of the owner row.</summary>
        int LinkID { get; }

        string Text { get; set; }

        /// <summary>The stored text (the column the history names NoteText).</summary>
        string NoteText { get; }

        /// <summary>The note type as a number ("0" .. ), empty for an untagged note.</summary>
        string Category { get; set; }

        bool Private { get; set; }

        /// <summary>Moves the note to another owner and saves it.</summary>
        void Attach(IDbDataObject owner);

        /// <summary>Deletes the note.</summary>
        void Remove();
    }
}
