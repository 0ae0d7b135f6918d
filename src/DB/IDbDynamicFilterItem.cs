namespace FTM.Data.DB
{
    /// <summary>
    /// One condition of a dynamic filter. FilterItemSQL is a query whose first column yields
    /// person ids; the filter runs its items in OrderNum order.
    /// </summary>
    public interface IDbDynamicFilterItem : IDbDataObject
    {
        int FilterID { get; }

        /// <summary>The condition as the filter editor describes it (JSON with a "Type").</summary>
        string FilterItemJson { get; }

        string FilterItemSQL { get; }

        /// <summary>0: the item's persons are added to the result (OR); 1: the result keeps only them (AND).</summary>
        int OperationID { get; }

        /// <summary>1 when the item owns a fixed person list, the table FilterItemList_{ID}.</summary>
        int IncludeID { get; }

        /// <summary>Above zero the item includes its persons; zero or less excludes them.</summary>
        int IncludeFilter { get; }

        int OrderNum { get; set; }

        int ParentItem { get; }

        /// <summary>The tables whose changes make the item's result stale.</summary>
        TableIDMask TableIDMask { get; }
    }
}
