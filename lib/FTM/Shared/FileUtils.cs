using System;
using System.Globalization;
using System.IO;

namespace FTM.Shared
{
    /// <summary>File operations on media and tree files, and the application's temp folders.</summary>
    public static class FileUtils
    {
        static readonly object Sync = new object();

        /// <summary>The root of the temp files and folders this library makes.</summary>
        public static string TempRoot { get; set; } = Path.Combine(Path.GetTempPath(), "FTM.Data");

        /// <summary>The path of the tree data file currently open (null when none).</summary>
        public static string FtmTreeDataFilePath { get; set; }

        /// <summary>The media folder of a tree file: "&lt;folder&gt;/&lt;tree name&gt; Media"; null for no tree file.</summary>
        public static string GetMediaDirectory(string treeFilePath)
        {
            if (string.IsNullOrWhiteSpace(treeFilePath))
                return null;
            var dir = Path.GetDirectoryName(Path.GetFullPath(treeFilePath)) ?? string.Empty;
            return Path.Combine(dir, Path.GetFileNameWithoutExtension(treeFilePath) + " Media");
        }

        /// <summary>
        /// The path trimmed of blanks and quotes. Throws ArgumentException when it holds characters
        /// a path cannot hold; null and empty stay as they are.
        /// </summary>
        public static string GetValidatedFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return filePath;
            var path = filePath.Trim().Trim('"').Trim();
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                throw new ArgumentException("The path contains invalid characters.", nameof(filePath));
            var name = Path.GetFileName(path);
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("The file name contains invalid characters.", nameof(filePath));
            return path;
        }

        public static string GetExtension(string filePath) => string.IsNullOrEmpty(filePath) ? string.Empty : Path.GetExtension(filePath);

        public static string GetFileNameWithoutExtension(string filePath) => string.IsNullOrEmpty(filePath) ? string.Empty : Path.GetFileNameWithoutExtension(filePath);

        public static bool Exists(string filePath) => !string.IsNullOrEmpty(filePath) && File.Exists(filePath);

        /// <summary>Copies a file, making the target folder when needed.</summary>
        public static void Copy(string sourcePath, string destPath, bool overwrite = true)
        {
            EnsureFolderOf(destPath);
            File.Copy(sourcePath, destPath, overwrite);
        }

        /// <summary>Moves a file, making the target folder when needed.</summary>
        public static void Move(string sourcePath, string destPath)
        {
            EnsureFolderOf(destPath);
            File.Move(sourcePath, destPath);
        }

        /// <summary>Deletes a file when it exists (a read-only file too).</summary>
        public static void Delete(string filePath)
        {
            if (!Exists(filePath))
                return;
            File.SetAttributes(filePath, FileAttributes.Normal);
            File.Delete(filePath);
        }

        /// <summary>
        /// The path of a file that does not exist yet in a temp folder ("tmp&lt;n&gt;&lt;extension&gt;",
        /// n counting up from counter). A relative folder is taken under TempRoot; the folder is
        /// made. With create set, the file is made (empty) too.
        /// </summary>
        public static string CreateNextTempFile(string folder, string extension, ref int counter, bool create)
        {
            var dir = string.IsNullOrEmpty(folder) ? TempRoot : Path.Combine(TempRoot, folder);
            Directory.CreateDirectory(dir);
            extension = string.IsNullOrEmpty(extension) ? string.Empty : extension.StartsWith(".") ? extension : "." + extension;
            lock (Sync)
            {
                while (true)
                {
                    var path = Path.Combine(dir, "tmp" + counter.ToString(CultureInfo.InvariantCulture) + extension);
                    counter++;
                    if (File.Exists(path) || Directory.Exists(path))
                        continue;
                    if (create)
                        using (File.Create(path)) { }
                    return path;
                }
            }
        }

        /// <summary>A new, not yet used folder path under TempRoot; made when create is set.</summary>
        public static string GetNextTempDir(bool create)
        {
            lock (Sync)
            {
                string path;
                do
                    path = Path.Combine(TempRoot, "dir" + Guid.NewGuid().ToString("N"));
                while (Directory.Exists(path) || File.Exists(path));
                if (create)
                    Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Makes the folder of a file path when it does not exist.</summary>
        internal static void EnsureFolderOf(string filePath)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
        }
    }
}
