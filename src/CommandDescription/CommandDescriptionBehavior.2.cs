/*
 * Bit flags combined with |; IgnoreAllCommands sets bits 0 to 5 (value 63), so it includes
 * IgnoreOwnedByCitation (1), while Invalid is bit 6 (64) and lies outside it.
 */
using System;

namespace FTM.Data.CommandDescription
{
    [Flags]
    public enum CommandDescriptionBehavior
    {
        Default = 0,
        IgnoreOwnedByCitation = (1 << 0),
        IgnoreAllCommands = (1 << 0) |
            (1 << 1) |
            (1 << 2) |
            (1 << 3) |
            (1 << 4) |
            (1 << 5),
        Invalid = 1 << 6
    }
}
