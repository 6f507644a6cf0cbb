/*
 * Byte-array utilities for the command builders. concat joins a header and a payload into one
 * packet, hexaString renders bytes as text for logging, getSubDataArray slices a range, and
 * searchBytePattern lists the start of each non-overlapping occurrence of a byte sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions {
    internal class MPosByteArrayHelper {
        internal static string hexaString(byte[] array)
        {
            // Bytes become space-separated two-digit hex with the count appended, and the header
            // letters are shown as text, so {0x42,0x58,0x4C,0x00} gives "B X L 00 (4)".
            // DefaultIfEmpty makes an empty array yield " (0)".
            var hex = array.Select(d => d.ToString("X2")).DefaultIfEmpty("").Aggregate((current, next) => current + " " + next);
            hex = hex + " (" + array.Length + ")";
            if (hex.IndexOf("42 58 4C") >= 0)
                hex = hex.Replace("42 58 4C", "B X L");

            return hex;
        }

        internal static byte[] concat(params byte[][] arrays)
        {
            using (var mem = new MemoryStream(arrays.Sum(a => a.Length))) {
                foreach (var a in arrays) {
                    mem.Write(a, 0, a.Length);
                }
                return mem.ToArray();
            }
        }

        internal static byte[] getSubDataArray(byte[] dataArray, int startIndex, int count)
        {
            // Skip and Take stop at the end of the array, so a range that runs past it returns
            // fewer bytes and does not throw.
            return dataArray.Skip(startIndex).Take(count).ToArray();
        }

        internal static List<int> searchBytePattern(byte[] pattern, byte[] bytes)
        {

            List<int> positions = new List<int>();
            int patternLength = pattern.Length;
            int totalLength = bytes.Length;
            // An empty pattern throws here.
            byte firstMatchByte = pattern[0];
            for (int i = 0; i < totalLength; i++) {
                if (firstMatchByte == bytes[i] && totalLength - i >= patternLength) {
                    byte[] match = new byte[patternLength];
                    Array.Copy(bytes, i, match, 0, patternLength);
                    if (match.SequenceEqual<byte>(pattern)) {
                        positions.Add(i);
                        // After a match the scan jumps past it, so matches never overlap:
                        // searching 0x41,0x41 in 0x41,0x41,0x41 returns only position 0.
                        i += patternLength - 1;
                    }
                }
            }
            return positions;
        }
    }
}
