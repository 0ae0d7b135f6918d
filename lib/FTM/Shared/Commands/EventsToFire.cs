using System;

namespace FTM.Shared.Commands
{
    /// <summary>What the UI must refresh after a command was executed, undone or redone.</summary>
    [Flags]
    public enum EventsToFire
    {
        None = 0,
        ChangedPerson = 1,
        ChangedPersonMedia = 2,
        ImageChanged = 4,
        PhotoHIdChanged = 8,
        RefreshColorCodingData = 16,
    }
}
