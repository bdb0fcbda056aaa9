/*
 * String extensions that encrypt and decrypt text with Windows DPAPI, scoped to the current user
 * by default, so only the same Windows account can read the result. Protect turns the text into
 * UTF-8 bytes, encrypts them and returns Base64, and Unprotect reverses each step. Both throw on
 * null input but turn any other failure into an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Solvelin.MapoMat.Config.Security
{
    public static class DataProtectionExtension
    {
        public static string Protect(this String clearText,
            string optionalEntropy = null,
            DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            if (clearText == null)
            {
                throw new ArgumentNullException("ClearText is empty.");
            }

            try
            {
                byte[] data = Encoding.UTF8.GetBytes(clearText);

                // Null and empty entropy both mean none is passed. Whatever entropy was used to
                // protect must be given again to unprotect.
                byte[] optionalEntropyBytes = String.IsNullOrEmpty(optionalEntropy) ? null : Encoding.UTF8.GetBytes(optionalEntropy);
                return Convert.ToBase64String(ProtectedData.Protect(data, optionalEntropyBytes, scope));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static String Unprotect(this string encryptedText,
            string optionalEntropy = null,
            DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            if (encryptedText == null)
            {
                throw new ArgumentNullException("EncryptedText is empty.");
            }

            try
            {
                // Text that is not valid Base64, or that was protected by another user, ends up in
                // the catch and comes back as an empty string.
                byte[] encryptedDataBytes = Convert.FromBase64String(encryptedText);

                byte[] optionalEntropyBytes = String.IsNullOrEmpty(optionalEntropy) ? null : Encoding.UTF8.GetBytes(optionalEntropy);
                byte[] result = ProtectedData.Unprotect(encryptedDataBytes, optionalEntropyBytes, scope);
                return Encoding.UTF8.GetString(result);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
