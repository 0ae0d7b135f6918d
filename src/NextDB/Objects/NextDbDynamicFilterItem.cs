/*
 * Maps a DynamicFilterItem row onto read-write properties, each one a column by position from 1 to
 * 9; the mask is the only 64-bit column.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A dynamic filter item row.</summary>
    public class NextDbDynamicFilterItem : NextDbRecord, IDbDynamicFilterItem
    {
        internal NextDbDynamicFilterItem(DbDynamicFilterItemManager manager)
            : base(manager)
        {
        }

        public int FilterID
        {
            get => GetInt(1);
            set => Set(1, value);
        }

        /// <summary>
        /// The item is kept both as JSON and as SQL text; the two setters are independent, so
        /// nothing here keeps them in step.
        /// </summary>
        public string FilterItemJson
        {
            get => GetString(2);
            set => Set(2, value);
        }

        public string FilterItemSQL
        {
            get => GetString(3);
            set => Set(3, value);
        }

        public int OperationID
        {
            get => GetInt(4);
            set => Set(4, value);
        }

        public int IncludeID
        {
            get => GetInt(5);
            set => Set(5, value);
        }

        public int IncludeFilter
        {
            get => GetInt(6);
            set => Set(6, value);
        }

        public int OrderNum
        {
            get => GetInt(7);
            set => Set(7, value);
        }

        public int ParentItem
        {
            get => GetInt(8);
            set => Set(8, value);
        }

        public TableIDMask TableIDMask
        {
            // A null column reads as an empty mask (0); a stored value is unboxed as a long, so
            // the column must hold a boxed long, which is what the setter writes.
            get => (TableIDMask)(Data[9] == null ? 0L : (long)Data[9]);
            set => Set(9, (long)value);
        }
    }
}
