using System;

namespace FTM.Data.CommandDescription
{
    [Flags]
    public enum CommandDescriptionBehavior
    {
        /// <summary>
        ///  no don't ignore concatenation command description
        /// </summary>
        Default = 0,
        /// <summary>
        /// don't concatenate "command description that belongs to command citation
        /// </summary>
        IgnoreOwnedByCitation = 1 << 0,
        /// <summary>
        /// All six low bits are set, so the value is 63. Invalid is the next bit, 64.
        /// </summary>
        IgnoreAllCommands = (1 << 6) - 1,
        Invalid = 1 << 6
    }
}
