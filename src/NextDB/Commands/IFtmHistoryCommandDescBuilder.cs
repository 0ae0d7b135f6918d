namespace FTM.Data.NextDB.Commands
{
    /// <summary>
    /// Describes added, edited and deleted records of one table for the history. Its methods
    /// (GetDescriptionForAdd/Edit/Delete) take the DB layer's IDbDataObject and join when that exists.
    /// </summary>
    public interface IFtmHistoryCommandDescBuilder
    {
    }
}
