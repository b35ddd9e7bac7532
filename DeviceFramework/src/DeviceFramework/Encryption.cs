/*
 * Compresses data and then encrypts it with an RSA public key given as XML, one chunk at a time,
 * because RSA can only encrypt a limited amount per call. The result is a 4-byte total length, a
 * 2-byte length for one encrypted block, and then the encrypted blocks end to end.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace DeviceFramework
{
    internal static class Encryption
    {
        private const int ModulusSize = 42;

        public static byte[] EncryptData(byte[] data, string publicKey)
        {
            // Data is ZIPPED first before being ENCRYPTED
            var zippedData = Compressor.Zip(data);

            using (var mstream = new MemoryStream())
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKey);
                // The chunk size is the key size in bytes minus ModulusSize; for example a
                // 2048-bit key gives 256 - 42 = 214 plaintext bytes per block.
                var bufferSize = (rsa.KeySize / 8) - ModulusSize;

                var totalLength = zippedData.Length;
                var buffer = new byte[bufferSize];
                var index = 0;

                while (index < totalLength)
                {
                    var bytesLeft = totalLength - index;

                    // Calculate how large the next buffer copy is.
                    int copySize;
                    byte[] dataToEncrypt;

                    if (bytesLeft >= bufferSize)
                    {
                        copySize = bufferSize;
                        // Full chunks reuse one buffer, while the final short chunk gets an array
                        // of exactly its size so that no stale bytes from the previous chunk are
                        // encrypted.
                        dataToEncrypt = buffer;
                    }
                    else
                    {
                        copySize = bytesLeft;
                        dataToEncrypt = new byte[bytesLeft];
                    }

                    Array.Copy(zippedData, index, dataToEncrypt, 0, copySize);

                    // Encrypt the individual buffer and write it out
                    var encrypted = rsa.Encrypt(dataToEncrypt, true);
                    // The header is written once, before the first block. Worked example: 500
                    // zipped bytes with 214-byte chunks gives 2 full blocks plus a 72-byte
                    // remainder, so 3 blocks of 256 encrypted bytes each and a total field of 3 *
                    // 256 + 2 = 770. BitConverter writes both fields in the machine's byte order.
                    if (index == 0)
                    {

                        var encryptedBlockCount = (uint)(totalLength / bufferSize);
                        if (totalLength % bufferSize != 0) encryptedBlockCount += 1;

                        var encryptedLengthByte = BitConverter.GetBytes((uint)(encrypted.Length * encryptedBlockCount + 2));
                        mstream.Write(encryptedLengthByte, 0, encryptedLengthByte.Length);

                        var lengthByte = BitConverter.GetBytes((UInt16)(encrypted.Length));
                        mstream.Write(lengthByte, 0, lengthByte.Length);
                    }

                    mstream.Write(encrypted, 0, encrypted.Length);
                    // Stepping by the full chunk size also on the last, shorter chunk pushes index
                    // past totalLength, which ends the loop.
                    index += bufferSize;
                }

                return mstream.ToArray();
            }
        }
    }
}
