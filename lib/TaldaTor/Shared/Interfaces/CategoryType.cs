namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The kind of object a category belongs to.</summary>
    public enum CategoryType
    {
        Media = 0,
        Task = 1,
    }
}
