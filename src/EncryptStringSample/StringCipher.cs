using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EncryptStringSample
{
    /// <summary>
    /// Encrypts the local save with a pass phrase and signs server requests.
    /// Encrypt: AES-256-CBC, key derived from the pass phrase by PBKDF2 (SHA-256, 10000 rounds)
    /// with a random 16-byte salt; the result is Base64 of salt + IV + cipher text.
    /// ComputeHmac: HMAC-SHA256 of the body with the key, as lower-case hex.
    /// </summary>
    public static class StringCipher
    {
        private const int SaltSize = 16;
        private const int Iterations = 10000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            using (Aes aes = CreateAes(passPhrase, salt))
            {
                aes.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(salt, 0, salt.Length);
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Throws when the text is not Base64 or was encrypted with another pass phrase.
        /// </summary>
        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            byte[] salt = new byte[SaltSize];
            Array.Copy(all, salt, SaltSize);
            using (Aes aes = CreateAes(passPhrase, salt))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(all, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                int offset = SaltSize + iv.Length;
                using (MemoryStream input = new MemoryStream(all, offset, all.Length - offset))
                using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static string ComputeHmac(byte[] body, byte[] key)
        {
            using (HMACSHA256 hmac = new HMACSHA256(key ?? new byte[0]))
            {
                byte[] hash = hmac.ComputeHash(body ?? new byte[0]);
                StringBuilder hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }

        private static Aes CreateAes(string passPhrase, byte[] salt)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(passPhrase, salt, Iterations, HashAlgorithmName.SHA256))
                aes.Key = derive.GetBytes(32);
            return aes;
        }
    }
}
