/*
 * Gzip-compresses a byte array in memory and returns the compressed bytes.
 */
using System.IO;
using System.IO.Compression;

namespace DeviceFramework
{
    internal static class Compressor
    {
        #region // PUBLIC METHODS (IMPLEMENTATION)

        public static byte[] Zip(byte[] data)
        {
            using (var providerData = new MemoryStream())
            {
                // The inner using must end before ToArray so that disposing the GZipStream flushes
                // the final compressed block and gzip footer; ToArray still works on the
                // MemoryStream once it is disposed.
                using (var zipStream = new GZipStream(providerData, CompressionMode.Compress))
                    zipStream.Write(data, 0, data.Length);

                return providerData.ToArray();
            }
        }
        #endregion
    }
}
