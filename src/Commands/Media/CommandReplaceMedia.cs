/*
 * Declares an undoable command that overwrites a media item's file with a new file and can swap
 * the two back. Both execute and unexecute call SwapFiles. It moves the current file to a temp
 * path, copies the pending file over the media file, and refreshes the modified time and the hash.
 * The temp path then becomes the next file to swap in, so each redo or undo alternates between the
 * two versions.
 */
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Media
{
    public class CommandReplaceMedia : FTMCommand
    {
        private IMedia _media;
        private string _newMediaFilePath;
        private readonly bool _backupOriginal;
        private bool _firstRun = true;

        public CommandReplaceMedia(string newMediaFilePath, IMedia media)
        {
            _media = media;
            _newMediaFilePath = newMediaFilePath;
            // This is decided once, at construction. A backup is created and deleted on each run
            // only if none existed when the command was built.
            _backupOriginal = !_media.Backuper.IsBackupExists();
        }

        public override EventsToFire EventsToFireAfterExecute => EventsToFire.None;

        public override EventsToFire EventsToFireAfterUnexecute => EventsToFire.None;

        protected override void DoExecute()
        {
            if (_backupOriginal)
            {
                // _firstRun is negated, so the first execute passes false and every later redo
                // passes true.
                _media.Backuper?.CreateBackup(!_firstRun);
            }

            SwapFiles();
            _firstRun = false;
        }

        protected override void DoUnexecute()
        {
            // Undo swaps the files first, and only then removes the backup that execute created.
            SwapFiles();
            if (_backupOriginal)
            {
                _media.Backuper?.DeleteBackup(!_firstRun);
            }
        }

        private void SwapFiles()
        {
            var tempPath = _media.Backuper.GetTempFilePath();
            FileUtils.Copy(_media.Filename, tempPath);
            FileUtils.Copy(_newMediaFilePath, _media.Filename);
            _media.FileModifiedTime = System.IO.File.GetLastWriteTimeUtc(_media.Filename);
            if (_media is IMediaServiceContainer mediaServiceContainer)
            {
                mediaServiceContainer.GetHashService()?.UpdateFileHash();
            }
            
            try
            {
                FileUtils.Delete(_newMediaFilePath);
            }
            catch
            {
                // ignored
            }

            // The old file, now at the temp path, becomes the source for the next swap. A failed
            // delete of the pending file is ignored and does not stop this step.
            _newMediaFilePath = tempPath;
        }
    }
}
