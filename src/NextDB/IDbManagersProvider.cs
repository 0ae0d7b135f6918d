/*
 * Exposes one manager per table of the tree database, typed as interfaces, together with whether
 * the tree was opened read-only. IFtmDatabaseNext extends this interface and FtmDatabaseNext
 * implements it, so code can reach any table's manager without depending on the concrete database
 * class.
 */
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB
{
    /// <summary>The managers of the tree database's tables.</summary>
    public interface IDbManagersProvider
    {
        /// <summary>
        /// In FtmDatabaseNext this is fixed by the constructor, and CheckWritable throws when it is
        /// true.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// In FtmDatabaseNext each manager is created once in the constructor, so repeated reads of
        /// a property return the same manager object.
        /// </summary>
        IDbPersonManager DbPersonManager { get; }
        IDbFactManager DbFactManager { get; }
        IDbFactTypeManager DbFactTypeManager { get; }
        IDbRelationshipManager DbRelationshipManager { get; }
        IDbChildRelationshipManager DbChildRelationshipManager { get; }
        IDbPersonExternalManager DbPersonExternalManager { get; }
        IDbPlaceManager DbPlaceManager { get; }
        IDbMasterSourceManager DbMasterSourceManager { get; }
        IDbCitationManager DbCitationManager { get; }
        IDbCitationLinkManager DbCitationLinkManager { get; }
        IDbRepositoryManager DbRepositoryManager { get; }
        IDbPublicationManager DbPublicationManager { get; }
        IDbMediaFileManager DbMediaFileManager { get; }
        IDbMediaLinkManager DbMediaLinkManager { get; }
        IDbMediaFileOriginalManager DbMediaFileOriginalManager { get; }
        IDbAWNodeManager DbAwNodeManager { get; }
        IDbAWNodeMediaManager DbAwNodeMediaManager { get; }
        IDbNoteManager DbNoteManager { get; }
        IDbTaskManager DbTaskManager { get; }
        IDbTagManager DbTagManager { get; }
        IDbTagLinkManager DbTagLinkManager { get; }
        IDbWebLinkManager DbWebLinkManager { get; }
        IDbStickyNoteManager DbStickyNoteManager { get; }
        IDbDynamicFilterManager DbDynamicFilterManager { get; }
        IDbDynamicFilterItemManager DbDynamicFilterItemManager { get; }
        IDbSettingsManager DbSettingsManager { get; }
        IDbHistoryListManager DbHistoryListManager { get; }
    }
}
