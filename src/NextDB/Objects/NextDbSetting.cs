using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A row of the Settings table (read and written by name through DbSettingsManager).</summary>
    public class NextDbSetting : NextDbRecord
    {
        internal NextDbSetting(DbSettingsManager manager)
            : base(manager)
        {
        }

        public string Name { get => GetString(1); set => Set(1, value); }

        public string Value { get => GetString(2); set => Set(2, value); }
    }
}
