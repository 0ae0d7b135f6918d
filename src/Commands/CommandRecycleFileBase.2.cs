/*
 * Holds a file list and picks one of two recyclers at construction; subclasses call that recycler
 * to move files away and back. The trashcan recycler goes through shell helpers. The temp recycler
 * moves files into one temp folder per instance, keyed by file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FTM.Shared;
using FTM.Shared.Commands;

namespace FTM.Data.Commands
{
    public abstract class CommandRecycleFileBase : FTMCommand
    {
        protected interface IFileRecycler
        {
            void Recycle(string filePath);
            bool Restore(string filePath);
        }

        protected enum RecyclerType { Trashcan, Temp }

        private class TrashcanRecycler : IFileRecycler
        {
            public void Recycle(string filePath)
            {
                // Any exception from the shell call is caught and dropped, so Recycle gives the
                // caller no sign of failure.
                try
                {
                    ShellUtils.Recycle(filePath);
                }
                catch { }
            }

            public bool Restore(string filePath)
            {
                return ShellUtils.Restore(filePath);
            }
        }

        private class TempRecycler : IFileRecycler
        {
            /// <summary>
            /// Evaluated once per recycler when the command is built, so every Recycle and Restore
            /// of one command shares this folder.
            /// </summary>
            private readonly string tempFolderPath = FileUtils.GetNextTempDir(true);

            public void Recycle(string srcFilePath)
            {
                string fileName = Path.GetFileName(srcFilePath);
                string destFilePath = Path.Combine(tempFolderPath, fileName);
                File.Move(srcFilePath, destFilePath);
            }

            public bool Restore(string destFilePath)
            {
                string fileName = Path.GetFileName(destFilePath);
                // The temp path comes from the file name alone, so Restore must get the same
                // original path that was given to Recycle; for dir\photo.jpg, both calls use
                // tempFolder\photo.jpg.
                File.Move(Path.Combine(tempFolderPath, fileName), destFilePath);
                return true;
            }
        }

        protected readonly IEnumerable<string> _fileList;
        protected IFileRecycler Recycler { get; private set; }

        protected CommandRecycleFileBase(IEnumerable<string> fileList, RecyclerType recyclerType)
        {
            _fileList = fileList;

            switch (recyclerType)
            {
                case RecyclerType.Trashcan:
                    Recycler = new TrashcanRecycler();
                    break;
                case RecyclerType.Temp:
                    Recycler = new TempRecycler();
                    break;
                default:
                    // Only the two enum values are handled; an out-of-range value cast to
                    // RecyclerType lands here.
                    throw new ArgumentException("recyclerType");
            }
        }

    }
}
