namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /** The barcode scanner, USB-to-serial and configuration (Bgate) devices: nothing beyond MPosControllerDevices. */
    interface MPosControllerScanner : MPosControllerDevices { }

    interface MPosControllerTTYUSB : MPosControllerDevices { }

    interface MposConfig : MPosControllerDevices { }

    /** Device status raised by statusUpdateEvent (the TTY class sends the same literals 0 / 8). */
    enum MPosStatus : uint
    {
        MPOS_STATUS_CONNECT = 0,
        MPOS_STATUS_DISCONNECT = 8,
    }

    /** Result codes under the scanner's name: the values of MPosResult (connection failed = open failed, 1006). */
    enum MPosStatusCode
    {
        MPOS_SUCCESS = MPosResult.MPOS_SUCCESS,
        MPOS_ALREADY_OPEN = MPosResult.MPOS_ALREADY_OPEN,
        MPOS_FAIL_NOTSUPPORTED_COMMAND = MPosResult.MPOS_FAIL_NOTSUPPORTED_COMMAND,
        MPOS_FAIL_INVALID_PARAMETER = MPosResult.MPOS_FAIL_INVALID_PARAMETER,
        MPOS_MPSERVICE_CONNECTION_FAILED = MPosResult.MPOS_FAIL_OPEN,
    }
}
