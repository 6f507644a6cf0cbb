using Windows.Devices.Enumeration;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /** A paired Bluetooth device that offers the serial-port (RFCOMM) service. */
    class MPosRfcommDevice
    {
        public MPosRfcommDevice(DeviceInformation deviceInformation)
        {
            DeviceInformation = deviceInformation;
        }

        public DeviceInformation DeviceInformation { get; private set; }
        /// <summary>
        /// Reads through DeviceInformation, so a device built with null throws on Id.
        /// </summary>
        public string Id => DeviceInformation.Id;
    }
}
