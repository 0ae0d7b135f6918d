using System;
using System.Collections.Generic;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The notes of the tree.</summary>
    public interface IDbNoteManager
    {
        /// <summary>A note was added, changed or removed.</summary>
        event EventHandler<DataEventArgs> NoteSaved;

        int ObjectsCount { get; }

        /// <summary>Adds and saves an empty note of the owner, of that category (the note type as a number).</summary>
        IDbNote CreateNote(IDbDataObject owner, string category);

        IDbNote Get(int id);

        IList<IDbNote> GetAll();

        /// <summary>The notes of the owner.</summary>
        IList<IDbNote> GetNotes(IDbDataObject owner);

        /// <summary>The number of the owner's notes; includeEmpty false counts only notes with text.</summary>
        int GetNotesCount(IDbDataObject owner, bool includeEmpty);
    }
}
