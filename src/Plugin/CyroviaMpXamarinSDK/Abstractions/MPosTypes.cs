/*
 * Enums and the font attribute class that the printer commands take as parameters. Most enum
 * values are the numbers or character codes passed to the printer, so changing a value or the
 * order of implicitly numbered members changes the bytes sent. MPosFontAttribute carries per-call
 * text settings, and its CodePage decides how getEncodedTextData encodes text.
 */
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /** Interface a device is reached over (values of the lookup JSON). */
    enum MPosInterfaceType
    {
        MPOS_INTERFACE_NOLINK = 0,
        MPOS_INTERFACE_WIFI = 1,
        MPOS_INTERFACE_ETHERNET = 2,
        MPOS_INTERFACE_BLUETOOTH = 4,
        MPOS_INTERFACE_TEST = 8,
    }

    enum MPosFontType
    {
        MPOS_FONT_TYPE_A = 0,
        MPOS_FONT_TYPE_B = 1,
        MPOS_FONT_TYPE_C = 2,
    }

    enum MPosFontUnderline
    {
        MPOS_FONT_UNDERLINE_NONE = 0,
        MPOS_FONT_UNDERLINE_1 = 1,
        MPOS_FONT_UNDERLINE_2 = 2,
    }

    /** Text attributes of printText. */
    class MPosFontAttribute
    {
        public MPosFontType FontType { get; set; } = MPosFontType.MPOS_FONT_TYPE_A;
        public MPosFontSizeWidth Width { get; set; } = MPosFontSizeWidth.MPOS_FONT_SIZE_WIDTH_0;
        public MPosFontSizeHeight Height { get; set; } = MPosFontSizeHeight.MPOS_FONT_SIZE_HEIGHT_0;
        public MPosFontUnderline Underline { get; set; } = MPosFontUnderline.MPOS_FONT_UNDERLINE_NONE;
        public MPosAlignment Alignment { get; set; } = MPosAlignment.MPOS_ALIGNMENT_DEFAULT;
        public bool Bold { get; set; }
        public bool Reverse { get; set; }
        /// <summary>
        /// Color and CodePage default to 0; getEncodedTextData treats a CodePage of 0 as "not set"
        /// and falls back to the encoding from setTextEncoding.
        /// </summary>
        public int Color { get; set; }
        public int CodePage { get; set; }
    }

    enum MPosPageMode
    {
        MPOS_PAGEMODE_STANDARD = 0,
        MPOS_PAGEMODE_PAGE = 1,
    }

    enum MPosTransactionMode
    {
        MPOS_TRANSACTION_END = 0,
        MPOS_TRANSACTION_START = 1,
    }

    /** n of ESC T n. */
    enum MPosPageModeDirection
    {
        MPOS_DIRECTION_LEFT_RIGHT = 0,
        MPOS_DIRECTION_BOTTOM_TOP = 1,
        MPOS_DIRECTION_RIGHT_LEFT = 2,
        MPOS_DIRECTION_TOP_BOTTOM = 3,
    }

    enum MPosUnicodeCodePage
    {
        /// <summary>
        /// 65001 is the Windows code page number for UTF-8, so getEncodedTextData's default branch
        /// gets UTF-8 from Encoding.GetEncoding(65001).
        /// </summary>
        MPOS_CODEPAGE_UTF8 = 65001,
    }

    enum MPosQRCodeECCLevel
    {
        /// <summary>
        /// The levels are ASCII digit characters rather than 0..3: L is '0' (48), M 49, Q 50, and H
        /// is '0' + 3 = 51.
        /// </summary>
        MPOS_QRCODE_ECC_LEVEL_L = '0',
        MPOS_QRCODE_ECC_LEVEL_M,
        MPOS_QRCODE_ECC_LEVEL_Q,
        MPOS_QRCODE_ECC_LEVEL_H,
    }

    enum MPosPDF417ECCLevel
    {
        /// <summary>
        /// These run from the character '0' (48) up to '8' (56), each member one above the last.
        /// </summary>
        MPOS_PDF417_ECC_LEVEL_0 = '0',
        MPOS_PDF417_ECC_LEVEL_1,
        MPOS_PDF417_ECC_LEVEL_2,
        MPOS_PDF417_ECC_LEVEL_3,
        MPOS_PDF417_ECC_LEVEL_4,
        MPOS_PDF417_ECC_LEVEL_5,
        MPOS_PDF417_ECC_LEVEL_6,
        MPOS_PDF417_ECC_LEVEL_7,
        MPOS_PDF417_ECC_LEVEL_8,
    }

    enum MPosGS1DatabarSymbol
    {
        /// <summary>
        /// 133 and 134 equal UposCodeType's PTR_BCS_GS1DATABAR_S and PTR_BCS_GS1DATABAR_E_S, so a
        /// UPOS symbology number maps to these without translation.
        /// </summary>
        MPOS_BARCODE_GS1_RSS14STACKED = 133,
        MPOS_BARCODE_GS1_RSS14STACKEDOMNIDIRECTIONAL = 134,
    }

    /** International character sets: n of ESC R n. */
    enum MPosICS
    {
        /// <summary>
        /// These values are implicit, counted from 0: USA is 0, KOREA 13, CHINESE 40. Inserting or
        /// reordering a member shifts every n after it.
        /// </summary>
        MPOS_ICS_USA,
        MPOS_ICS_FRANCE,
        MPOS_ICS_GERMANY,
        MPOS_ICS_UK,
        MPOS_ICS_DENMARK1,
        MPOS_ICS_SWEDEN,
        MPOS_ICS_ITALY,
        MPOS_ICS_SPAIN1,
        MPOS_ICS_JAPAN,
        MPOS_ICS_NORWAY,
        MPOS_ICS_DENMARK2,
        MPOS_ICS_SPAIN2,
        MPOS_ICS_LATIN,
        MPOS_ICS_KOREA,
        MPOS_ICS_SLOVENIA,
        MPOS_ICS_CROATIA,
        MPOS_ICS_BRASIL,
        MPOS_ICS_TURKEY,
        MPOS_ICS_AROB,
        MPOS_ICS_THAILAND3,
        MPOS_ICS_POLAND2,
        MPOS_ICS_TAIWAN,
        MPOS_ICS_GREECE,
        MPOS_ICS_BELARUS,
        MPOS_ICS_BULGARIA,
        MPOS_ICS_CATALONIA,
        MPOS_ICS_CZECH,
        MPOS_ICS_ESTONIA,
        MPOS_ICS_HEBREW,
        MPOS_ICS_HUNGARY,
        MPOS_ICS_LATVIA,
        MPOS_ICS_LITHUANY,
        MPOS_ICS_POLAND1,
        MPOS_ICS_ROMANIA,
        MPOS_ICS_RUSSIA,
        MPOS_ICS_SERBIAN,
        MPOS_ICS_SLOVAKIA,
        MPOS_ICS_THAILAND1,
        MPOS_ICS_UKRAINE,
        MPOS_ICS_VIETNAM,
        MPOS_ICS_CHINESE,
    }
}
