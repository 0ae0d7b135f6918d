/*
 * Keeps at most one backed-up-original row per media file: Insert returns any existing row for
 * that media file id, otherwise it saves a new row with the given hash. Lookups take the first row
 * whose MediaFileID matches.
 */
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The MediaFileOriginal table: one row per media file whose original was backed up.</summary>
    public class DbMediaFileOriginalManager : DbDataManager<NextDbMediaFileOriginal>, IDbMediaFileOriginalManager
    {
        public DbMediaFileOriginalManager(FtmDatabaseNext database)
            : base(database, NextDbMediaFileOriginalMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbMediaFileOriginal(this);

        public IDbMediaFileOriginal GetByMediaFileId(int mediaFileId) => Where("MediaFileID = @p0", mediaFileId).FirstOrDefault();

        public IDbMediaFileOriginal Insert(int mediaFileId, string fileHash)
        {
            var existing = GetByMediaFileId(mediaFileId);
            // An existing row is returned unchanged even when fileHash differs from its stored
            // hash.
            if (existing != null) return existing;
            NextDbMediaFileOriginal row = Create();
            row.MediaFileID = mediaFileId;
            row.FileHash = fileHash;
            row.Save();
            return row;
        }
    }
}
