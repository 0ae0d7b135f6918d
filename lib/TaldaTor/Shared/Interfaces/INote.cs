/*
 * A note is typed text that can be edited, can be marked private and can be compared for equality.
 */
using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A note.</summary>
    public interface INote : IIdentifiable<NoteID>, IEquatable<INote>
    {
        NoteType Type { get; }
        string Text { get; set; }
        bool IsPrivate { get; set; }
    }
}
