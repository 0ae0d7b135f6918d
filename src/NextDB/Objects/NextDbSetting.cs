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
    }
}
