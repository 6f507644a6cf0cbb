using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

// Types of the React Native API (CyroviaPrinterAPIs, CyroviaReactNativeSDKHelper).
namespace WinRT.EltaTix
{
    /** The saved device entry (GetEntry); the helper calls it DeviceEntry. */
    public interface ICyroviaDeviceInfoEntryClass
    {
    }

    /** Results of the React Native API: the printer's codes (MPosResult) plus the API's own (cordovaResult). */
    enum MPosResultCode
    {
        /// <summary>
        /// Members alias the printer's and the API's codes, so the numbers pass through unchanged.
        /// Changing a source constant changes the value here.
        /// </summary>
        MPOS_SUCCESS = MPosResult.MPOS_SUCCESS,
        MPOS_FAIL = MPosResult.MPOS_FAIL,
        MPOS_FAIL_INVALID_INTERFACE = MPosResult.MPOS_FAIL_INVALID_INTERFACE,
        MPOS_FAIL_INVALID_PARAM = MPosResult.MPOS_FAIL_INVALID_PARAMETER,
        MPOS_FAIL_NO_DEVICE_FOUND = 5000,                                       // the lookup's "nothing found"
        MPOS_FAIL_DEVICE_DISABLE = (int)cordovaResult.MPOS_FAIL_DEVICE_DISABLE,      // 6000
        MPOS_FAIL_NOT_CLAIMED = (int)cordovaResult.MPOS_FAIL_NOT_CLAIMED,            // 6001
        MPOS_FAIL_BITMAP_ERROR = (int)cordovaResult.MPOS_FAIL_IMAGE_DECODE,          // 6002
        MPOS_FAIL_URL_ERROR = (int)cordovaResult.MPOS_FAIL_IMAGE_CREATION,           // 6003
        MPOS_FAIL_INVALID_DEVICE_NAME = 6004,
        MPOS_ERROR = 6005,
    }

    /** An entry's interface, fed to selectInterface: the MPosInterfaceType values. USB has none there (selectInterface refuses it). */
    enum MPosCommInterface
    {
        /// <summary>
        /// -1 keeps USB apart from the MPosInterfaceType values that the other members reuse.
        /// </summary>
        MPOS_COMM_USB = -1,
        MPOS_COMM_TCPIP = (int)MPosInterfaceType.MPOS_INTERFACE_ETHERNET,
        MPOS_COMM_BTRFCOMM = (int)MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH,
    }

    /** Raw ESC/POS: the bypass command mode (the default of the SDK, MPosCommandMode). */
    enum MPosCommMode
    {
        /// <summary>
        /// The only mode offered; the other MPosCommandMode values are not exposed to the JS side.
        /// </summary>
        MPOS_COMMAND_ESCPOS = (int)MPosCommandMode.MPOS_COMMAND_MODE_BYPASS,
    }

    /** openService timeouts, in seconds. */
    enum MPosTimeout : uint
    {
        /// <summary>
        /// The uint type matches the UInt32 timeout parameter of openService.
        /// </summary>
        MPOS_POS_3SECS = 3,
    }

    /** UPOS CharacterSet values the JS side passes: the number each maps to (the code page, or the number in its MPosCharacterSetCode name). */
    enum CharacterSetCode
    {
        /// <summary>
        /// Values must stay unique, so that each number maps back to a single name.
        /// </summary>
        USA_CAN_PA85 = 437,
        MULTILANGUAL_PC850 = 850,
        PORTUGAL_PC860 = 860,
        CANADIAN_FRENCH_PC863 = 863,
        NORDIC_PC865 = 865,
        WEST_EUROPE_WINDOWS1252 = 1252,
        RUSSIA_PC866 = 866,
        CENTRAL_EUROPE_PC852 = 852,
        MULTILANGUAL_PC858 = 858,
        ISRAEL_PC862 = 862,
        /// <summary>
        /// The Japanese entries use the number in the matching MPosCharacterSetCode name, e.g. 8411
        /// for CHARSET_8411_KANA, not a code page.
        /// </summary>
        JAPANESE_KATAKANA = 8411,
        JAPANESE_JIS_0x201 = 8414,
        JAPANESE_JIS_0x208 = 8416,
        JAPANESE_JIS_0x212 = 8418,
        JAPANESE_SHIFT_JIS = 8442,
        GREECE_WINDOWS1253 = 1253,
        TURKEY_WINDOWS1254 = 1254,
        ESTONIA_LATIN_WINDOWS1257 = 1257,
        RUSSIA_WINDOWS1251 = 1251,
        /// <summary>
        /// The Thai entry is 7065, matching CHARSET_7065_THAI, not 874.
        /// </summary>
        THAI_CP874 = 7065,
        GREEK_737 = 737,
        BALTIC_RIM_775 = 775,
        WEST_EUROPE_WINDOWS1255 = 1255,
        RUSSIA_855 = 855,
        TURKEY_857 = 857,
        GREEK_928 = 928,
        VIETNAM_WINDOWS1258 = 1258,
        CENTRAL_EUROPE_WINDOWS1250 = 1250,
        /// <summary>
        /// 3031 and 3032 match CHARSET_3031_TCVN3A and CHARSET_3032_TCVN3B.
        /// </summary>
        TCVN_3_1 = 3031,
        TCVN_3_2 = 3032,
        KOREA_KS5601 = 949,
        CHINA_GB2312 = 936,
        CHINA_BIG5 = 950,
        /// <summary>
        /// A second Shift JIS entry: 932 pairs with CHARSET_932_JAPN_SHIFT, while 8442 above pairs
        /// with CHARSET_8442_JAPN_SHIFT.
        /// </summary>
        JAPANESE_SHIFT_JIS_2 = 932,
    }

    /** Text encodings handed to setTextEncoding: values it accepts (MPosCodePage, MPosEastAsiaCodePage).
     *  84xx are the Thai pages THAIxx; 7065 is what FARSI maps to. */
    enum MPosCharacterSetCode
    {
        CHARSET_437_USA = (int)MPosCodePage.MPOS_CODEPAGE_CP437,
        CHARSET_737_GRK = (int)MPosCodePage.MPOS_CODEPAGE_CP737,
        CHARSET_775_LATINR = (int)MPosCodePage.MPOS_CODEPAGE_CP775,
        CHARSET_850_MULTI = (int)MPosCodePage.MPOS_CODEPAGE_CP850,
        CHARSET_852_CENT = (int)MPosCodePage.MPOS_CODEPAGE_CP852,
        CHARSET_855_CYRIL = (int)MPosCodePage.MPOS_CODEPAGE_CP855,
        CHARSET_857_TURK = (int)MPosCodePage.MPOS_CODEPAGE_CP857,
        CHARSET_858_MULTIE = (int)MPosCodePage.MPOS_CODEPAGE_CP858,
        CHARSET_860_PORT = (int)MPosCodePage.MPOS_CODEPAGE_CP860,
        CHARSET_862_ISRLHEB = (int)MPosCodePage.MPOS_CODEPAGE_CP862,
        CHARSET_863_FRCA = (int)MPosCodePage.MPOS_CODEPAGE_CP863,
        CHARSET_864_ARABIC = (int)MPosCodePage.MPOS_CODEPAGE_CP864,
        CHARSET_865_NORD = (int)MPosCodePage.MPOS_CODEPAGE_CP865,
        CHARSET_866_RUSS = (int)MPosCodePage.MPOS_CODEPAGE_CP866,
        CHARSET_928_GREK = (int)MPosCodePage.MPOS_CODEPAGE_CP928,
        CHARSET_1250_EAST = (int)MPosCodePage.MPOS_CODEPAGE_WPC1250,
        CHARSET_1251_RUSS = (int)MPosCodePage.MPOS_CODEPAGE_WPC1251,
        CHARSET_1252_WEST = (int)MPosCodePage.MPOS_CODEPAGE_WPC1252,
        CHARSET_1253_GREK = (int)MPosCodePage.MPOS_CODEPAGE_WPC1253,
        CHARSET_1254_TURK = (int)MPosCodePage.MPOS_CODEPAGE_WPC1254,
        CHARSET_1255_HEBR = (int)MPosCodePage.MPOS_CODEPAGE_WPC1255,
        CHARSET_1256_ARAB = (int)MPosCodePage.MPOS_CODEPAGE_WPC1256,
        CHARSET_1257_ESTO = (int)MPosCodePage.MPOS_CODEPAGE_WPC1257,
        CHARSET_1258_VIET = (int)MPosCodePage.MPOS_CODEPAGE_WPC1258,
        CHARSET_7065_THAI = (int)MPosCodePage.MPOS_CODEPAGE_FARSI,
        CHARSET_7066_KHMER = (int)MPosCodePage.MPOS_CODEPAGE_KHMER,
        CHARSET_8411_KANA = (int)MPosCodePage.MPOS_CODEPAGE_THAI11,
        CHARSET_8414_JAPN201 = (int)MPosCodePage.MPOS_CODEPAGE_THAI14,
        CHARSET_8416_JAPN208 = (int)MPosCodePage.MPOS_CODEPAGE_THAI16,
        CHARSET_8418_JAPN212 = (int)MPosCodePage.MPOS_CODEPAGE_THAI18,
        CHARSET_8442_JAPN_SHIFT = (int)MPosCodePage.MPOS_CODEPAGE_THAI42,
        CHARSET_3031_TCVN3A = (int)MPosCodePage.MPOS_CODEPAGE_TCVN,
        CHARSET_3032_TCVN3B = (int)MPosCodePage.MPOS_CODEPAGE_TCVN_CAPTIAL,
        CHARSET_3033_VISCII = (int)MPosCodePage.MPOS_CODEPAGE_VISCII,
        /// <summary>
        /// The East Asian pages come from a separate enum. A value shared with an MPosCodePage
        /// member would make both names alias one value.
        /// </summary>
        CHARSET_932_JAPN_SHIFT = (int)MPosEastAsiaCodePage.MPOS_CODEPAGE_SHIFTJIS,
        CHARSET_936_CHINA = (int)MPosEastAsiaCodePage.MPOS_CODEPAGE_GB2312,
        CHARSET_949_KOREA = (int)MPosEastAsiaCodePage.MPOS_CODEPAGE_KSC5601,
        CHARSET_950_BIG5 = (int)MPosEastAsiaCodePage.MPOS_CODEPAGE_BIG5,
    }

    /** UPOS CheckHealth levels (CH_INTERNAL 1, CH_EXTERNAL 2: prints the status, CH_INTERACTIVE 3). */
    enum HealthCheckLevel
    {
        INTERNAL_PROCESS_CHECK = 1,
        QUERY_PRINTER_STATUS = 2,
        DEVICE_POWER_OFF = 3,
    }

    /** UPOS TransactionPrint control: PTR_TP_TRANSACTION. */
    enum PrintTransactionMode
    {
        BEGIN = 11,
    }

    /** setTransaction values (MPosTransactionMode: on 1, off 0). */
    enum MPosTransaction
    {
        MPOS_TRANSACTION_OFF = (int)MPosTransactionMode.MPOS_TRANSACTION_END,
        MPOS_TRANSACTION_NORMAL = (int)MPosTransactionMode.MPOS_TRANSACTION_START,
    }

    /** setPagemodePosition skips an axis given a negative value. */
    enum MPosPagemodePrintPosition
    {
        MPOS_PAGEMODE_USE_CURRENT_POSITION = -1,
    }

    /** Default image width: the image's own width (the code's "fit to paper" branch). */
    enum PrintBitmapWidth
    {
        MPOS_BITMAP_STANDARD = MPos.IMAGE_WIDTH_FIT_TO_PAPER,
    }

    /** Brightness handed to the raster builders (0..100; printBitmapWithURL passes 50). */
    enum PrintCommandInfo
    {
        BITMAP_STANDARD_INTERPOLATION_THRESHOLD = MPos.IMAGE_BRIGHTNESS_50,
    }

    /** Gray threshold of the dithering (the raster builders' default 128). */
    enum BitmapConvertThreshold
    {
        /// <summary>
        /// 128 is the midpoint of the 0..255 gray range.
        /// </summary>
        MPOS_GRAY_COLOR_THRESHOLD = 128,
    }

    /// <summary>
    /// Each symbology enum exposes just the one code the API uses.
    /// </summary>
    enum MPosBCSSymbology
    {
        MPOS_BCS_CODE128 = (int)MPos1dCodeType.MPOS_BARCODE_CODE128,
    }

    enum MPosBCS2DSymbology
    {
        MPOS_BCS_2DQRCODE = (int)MPos2dCodeType.MPOS_BARCODE_QRCODE_MODEL2,
    }

    /// <summary>
    /// Kept in its own enum, although it comes from MPos2dCodeType like the QR code.
    /// </summary>
    enum MPosBCSPDF417Type
    {
        MPOS_BCS_PDF417 = (int)MPos2dCodeType.MPOS_BARCODE_PDF417,
    }
}
