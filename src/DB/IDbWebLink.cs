namespace FTM.Data.DB
{
    /// <summary>A web address of an owner row.</summary>
    public interface IDbWebLink : IDbLinkObject
    {
        string Url { get; set; }

        string Title { get; set; }
    }
}
