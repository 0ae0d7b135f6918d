/*
 * Looks up the album-walk node of a media file by its MediaFileID column.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The AwNode table: the album-walk node of a media file (MediaFileID) with its album (Payload).</summary>
    public class DbAWNodeManager : DbDataManager<NextDbAWNode>, IDbAWNodeManager
    {
        public DbAWNodeManager(FtmDatabaseNext database)
            : base(database, NextDbAwNodeMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbAWNode(this);

        /// <summary>
        /// A null media gives null. Otherwise the first row for the media's id is returned; if
        /// there is none, a new node from Create with MediaFileID set is returned, so a non-null
        /// media never gets null.
        /// </summary>
        public IDbAWNode GetNode(IMedia media)
        {
            if (media == null) return null;
            var rows = Where("MediaFileID = @p0", (int)media.ID);
            if (rows.Count > 0) return rows[0];
            NextDbAWNode empty = Create();
            empty.MediaFileID = media.ID;
            return empty;
        }
    }
}
