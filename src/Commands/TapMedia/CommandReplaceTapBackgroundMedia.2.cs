/*
 * Replaces a tap media item's background image file with a new file and reverses it on undo by
 * swapping file contents through a temporary copy. It fires no events and decides once, at
 * construction, whether to create and later remove an album-walk backup.
 */
#region File
namespace FTM.Data.Commands.TapMedia
{
    using System.IO;
    using FTM.Shared;
    using FTM.Shared.AlbumWalk.Interfaces;
    using FTM.Shared.Commands;
    using TaldaTor.Shared.Facts;
    using TaldaTor.Shared.Interfaces;

    public class CommandReplaceTapBackgroundMedia : FTMCommand
    {
        private bool _firstRun = true;
        private readonly bool _useAlbumWalkBackup;
        private readonly IAlbumWalkTapFilePool _tapFilePool;
        private string _newMediaFilePath;
        private readonly IMedia _media;

        public CommandReplaceTapBackgroundMedia(IAlbumWalkTapFilePool tapFilePool, IMedia media, string newMediaFilePath)
        {
            _media = media;
            _newMediaFilePath = newMediaFilePath;
            _tapFilePool = tapFilePool;
            // True only when the pool has a tap file for the media and that file had no backup
            // yet; a missing tap file yields false.
            _useAlbumWalkBackup = _tapFilePool[_media]?.HasBackup == false;
        }

        public override EventsToFire EventsToFireAfterExecute => EventsToFire.None;

        public override EventsToFire EventsToFireAfterUnexecute => EventsToFire.None;

        protected override void DoExecute()
        {
            if (_useAlbumWalkBackup)
            {
                _tapFilePool[_media]?.CreateBackup();
            }

            SwapFiles(true);
            _firstRun = false;
        }

        protected override void DoUnexecute()
        {
            SwapFiles(false);
        }

        private void SwapFiles(bool onExecute)
        {
            var tapFile = _tapFilePool[_media];
            if (tapFile == null)
            {
                return;
            }

            // Each swap saves the current image to a fresh temp file, overwrites it from
            // _newMediaFilePath, deletes that source and then points _newMediaFilePath at the temp
            // copy, so execute, undo and redo keep trading the two images.
            var copyPath = _media.Backuper.GetTempFilePath();
            FileUtils.Copy(tapFile.ImageFilePath, copyPath, false);
            FileUtils.Copy(_newMediaFilePath, tapFile.ImageFilePath, false);
            // Undo removes the backup that execute created.
            if (!onExecute && _useAlbumWalkBackup)
            {
                tapFile.RemoveBackup();
            }

            tapFile.SaveStoryImageFile();
            if (onExecute && _firstRun)
            {
                _media.FileModifiedTime = File.GetLastWriteTimeUtc(_media.Filename);
                (_media as IMediaServiceContainer)?.GetHashService()?.UpdateFileHash();
            }

            try
            {
                FileUtils.Delete(_newMediaFilePath);
            }
            catch
            {
                //File could still be in use after saving, currently there is nothing we can do
            }
            _newMediaFilePath = copyPath;
        }
    }
}
#endregion File
