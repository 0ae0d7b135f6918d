namespace FTM.Shared
{
    /// <summary>An item of a people filter, with the title it is shown under.</summary>
    public interface IFilterItem
    {
        string FilterTitle { get; }
    }
}
