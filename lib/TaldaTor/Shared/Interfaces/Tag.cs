/*
 * Holds a tag's stored fields as settable properties; Color stays null unless a value is assigned.
 */
namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a tag.</summary>
    public class Tag
    {
        public TagID ID { get; set; }
        public string Name { get; set; }
        public int? Color { get; set; }
        public bool Emphasize { get; set; }
        public bool IsSystem { get; set; }
    }
}
