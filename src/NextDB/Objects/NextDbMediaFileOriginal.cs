using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>Marks a media file whose original was backed up before an edit.</summary>
    public class NextDbMediaFileOriginal : NextDbRecord, IDbMediaFileOriginal
    {
        internal NextDbMediaFileOriginal(DbMediaFileOriginalManager manager)
            : base(manager)
        {
        }

        public int MediaFileID
        {
            get => GetInt(1);
            internal set => Set(1, value);
        }

        /// <summary>The hash of the original file, when the backup recorded one.</summary>
        internal string FileHash
        {
            get => GetString(2);
            set => Set(2, value);
        }

        public void Remove() => Manager.RemoveObject(this);
    }
}
