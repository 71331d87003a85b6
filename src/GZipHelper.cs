/*
 * Turns text into a Base64 string of its gzipped UTF-8 bytes, and UnCompressText reverses
 * CompressText by decoding the Base64, ungzipping and reading the result back as UTF-8.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Gzips text into Base64, so it can be stored as a string, and back.
/// </summary>
public static class GZipHelper
{
    public static string CompressText(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        using (MemoryStream output = new MemoryStream())
        {
            // The gzip stream is disposed before ToArray because it writes its last block and
            // footer only on close.
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
                gzip.Write(bytes, 0, bytes.Length);
            return Convert.ToBase64String(output.ToArray());
        }
    }

    public static string UnCompressText(string compressedText)
    {
        using (GZipStream gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(compressedText)), CompressionMode.Decompress))
        using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
            return reader.ReadToEnd();
    }
}
