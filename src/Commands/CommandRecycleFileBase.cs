/*
 * Base for file commands that move files aside and back through a recycler picked once in the
 * constructor: the shell trash can or a temporary folder. The protected Recycler exposes Recycle,
 * Restore and MassRestore to derived commands. The temp recycler keeps a case-insensitive map from
 * each original path to its temp path, which Restore reads and then clears, so Restore needs the
 * same recycler instance that recycled the path.
 */
using FTM.Shared;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace FTM.Data.Commands
{
    public abstract class CommandRecycleFileBase : Shared.Commands.FTMCommand
    {
        protected readonly IEnumerable<string> _fileList;

        protected CommandRecycleFileBase(IEnumerable<string> fileList, RecyclerType recyclerType)
        {
            _fileList = fileList;

            // Any value other than the two enum members, such as a cast integer, throws, so a
            // constructed command always has a Recycler.
            switch (recyclerType)
            {
                case RecyclerType.Trashcan:
                    Recycler = new TrashcanRecycler();
                    break;
                case RecyclerType.Temp:
                    Recycler = new TempRecycler();
                    break;
                default:
                    throw new ArgumentException("recyclerType");
            }
        }

        private class TrashcanRecycler : IFileRecycler
        {
            public void MassRestore(IEnumerable<string> filePathes)
            {
                ShellUtils.MassRestore(filePathes);
            }

            public void Recycle(string filePath)
            {
                // Any failure from the shell recycle is swallowed, so Recycle reports nothing to
                // the caller.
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
            /// The folder is chosen once, when the recycler is created, and holds every file this
            /// recycler moves.
            /// </summary>
            private readonly string tempFolderPath = FileUtils.GetNextTempDir(true);

            /// <summary>
            /// Keyed by original path, ignoring case; concurrent because MassRestore restores in
            /// parallel.
            /// </summary>
            private readonly ConcurrentDictionary<string, string> recycledPaths =
                new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public void Recycle(string srcFilePath)
            {
                // Each file gets a unique name in the temp folder, so files with the same name
                // from different folders do not clash. The original path maps to that name.
                string name = Path.GetFileName(srcFilePath);
                // Example: C:\a\x.txt becomes the temp folder path, then 32 hex digits, an
                // underscore and x.txt.
                string destFilePath = Path.Combine(tempFolderPath, Guid.NewGuid().ToString("N") + "_" + name);

                File.Move(srcFilePath, destFilePath);
                // Recorded only after the move succeeds; if the move throws, no mapping is kept.
                recycledPaths[srcFilePath] = destFilePath;
            }

            /// <summary>
            /// The argument is the original location. The file is moved back from the temp folder
            /// using the name it was given there.
            /// </summary>
            public bool Restore(string destFilePath)
            {
                string srcFilePath;
                if (!recycledPaths.TryGetValue(destFilePath, out srcFilePath))
                {
                    string name = Path.GetFileName(destFilePath);
                    srcFilePath = Path.Combine(tempFolderPath, name);
                }

                File.Move(srcFilePath, destFilePath);
                // Removed only after the move succeeds; if the move throws, the entry stays and
                // the exception propagates.
                recycledPaths.TryRemove(destFilePath, out srcFilePath);

                return true;
            }

            public void MassRestore(IEnumerable<string> filePathes)
            {
                // Restores run concurrently and their results are discarded; Parallel.ForEach
                // gathers any exceptions into one AggregateException.
                Parallel.ForEach(filePathes, filePath => { this.Restore(filePath); });
            }
        }

        protected IFileRecycler Recycler { get; }

        protected interface IFileRecycler
        {
            void Recycle(string filePath);
            bool Restore(string filePath);
            void MassRestore(IEnumerable<string> filePathes);
        }

        protected enum RecyclerType
        {
            Trashcan,
            Temp
        }
    }
}
