/*
 * Whole-array GZip in memory; Decompress reverses Compress byte for byte.
 */
using System.IO;
using System.IO.Compression;

namespace WindowsFormsDSP
{
    /// <summary>
    /// GZip of the byte blocks stored (as base64) in the export XML.
    /// </summary>
    public static class ZipHelper
    {
        public static byte[] Compress(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    gz.Write(data, 0, data.Length);
                }
                // ToArray comes after the GZipStream is disposed, because disposing writes the
                // final compressed bytes and footer.
                return ms.ToArray();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            using (GZipStream gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream ms = new MemoryStream())
            {
                // CopyTo reads to the end, so the output size need not be known.
                gz.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
