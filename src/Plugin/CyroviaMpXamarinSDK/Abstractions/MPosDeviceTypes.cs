namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /** The barcode scanner, USB-to-serial and configuration (Bgate) devices: nothing beyond MPosControllerDevices. */
    interface MPosControllerScanner : MPosControllerDevices { }

    interface MPosControllerTTYUSB : MPosControllerDevices { }

    interface MposConfig : MPosControllerDevices { }

    /** Device status raised by statusUpdateEvent. */
    enum MPosStatus : uint
    {
        MPOS_STATUS_CONNECT = 0,
        /// <summary>
        /// The values are 0 and 8, not 0 and 1, so compare against these names rather than treating
        /// a status as a bool.
        /// </summary>
        MPOS_STATUS_DISCONNECT = 8,
    }

    /** Result codes under the scanner's name (the values of MPosResult; connection failed = open failed, 1006), and the printer's status bits. */
    enum MPosStatusCode
    {
        /// <summary>
        /// Each result member takes its value from MPosResult, so changing a value there changes it
        /// here too.
        /// </summary>
        MPOS_SUCCESS = MPosResult.MPOS_SUCCESS,
        MPOS_ALREADY_OPEN = MPosResult.MPOS_ALREADY_OPEN,
        MPOS_FAIL_NOTSUPPORTED_COMMAND = MPosResult.MPOS_FAIL_NOTSUPPORTED_COMMAND,
        MPOS_FAIL_INVALID_PARAMETER = MPosResult.MPOS_FAIL_INVALID_PARAMETER,
        MPOS_MPSERVICE_CONNECTION_FAILED = MPosResult.MPOS_FAIL_OPEN,
        // Printer status bits (checkPrinterStatus, statusUpdateEvent), as the printer decodes the ASB.
        MPOS_STATUS_COVER_OPEN = 0x01,
        MPOS_STATUS_PAPER_EMPTY = 0x02,
        MPOS_STATUS_PAPER_NEAR_END = 0x04,
        MPOS_STATUS_PRINTER_ERROR = 0x400,   // not produced by the ASB decoding (0x40 there is battery low)
        MPOS_STATUS_DRAWER_LOW = 0x80,
        MPOS_STATUS_DRAWER_HIGH = 0x100,
        MPOS_STATUS_ERROR = 0x200,
    }
}
