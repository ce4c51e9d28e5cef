/*
 * Produces and reads the OpenSSL salted format. A passphrase and a random 8-byte salt go through
 * MD5-based derivation to give an AES-256 key and IV, the text is encrypted in CBC mode, and the
 * result is the base64 of "Salted__", the salt and the ciphertext. OpenSSLEncrypt and
 * OpenSSLDecrypt are the public pair and share DeriveKeyAndIV, so a given passphrase and salt
 * always give the same key and IV. EncodeTo64 and DecodeFrom64 are plain ASCII base64 helpers with
 * no encryption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PinAuthentication.Encryption
{
    public sealed class Cryptography
    {
        private const int SegmentLength = 0x55;
        private const int EncryptedLength = 0x80;
        /// <summary>
        /// Lazily created shared instance. The constructor is also public, so callers can create
        /// their own, and the class keeps no per-instance state either way.
        /// </summary>
        private static readonly Lazy<Cryptography> lazy = new Lazy<Cryptography>(() => new Cryptography());
        public static Cryptography Instance { get { return lazy.Value; } }
        public Cryptography() { }
        /// <summary>
        /// Uses ASCII, so any character outside it becomes '?' before encoding and does not
        /// round-trip through DecodeFrom64.
        /// </summary>
        public string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes = System.Text.Encoding.ASCII.GetBytes(toEncode);
            string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }
        public string DecodeFrom64(string encodedData)
        {
            byte[] encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
            string returnValue = System.Text.Encoding.ASCII.GetString(encodedDataAsBytes);
            return returnValue;
        }
        /// <summary>
        /// The salt is random and non-zero, so encrypting the same text twice gives different
        /// output. The layout is bytes 0-7 "Salted__", bytes 8-15 the salt and byte 16 onward the
        /// ciphertext. For example, a 10-character ASCII text is 10 UTF-8 bytes, padded to one
        /// 16-byte block, which makes 32 bytes in total and 44 base64 characters.
        /// </summary>
        public string OpenSSLEncrypt(string plainText, string passCode)
        {
            byte[] key, iv;
            byte[] saltBytes = new byte[8];
            var provider = new RNGCryptoServiceProvider();
            provider.GetNonZeroBytes(saltBytes);
            DeriveKeyAndIV(passCode, saltBytes, out key, out iv);

            byte[] encryptedBytes = EncryptStringToBytesAes(plainText, key, iv);
            // Create the final bytes as a concatenation of the "Salted__" header, the random salt bytes and the cipher bytes.
            byte[] encryptedBytesWithSaltAndIV = new byte[saltBytes.Length + encryptedBytes.Length + 8];
            System.Buffer.BlockCopy(Encoding.ASCII.GetBytes("Salted__"), 0, encryptedBytesWithSaltAndIV, 0, 8);

            System.Buffer.BlockCopy(saltBytes, 0, encryptedBytesWithSaltAndIV, 8, saltBytes.Length);
            System.Buffer.BlockCopy(encryptedBytes, 0, encryptedBytesWithSaltAndIV, saltBytes.Length + 8, encryptedBytes.Length);
            return Convert.ToBase64String(encryptedBytesWithSaltAndIV);
        }
        /// <summary>
        /// Takes the salt from bytes 8-15 and the ciphertext from byte 16 on; the first 8 bytes are
        /// skipped without checking for "Salted__". Input shorter than 16 bytes produces a negative
        /// array length and throws.
        /// </summary>
        public string OpenSSLDecrypt(string encrypted, string passphrase)
        {
            //according to https://stackoverflow.com/questions/38918092/how-to-decrypt-an-openssl-aes-encrypted-file-in-net
            byte[] cipher = System.Convert.FromBase64String(encrypted);
            var salt = new byte[8];
            var cipherBytes = new byte[cipher.Length - salt.Length - 8];
            Buffer.BlockCopy(cipher, 8, salt, 0, salt.Length);
            Buffer.BlockCopy(cipher, salt.Length + 8, cipherBytes, 0, cipherBytes.Length);
            byte[] key, iv;
            DeriveKeyAndIV(passphrase, salt, out key, out iv);
            return DecryptStringFromBytesAes(cipherBytes, key, iv);
        }
        /// <summary>
        /// Each round hashes the previous hash, the UTF-8 passphrase and the salt with MD5, then
        /// appends the 16-byte result. Three rounds give the 48 bytes needed: the first 32 become
        /// the key and the last 16 the IV.
        /// </summary>
        private void DeriveKeyAndIV(string passphrase, byte[] salt, out byte[] key, out byte[] iv)
        {
            // generate key and iv
            List<byte> concatenatedHashes = new List<byte>(48);

            byte[] password = System.Text.Encoding.UTF8.GetBytes(passphrase);
            byte[] currentHash = new byte[0];
            MD5 md5 = MD5.Create();
            bool enoughBytesForKey = false;
            // See http://www.openssl.org/docs/crypto/EVP_BytesToKey.html#KEY_DERIVATION_ALGORITHM
            while (!enoughBytesForKey)
            {
                int preHashLength = currentHash.Length + password.Length + salt.Length;
                byte[] preHash = new byte[preHashLength];

                System.Buffer.BlockCopy(currentHash, 0, preHash, 0, currentHash.Length);
                System.Buffer.BlockCopy(password, 0, preHash, currentHash.Length, password.Length);
                System.Buffer.BlockCopy(salt, 0, preHash, currentHash.Length + password.Length, salt.Length);

                currentHash = md5.ComputeHash(preHash);
                concatenatedHashes.AddRange(currentHash);

                if (concatenatedHashes.Count >= 48)
                    enoughBytesForKey = true;
            }

            key = new byte[32];
            iv = new byte[16];
            concatenatedHashes.CopyTo(0, key, 0, 32);
            concatenatedHashes.CopyTo(32, iv, 0, 16);

            md5.Clear();
            md5 = null;

        }
        /// <summary>
        /// Empty text is rejected just like null, so an empty string cannot be encrypted. The text
        /// is written as UTF-8 and padded with the algorithm's default PKCS7 padding.
        /// </summary>
        private byte[] EncryptStringToBytesAes(string plainText, byte[] key, byte[] iv)
        {
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (key == null || key.Length == 0)
                throw new ArgumentNullException("key");
            if (iv == null || iv.Length == 0)
                throw new ArgumentNullException("iv");

            RijndaelManaged aesAlg = null;
            MemoryStream msEncrypt;
            try
            {
                aesAlg = new RijndaelManaged()
                {
                    Mode = CipherMode.CBC,
                    KeySize = 256,
                    BlockSize = 0x80,
                    Key = key,
                    IV = iv
                };

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Closing the CryptoStream at the end of its using block flushes the final padded
                // block into msEncrypt. ToArray is read after disposal, which MemoryStream still
                // allows.
                using (msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                            swEncrypt.Flush();
                            swEncrypt.Close();
                        }
                    }
                }
            }
            finally
            {
                // Clear the AES object.
                if (aesAlg != null)
                    aesAlg.Clear();
            }

            // Return the encrypted bytes from the memory stream.
            return msEncrypt.ToArray();

        }
        /// <summary>
        /// Mirrors the encryptor with the same key size, block size and mode. A wrong passphrase
        /// usually fails the padding check with a CryptographicException rather than returning
        /// wrong text.
        /// </summary>
        private string DecryptStringFromBytesAes(byte[] cipherText, byte[] key, byte[] iv)
        {
            // Check arguments.
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("cipherText");
            if (key == null || key.Length == 0)
                throw new ArgumentNullException("key");
            if (iv == null || iv.Length == 0)
                throw new ArgumentNullException("iv");

            RijndaelManaged aesAlg = null;
            string plaintext;

            try
            {
                aesAlg = new RijndaelManaged()
                {
                    Mode = CipherMode.CBC,
                    KeySize = 256,
                    BlockSize = 0x80,
                    Key = key,
                    IV = iv
                };

                // Create a decryptor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            plaintext = srDecrypt.ReadToEnd();
                            srDecrypt.Close();
                        }
                    }
                }


            }
            finally
            {
                // Clear the AES object.
                if (aesAlg != null)
                    aesAlg.Clear();
            }

            return plaintext;
        }
    }
}
