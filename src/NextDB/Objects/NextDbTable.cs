/*
 * Describes one SQLite table of the tree file and converts values between .NET and SQLite. The
 * constructor parses "Name:type" specs into parallel name and type arrays with ID at position 0,
 * builds a case-insensitive name index and registers the table in a static map keyed by link table
 * id. That map lets a table be found from the id stored in link rows. CreateDefaults,
 * ToDictionary, FromDb and CreateSql all index columns the same way as Columns, so a row's
 * object[] must follow that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// One table of the tree file: its name, the id that link rows use for it (LinkTableID) and
    /// its columns in order. Column 0 is always ID; a column is written "Name:type" with the
    /// type i (int), l (long), s (text), b (bool), d (double), t (date and time), x (bytes).
    /// </summary>
    public sealed class NextDbTable
    {
        /// <summary>
        /// Shared by every instance and guarded by locking on itself; a table constructed later
        /// with the same link table id replaces the earlier one.
        /// </summary>
        private static readonly Dictionary<int, NextDbTable> _byLinkId = new Dictionary<int, NextDbTable>();
        /// <summary>
        /// Lookups ignore case, so IndexOf("personid") finds "PersonID".
        /// </summary>
        private readonly Dictionary<string, int> _index = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public NextDbTable(string tableName, int linkTableId, params string[] columns)
        {
            TableName = tableName;
            LinkTableID = linkTableId;
            var names = new List<string> { "ID" };
            var types = new List<Type> { typeof(int) };
            foreach (string column in columns)
            {
                // For example, "Nature:i" splits into "Nature" and "i". A spec without a colon, or
                // with an unknown code, becomes a text column.
                string[] parts = column.Split(':');
                names.Add(parts[0]);
                types.Add(ParseType(parts.Length > 1 ? parts[1] : "s"));
            }
            Columns = names.ToArray();
            ColumnTypes = types.ToArray();
            // If two columns share a name, the later position wins in the index.
            for (int i = 0; i < Columns.Length; i++) _index[Columns[i]] = i;
            // Registration happens in the constructor, so All and FromLinkTableID see only tables
            // already constructed.
            lock (_byLinkId) _byLinkId[linkTableId] = this;
        }

        public string TableName { get; }

        public int LinkTableID { get; }

        public string[] Columns { get; }

        public Type[] ColumnTypes { get; }

        public static IEnumerable<NextDbTable> All
        {
            // Returns a copy so callers can enumerate it while other threads register tables.
            get { lock (_byLinkId) return _byLinkId.Values.ToList(); }
        }

        public static NextDbTable FromLinkTableID(int linkTableId)
        {
            lock (_byLinkId) return _byLinkId.TryGetValue(linkTableId, out var table) ? table : null;
        }

        /// <summary>The position of a column, or -1 when the table has none of that name.</summary>
        public int IndexOf(string column) => _index.TryGetValue(column, out int i) ? i : -1;

        public object[] CreateDefaults()
        {
            var values = new object[Columns.Length];
            // ID starts at 0, and int and bool columns start at 0 and false. Every other column
            // (text, long, double, date, bytes) stays null.
            values[0] = 0;
            for (int i = 1; i < values.Length; i++)
            {
                Type t = ColumnTypes[i];
                if (t == typeof(int)) values[i] = 0;
                else if (t == typeof(bool)) values[i] = false;
            }
            return values;
        }

        /// <summary>Column name to value, as the history builders read a row.</summary>
        public IDictionary<string, object> ToDictionary(object[] values)
        {
            if (values == null) return null;
            var result = new Dictionary<string, object>();
            // The values array must have at least Columns.Length entries; fewer throws
            // IndexOutOfRangeException, and extra entries are ignored.
            for (int i = 0; i < Columns.Length; i++) result[Columns[i]] = values[i];
            return result;
        }

        /// <summary>A value read from SQLite, given the column's type.</summary>
        public object FromDb(int column, object value)
        {
            // SQL NULL becomes null for every column type, including int and bool.
            if (value == null || value is DBNull) return null;
            Type t = ColumnTypes[column];
            if (t == typeof(int)) return Convert.ToInt32(value);
            if (t == typeof(long)) return Convert.ToInt64(value);
            // Booleans are stored as integers, and any nonzero value reads as true.
            if (t == typeof(bool)) return Convert.ToInt64(value) != 0;
            if (t == typeof(double)) return Convert.ToDouble(value);
            // Dates are stored as tick counts and always come back with DateTimeKind.Utc.
            if (t == typeof(DateTime)) return new DateTime(Convert.ToInt64(value), DateTimeKind.Utc);
            if (t == typeof(byte[])) return value as byte[];
            return Convert.ToString(value);
        }

        /// <summary>A value as it is written to SQLite.</summary>
        public static object ToDb(object value)
        {
            switch (value)
            {
                // Mirrors FromDb: null becomes DBNull, a bool becomes 1 or 0, a DateTime becomes
                // UTC ticks and an enum becomes a long. Ints, longs, strings, doubles and byte
                // arrays pass through unchanged.
                case null: return DBNull.Value;
                case bool b: return b ? 1 : 0;
                // ToUniversalTime treats a DateTime of kind Unspecified as local time before
                // converting.
                case DateTime d: return d.ToUniversalTime().Ticks;
                case Enum e: return Convert.ToInt64(e);
                default: return value;
            }
        }

        internal string CreateSql()
        {
            // ID comes from SQLite's autoincrement. IF NOT EXISTS leaves an existing table
            // unaltered, so columns added to the spec later are not added to an older file.
            var columns = new List<string> { "ID INTEGER PRIMARY KEY AUTOINCREMENT" };
            // Column names are bracketed so names that are SQL keywords still work.
            for (int i = 1; i < Columns.Length; i++)
                columns.Add("[" + Columns[i] + "] " + SqlType(ColumnTypes[i]));
            return "CREATE TABLE IF NOT EXISTS [" + TableName + "] (" + string.Join(", ", columns) + ")";
        }

        private static string SqlType(Type t)
        {
            if (t == typeof(string)) return "TEXT";
            if (t == typeof(double)) return "REAL";
            if (t == typeof(byte[])) return "BLOB";
            // Int, long, bool and DateTime (stored as ticks) all share INTEGER.
            return "INTEGER";
        }

        private static Type ParseType(string code)
        {
            switch (code)
            {
                case "i": return typeof(int);
                case "l": return typeof(long);
                case "b": return typeof(bool);
                case "d": return typeof(double);
                case "t": return typeof(DateTime);
                case "x": return typeof(byte[]);
                default: return typeof(string);
            }
        }
    }
}
