/*
 * Exposes one Repository row through typed properties for its columns 1 to 4: name, address, phone
 * and email. The associated master sources are looked up from the master source manager by this
 * row's ID.
 */
using System.Collections.Generic;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A repository row.</summary>
    public class NextDbRepository : NextDbRecord, IDbRepository
    {
        internal NextDbRepository(DbRepositoryManager manager)
            : base(manager)
        {
        }

        public string Name { get => GetString(1); set => Set(1, value); }

        public string Address { get => GetString(2); set => Set(2, value); }

        public string Phone { get => GetString(3); set => Set(3, value); }

        public string Email { get => GetString(4); set => Set(4, value); }

        /// <summary>
        /// Not cached: each read calls GetByRepository again with this row's ID and returns a new
        /// list.
        /// </summary>
        public IList<IDbMasterSource> AssociatedMasterSources => Manager.Database.DbMasterSourceManagerImpl.GetByRepository(ID);
    }
}
