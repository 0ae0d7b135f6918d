namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The DynamicFilter table: [1] Name, [2] Type (DynamicFilterType), [3] RootPersonID,
    /// [4] Colors (ARGB values joined by ';'), [5] IsFroze.
    /// </summary>
    public static class NextDbDynamicFilterMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("DynamicFilter", 18,
            "Name:s", "Type:i", "RootPersonID:i", "Colors:s", "IsFroze:b");
    }

    /// <summary>
    /// The DynamicFilterItem table: [1] FilterID, [2] FilterItemJson, [3] FilterItemSQL,
    /// [4] OperationID, [5] IncludeID, [6] IncludeFilter, [7] OrderNum, [8] ParentItem, [9] TableIDMask.
    /// </summary>
    public static class NextDbDynamicFilterItemMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("DynamicFilterItem", 19,
            "FilterID:i", "FilterItemJson:s", "FilterItemSQL:s", "OperationID:i", "IncludeID:i", "IncludeFilter:i",
            "OrderNum:i", "ParentItem:i", "TableIDMask:l");
    }
}
