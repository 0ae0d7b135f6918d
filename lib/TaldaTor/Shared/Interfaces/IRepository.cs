namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A repository holding sources.</summary>
    public interface IRepository : IIdentifiable<RepositoryID>
    {
        string Name { get; set; }
    }
}
