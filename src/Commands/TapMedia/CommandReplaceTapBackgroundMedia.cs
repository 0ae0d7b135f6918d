/*
 * Swaps a tap media's story image with a new file as an undoable command. Each swap copies the
 * current image to a temp path, copies the pending file over the image, deletes the pending file
 * and keeps the temp path as the next pending file, so execute and undo alternate the two images.
 * A backup is made on execute only when the tap file had none, and it is removed again on undo.
 */
using TaldaTor.Shared.Interfaces;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.Commands;
using FTM.Shared;
using System.IO;

namespace FTM.Data.Commands.TapMedia
{
    public class CommandReplaceTapBackgroundMedia : FTMCommand
    {
        private readonly bool _useAlbumWalkBackup;
        private string _newMediaFilePath;
        private readonly IMedia _media;
        private readonly IAlbumWalkTapFilePool _tapFilePool;
        private bool _firstRun = true;

        public CommandReplaceTapBackgroundMedia(IAlbumWalkTapFilePool tapFilePool, IMedia media, string newMediaFilePath)
        {
            _media = media;
            _newMediaFilePath = newMediaFilePath;
            _tapFilePool = tapFilePool;
            // True only when the pool has a tap file for the media and that file lacks a backup; a
            // missing tap file yields null, which is not equal to false.
            _useAlbumWalkBackup = _tapFilePool[_media]?.HasBackup == false;
        }

        public override EventsToFire EventsToFireAfterExecute
        {
            // No events fire after either direction.
            get { return EventsToFire.None; }
        }

        public override EventsToFire EventsToFireAfterUnexecute
        {
            get { return EventsToFire.None; }
        }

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

            var currFilepath = _media.Backuper.GetTempFilePath();
            FileUtils.Copy(tapFile.ImageFilePath, currFilepath);
            FileUtils.Copy(_newMediaFilePath, tapFile.ImageFilePath);

            if (!onExecute && _useAlbumWalkBackup)
            {
                tapFile.RemoveBackup();
            }

            tapFile.SaveStoryImageFile();

            // Modified time and file hash are refreshed on the first execute only, because
            // _firstRun is cleared right after it.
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
            }
            
            // Example: with image A and pending file N, execute leaves N in place and A in temp
            // T1, and undo puts A back and N in a new temp T2.
            _newMediaFilePath = currFilepath;
        }
    }
}
