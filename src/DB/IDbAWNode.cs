namespace FTM.Data.DB
{
    /// <summary>The album-walk node of a media file.</summary>
    public interface IDbAWNode : IDbDataObject
    {
        /// <summary>The album, as a JSON object of property names to values.</summary>
        string Payload { get; }
    }
}
