/*
 * Wraps one PersonExternal row, which pairs a person with an outside service and that service's
 * id.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A person's id in an outside service (table PersonExternal).</summary>
    public class NextDbPersonExternal : NextDbRecord
    {
        internal NextDbPersonExternal(DbPersonExternalManager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// The person and the service can be set only inside this assembly; the external id can be
        /// changed publicly.
        /// </summary>
        public int PersonID { get => GetInt(1); internal set => Set(1, value); }

        public int ExternalSource { get => GetInt(2); internal set => Set(2, value); }

        public string ExternalID { get => GetString(3); set => Set(3, value); }
    }
}
