/*
 * Reverts a tap media's image to its backup as an undoable command. Execute keeps a temp copy of
 * the current image, restores and drops the backup, and refreshes the modified time and hash. Undo
 * recreates a backup from the restored image and copies the temp copy back over it.
 */
using TaldaTor.Shared.Interfaces;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.Commands;
using FTM.Shared;
using FTM.Shared.Utils;
using System;
using System.IO;

namespace FTM.Data.Commands.TapMedia
{
    public class CommandRevertTapBackgroundMedia : FTMCommand
    {
        private string _backupMediaFilePath;
        private readonly IMedia _media;
        private readonly IAlbumWalkTapFilePool _tapFilePool;

        public CommandRevertTapBackgroundMedia(IAlbumWalkTapFilePool tapFilePool, IMedia media)
        {
            _media = media;
            _tapFilePool = tapFilePool;
            var tapFile = _tapFilePool[_media];
        }

        protected override void DoExecute()
        {
            var tapFile = _tapFilePool[_media];
            // With no tap file or no backup, execute does nothing and leaves _backupMediaFilePath
            // unchanged.
            if (tapFile == null || !tapFile.HasBackup)
            {
                return;
            }

            // Creating a backup for the currently present version so we could restore back if the user asks for multiple undo/redo.
            var backupFilePath = _media.Backuper.GetTempFilePath();
            FileUtils.Copy(tapFile.ImageFilePath, backupFilePath);

            tapFile.RestoreBackup(); // (Most important part that does the actual revert.)

            _media.FileModifiedTime = File.GetLastWriteTimeUtc(_media.Filename);
            (_media as IMediaServiceContainer)?.GetHashService()?.UpdateFileHash();

            try
            {
                tapFile.RemoveBackup();
            }
            catch (Exception)
            { }

            // The temp path is stored only after the restore has run, and undo depends on it being
            // set.
            _backupMediaFilePath = backupFilePath;
            tapFile.SaveStoryImageFile();
        }

        protected override void DoUnexecute()
        {
            if (string.IsNullOrEmpty(_backupMediaFilePath))
            {
                return;
            }

            if (!File.Exists(_backupMediaFilePath))
            {
                return;
            }

            var tapFile = _tapFilePool[_media];
            // Undo needs the temp copy on disk and a tap file without a backup, which is the state
            // execute leaves behind.
            if (tapFile == null || tapFile.HasBackup)
            {
                return;
            }

            // The backup is taken before the copy, so it holds the restored image and a redo can
            // revert to it again.
            tapFile.CreateBackup();
            FileUtils.Copy(_backupMediaFilePath, tapFile.ImageFilePath);
            try
            {
                File.Delete(_backupMediaFilePath);
                // The path is cleared only when the delete succeeds; if the delete throws, the
                // path is kept.
                _backupMediaFilePath = null;
            }
            catch (Exception)
            { }
            tapFile.SaveStoryImageFile();
        }
    }
}
