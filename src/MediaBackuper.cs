using System;
using System.IO;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// Keeps one backup per media file, named after the original plus its id.
    /// </summary>
    public class MediaBackuper : IMediaBackuper
    {
        /// <summary>
        /// Name of the subdirectory in the subdirectory of the Media directory of the currently opened database where the originals backup files are stored.
        /// </summary>
        private const string DarkroomOriginalsFolder = "Darkroom Originals";
        /// <summary>
        /// Name of the subdirectory for the temporary files created by Darkroom.
        /// </summary>
        private const string DarkroomTempFolder = "Darkroom";

        public bool IsNeedDeleteMediaBackupFile { get; set; } = true;

        /// <summary>
        /// Static so that every instance draws temporary names from one sequence and two editors
        /// never get the same path.
        /// </summary>
        private static int _tempFileCounter;

        private readonly IDbMediaFileOriginalManager _manager;

        public MediaBackuper(string fileName, int mediaFileId, IDbMediaFileOriginalManager manager)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("File name is null or empty!", "fileName");
            }

            OriginalFileName = fileName;
            OriginalFileId = mediaFileId;
            _manager = manager;
        }

        public string OriginalFileName { get; }

        public int OriginalFileId { get; }

        /// <summary>
        /// Null when no tree is open or it has no media directory; every path helper then returns
        /// null instead of throwing.
        /// </summary>
        public static string BackupDirectory => GetBackupDirectoryByMediaDirectory(FileUtils.GetMediaDirectory(FileUtils.FtmTreeDataFilePath));

        /** returns Media + BackupDirectory, call GetBackupDirectoryByMediaDirectory() to get complete path */
        public static string BackupDirectoryRelativeToMediaDirectory => DarkroomOriginalsFolder;

        public static string GetBackupDirectoryByMediaDirectory(string mediaDirectory)
        {
            return string.IsNullOrEmpty(mediaDirectory) ? null : Path.Combine(mediaDirectory, BackupDirectoryRelativeToMediaDirectory);
        }

        public void CreateBackup(bool fileOnly = false)
        {
            var backupFileName = MakeBackupFilePath(OriginalFileName, true);
            if (backupFileName != null)
            {
                // Overwrite is off, so an existing backup of this media file is kept rather than
                // replaced by an already edited version.
                FileUtils.Copy(OriginalFileName, backupFileName, false);
            }

            if (!fileOnly)
            {
                // The database record is written even when no file could be copied, because the
                // path is null when there is no media directory.
                _manager?.Insert(OriginalFileId, null);
            }
        }
        
        public void DeleteBackup(bool fileOnly = false)
        {
            // When this flag is cleared, only the database record is removed and the backup file
            // stays on disk.
            if (IsNeedDeleteMediaBackupFile)
            {
                var backupFileName = MakeBackupFilePath(OriginalFileName, false);
                if (backupFileName != null)
                {
                    FileUtils.Delete(backupFileName);
                }
            }

            if (!fileOnly)
            {
                var originalRecord = _manager?.GetByMediaFileId(OriginalFileId);
                if (originalRecord != null)
                {
                    originalRecord.Remove();
                }
            }
        }

        public string GetBackupPath()
        {
            if (!IsBackupExists())
            {
                return null;
            }

            // The path is built again after the existence check, so the file can vanish in
            // between.
            return MakeBackupFilePath(OriginalFileName, false);
        }

        public bool IsBackupExists()
        {
            var backupFileName = MakeBackupFilePath(OriginalFileName, false);
            return backupFileName != null && File.Exists(backupFileName);
        }

        /// <summary>
        ///     Gets the file path to a non-existing temporary file.
        /// </summary>
        public string GetTempFilePath()
        {
            return FileUtils.CreateNextTempFile(DarkroomTempFolder, Path.GetExtension(OriginalFileName), ref _tempFileCounter, false);
        }

        /// <summary>
        ///     Constructs the path to a backup file from the path to the original file.
        /// </summary>
        /// <param name="originalFilePath">A string containing the path to the original file.</param>
        /// <param name="createBackupDirIfNotExists">A value indicating whether to create the backup directory if not exists.</param>
        /// <returns>A string containing the path to the backup file.</returns>
        private string MakeBackupFilePath(string originalFilePath, bool createBackupDirIfNotExists = false)
        {
            var backupDir = BackupDirectory;
            // Null here means no backup can exist, so callers treat it as "nothing to copy, delete
            // or find".
            if (string.IsNullOrWhiteSpace(originalFilePath) || string.IsNullOrWhiteSpace(backupDir))
            {
                return null;
            }

            // Only the creating path makes the directory; lookups and deletes never create it.
            if (createBackupDirIfNotExists && !Directory.Exists(backupDir))
            {
                Directory.CreateDirectory(backupDir);
            }

            // The id is part of the name so that media files with equal names in different folders
            // do not overwrite each other's backup.
            return Path.Combine(backupDir, ConstructBackupName(originalFilePath, OriginalFileId));
        }

        /// <summary>
        ///     Constructs the name of the backup file from the path to the original file.
        /// </summary>
        /// <param name="originalFilePath">A string containing the path to the original file.</param>
        /// <param name="mediaFileId">The Media File ID of the original file.</param>
        /// <returns>A string containing the backup file name.</returns>
        public static string ConstructBackupName(string originalFilePath, long? mediaFileId)
        {
            originalFilePath = FileUtils.GetValidatedFilePath(originalFilePath);

            var fileNameWithoutExtension = FileUtils.GetFileNameWithoutExtension(originalFilePath);
            var extension = FileUtils.GetExtension(originalFilePath);
            // A value yields "name(id).ext", e.g. "photo.jpg" with id 42 gives "photo(42).jpg";
            // null adds nothing, so two files with the same name share one backup.
            var backupIndex = mediaFileId.HasValue ? $"({mediaFileId.Value})" : "";

            return fileNameWithoutExtension + backupIndex + extension;
        }

    }
}
