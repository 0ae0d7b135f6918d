/*
 * Reads an AwNode row by column position: column 1 names the media file, and column 2 holds the
 * album payload as text.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>The album-walk node of a media file.</summary>
    public class NextDbAWNode : NextDbRecord, IDbAWNode
    {
        internal NextDbAWNode(DbAWNodeManager manager)
            : base(manager)
        {
        }

        public int MediaFileID
        {
            get => GetInt(1);
            internal set => Set(1, value);
        }

        public string Payload => GetString(2);
    }
}
