// Stands in for the web API's connection hand-out (system/session encrypts, cryptography/decrypt
// decrypts): AES-256 with a key derived from the pass phrase the client sends (its BCrypt token).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Brimemex.Stubs.Api
{
    /// <summary>
    /// Encrypt draws a random 16-byte salt, derives a 32-byte key from the pass phrase with PBKDF2
    /// (10,000 iterations), encrypts the UTF-8 text with AES in CBC mode and PKCS7 padding under a
    /// fresh IV, and returns Base64 of salt, IV and cipher text; Decrypt splits that layout apart
    /// and reverses it.
    /// </summary>
    public static class Cryptography
    {
        private const int SaltSize = 16;
        private const int Iterations = 10000;

        /// <summary>Base64 of salt, IV and cipher text.</summary>
        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = new byte[SaltSize];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(salt);
            using (Aes aes = CreateAes(passPhrase, salt))
            {
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(salt, 0, salt.Length);
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>Reverses Encrypt; throws CryptographicException or FormatException for a wrong pass phrase or text.</summary>
        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            if (all.Length < SaltSize + 16) throw new FormatException("The message is too short.");
            byte[] salt = new byte[SaltSize];
            Array.Copy(all, salt, SaltSize);
            using (Aes aes = CreateAes(passPhrase, salt))
            {
                byte[] iv = new byte[16];
                Array.Copy(all, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                int offset = SaltSize + iv.Length;
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(all, offset, all.Length - offset);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes(string passPhrase, byte[] salt)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var derive = new Rfc2898DeriveBytes(passPhrase ?? "", salt, Iterations))
            {
                aes.Key = derive.GetBytes(32);
            }
            return aes;
        }
    }
}
