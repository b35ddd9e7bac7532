using System.IO;
using System.IO.Compression;

namespace LorviRo
{
    /// <summary>
    /// Compressor class
    /// </summary>
    static class Compressor
    {
        /// <summary>
        /// Compress data using zip
        /// </summary>
        /// <param name="data"></param>
        /// <returns>Compressed data</returns>
        public static byte[] Zip(byte[] data)
        {
            using (MemoryStream msData = new MemoryStream())
            {
                // Disposing the GZip stream before reading the buffer writes its final block and
                // footer. It also closes msData, but ToArray still works on a closed MemoryStream.
                using (GZipStream zipStream = new GZipStream(msData, CompressionMode.Compress))
                {
                    zipStream.Write(data, 0, data.Length);
                }

                return msData.ToArray();
            }
        }
    }
}
