/*
 * Compresses a whole byte array in memory. The header and then the compressed data go, in that
 * order, into one MemoryStream, which is returned as an array.
 */
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace WinRT.EltaTix.SevenZip.Compression.LZMA
{
    /** LZMA encoder (the 7-Zip .lzma layout: 5 property bytes, 8-byte little-endian size, stream), over SharpCompress. */
    static class LZMA
    {
        public static byte[] Compress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var encoder = new LzmaStream(new LzmaEncoderProperties(), false, output))
                {
                    output.Write(encoder.Properties, 0, encoder.Properties.Length);
                    output.Write(System.BitConverter.GetBytes((long)data.Length), 0, 8);
                    encoder.Write(data, 0, data.Length);
                }
                // This is read after the encoder's using block has ended, so data the encoder
                // holds until it is disposed is already in the buffer.
                return output.ToArray();
            }
        }
    }
}
