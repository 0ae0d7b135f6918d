namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The kind of a publication.</summary>
    public enum PublicationCategory
    {
        Unknown = 0,
        Book = 1,
        Chart = 2,
        Report = 3,
    }
}
