namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A tag that can be put on media and tasks.</summary>
    public interface ITag : IIdentifiable<TagID>
    {
        string Name { get; set; }
        int? Color { get; set; }
        bool Emphasize { get; set; }
        bool IsSystem { get; }
    }
}
