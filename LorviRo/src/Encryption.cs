/*
 * Gzip-compresses the input through Compressor.Zip, then RSA-encrypts it chunk by chunk with a
 * public key given as an XML string. The output starts with a 4-byte total length and a 2-byte
 * ciphertext block length, followed by each encrypted block in input order.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace LorviRo
{
    /// <summary>
    /// Encryption class
    /// </summary>
    static class Encryption
    {
        /// <summary>
        /// OAEP padding with SHA-1, selected by the true argument to Encrypt, takes 2*20+2 = 42
        /// bytes of each RSA block, so this is subtracted to get the largest plaintext chunk.
        /// </summary>
        private const int ModulusSize = 42;

        /// <summary>
        /// Encrypt the data using public key and RSA methods
        /// </summary>
        /// <param name="data"></param>
        /// <param name="publicKey"></param>
        /// <returns>Encrypted data</returns>
        public static byte[] EncryptData(byte[] data, string publicKey)
        {
            byte[] compressedData = Compressor.Zip(data);

            // encrypting data
            using (MemoryStream msData = new MemoryStream())
            {
                using (RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider())
                {
                    // loading the public key from its xml form
                    rsaProvider.FromXmlString(publicKey);

                    // For a 2048-bit key this gives 256 - 42 = 214 plaintext bytes per block.
                    int keySize = rsaProvider.KeySize / 8 - Encryption.ModulusSize;
                    int sizeOfData = compressedData.Length;
                    byte[] rawData = new byte[keySize];

                    int start = 0;
                    while (start < sizeOfData)
                    {
                        int remainingSize = sizeOfData - start;
                        int sizeToCopy;
                        byte[] overwriteRawData;
                        if (remainingSize >= keySize)
                        {
                            sizeToCopy = keySize;
                            // Full chunks reuse one buffer, but the final short chunk gets an
                            // exact-size array so that leftover bytes from the previous chunk are
                            // not encrypted.
                            overwriteRawData = rawData;
                        }
                        else
                        {
                            sizeToCopy = remainingSize;
                            overwriteRawData = new byte[remainingSize];
                        }

                        Array.Copy(compressedData, start, overwriteRawData, 0, sizeToCopy);

                        byte[] encryptedData = rsaProvider.Encrypt(overwriteRawData, true);

                        // The header is written only after the first block, because the ciphertext
                        // length is known only then. For 500 compressed bytes and 214-byte chunks,
                        // numBlocks = 2 + 1 = 3, and with 256-byte blocks totalSize = 3*256 + 2 =
                        // 770.
                        if (start == 0)
                        {
                            uint numBlocks = (uint)sizeOfData / (uint)keySize;
                            if (sizeOfData % keySize != 0)
                            {
                                numBlocks++;
                            }

                            // The count covers the 2-byte length field and the blocks, but not
                            // these 4 bytes, and it is stored in the machine's byte order.
                            byte[] totalSize = BitConverter.GetBytes(numBlocks * (uint)encryptedData.Length + 2); // plus 2 bytes for block extra size

                            msData.Write(totalSize, 0, totalSize.Length);

                            byte[] blockExtraSize = BitConverter.GetBytes((ushort)encryptedData.Length);
                            msData.Write(blockExtraSize, 0, blockExtraSize.Length);
                        }

                        msData.Write(encryptedData, 0, encryptedData.Length);

                        start = start + keySize;
                    }

                    return msData.ToArray();
                }
            }

        }
    }
}
