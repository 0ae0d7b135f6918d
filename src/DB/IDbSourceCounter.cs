namespace FTM.Data.DB
{
    /// <summary>A row that knows how many citations it has.</summary>
    public interface IDbSourceCounter
    {
        int SourceCount { get; }
    }
}
