/*
 * Encrypt and Decrypt share only the passphrase from SetPassphrase, so a text decrypts only under
 * the passphrase it was encrypted with. Encrypt draws a fresh salt, derives a 256-bit key from it
 * through DeriveKey, and writes salt and IV before the cipher text. Decrypt splits that 32-byte
 * prefix off to rebuild the key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace OneTimePassNet
{
    /// <summary>
    /// AES encryption with a key derived from a passphrase; the cipher text is Base64 of salt, IV and data.
    /// </summary>
    public class AES
    {
        private string mPassphrase = string.Empty;

        public void SetPassphrase(string passphrase)
        {
            mPassphrase = passphrase ?? string.Empty;
        }

        public string Encrypt(string plainText)
        {
            using (var aes = Aes.Create())
            {
                // A new salt on each call gives a new key, so the same text encrypts differently
                // each time.
                var salt = new byte[16];
                using (var rng = RandomNumberGenerator.Create())
                    rng.GetBytes(salt);
                aes.Key = DeriveKey(salt);
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(salt, 0, salt.Length);
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var data = Encoding.UTF8.GetBytes(plainText);
                        cs.Write(data, 0, data.Length);
                    }
                    // This is read only after the CryptoStream is disposed, because disposing
                    // writes the last padded block; ToArray still works on the closed
                    // MemoryStream.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public string Decrypt(string cypherText)
        {
            var all = Convert.FromBase64String(cypherText);
            using (var aes = Aes.Create())
            {
                var salt = new byte[16];
                var iv = new byte[16];
                // The layout is bytes 0-15 salt, 16-31 IV, and the rest cipher text; for example,
                // 5 bytes of text pad to one 16-byte block, 48 bytes in all.
                Array.Copy(all, 0, salt, 0, 16);
                Array.Copy(all, 16, iv, 0, 16);
                aes.Key = DeriveKey(salt);
                aes.IV = iv;
                using (var ms = new MemoryStream(all, 32, all.Length - 32))
                using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(cs, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        private byte[] DeriveKey(byte[] salt)
        {
            using (var kdf = new Rfc2898DeriveBytes(mPassphrase, salt, 10000))
                return kdf.GetBytes(32);
        }
    }
}
