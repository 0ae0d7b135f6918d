using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The master sources of the tree.</summary>
    public interface IDbMasterSourceManager
    {
        event EventHandler<DataEventArgs> SourceSaved;

        int ObjectsCount { get; }

        /// <summary>A new master source with that title, not saved until Save (or InitializeDbMasterSourceWithMasterSourceData).</summary>
        IDbMasterSource CreateMasterSource(string title);

        /// <summary>Copies the data (when not null) into the row and saves it.</summary>
        void InitializeDbMasterSourceWithMasterSourceData(IDbMasterSource dest, MasterSourceData src);

        IDbMasterSource Get(SourceID id);

        IList<IDbMasterSource> GetAll();

        /// <summary>Removes the master source with its citations and the rows that belong to it (media links, notes...).</summary>
        void RemoveObject(IDbDataObject masterSource);

        /// <summary>The master sources sorted by their text in that format; the list follows later changes.</summary>
        Task<IDbUpdatableMasterSourceSortedList> GetSortedByTitle(FormatInfo formatter, bool ascending);

        /// <summary>The ids of the master sources the media file is linked to, or null when there are none.</summary>
        IList<int> GetObjectIDsWhichContainsMedia(int mediaId);

        /// <summary>The ids of the citations of master sources that the media file is linked to, or null when there are none.</summary>
        IList<int> GetAssociatedSourceObjectIDsWhichContainsMedia(int mediaId);
    }
}
