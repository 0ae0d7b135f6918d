namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The short source view of a master source.</summary>
    public interface ISource : IIdentifiable<SourceID>
    {
        SourceID PID { get; }
        string Title { get; set; }
        string CallNumber { get; set; }
        string Comments { get; set; }
        IRepository Repository { get; set; }
    }
}
