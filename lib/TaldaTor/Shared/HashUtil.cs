using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TaldaTor.Shared
{
    /// <summary>File hashes.</summary>
    public static class HashUtil
    {
        /// <summary>The MD5 of a file's content as 32 lower-case hex digits, or null when the file does not exist.</summary>
        public static string GetFileMd5(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return null;
            using (var md5 = MD5.Create())
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var hash = md5.ComputeHash(stream);
                var sb = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
