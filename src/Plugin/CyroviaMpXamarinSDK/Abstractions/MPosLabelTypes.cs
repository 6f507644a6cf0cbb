namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    // The label printer's enums (MPosDeviceLabelPrinterImplementation). The code checks each parameter with
    // Enum.GetValues(...).Any(x => x == p); "char" enums hold character codes because the parameter is a char
    // that is sent as is. Where a value is assumed, the note on the enum says so.

    /** Windows code page numbers (getEncodedTextData calls Encoding.GetEncoding((int)CodePage)); the CS index sent is in getCharSetSelectCommand. */
    enum MPosLabelCodePage
    {
        /// <summary>
        /// Each value is the code page number itself and goes straight to Encoding.GetEncoding, so
        /// it must not be renumbered. On runtimes without the legacy code pages built in,
        /// GetEncoding throws for these unless a code page provider has been registered.
        /// </summary>
        MPOS_CODEPAGE_CP437 = 437,
        MPOS_CODEPAGE_CP850 = 850,
        MPOS_CODEPAGE_CP852 = 852,
        MPOS_CODEPAGE_CP860 = 860,
        MPOS_CODEPAGE_CP863 = 863,
        MPOS_CODEPAGE_CP865 = 865,
        /// <summary>
        /// Declaration order is not numeric, and validation only tests membership, so the order
        /// carries no meaning.
        /// </summary>
        MPOS_CODEPAGE_WPC1252 = 1252,
        MPOS_CODEPAGE_CP857 = 857,
        MPOS_CODEPAGE_CP737 = 737,
        MPOS_CODEPAGE_WPC1250 = 1250,
        MPOS_CODEPAGE_WPC1253 = 1253,
        MPOS_CODEPAGE_WPC1254 = 1254,
        MPOS_CODEPAGE_CP855 = 855,
        MPOS_CODEPAGE_CP862 = 862,
        MPOS_CODEPAGE_CP866 = 866,
        MPOS_CODEPAGE_WPC1251 = 1251,
        MPOS_CODEPAGE_WPC1255 = 1255,
        MPOS_CODEPAGE_CP928 = 928,
        MPOS_CODEPAGE_CP864 = 864,
        MPOS_CODEPAGE_CP775 = 775,
        MPOS_CODEPAGE_WPC1257 = 1257,
        MPOS_CODEPAGE_CP858 = 858,
    }

    /** Text alignment in the T/V commands (as MPosAlignment: left 0, center 1, right 2). */
    enum MPosLabelAlignment
    {
        MPOS_LABEL_ALIGNMENT_LEFT = 0,
        MPOS_LABEL_ALIGNMENT_CENTER = 1,
        MPOS_LABEL_ALIGNMENT_RIGHT = 2,
    }

    /** Device (bitmap) fonts of drawTextDeviceFont (char). ASCII fonts A-C as the bridge documents; the letters of the
     * Korean/Chinese/Japanese fonts are assumed. */
    enum MPosLabelBitmapFont
    {
        /// <summary>
        /// The member's value is the character code of its letter ('A' is 65), so changing the
        /// letter changes the byte the printer receives.
        /// </summary>
        MPOS_LABEL_DEVICE_FONT_A = 'A',
        MPOS_LABEL_DEVICE_FONT_B = 'B',
        MPOS_LABEL_DEVICE_FONT_C = 'C',
        MPOS_LABEL_DEVICE_FONT_KOREAN1 = 'a',
        MPOS_LABEL_DEVICE_FONT_KOREAN2 = 'b',
        MPOS_LABEL_DEVICE_FONT_KOREAN3 = 'c',
        MPOS_LABEL_DEVICE_FONT_KOREAN4 = 'd',
        MPOS_LABEL_DEVICE_FONT_KOREAN5 = 'e',
        MPOS_LABEL_DEVICE_FONT_KOREAN6 = 'f',
        MPOS_LABEL_DEVICE_FONT_SHIFT_JIS = 'j',
        MPOS_LABEL_DEVICE_FONT_GB2312 = 'm',
        MPOS_LABEL_DEVICE_FONT_BIG5 = 'n',
    }

    /** Vector fonts of drawTextVectorFont (char; letters assumed). */
    enum MPosLabelVectorFont
    {
        /// <summary>
        /// Letters repeat across enums ('B' here and in the bitmap fonts, media type and
        /// orientation); each parameter is checked only against its own enum.
        /// </summary>
        MPOS_LABEL_VECTOR_FONT_ASCII = 'U',
        MPOS_LABEL_VECTOR_FONT_KS5601 = 'K',
        MPOS_LABEL_VECTOR_FONT_BIG5 = 'B',
        MPOS_LABEL_VECTOR_FONT_GB2312 = 'G',
        MPOS_LABEL_VECTOR_FONT_SHIFT_JIS = 'J',
        MPOS_LABEL_VECTOR_FONT_OCR_A = 'a',
        MPOS_LABEL_VECTOR_FONT_OCR_B = 'b',
    }

    /** setLength media type (char): 'C' continuous (the code caps other media by model); gap and black mark assumed 'G', 'B'. */
    enum MPosLabelMediaType
    {
        MPOS_LABEL_MEDIA_GAP = 'G',
        MPOS_LABEL_MEDIA_CONTINUOUS = 'C',
        MPOS_LABEL_MEDIA_BLACKMARK = 'B',
    }

    /** setOrientation (char; assumed: print from the top or from the bottom). */
    enum MPosLabelOrientation
    {
        MPOS_LABEL_ORIENTATION_TOP = 'T',
        MPOS_LABEL_ORIENTATION_BOTTOM = 'B',
    }

    /** setPrintingType (char; assumed: direct thermal, thermal transfer). */
    enum MPosLabelPrintingType
    {
        MPOS_LABEL_PRINTING_TYPE_DIRECT_THERMAL = 'd',
        MPOS_LABEL_PRINTING_TYPE_THERMAL_TRANSFER = 't',
    }

    /** drawCircle size selection (int, sent in decimal; the range is assumed). */
    enum MPosLabelCircle
    {
        /// <summary>
        /// The membership check rejects 0 and anything above 6.
        /// </summary>
        MPOS_LABEL_CIRCLE_SIZE1 = 1,
        MPOS_LABEL_CIRCLE_SIZE2 = 2,
        MPOS_LABEL_CIRCLE_SIZE3 = 3,
        MPOS_LABEL_CIRCLE_SIZE4 = 4,
        MPOS_LABEL_CIRCLE_SIZE5 = 5,
        MPOS_LABEL_CIRCLE_SIZE6 = 6,
    }

    /** MaxiCode modes 2-6 (the symbology's modes). */
    enum MPosLabelMaxicodeMode
    {
        MPOS_LABEL_MAXICODE_MODE2 = 2,
        MPOS_LABEL_MAXICODE_MODE3 = 3,
        MPOS_LABEL_MAXICODE_MODE4 = 4,
        MPOS_LABEL_MAXICODE_MODE5 = 5,
        MPOS_LABEL_MAXICODE_MODE6 = 6,
    }

    /** PDF417 error correction levels 0-8 (the symbology's levels). */
    enum MPosLabelPDF417ECL
    {
        /// <summary>
        /// Level 0 is a member, so a zero parameter passes the check.
        /// </summary>
        MPOS_LABEL_PDF417_ECL0 = 0,
        MPOS_LABEL_PDF417_ECL1 = 1,
        MPOS_LABEL_PDF417_ECL2 = 2,
        MPOS_LABEL_PDF417_ECL3 = 3,
        MPOS_LABEL_PDF417_ECL4 = 4,
        MPOS_LABEL_PDF417_ECL5 = 5,
        MPOS_LABEL_PDF417_ECL6 = 6,
        MPOS_LABEL_PDF417_ECL7 = 7,
        MPOS_LABEL_PDF417_ECL8 = 8,
    }

    /** PDF417 data compression (assumed 0 text, 1 numeric, 2 binary). */
    enum MPosLabelPDF41Compress
    {
        MPOS_LABEL_PDF417_COMPRESS_TEXT = 0,
        MPOS_LABEL_PDF417_COMPRESS_NUMERIC = 1,
        MPOS_LABEL_PDF417_COMPRESS_BINARY = 2,
    }

    /** PDF417 barcode origin point (assumed 0 center, 1 upper left). */
    enum MPosLabelPDF41StartPosition
    {
        MPOS_LABEL_PDF417_ORIGIN_CENTER = 0,
        MPOS_LABEL_PDF417_ORIGIN_UPPER_LEFT = 1,
    }

    /** QR code models 1 and 2. */
    enum MPosLabelQRCodeModel
    {
        MPOS_LABEL_QRCODE_MODEL1 = 1,
        MPOS_LABEL_QRCODE_MODEL2 = 2,
    }

    /** QR code error correction level (char: sent as (char)level). */
    enum MPosLabelQRCodeECL
    {
        /// <summary>
        /// (char)level turns this member back into 'M', so the value must stay the letter's code.
        /// </summary>
        MPOS_LABEL_QRCODE_ECL_L = 'L',
        MPOS_LABEL_QRCODE_ECL_M = 'M',
        MPOS_LABEL_QRCODE_ECL_Q = 'Q',
        MPOS_LABEL_QRCODE_ECL_H = 'H',
    }

    /** Code 49 starting modes 0-5 (the symbology's modes). */
    enum MPosLabelCode49Mode
    {
        MPOS_LABEL_CODE49_MODE0 = 0,
        MPOS_LABEL_CODE49_MODE1 = 1,
        MPOS_LABEL_CODE49_MODE2 = 2,
        MPOS_LABEL_CODE49_MODE3 = 3,
        MPOS_LABEL_CODE49_MODE4 = 4,
        MPOS_LABEL_CODE49_MODE5 = 5,
    }

    /** CodaBlock mode (char, sent as is): mode A allows 1-18 rows, the others 2-4 (Codablock A, E, F). */
    enum MPosLabelCodaBlockMode
    {
        MPOS_LABEL_CODABLOCK_MODE_A = 'A',
        MPOS_LABEL_CODABLOCK_MODE_E = 'E',
        MPOS_LABEL_CODABLOCK_MODE_F = 'F',
    }

    /** MSI check digit selection (sent in decimal; assumed none, mod 10, mod 10 twice, mod 11 + mod 10). */
    enum MPosLabelMSICheckDigit
    {
        MPOS_LABEL_MSI_CHECKDIGIT_NONE = 0,
        MPOS_LABEL_MSI_CHECKDIGIT_MOD10 = 1,
        MPOS_LABEL_MSI_CHECKDIGIT_MOD10_MOD10 = 2,
        MPOS_LABEL_MSI_CHECKDIGIT_MOD11_MOD10 = 3,
    }

    /** RSS (GS1 DataBar) barcode type: 0 - 0x0f as the bridge documents. */
    enum MPosLabelRSSType
    {
        /// <summary>
        /// Only TYPE_0 has an explicit value; each later member is one more than the one before. So
        /// TYPE_15 is 15 (0x0f), and inserting a member shifts every value after it.
        /// </summary>
        MPOS_LABEL_RSS_TYPE_0 = 0, MPOS_LABEL_RSS_TYPE_1, MPOS_LABEL_RSS_TYPE_2, MPOS_LABEL_RSS_TYPE_3,
        MPOS_LABEL_RSS_TYPE_4, MPOS_LABEL_RSS_TYPE_5, MPOS_LABEL_RSS_TYPE_6, MPOS_LABEL_RSS_TYPE_7,
        MPOS_LABEL_RSS_TYPE_8, MPOS_LABEL_RSS_TYPE_9, MPOS_LABEL_RSS_TYPE_10, MPOS_LABEL_RSS_TYPE_11,
        MPOS_LABEL_RSS_TYPE_12, MPOS_LABEL_RSS_TYPE_13, MPOS_LABEL_RSS_TYPE_14, MPOS_LABEL_RSS_TYPE_15,
    }

    /** RFID transponder (tag) type of setupRFID (char): E, T, Y, c as setupRFID documents. */
    enum MPosLabelRfidTransponderType
    {
        /// <summary>
        /// Case matters: 'c' (99) and 'C' (67) are different codes.
        /// </summary>
        MPOS_LABEL_RFID_TRANSPONDER_E = 'E',
        MPOS_LABEL_RFID_TRANSPONDER_T = 'T',
        MPOS_LABEL_RFID_TRANSPONDER_Y = 'Y',
        MPOS_LABEL_RFID_TRANSPONDER_c = 'c',
    }

    /** RFID data type of writeRFID (char, sent as (char)dataType); 'E' (EPC, no block/length) is the one writeRFID tests;
     * the letters of the others are assumed. */
    enum MPosLabelRfidDataType
    {
        MPOS_LABEL_RFID_DATA_TYPE_ASCII = 'A',
        MPOS_LABEL_RFID_DATA_TYPE_HEX = 'H',
        MPOS_LABEL_RFID_DATA_TYPE_USER_HEX = 'U',
        MPOS_LABEL_RFID_DATA_TYPE_EPC = 'E',
    }
}
