using System;
using System.Collections.Generic;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The items (conditions) of the dynamic filters and the fixed person lists some of them own.</summary>
    public interface IDbDynamicFilterItemManager
    {
        IDbDynamicFilterItem Get(int id);

        void RemoveObject(IDbDataObject obj);

        /// <summary>Stores a new item, last in its filter's order; returns its id.</summary>
        int AddDynamicFilterItem(int filterId, string json, string sql, int operationID, int includeID, int includeFilter,
            long invalidatingTables, int parent);

        void UpdateDynamicFilterItem(int itemId, int filterId, string json, string sql, int operationID, int includeID,
            int includeFilter, int orderNum, int parent, TableIDMask invalidatingTables);

        /// <summary>The items of a filter, in id order.</summary>
        IList<IDbDynamicFilterItem> GetAllItemsForFilter(int filterId);

        /// <summary>The JSON of a filter's items in their order, as one JSON array.</summary>
        object GetFilterItemJSON(int filterId);

        /// <summary>Makes FilterItemList_{itemId} hold the persons of the filter oldFilterId.</summary>
        void CopyFilterItemList(int oldFilterId, int itemId);

        /// <summary>Drops the item's person list FilterItemList_{itemId}.</summary>
        void RemoveFilterList(int itemId);
    }
}
