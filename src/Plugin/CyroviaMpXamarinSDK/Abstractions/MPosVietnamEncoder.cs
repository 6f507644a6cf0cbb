/*
 * Converts a string into a single-byte Vietnamese encoding for printing, with the table chosen by
 * code page: three code-page values share the TCVN3 table, VISCII has its own, and any other value
 * yields null. Both converters work in two passes. The first copies characters at or below 127
 * unchanged and writes '?' for every other character. The second looks each character up in a char
 * table and, on a hit, writes the byte at the same index in the paired byte table. The result
 * holds one byte per char plus a trailing zero byte.
 */
using System.Runtime.CompilerServices;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    // Vietnamese unicode encoding utility class
    internal class MPosVietnamEncoder
    {
        /// <summary>
        /// A call without a code page uses the TCVN3 table, and callers must handle the null
        /// returned for pages not listed.
        /// </summary>
        public byte[] getVietnamEncodingData(string data, MPosCodePage CodePage = MPosCodePage.MPOS_CODEPAGE_TCVN)
        {
            switch (CodePage) {
                case MPosCodePage.MPOS_CODEPAGE_TCVN:
                case MPosCodePage.MPOS_CODEPAGE_TCVN_CAPTIAL:
                case MPosCodePage.MPOS_CODEPAGE_ABC:
                    return unicodeToTCVN3(data);
                case MPosCodePage.MPOS_CODEPAGE_VISCII:
                    return unicodeToVISCII(data);
                default:
                    return null;
            }
        }

        byte[] unicodeToVISCII(string dataToPrint)
        {
            // Entry j of this table is the output byte for VISCIIchars[j], so both arrays must
            // keep the same length and order when edited.
            byte[] VISCIIdata = {
                                    0xC0, 0xC4, 0xC3, 0xC1, 0x80, 0x83, 0x87, 0xC8, 0xCB, 0x88, 0xC9, 0x89, 0x8E, 0xCC,
                                    0x9B, 0xCE, 0xCD, 0x98, 0xD2, 0x99, 0xA0, 0xD3, 0x9A, 0x93, 0x96, 0x97, 0xB3, 0x95, 0x94,
                                    0xD9, 0x9C, 0x9D, 0xC5, 0xC2, 0xCA, 0xD4, 0xB4, 0xBF, 0xD0, 0xE5, 0xE2, 0xEA, 0xF4, 0xBD,
                                    0xDF, 0xF0, 0x82, 0xE0, 0xE4, 0xE3, 0xE1, 0xD5, 0x02, 0xA2, 0xC6, 0xC7, 0xA1, 0x05, 0x81,
                                    0x85, 0x86, 0x06, 0x84, 0x8B, 0xA3, 0xA5, 0xA6, 0xE7, 0xA4, 0xA7, 0xE8, 0x8C, 0xEB, 0xA8,
                                    0xE9, 0xA9, 0xAB, 0xAC, 0xAD, 0xAA, 0xAE, 0xEC, 0xEF, 0x8D, 0x8A, 0x90, 0xEE, 0xED, 0xB8,
                                    0xF2, 0x91, 0xF6, 0xF5, 0xF3, 0xF7, 0xB0, 0xB1, 0xB2, 0xAF, 0xB5, 0xB6, 0xB7, 0xDE, 0xBE,
                                    0xFE, 0xF9, 0x92, 0xFC, 0xFB, 0xFA, 0xF8, 0xD7, 0xD8, 0xE6, 0xD1, 0xF1, 0xCF, 0xD6, 0xDB,
                                    0xFD, 0xDC, 0x8F, 0xDA, 0x9E, 0xBB, 0xBC, 0xFF, 0xBA, 0xB9, 0x9F, 0xDD
                                };

            char[] VISCIIchars = {
                                     'À', 'Ả', 'Ã', 'Á', 'Ạ', 'Ặ', 'Ậ', 'È', 'Ẻ', 'Ẽ', 'É', 'Ẹ', 'Ệ', 'Ì', 'Ỉ', 'Ĩ',
                                     'Í', 'Ị', 'Ò', 'Ỏ', 'Õ', 'Ó', 'Ọ', 'Ộ', 'Ờ', 'Ở', 'Ỡ', 'Ớ', 'Ợ', 'Ù', 'Ủ', 'Ũ',
                                     'Ă', 'Â', 'Ê', 'Ô', 'Ơ', 'Ư', 'Đ', 'ă', 'â', 'ê', 'ô', 'ơ', 'ư', 'đ', 'Ằ', 'à', 'ả',
                                     'ã', 'á', 'ạ', 'Ẳ', 'ằ', 'ẳ', 'ẵ', 'ắ', 'Ẵ', 'Ắ', 'Ầ', 'Ẩ', 'Ẫ', 'Ấ', 'Ề', 'ặ', 'ầ',
                                     'ẩ', 'ẫ', 'ấ', 'ậ', 'è', 'Ể', 'ẻ', 'ẽ', 'é', 'ẹ', 'ề', 'ể', 'ễ', 'ế', 'ệ', 'ì', 'ỉ', 'Ễ', 'Ế',
                                     'Ồ', 'ĩ', 'í', 'ị', 'ò', 'Ổ', 'ỏ', 'õ', 'ó', 'ọ', 'ồ', 'ổ', 'ỗ', 'ố', 'ộ', 'ờ', 'ở',
                                     'ỡ', 'ớ', 'ợ', 'ù', 'Ỗ', 'ủ', 'ũ', 'ú', 'ụ', 'ừ', 'ử', 'ữ', 'ứ', 'ự', 'ỳ', 'ỷ', 'ỹ', 'ý', 'ỵ', 'Ố',
                                     'Ú', 'Ụ', 'Ừ', 'Ử', 'Ữ', 'Ứ', 'Ự', 'Ỳ', 'Ý'
                                 };

            int length = dataToPrint.Length;
            // The extra slot holds the zero terminator, so "Ab" becomes 'A','b',0 (three bytes)
            // and an empty string becomes a single zero byte.
            byte[] out_print = new byte[length + 1];
            out_print[length] = 0; // Null termination character

            for (int i = 0; i < length; i++) {
                out_print[i] = (byte)'?'; // Initalize with '?'

                // Characters above 127 keep '?' unless the table lookup below finds them, and
                // characters at or below 127 are copied as their low byte.
                if (dataToPrint[i] > 127)
                    continue;

                out_print[i] = (byte)dataToPrint[i];

            } // for (int i = 0; i < length; i++)

            for (int i = 0; i < length; i++) {
                // The inner loop does not stop at a hit, so if a character appeared twice in
                // VISCIIchars the later index would win. Characters absent from the table keep
                // their first-pass byte, and each character costs a full table scan.
                for (int j = 0; j < VISCIIchars.Length; j++) {
                    if (VISCIIchars[j] == dataToPrint[i])
                        out_print[i] = VISCIIdata[j];
                }
            }
            return out_print;
        }
        byte[] unicodeToTCVN3(string dataToPrint)
        {
            // Entry j of this table is the output byte for TCVN3chars[j], so both arrays must keep
            // the same length and order when edited.
            byte[] TCVN3data = {
                                    0xB5, 0xB6, 0xB7, 0xB8, 0xB9, 0x3F, 0xCB, 0xCC, 0xCE, 0xCF, 0xD0, 0xD1, 0xD6, 0xD7,
                                    0xD8, 0xDC, 0xDD, 0xDE, 0xDF, 0xE1, 0xE2, 0xE3, 0xE4, 0xE9, 0xEA, 0xEB, 0xEC, 0xED,
                                    0xEE, 0xEF, 0xF1, 0xF2, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5, 0xA6, 0xA7, 0xA8, 0xA9, 0xAA,
                                    0xAB, 0xAC, 0xAD, 0xAE, 0xBB, 0xB5, 0xB6, 0xB7, 0xB8, 0xB9, 0x3F, 0xBB, 0xBC, 0xBD,
                                    0xBE, 0x3F, 0x3F, 0x3F, 0x3F, 0x3F, 0x3F, 0xD2, 0xC6, 0xC7, 0xC8, 0xC9, 0xCA, 0xCB,
                                    0xCC, 0xD3, 0xCE, 0xCF, 0xD0, 0xD1, 0xD2, 0xD3, 0xD4, 0xD5, 0xD6, 0xD7, 0xD8, 0xD4,
                                    0xD5, 0xE5, 0xDC, 0xDD, 0xDE, 0xDF, 0x3F, 0xE1, 0xE2, 0xE3, 0xE4, 0xE5, 0xE6, 0xE7,
                                    0xE8, 0xE9, 0xEA, 0xEB, 0xEC, 0xED, 0xEE, 0xEF, 0x3F, 0xF1, 0xF2, 0xF3, 0xF4, 0xF5,
                                    0xF6, 0xF7, 0xF8, 0xF9, 0xFA, 0xFB, 0xFC, 0xFD, 0xFE, 0xE8, 0xF3, 0xF4, 0xF5, 0xF6,
                                    0xF7, 0xF8, 0xF9, 0xFA, 0xFB, 0xFC, 0xFD, 0xFE
                                };

            char[] TCVN3chars = {
                                    'À', 'Ả', 'Ã', 'Á', 'Ạ', 'Ặ', 'Ậ', 'È', 'Ẻ', 'Ẽ', 'É', 'Ẹ', 'Ệ', 'Ì', 'Ỉ', 'Ĩ', 'Í', 'Ị',
                                    'Ò', 'Ỏ', 'Õ', 'Ó', 'Ọ', 'Ộ', 'Ờ', 'Ở', 'Ỡ', 'Ớ', 'Ợ', 'Ù', 'Ủ', 'Ũ', 'Ă', 'Â', 'Ê', 'Ô',
                                    'Ơ', 'Ư', 'Đ', 'ă', 'â', 'ê', 'ô', 'ơ', 'ư', 'đ', 'Ằ', 'à', 'ả', 'ã', 'á', 'ạ', 'Ẳ', 'ằ',
                                    'ẳ', 'ẵ', 'ắ', 'Ẵ', 'Ắ', 'Ầ', 'Ẩ', 'Ẫ', 'Ấ', 'Ề', 'ặ', 'ầ', 'ẩ', 'ẫ', 'ấ', 'ậ', 'è', 'Ể', 'ẻ',
                                    'ẽ', 'é', 'ẹ', 'ề', 'ể', 'ễ', 'ế', 'ệ', 'ì', 'ỉ', 'Ễ', 'Ế', 'Ồ', 'ĩ', 'í', 'ị', 'ò', 'Ổ', 'ỏ',
                                    'õ', 'ó', 'ọ', 'ồ', 'ổ', 'ỗ', 'ố', 'ộ', 'ờ', 'ở', 'ỡ', 'ớ', 'ợ', 'ù', 'Ỗ', 'ủ', 'ũ', 'ú', 'ụ',
                                    'ừ', 'ử', 'ữ', 'ứ', 'ự', 'ỳ', 'ỷ', 'ỹ', 'ý', 'ỵ', 'Ố', 'Ú', 'Ụ', 'Ừ', 'Ử', 'Ữ', 'Ứ', 'Ự', 'Ỳ',
                                    'Ỷ', 'Ỹ', 'Ý', 'Ỵ'
                                };

            int length = dataToPrint.Length;
            // This uses the same output layout as unicodeToVISCII: one byte per char, then a
            // trailing zero.
            byte[] out_print = new byte[length + 1];
            out_print[length] = 0; // Null termination character

            for (int i = 0; i < length; i++) {
                out_print[i] = (byte)'?'; // Initalize with '?'

                if (dataToPrint[i] > 127)
                    continue;

                out_print[i] = (byte)dataToPrint[i];

            } // for (int i = 0; i < length; i++)

            for (int i = 0; i < length; i++) {
                // A match here overwrites the first-pass byte, so any ASCII character placed in
                // TCVN3chars would be re-encoded too, and the last matching index wins.
                for (int j = 0; j < TCVN3chars.Length; j++) {
                    if (TCVN3chars[j] == dataToPrint[i])
                        out_print[i] = TCVN3data[j];
                }
            }
            return out_print;
        }
    }
}
