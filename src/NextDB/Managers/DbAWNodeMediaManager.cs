/*
 * Lists the file rows that belong to one album-walk node, selected by NodeID.
 */
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The AwNodeMedia table: the files (FileName) of an album-walk node (NodeID).</summary>
    public class DbAWNodeMediaManager : DbDataManager<NextDbAWNodeMedia>, IDbAWNodeMediaManager
    {
        public DbAWNodeMediaManager(FtmDatabaseNext database)
            : base(database, NextDbAwNodeMediaMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbAWNodeMedia(this);

        /// <summary>
        /// The rows are copied into a list when the method is called, so later changes to the table
        /// do not alter a result already returned.
        /// </summary>
        public IEnumerable<IDbAWNodeMedia> GetNodeMedia(int nodeId) => Where("NodeID = @p0", nodeId).Cast<IDbAWNodeMedia>().ToList();
    }
}
