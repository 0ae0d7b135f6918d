using System;
using System.Collections.Generic;
using System.IO;

namespace FTM.Shared
{
    /// <summary>
    /// A recycle bin for files: Recycle moves a file into a bin folder (under FileUtils.TempRoot)
    /// and Restore moves the latest recycled copy of a path back.
    /// </summary>
    public static class ShellUtils
    {
        static readonly object Sync = new object();
        static readonly Dictionary<string, Stack<string>> Recycled = new Dictionary<string, Stack<string>>(StringComparer.OrdinalIgnoreCase);

        public static string RecycleBinFolder => Path.Combine(FileUtils.TempRoot, "RecycleBin");

        /// <summary>Moves a file into the bin; a missing file is an error.</summary>
        public static void Recycle(string filePath)
        {
            var full = Path.GetFullPath(filePath);
            if (!File.Exists(full))
                throw new FileNotFoundException("The file to recycle does not exist.", full);
            lock (Sync)
            {
                var dest = Path.Combine(RecycleBinFolder, Guid.NewGuid().ToString("N"), Path.GetFileName(full));
                FileUtils.Move(full, dest);
                if (!Recycled.TryGetValue(full, out var copies))
                    Recycled[full] = copies = new Stack<string>();
                copies.Push(dest);
            }
        }

        /// <summary>Moves the latest recycled copy back to its place; false when there is none or the place is taken.</summary>
        public static bool Restore(string filePath)
        {
            var full = Path.GetFullPath(filePath);
            lock (Sync)
            {
                if (!Recycled.TryGetValue(full, out var copies) || copies.Count == 0 || File.Exists(full))
                    return false;
                var src = copies.Peek();
                if (!File.Exists(src))
                {
                    copies.Pop();
                    return false;
                }
                FileUtils.Move(src, full);
                copies.Pop();
                if (copies.Count == 0)
                    Recycled.Remove(full);
                try { Directory.Delete(Path.GetDirectoryName(src)); } catch (IOException) { }
                return true;
            }
        }

        /// <summary>Restores each path (see Restore).</summary>
        public static void MassRestore(IEnumerable<string> filePaths)
        {
            if (filePaths == null)
                return;
            foreach (var path in filePaths)
                Restore(path);
        }
    }
}
