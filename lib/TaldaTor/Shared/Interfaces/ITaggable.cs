namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns tags. (Its member Tags (TagManager) comes with the domain managers.)</summary>
    public interface ITaggable
    {
    }
}
