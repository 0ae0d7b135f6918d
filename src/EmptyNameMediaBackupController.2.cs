/*
 * Stands in as a media backuper for a file that keeps no backup copy on disk. Creating a backup
 * does nothing, no backup is ever reported as existing and its path is empty. Deleting a backup
 * only removes the original-file database record. Temp paths come from a counter shared by all
 * instances.
 */
using FTM.Shared;
using TaldaTor.Shared.Interfaces;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data
{
    public class EmptyNameMediaBackupController : IMediaBackuper
    {
        private readonly IDbMediaFileOriginalManager _manager;
        private readonly int _originalFileId;

        public EmptyNameMediaBackupController(int mediaFileId, IDbMediaFileOriginalManager manager)
        {
            _originalFileId = mediaFileId;
            _manager = manager;
        }

        public void CreateBackup(bool fileOnly = false)
        {
        }

        /// <summary>
        /// When fileOnly is false, removes the database record tied to the original file. When it
        /// is true, nothing is touched, since no backup file exists.
        /// </summary>
        public void DeleteBackup(bool fileOnly = false)
        {
            if (!fileOnly)
            {
                var backupData = _manager?.GetByMediaFileId(_originalFileId);
                backupData?.Remove();
            }
        }

        public string GetBackupPath()
        {
            return string.Empty;
        }

        public bool IsBackupExists()
        {
            return false;
        }

        /// <summary>
        /// Static, so every instance draws numbers from the same sequence when naming ".empty" temp
        /// files in the backup directory.
        /// </summary>
        private static int _tempFileCounter;
        public string GetTempFilePath()
        {
            return FileUtils.CreateNextTempFile(MediaBackuper.BackupDirectoryRelativeToMediaDirectory, ".empty", ref _tempFileCounter, false);
        }

        /// <summary>
        /// Always reads false, and assignments are ignored.
        /// </summary>
        public bool IsNeedDeleteMediaBackupFile { get => false; set { } }
    }
}
