using System;
using System.Collections.Generic;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB
{
    public static partial class NextDbUtil
    {
        /// <summary>The LinkTableID of the Person table, as tag and link rows name it.</summary>
        public const int Person = 1;

        /// <summary>The LinkTableID of the MediaFile table, as tag and link rows name it.</summary>
        public const int MediaFile = 13;

        /// <summary>The LinkTableID of the Task table, as tag and link rows name it.</summary>
        public const int Task = 9;

        /// <summary>The tables of the tree file by LinkTableID (a link row's TableId).</summary>
        public static DataObjectTables DataObjects { get; } = new DataObjectTables();

        /// <summary>The LinkTableID of the table of that name (case-insensitive), or 0 when no such table is known.</summary>
        public static int GetTableID(string tableName)
        {
            foreach (NextDbTable table in NextDbTable.All)
                if (string.Equals(table.TableName, tableName, StringComparison.OrdinalIgnoreCase))
                    return table.LinkTableID;
            return 0;
        }

        /// <summary>Looks tables up by LinkTableID.</summary>
        public sealed class DataObjectTables
        {
            internal DataObjectTables()
            {
            }

            /// <summary>The table of a LinkTableID; throws KeyNotFoundException for an unknown id.</summary>
            public DataObjectInfo this[int linkTableId]
            {
                get
                {
                    NextDbTable table = NextDbTable.FromLinkTableID(linkTableId);
                    if (table == null) throw new KeyNotFoundException("No table has LinkTableID " + linkTableId + ".");
                    return new DataObjectInfo(table);
                }
            }
        }

        /// <summary>One kind of stored object: its table.</summary>
        public sealed class DataObjectInfo
        {
            internal DataObjectInfo(NextDbTable table) => Table = table;

            public NextDbTable Table { get; }
        }
    }
}
