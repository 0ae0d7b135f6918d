/*
 * Implements IMediaBackuper for media with no file name, so all queries report no backup: an empty
 * path, no existing backup and a delete flag fixed at false. DeleteBackup with fileOnly false is
 * the only call that changes data, removing the media's original-file record. Temporary paths use
 * a counter shared by all instances.
 */
using FTM.Data.NextDB.Managers;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// For not URL-based photos
    /// </summary>
    public class EmptyNameMediaBackupController: IMediaBackuper
    {
        private readonly IDbMediaFileOriginalManager _manager;
        private readonly int _originalFileId;

        /// <summary>
        /// Static and passed by ref below, so each call advances one counter shared across
        /// instances.
        /// </summary>
        private static int _tempFileCounter;

        public EmptyNameMediaBackupController(int mediaFileId, IDbMediaFileOriginalManager manager)
        {
            _originalFileId = mediaFileId;
            _manager = manager;
        }

        public void CreateBackup(bool fileOnly = false)
        {
            // do nothing
        }

        public void DeleteBackup(bool fileOnly = false)
        {
            if (fileOnly)
            {
                return; // do nothing
            }

            // If there is no manager or no record for this id, nothing is removed.
            _manager?.GetByMediaFileId(_originalFileId)?.Remove();
        }

        public string GetBackupPath()
        {
            return string.Empty;
        }

        public bool IsBackupExists()
        {
            return false;
        }

        // Should return different paths each time when called. Occurs not often.
        public string GetTempFilePath()
        {
            return FTM.Shared.FileUtils.CreateNextTempFile(MediaBackuper.BackupDirectoryRelativeToMediaDirectory, ".empty", ref _tempFileCounter, false);
        }

        public bool IsNeedDeleteMediaBackupFile { get => false; set { } }
    }
}
