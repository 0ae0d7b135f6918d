/*
 * Restores a tap media item's image from its album-walk backup and undoes that by putting the
 * replaced image back. Execute keeps the overwritten image in a temp file whose path DoUnexecute
 * needs; without that path undo does nothing.
 */
#region File
namespace FTM.Data.Commands.TapMedia
{
    using System;
    using System.IO;
    using FTM.Shared.Commands;
    using TaldaTor.Shared.Facts;
    using TaldaTor.Shared.Interfaces;
    using FTM.Shared;
    using FTM.Shared.AlbumWalk.Interfaces;

    public class CommandRevertTapBackgroundMedia : FTMCommand
    {
        private string _backupMediaFilePath;
        private readonly IMedia _media;
        private readonly IAlbumWalkTapFilePool _tapFilePool;

        public CommandRevertTapBackgroundMedia(IAlbumWalkTapFilePool tapFilePool, IMedia media)
        {
            _media = media;
            _tapFilePool = tapFilePool;
            _ = _tapFilePool[_media];
        }

        protected override void DoExecute()
        {
            var tapFile =_tapFilePool[_media];
            // Does nothing when the pool has no tap file or the file has no backup, leaving
            // _backupMediaFilePath as it was.
            if (tapFile?.HasBackup != true)
            {
                return;
            }

            var copyPath = _media.Backuper.GetTempFilePath();
            FileUtils.Copy(tapFile.ImageFilePath, copyPath, false);
            tapFile.RestoreBackup();
            _media.FileModifiedTime = File.GetLastWriteTimeUtc(_media.Filename);
            (_media as IMediaServiceContainer)?.GetHashService()?.UpdateFileHash();

            try
            {
                tapFile.RemoveBackup();
            }
            catch (Exception)
            {
            }

            _backupMediaFilePath = copyPath;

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
            // Proceeds only when the tap file exists and has no backup, because it calls
            // CreateBackup before the temp copy overwrites the image.
            if (tapFile?.HasBackup != false)
            {
                return;
            }

            tapFile.CreateBackup();
            FileUtils.Copy(_backupMediaFilePath, tapFile.ImageFilePath, false);
            try
            {
                File.Delete(_backupMediaFilePath);
                // The path is cleared only when deletion succeeds; if it fails the temp file stays
                // and the path is kept.
                _backupMediaFilePath = null;
            }
            catch (Exception)
            {
                //e.g. on undo after image restore is not visible in forms and sounds work incorrectly 
                //never let the process crash for this reason, currently there is nothing we can do
            }

            tapFile.SaveStoryImageFile();
        }
    }
}
#endregion File
