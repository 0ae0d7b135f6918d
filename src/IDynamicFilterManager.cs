namespace FTM.Data
{
    /// <summary>The dynamic filters (color coding, person groups) of a tree, as the data manager hands them out.</summary>
    public interface IDynamicFilterManager
    {
    }
}
