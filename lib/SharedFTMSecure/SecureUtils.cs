using System;
using System.Security.Cryptography;
using System.Text;

namespace SharedFTMSecure
{
    /// <summary>
    /// Keeps secrets (the TreeVault account key) out of clear text where they are stored: the framework's
    /// data protection (ProtectedData) for this user, or for this machine, written as base64.
    /// </summary>
    public static class SecureUtils
    {
        /// <summary>The privatized form of <paramref name="value"/>; null or empty stays as it is.</summary>
        public static string PrivatizeSMK(string value, bool perMachine, bool perUser)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            var cipher = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, Scope(perMachine, perUser));
            return Convert.ToBase64String(cipher);
        }

        /// <summary>The clear value of a string made by <see cref="PrivatizeSMK"/> with the same flags; null when it can't be read.</summary>
        public static string UnPrivatizeSMK(string value, bool perMachine, bool perUser)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            try
            {
                var plain = ProtectedData.Unprotect(Convert.FromBase64String(value), null, Scope(perMachine, perUser));
                return Encoding.UTF8.GetString(plain);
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

        private static DataProtectionScope Scope(bool perMachine, bool perUser) =>
            perMachine && !perUser ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
    }
}
