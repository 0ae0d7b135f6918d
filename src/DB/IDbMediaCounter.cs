namespace FTM.Data.DB
{
    /// <summary>A row that counts the media attached to it.</summary>
    public interface IDbMediaCounter
    {
        /// <summary>Media attached to the row itself.</summary>
        int MediaDirectlyLinkedCount { get; }

        /// <summary>Media attached to the row or to the rows that belong to it.</summary>
        int MediaLinkedCount { get; }
    }
}
