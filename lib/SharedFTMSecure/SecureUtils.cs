using System;
using System.Security.Cryptography;
using System.Text;

namespace SharedFTMSecure
{
    /// <summary>
    /// Keeps secrets (the TreeVault account key) out of clear text where they are stored: AES with a key made
    /// from a fixed salt, optionally tied to this machine and/or this user, written as base64.
    /// </summary>
    public static class SecureUtils
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("FTM.SharedFTMSecure.SMK");

        /// <summary>The privatized form of <paramref name="value"/>; null or empty stays as it is.</summary>
        public static string PrivatizeSMK(string value, bool perMachine, bool perUser)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            using (var aes = CreateAes(perMachine, perUser))
            using (var encryptor = aes.CreateEncryptor())
            {
                var plain = Encoding.UTF8.GetBytes(value);
                var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                var result = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>The clear value of a string made by <see cref="PrivatizeSMK"/> with the same flags; null when it can't be read.</summary>
        public static string UnPrivatizeSMK(string value, bool perMachine, bool perUser)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            try
            {
                var data = Convert.FromBase64String(value);
                using (var aes = CreateAes(perMachine, perUser))
                {
                    var iv = new byte[aes.BlockSize / 8];
                    if (data.Length <= iv.Length)
                        return null;
                    Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                    aes.IV = iv;
                    using (var decryptor = aes.CreateDecryptor())
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
                }
            }
            catch (FormatException)
            {
                return null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static Aes CreateAes(bool perMachine, bool perUser)
        {
            var secret = "SMK" + (perMachine ? "|" + Environment.MachineName : "") + (perUser ? "|" + Environment.UserName : "");
            var aes = Aes.Create();
            using (var kdf = new Rfc2898DeriveBytes(secret, Salt, 1000))
                aes.Key = kdf.GetBytes(32);
            aes.GenerateIV();
            return aes;
        }
    }
}
