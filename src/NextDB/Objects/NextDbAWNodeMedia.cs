/*
 * Reads an AwNodeMedia row; only the file name in column 2 is exposed, and the node id in column 1
 * has no property.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A file of an album-walk node.</summary>
    public class NextDbAWNodeMedia : NextDbRecord, IDbAWNodeMedia
    {
        internal NextDbAWNodeMedia(DbAWNodeMediaManager manager)
            : base(manager)
        {
        }

        public string FileName => GetString(2);
    }
}
