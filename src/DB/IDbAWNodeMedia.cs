namespace FTM.Data.DB
{
    /// <summary>A file of an album-walk node.</summary>
    public interface IDbAWNodeMedia : IDbDataObject
    {
        /// <summary>The name of the file under the Albums folder of the tree's media folder.</summary>
        string FileName { get; }
    }
}
