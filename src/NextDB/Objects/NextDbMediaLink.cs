/*
 * Wraps one MediaLink row, which ties a media file to an owner row whose link columns the base
 * class handles.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A media file attached to an owner row.</summary>
    public class NextDbMediaLink : NextDbOwnedRecord, IDbMediaLink
    {
        internal NextDbMediaLink(DbMediaLinkManager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// Column 3 follows the inherited LinkID and LinkTableID columns.
        /// </summary>
        public int MediaFileID
        {
            get => GetInt(3);
            internal set => Set(3, value);
        }

        public int FileOrder
        {
            get => GetInt(4);
            set => Set(4, value);
        }
    }
}
