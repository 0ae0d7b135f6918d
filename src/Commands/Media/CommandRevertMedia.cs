/*
 * Declares an undoable command that restores a media file from its backup. Execute copies the
 * current file to a temp path, copies the backup over the media file, refreshes the modified time
 * and the hash, deletes the backup, and remembers the temp path. Unexecute recreates the backup,
 * copies the remembered temp file back, and deletes it.
 */
using System;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Media
{
    public class CommandRevertMedia : FTMCommand
    {
        private IMedia _media;
        private string _backupMediaFilePath;
        private bool _firstRun = true;

        public CommandRevertMedia(IMedia media)
        {
            _media = media;
        }

        protected override void DoExecute()
        {
            var backupPath = _media.Backuper.GetBackupPath();
            // With no backup path nothing is copied, and _backupMediaFilePath keeps its previous
            // value, which starts as null.
            if (!string.IsNullOrEmpty(backupPath))
            {
                var tempPath = _media.Backuper.GetTempFilePath();
                FileUtils.Copy(_media.Filename, tempPath);
                FileUtils.Copy(backupPath, _media.Filename);
                _media.FileModifiedTime = System.IO.File.GetLastWriteTimeUtc(_media.Filename);
                if (_media is IMediaServiceContainer mediaServiceContainer)
                {
                    mediaServiceContainer.GetHashService()?.UpdateFileHash();
                }

                try
                {
                    // A failed backup deletion is swallowed, so the file has already been restored
                    // and the temp path is still recorded.
                    _media.Backuper.DeleteBackup(!_firstRun);
                }
                catch (Exception)
                {
                    // ignored
                }

                _backupMediaFilePath = tempPath;
            }

            // This flips after the first execute, so later DeleteBackup and CreateBackup calls
            // receive true.
            _firstRun = false;
        }

        protected override void DoUnexecute()
        {
            // Undo needs the remembered temp file to still exist. The path is cleared only if
            // deleting the temp file succeeds.
            if (!string.IsNullOrEmpty(_backupMediaFilePath) && System.IO.File.Exists(_backupMediaFilePath))
            {
                _media.Backuper.CreateBackup(!_firstRun);
                FileUtils.Copy(_backupMediaFilePath, _media.Filename);
                _media.FileModifiedTime = System.IO.File.GetLastWriteTimeUtc(_media.Filename);
                if (_media is IMediaServiceContainer mediaServiceContainer)
                {
                    mediaServiceContainer.GetHashService()?.UpdateFileHash();
                }

                try
                {
                    System.IO.File.Delete(_backupMediaFilePath);
                    _backupMediaFilePath = null;
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
    }
}
