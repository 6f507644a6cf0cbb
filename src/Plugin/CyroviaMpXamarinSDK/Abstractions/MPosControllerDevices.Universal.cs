#if UNBUILT_VARIANT
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    interface MPosControllerDevices
    {
        bool IsOpen { get; }

        int getDeviceStatus();
        int getDeviceErrorStatus();
        int universalSendData(byte[] data);
        int universalEnhancedSendData(byte[] data);
        int closeDevice();
    }
}
#endif
