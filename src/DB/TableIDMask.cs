using System;

namespace FTM.Data.DB
{
    /// <summary>
    /// A set of tables, one bit per table: bit n (1L &lt;&lt; n) stands for the table whose
    /// LinkTableID is n. A dynamic filter item names the tables whose changes make its result stale.
    /// </summary>
    [Flags]
    public enum TableIDMask : long
    {
        None = 0,
    }
}
