/*
 * Maps a FactType row onto read-write properties by column position 1 to 6; the ChangeDate column
 * (7) has no property.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A fact type row (table FactType).</summary>
    public class NextDbFactType : NextDbRecord, IDbFactType
    {
        internal NextDbFactType(DbFactTypeManager manager)
            : base(manager)
        {
        }

        public string Name { get => GetString(1); set => Set(1, value); }

        public string ShortName { get => GetString(2); set => Set(2, value); }

        public string Abbreviation { get => GetString(3); set => Set(3, value); }

        public string Tag { get => GetString(4); set => Set(4, value); }

        /// <summary>
        /// Column 5 stores the class as an integer, and the setter writes it back through an int
        /// cast.
        /// </summary>
        public FactTypeClass FactClass { get => GetInt(5); set => Set(5, (int)value); }

        public string SentenceFormat { get => GetString(6); set => Set(6, value); }
    }
}
