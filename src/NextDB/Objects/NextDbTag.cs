/*
 * Wraps one Tag row, mapping columns 1 to 6 onto name, the link table id of the table it tags,
 * parent tag, system flag, optional colour and emphasis. TableId and IsSystem can be set only
 * inside this assembly.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A named tag of one table.</summary>
    public class NextDbTag : NextDbRecord, IDbTag
    {
        internal NextDbTag(DbTagManager manager)
            : base(manager)
        {
        }

        public string Name
        {
            get => GetString(1);
            set => Set(1, value);
        }

        public int TableId
        {
            get => GetInt(2);
            internal set => Set(2, value);
        }

        /// <summary>The tag this one was created under (0: none).</summary>
        internal int ParentID
        {
            get => GetInt(3);
            set => Set(3, value);
        }

        public bool IsSystem
        {
            get => GetBool(4);
            internal set => Set(4, value);
        }

        public int? Color
        {
            // A null column means no colour; otherwise the value must be a boxed int, as FromDb
            // returns for an "i" column, or the cast throws.
            get => (int?)Data[5];
            set => Set(5, value);
        }

        public bool Emphasize
        {
            get => GetBool(6);
            set => Set(6, value);
        }
    }
}
