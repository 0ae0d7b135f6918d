namespace FTM.Data.DB
{
    /// <summary>A tag attached to a row.</summary>
    public interface IDbTagLink : IDbLinkObject
    {
        int TagId { get; }
    }
}
