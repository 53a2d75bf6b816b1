using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Quabetro.Infrastructure
{
    public static class Aes
    {
        public static byte[] Encrypt(byte[] plainText, string passPhrase, string saltValue, string hashAlgorithm,
                            int passwordIterations, string initVector, int keySize)
        {
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            // First, we must create a password, from which the key will be 
            // derived. This password will be generated from the specified 
            // passphrase and salt value. The password will be created using
            // the specified hash algorithm. Password creation can be done in
            // several iterations.
            byte[] keyBytes;
            using (var password =
               new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations))
            {
                // Use the password to generate pseudo-random bytes for the encryption
                // key. Specify the size of the key in bytes (instead of bits).
                //
                keyBytes = password.GetBytes(keySize/8);
            }

            // Create uninitialized Rijndael encryption object.
            using (var symmetricKey = new RijndaelManaged())
            {
                // It is reasonable to set encryption mode to Cipher Block Chaining
                // (CBC). Use default options for other symmetric key parameters.
                symmetricKey.Mode = CipherMode.CBC;
                // Generate encryptor from the existing key bytes and initialization
                // vector. Key size will be defined based on the number of the key
                // bytes.
                using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
                {
                    // Define memory stream which will be used to hold encrypted data.
                    using (var memoryStream = new MemoryStream())
                    {
                        // Define cryptographic stream (always use Write mode for encryption).
                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            // Start encrypting.
                            cryptoStream.Write(plainText, 0, plainText.Length);

                            // Finish encrypting.
                            cryptoStream.FlushFinalBlock();
                            return memoryStream.ToArray();
                        }
                    }
                }
            }
        }

        public static byte[] Decrypt(byte[] cipherTextBytes, string passPhrase, string saltValue, string hashAlgorithm,
                            int passwordIterations, string initVector, int keySize)
        {
            // Convert strings defining encryption key characteristics into byte
            // arrays. Let us assume that strings only contain ASCII codes.
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8
            // encoding.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            // First, we must create a password, from which the key will be derived.
            // This password will be generated from the specified passphrase and 
            // salt value. The password will be created using the specified hash 
            // algorithm. Password creation can be done in several iterations.
            byte[] keyBytes;
            using (var password =
               new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations))
            {
                // Use the password to generate pseudo-random bytes for the encryption
                // key. Specify the size of the key in bytes (instead of bits).
                keyBytes = password.GetBytes(keySize/8);
            }

            // Generate decryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key 
            // bytes.
            using (var symmetricKey = new RijndaelManaged {Mode = CipherMode.CBC})
            {
                using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
                {
                    using (var memoryStream = new MemoryStream(cipherTextBytes))
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            // Since at this point we don't know what the size of decrypted data
                            // will be, allocate the buffer long enough to hold ciphertext;
                            // plaintext is never longer than ciphertext.
                            var plainTextBytes = new byte[cipherTextBytes.Length];

                            // Start decrypting.
                            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

                            var trimmedBytes = new byte[decryptedByteCount];
                            Buffer.BlockCopy(plainTextBytes, 0, trimmedBytes, 0, decryptedByteCount);
                            if (DebugMode.Debug)
                            {
                                string plainText = Encoding.ASCII.GetString(trimmedBytes);
                                Console.Out.WriteLine(plainText);
                            }
                            return trimmedBytes;
                        }
                    }
                }
            }
        }
    }
}
