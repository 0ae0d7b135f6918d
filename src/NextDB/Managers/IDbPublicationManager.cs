using System.Collections.Generic;
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The publications (books, charts, reports) of the tree.</summary>
    public interface IDbPublicationManager
    {
        int ObjectsCount { get; }

        /// <summary>A new publication created now, not saved until Save (or InitializeDbPublicationWithPublicationData).</summary>
        IDbPublication CreatePublication();

        /// <summary>Copies the data (when not null) into the row and saves it.</summary>
        void InitializeDbPublicationWithPublicationData(IDbPublication dest, PublicationData src);

        IDbPublication Get(int id);

        IList<IDbPublication> GetAll();

        void RemoveObject(IDbDataObject publication);
    }
}
