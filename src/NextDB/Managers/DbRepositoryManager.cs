/*
 * Manages the Repository table, and copies repository fields to and from RepositoryData. Records
 * from CreateRepository are unsaved until InitializeDbRepositoryWithRepositoryData saves them. On
 * removal, every master source that points at the repository is detached and saved first. Then the
 * repository's linked rows go, and finally the row itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The Repository table.</summary>
    public class DbRepositoryManager : DbDataManager<NextDbRepository>, IDbRepositoryManager
    {
        public DbRepositoryManager(FtmDatabaseNext database)
            : base(database, NextDbRepositoryMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbRepository(this);

        public event EventHandler<DataEventArgs> RepositorySaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public int RepositoryCount => Count;

        /// <summary>
        /// Only the name is set, and the record is not saved.
        /// </summary>
        public IDbRepository CreateRepository(string name)
        {
            NextDbRepository repository = Create();
            repository.Name = name;
            return repository;
        }

        /// <summary>
        /// With null src, dest is only saved, and its current fields are kept.
        /// </summary>
        public void InitializeDbRepositoryWithRepositoryData(IDbRepository dest, RepositoryData src)
        {
            if (src != null)
            {
                dest.Name = src.Name;
                dest.Address = src.Address;
                dest.Phone = src.Phone;
                dest.Email = src.Email;
            }
            dest.Save();
        }

        /// <summary>Copies the row's fields into the data.</summary>
        public static void InitializeRepositoryDataWithDbRepository(RepositoryData dest, IDbRepository src)
        {
            // The reverse copy in InitializeDbRepositoryWithRepositoryData does not write ID.
            dest.ID = src.ID;
            dest.Name = src.Name;
            dest.Address = src.Address;
            dest.Phone = src.Phone;
            dest.Email = src.Email;
        }

        /// <summary>True for null data and for data whose fields are all empty or blank.</summary>
        public static bool RepositoryDataIsEmpty(RepositoryData data)
        {
            return data == null ||
                   (string.IsNullOrWhiteSpace(data.Name) && string.IsNullOrWhiteSpace(data.Address) &&
                    string.IsNullOrWhiteSpace(data.Phone) && string.IsNullOrWhiteSpace(data.Email));
        }

        IDbRepository IDbRepositoryManager.Get(RepositoryID id) => Get((int)id);

        IList<IDbRepository> IDbRepositoryManager.GetAll() => GetAll().Cast<IDbRepository>().ToList();

        public Task<IDbUpdatableRepositorySortedList> GetSortedByName(bool ascending)
        {
            // The list is built right away and wrapped in a completed task.
            return Task.FromResult<IDbUpdatableRepositorySortedList>(new DbRepositorySortedList(this, ascending));
        }

        public new void RemoveObject(IDbDataObject repository)
        {
            // Anything that is not a valid NextDbRepository is ignored completely, with no cleanup
            // and no base removal.
            if (!(repository is NextDbRepository record) || !record.IsValid) return;
            // Each master source that names this repository gets RepositoryID 0 and is saved, so
            // none is left holding the removed id.
            foreach (IDbMasterSource source in Database.DbMasterSourceManagerImpl.GetByRepository(record.ID))
            {
                source.RepositoryID = 0;
                source.Save();
            }
            FactOwner.RemoveAllLinked(record);
            base.RemoveObject(record);
        }
    }
}
