using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The repositories of the tree.</summary>
    public interface IDbRepositoryManager
    {
        event EventHandler<DataEventArgs> RepositorySaved;

        int RepositoryCount { get; }

        /// <summary>A new repository with that name, not saved until Save (or InitializeDbRepositoryWithRepositoryData).</summary>
        IDbRepository CreateRepository(string name);

        /// <summary>Copies the data (when not null) into the row and saves it.</summary>
        void InitializeDbRepositoryWithRepositoryData(IDbRepository dest, RepositoryData src);

        IDbRepository Get(RepositoryID id);

        IList<IDbRepository> GetAll();

        /// <summary>The repositories sorted by name; the list follows later changes.</summary>
        Task<IDbUpdatableRepositorySortedList> GetSortedByName(bool ascending);

        /// <summary>Removes the repository and the rows that belong to it; the master sources kept there get no repository.</summary>
        void RemoveObject(IDbDataObject repository);
    }
}
