/*
 * Declares a factory that turns a device type into its controller.
 */
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    interface IMPosDeviceFactory
    {
        MPosControllerDevices createDevice(MPosDeviceType deviceType);
    }
}
