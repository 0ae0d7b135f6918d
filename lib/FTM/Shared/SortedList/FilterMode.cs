namespace FTM.Shared.SortedList
{
    /// <summary>How a sorted list applies its list of filtered ids.</summary>
    public enum FilterMode
    {
        /// <summary>No filtering: every row.</summary>
        None,
        /// <summary>Only the listed ids.</summary>
        Include,
        /// <summary>Every row except the listed ids.</summary>
        Exclude,
        /// <summary>The listed ids are added to those already filtered.</summary>
        Union,
        /// <summary>Only ids both listed and already filtered.</summary>
        Intersection
    }
}
