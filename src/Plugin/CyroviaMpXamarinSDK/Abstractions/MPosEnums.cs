using System;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /**---------- Device ID ----------  */
    enum BgateDeviceId
    {
        /** Printer command can send to all device id  */
        COMMAND = 0,
        /** @hide */
        LOCAL_PRINTER = 10,
        /** @hide */
        PNP_COMMAND = 255
    }

    /** @hide */
    enum BgateDeviceReadMode
    {
        /** constant value receive data once */
        ONETIME = 0,
        /** constant value receive data */
        AUTO_ENABLE = 1,
        /** constant value stop receive data*/
        AUTO_DISABLE = 2
    }

    /**---------- Multi-connection Page ----------  */
    /**
     * @hide
     * @exclude
     */
    enum BgateMultiConnectionPage
    {
        /** @hide */
        START = 0x70,
        /** @hide */
        END = 0x71
    }

    /**---------- Command mode**  */
    enum MPosCommandMode
    {
        /** 
        * default mode(none-bypass) 일 때는 커맨드 패턴의 패킷을 체크하여 지원한 명령인 경우 프로세스에서 처리하고
        * 그렇지 않은 경우에는 기본 패킷을 단말기의 프린터로 전달합니다. */
        MPOS_COMMAND_MODE_DEFAULT = 0,
        /** bypass 모드는 기본설정이며 명령 패킷은 체크하지 않고 단말기로 바로 전달합니다*/
        MPOS_COMMAND_MODE_BYPASS,
    }

    /** ---------- Device Type ----------  */
    enum MPosDeviceType
    {
        /// <summary>
        /// Most types are spaced by 10. LABEL_PRINTER (1), KNOWN (101) and CONFIG_LOOKUP (255)
        /// break the pattern, so a new member must check for a clash rather than assume the next
        /// multiple of 10 is free.
        /// </summary>
        MPOS_DEVICE_CONFIG = 0,
        MPOS_DEVICE_LABEL_PRINTER = 1,
        MPOS_DEVICE_PRINTER = 10,
        MPOS_DEVICE_HID = 20,
        MPOS_DEVICE_MSR = 30,
        MPOS_DEVICE_SCANNER = 40,
        MPOS_DEVICE_RESERVED1 = 50,
        MPOS_DEVICE_RFID = 60,
        MPOS_DEVICE_DALLAS_KEY = 70,
        MPOS_DEVICE_NFC = 80,
        MPOS_DEVICE_RESERVED2 = 90,
        MPOS_DEVICE_UN_USBSERIAL = 100,
        MPOS_DEVICE_KNOWN = 101,
        MPOS_DEVICE_DISPLAY = 110,
        MPOS_DEVICE_USB_TO_SERIAL = 120,
        MPOS_DEVICE_SCALE = 130,
        MPOS_DEVICE_RESERVED3 = 140,
        MPOS_DEVICE_CONFIG_LOOKUP = 255
    }

    /** ---------- Alignment Type ----------*/
    enum MPosAlignment
    {
        /// <summary>
        /// Negative on purpose. getPrint1DBarcodeCmd zeroes its ESC a bytes for any alignment below
        /// 0, instead of sending -1 as 0xFF.
        /// </summary>
        MPOS_ALIGNMENT_DEFAULT = -1,  /**<Use Default. */
        MPOS_ALIGNMENT_LEFT = 0,      /**<Left */
        MPOS_ALIGNMENT_CENTER = 1,    /**<Center */
        MPOS_ALIGNMENT_RIGHT = 2      /**<Right */
    }

    /** ---------- Code Page for setCharacterset() ----------*/
    public enum MPosCodePage
    {          //-----No----Countries---------
        /// <summary>
        /// The number in each member's comment is its position in the country list, not its value.
        /// Positions skip, for example from 6 to 16.
        /// </summary>
        MPOS_CODEPAGE_CP437 = 437,              /**<1 USA, Standard Europe */
        /// <summary>
        /// Shares 932 with MPosEastAsiaCodePage.MPOS_CODEPAGE_SHIFTJIS, so a bare 932 doesn't show
        /// which enum it came from.
        /// </summary>
        MPOS_CODEPAGE_KATAKANA = 932,           /**<2 Japanese Katakana */
        MPOS_CODEPAGE_CP850 = 850,              /**<3 Multilingual */
        MPOS_CODEPAGE_CP860 = 860,              /**<4 Portuguese */
        MPOS_CODEPAGE_CP863 = 863,              /**<5 Canadian-French*/
        MPOS_CODEPAGE_CP865 = 865,              /**<6 Nordic */
        MPOS_CODEPAGE_WPC1252 = 1252,           /**<16 West Europe */
        MPOS_CODEPAGE_CP866 = 866,              /**<17 Cyrillic #2 */
        MPOS_CODEPAGE_CP852 = 852,              /**<18 Latin 2 */
        MPOS_CODEPAGE_CP858 = 858,              /**<19 Euro */
        MPOS_CODEPAGE_CP862 = 862,              /**<21 Hebrew */
        MPOS_CODEPAGE_WPC1253 = 1253,           /**<22 Greek */
        MPOS_CODEPAGE_WPC1254 = 1254,           /**<23 Turkish */
        MPOS_CODEPAGE_WPC1257 = 1257,           /**<24 Baltic */
        MPOS_CODEPAGE_WPC1251 = 1251,           /**<25 Cyrillic */
        MPOS_CODEPAGE_CP737 = 737,              /**<26 Greek)*/
        MPOS_CODEPAGE_CP775 = 775,              /**<27 Baltic */
        MPOS_CODEPAGE_WPC1255 = 1255,           /**<28 Hebrew New */
        /// <summary>
        /// From here on, values drop below 100 and are out of list order: THAI42 is 23 while THAI11
        /// is 34. Match members by name, never by position.
        /// </summary>
        MPOS_CODEPAGE_THAI11 = 34,              /**<29 Thai TIS 620-2533 */
        MPOS_CODEPAGE_THAI14 = 31,              /**<30 Thai TIS 620-2533 */
        MPOS_CODEPAGE_THAI16 = 39,              /**<31 Thai TIS 620-2533 */
        MPOS_CODEPAGE_THAI18 = 35,              /**<32 Thai TIS 620-2533 */
        MPOS_CODEPAGE_THAI42 = 23,              /**<33 Thai TIS 620-2533 */
        MPOS_CODEPAGE_CP855 = 855,              /**<34 Cyrillic*/
        MPOS_CODEPAGE_CP857 = 857,              /**<35 Turkish*/
        MPOS_CODEPAGE_CP928 = 928,              /**<36 Greek */
        MPOS_CODEPAGE_WPC1258 = 1258,           /**<37 Vietnam */
        MPOS_CODEPAGE_WPC1250 = 1250,           /**<38 Central Europe */
        /// <summary>
        /// The largest value here (28605) does not fit in a byte.
        /// </summary>
        MPOS_CODEPAGE_LATIN9 = 28605,           /**<39 Euro included (Latin - 9 No.15) */
        MPOS_CODEPAGE_TCVN = 49,                /**<40 VietNam, Eviet Information Technology Center */
        MPOS_CODEPAGE_TCVN_CAPTIAL = 50,        /**<41 VietNam, Eviet Information Technology Center */
        MPOS_CODEPAGE_VISCII = 51,              /**<42 VietNam, Microsoft VietNam */
        MPOS_CODEPAGE_ABC = 52,                 /**<VietNam TCVN3 (ABC) encoding, printed as TCVN */
        MPOS_CODEPAGE_CP864 = 864,              /**<254 Arabic */
        MPOS_CODEPAGE_FARSI = 27,               /**<255 Farsi */
        MPOS_CODEPAGE_FARSI_II = 28,            /**<256 Farsi 2 */
        MPOS_CODEPAGE_WPC1256 = 1256,           /**<257 Arabic*/
        MPOS_CODEPAGE_HEBREW_OLD = 32,          /**<258 Hebrew Old Code */
        MPOS_CODEPAGE_KHMER = 42,               /**<259 Cambodian Khmer 16 dot */
    }

    /// <summary>
    /// Kept apart from MPosCodePage. GB18030 (54936) does not fit in a signed 16-bit value.
    /// </summary>
    enum MPosEastAsiaCodePage
    {
        MPOS_CODEPAGE_KSC5601 = 949,
        MPOS_CODEPAGE_SHIFTJIS = 932,
        MPOS_CODEPAGE_BIG5 = 950,
        MPOS_CODEPAGE_GB2312 = 936,
        MPOS_CODEPAGE_GB18030 = 54936
    }

    /** ---------- Printing Mode----------*/
    enum MPosFontSizeWidth
    {
        /// <summary>
        /// Width sits in the high nibble and height (MPosFontSizeHeight, 0..7) in the low one, so
        /// the two don't overlap. For example, WIDTH_2 | HEIGHT_1 gives 0x21.
        /// </summary>
        MPOS_FONT_SIZE_WIDTH_0 = 0x00,
        MPOS_FONT_SIZE_WIDTH_1 = 0x10,
        MPOS_FONT_SIZE_WIDTH_2 = 0x20,
        MPOS_FONT_SIZE_WIDTH_3 = 0x30,
        MPOS_FONT_SIZE_WIDTH_4 = 0x40,
        MPOS_FONT_SIZE_WIDTH_5 = 0x50,
        MPOS_FONT_SIZE_WIDTH_6 = 0x60,
        MPOS_FONT_SIZE_WIDTH_7 = 0x70
    }
    enum MPosFontSizeHeight
    {
        /// <summary>
        /// The values are implicit, 0 through 7. Inserting a member would shift every height after
        /// it.
        /// </summary>
        MPOS_FONT_SIZE_HEIGHT_0,
        MPOS_FONT_SIZE_HEIGHT_1,
        MPOS_FONT_SIZE_HEIGHT_2,
        MPOS_FONT_SIZE_HEIGHT_3,
        MPOS_FONT_SIZE_HEIGHT_4,
        MPOS_FONT_SIZE_HEIGHT_5,
        MPOS_FONT_SIZE_HEIGHT_6,
        MPOS_FONT_SIZE_HEIGHT_7
    }

    /** ---------- 1D Barcode Type----------*/
    enum MPos1dCodeType
    {
        /**<Barcode type : UPC-A */
        MPOS_BARCODE_UPCA = 101,
        /**<Barcode type : UPC-E */
        MPOS_BARCODE_UPCE = 102,
        /**<Barcode type : JAN8/EAN8 */
        MPOS_BARCODE_JAN8 = 103,
        /**<Barcode type : JAN8/EAN8 */
        MPOS_BARCODE_EAN8 = MPOS_BARCODE_JAN8,
        /**<Barcode type : JAN13/EAN13 */
        MPOS_BARCODE_JAN13 = 104,
        /**<Barcode type : JAN13/EAN13 */
        MPOS_BARCODE_EAN13 = MPOS_BARCODE_JAN13,
        /**<Barcode type : ITF */
        MPOS_BARCODE_ITF = 106,
        /**<Barcode type : CODABAR(NW-7) */
        MPOS_BARCODE_CODABAR = 107,
        /**<Barcode type : CODE39 */
        MPOS_BARCODE_CODE39 = 108,
        /**<Barcode type : CODE93 */
        MPOS_BARCODE_CODE93 = 109,
        /**<Barcode type : CODE128 */
        MPOS_BARCODE_CODE128 = 110
    }

    /** ---------- 2D Barcode Type----------*/
    enum MPos2dCodeType
    {
        /**<2D-barcode type : PDF417 2-parameter*/
        MPOS_BARCODE_PDF417 = 201,
        /**<2D-barcode type : PDF417 simplified */
        MPOS_BARCODE_PDF417_SIMPLIFIED = MPOS_BARCODE_PDF417 + 1,
        /**<2D-barcode type : QR CODE Model1 */
        MPOS_BARCODE_QRCODE_MODEL1 = MPOS_BARCODE_PDF417 + 3,
        /**<2D-barcode type : QR CODE Model2  */
        MPOS_BARCODE_QRCODE_MODEL2 = MPOS_BARCODE_PDF417 + 4
    }

    /** ---------- Position of Human Readable Interpretation for 1D Barcode ---------- */
    enum MPosBarcodeTextPosition
    {
        /// <summary>
        /// The values are implicit, 0 through 3. Passed as textPosition, they go out unchanged as
        /// the GS H byte in getPrint1DBarcodeCmd, so reordering changes what is sent.
        /// </summary>
        MPOS_BARCODE_TEXT_NONE,  /**< Does not print HRI */
        MPOS_BARCODE_TEXT_ABOVE, /**< Above the barcode */
        MPOS_BARCODE_TEXT_BELOW, /**< Below the barcode */
        MPOS_BARCODE_TEXT_BOTH,  /**< Above and below the barcode */
    }


    /** ---------- 2D Barcode in GS1-128 Composite Symbology 시스템 코드 선택  ----------*/
    enum MPosComposite1dSymbol
    {
        /**<EAN8 Composite Symbology */
        MPOS_COMPOSITE_LINE_EAN8 = 'A',
        /**<EAN13 Composite Symbology */
        MPOS_COMPOSITE_LINE_EAN13,
        /**<UPC-A Composite Symbology */
        MPOS_COMPOSITE_LINE_UPCA,
        /**<UPC-E Composite Symbology */
        MPOS_COMPOSITE_LINE_UPCE = 'E',
        /**<GS1 DataBar Omnidirectional Symbology */
        MPOS_COMPOSITE_LINE_GS1DATABAR_OMNIDIRECTIONAL,
        /**<GS1 DataBar Truncated Symbology */
        MPOS_COMPOSITE_LINE_GS1DATABAR_TRUNCATED,
        /**<GS1 DataBar Stacked Symbology */
        MPOS_COMPOSITE_LINE_GS1DATABAR_STACKED,
        /**<GS1 DataBar Stacked OMnidirectional Symbology */
        MPOS_COMPOSITE_LINE_GS1DATABAR_STACKED_OMNIDIRECTIONAL,
        /**<GS1 DataBar Limited Symbology */
        MPOS_COMPOSITE_LINE_GS1DATABAR_LIMITED,
        /**<GS1 DataBar Expanded Symbology */
        MPOS_COMPOSITE_LINE_GS1DATABAR_EXPANDED,
        /**<GS1-128 Composite Symbology */
        MPOS_COMPOSITE_LINE_GS1_128 = 'M',
    }

    /** ---------- 2D Barcode in GS1-128 Composite Symbology 시스템 2D코드 선택   ----------*/
    enum MPosComposite2dSymbol
    {
        /**<None */
        MPOS_COMPOSITE_2D_AUTO = 'A',
        /**<CC-C Mode Symbology */
        MPOS_COMPOSITE_2D_CC_C = 'B'
    }

    enum MPosAztecECCLevel
    {
        /// <summary>
        /// The values are the characters '0' through '3' (0x30 to 0x33), not 0 through 3. M, Q and
        /// H each follow the previous level by one.
        /// </summary>
        MPOS_AZTEC_ECC_LEVEL_L = '0',
        MPOS_AZTEC_ECC_LEVEL_M,
        MPOS_AZTEC_ECC_LEVEL_Q,
        MPOS_AZTEC_ECC_LEVEL_H
    }

    enum MPosAztecMode
    {
        /// <summary>
        /// The values are implicit: DATA 0, GS1 1, UNICODE 2.
        /// </summary>
        MPOS_AZTEC_DATA = 0,    /**< AZTEC DATA 바코드   */
        MPOS_AZTEC_GS1,         /**< AZTEC GS1 바코드   */
        MPOS_AZTEC_UNICODE      /**< AZTEC UNICODE 바코드  */
    }
}
