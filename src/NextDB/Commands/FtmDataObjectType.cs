namespace FTM.Data.NextDB.Commands
{
    /// <summary>
    /// The kind of object an owner node of a history text names, where no command owner fits;
    /// the values are the tables' LinkTableIDs.
    /// </summary>
    public enum FtmDataObjectType
    {
        /// <summary>A citation.</summary>
        Source = 7,
        Tag = 14,
    }
}
