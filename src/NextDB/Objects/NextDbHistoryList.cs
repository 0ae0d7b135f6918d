/*
 * Reads a HistoryList row; every property is read-only, and the date in column 5 comes through the
 * typed Get as a DateTime rather than as an integer.
 */
using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A history entry row.</summary>
    public class NextDbHistoryList : NextDbRecord, IDbHistoryList
    {
        internal NextDbHistoryList(DbHistoryListManager manager)
            : base(manager)
        {
        }

        public string ActionTitle => GetString(1);

        public string ActionDescription => GetString(2);

        public int ChangedObjectID => GetInt(3);

        public int ChangedObjectType => GetInt(4);

        public DateTime HistoryDate => Get<DateTime>(5);
    }
}
