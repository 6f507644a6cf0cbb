/*
 * Builds controller objects for an MPosDeviceType. Numbers that name no enum member yield null,
 * and so do defined types whose case assigns no device. Printer, label printer, scanner and
 * USB-to-serial devices each take the next value of a static counter as their id. The
 * configuration lookup object is built with both arguments set to zero.
 */
using System;
using System.Linq;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// Factory Class for Specific MPos Device creation 
    /// </summary>
    internal class MPosDeviceFactoryImplementation : IMPosDeviceFactory
    {
        /// <summary>
        /// Ids start at 256 and are shared by every factory instance because the field is static.
        /// Example: creating a printer and then a scanner gives ids 256 and 257.
        /// </summary>
        private static int _uniqueDeviceId = 256;
        public MPosControllerDevices createDevice(MPosDeviceType deviceType)
        {
            MPosControllerDevices device = null;
            MPosDebug.WriteLine("createDevice : START");
            MPosDebug.WriteLine("createDevice : deviceType = " + deviceType.ToString());
            // Comparing the type's int value against every defined member rejects numbers cast to
            // MPosDeviceType that match no member.
            bool isDeviceTypeValid = Enum.GetValues(typeof(MPosDeviceType)).Cast<int>().Any(x => (x == ((int)deviceType)));
            if (isDeviceTypeValid == false)
            {
                MPosDebug.WriteLine("createDevice : END");
                return null;
            }

            switch (deviceType)
            {
                case MPosDeviceType.MPOS_DEVICE_LABEL_PRINTER:
                    // The constructor receives the type's numeric value and the counter's current
                    // value. The post-increment means the next device gets an id one higher.
                    device = new MPosDeviceLabelPrinterImplementation((int)deviceType, _uniqueDeviceId++);
                    break;
                case MPosDeviceType.MPOS_DEVICE_PRINTER:
                    device = new MPosDevicePrinterImplementation((int)deviceType, _uniqueDeviceId++);
                    break;
                case MPosDeviceType.MPOS_DEVICE_CONFIG:
                    // This and the other empty cases leave device null, so the caller gets null
                    // for these types.
                    break;
                case MPosDeviceType.MPOS_DEVICE_HID:
                    break;
                case MPosDeviceType.MPOS_DEVICE_MSR:
                    break;
                case MPosDeviceType.MPOS_DEVICE_SCANNER:
                    device = new MPosControllerScannerImplementation((int)deviceType, _uniqueDeviceId++);
                    break;
                case MPosDeviceType.MPOS_DEVICE_RESERVED1:
                    break;
                case MPosDeviceType.MPOS_DEVICE_RFID:
                    break;
                case MPosDeviceType.MPOS_DEVICE_DALLAS_KEY:
                    break;
                case MPosDeviceType.MPOS_DEVICE_NFC:
                    break;
                case MPosDeviceType.MPOS_DEVICE_RESERVED2:
                    break;
                case MPosDeviceType.MPOS_DEVICE_UN_USBSERIAL:
                    break;
                case MPosDeviceType.MPOS_DEVICE_KNOWN:
                    break;
                case MPosDeviceType.MPOS_DEVICE_DISPLAY:
                    break;
                case MPosDeviceType.MPOS_DEVICE_USB_TO_SERIAL:
                    device = new MPosControllerTTYUSBImplementation((int)deviceType, _uniqueDeviceId++);
                    break;
                case MPosDeviceType.MPOS_DEVICE_SCALE:
                    break;
                case MPosDeviceType.MPOS_DEVICE_RESERVED3:
                    break;
                case MPosDeviceType.MPOS_DEVICE_CONFIG_LOOKUP:
                    // Takes zero for both arguments and leaves the id counter unchanged.
                    device = new MPosConfigurationImplementation(0, 0);
                    break;
            }
            MPosDebug.WriteLine("createDevice : END");
            return device;
        }
    }
}
