namespace FTM.Data.NextDB.Commands
{
    /// <summary>The history text of one stored change: title and description as command-node strings.</summary>
    public interface IFtmHistoryCommandDesc
    {
        string Title { get; }
        string Description { get; }
    }
}
