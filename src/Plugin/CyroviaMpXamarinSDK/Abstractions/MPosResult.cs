/*
 * Integer result codes and printer constants shared across the SDK: APIs report success or failure
 * by returning one of the MPosResult ints, while MPos holds image-width, brightness, compression,
 * timeout and battery-status values.
 */
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /** Result codes returned by every public API (int). */
    static class MPosResult
    {
        public const int MPOS_SUCCESS = 0;
        public const int MPOS_ALREADY_OPEN = 1;
        /// <summary>
        /// Five aliases below equal this value, so a caller cannot tell them apart, and a switch
        /// listing two of them as cases will not compile because the labels duplicate.
        /// </summary>
        public const int MPOS_FAIL = 1000;
        public const int MPOS_FAIL_INVALID_INTERFACE = 1001;
        public const int MPOS_FAIL_NO_OPEN = 1002;
        public const int MPOS_FAIL_NOTSUPPORTED_COMMAND = 1003;
        public const int MPOS_FAIL_INVALID_PARAMETER = 1004;
        public const int MPOS_FAIL_OPEN = 1006;
        public const int MPOS_FAIL_WRITE = 5003;
        /** These share the generic failure code. */
        public const int MPOS_FAIL_PRINT = MPOS_FAIL;
        public const int MPOS_FAIL_ACCESS = MPOS_FAIL;
        public const int MPOS_FAIL_FILE_NOT_FOUND = MPOS_FAIL;
        public const int MPOS_FAIL_RECEIVED_NO_DATA = MPOS_FAIL;
        public const int MPOS_FAIL_READ_TIMEOUT = MPOS_FAIL;
    }

    /** Image, timeout and battery-status constants of the printer. */
    static class MPos
    {
        /// <summary>
        /// A negative sentinel, so it cannot be mistaken for a positive pixel width.
        /// </summary>
        public const int IMAGE_WIDTH_FIT_TO_PAPER = -2;
        public const int IMAGE_BRIGHTNESS_50 = 50;
        public const int COMPRESS_NONE = 0;
        public const int COMPRESS_RLE = 1;
        public const int COMPRESS_LZMA = 2;
        public const uint DEFAULT_TIMEOUT = 3000;
        /// <summary>
        /// The battery values are single distinct bits (0x10, 0x20, 0x40), so each can be tested
        /// with a bitwise AND on one status word.
        /// </summary>
        public const uint MPOS_STATUS_NO_BATT_STATUS = 0x00;
        public const uint MPOS_STATUS_POWER_LOW_VOLTAGE = 0x10;
        public const uint MPOS_STATUS_POWER_TEMPERATURE_FAULT = 0x20;
        public const uint MPOS_STATUS_BATT_LOW = 0x40;
    }
}
