/*
 * Wraps a USB serial device object in a Windows Runtime interface so callers get plain int, bool
 * and JSON string results. Each instance builds one device object, passing it an id taken from a
 * static counter shared by all instances. The device's asynchronous calls run on the thread pool
 * and come back as IAsyncOperation<int>. openService subscribes to the device's status and data
 * events only when it returns 0, and closeService unsubscribes before closing. Each event is
 * passed to the main view's dispatcher and raised again as a JSON array holding a device id and
 * either the status or the data bytes.
 */
namespace WinRT.EltaTix.UwpWrapper
{
    using System;
    using System.Threading.Tasks;
    using System.Runtime.InteropServices.WindowsRuntime;
    using Windows.UI.Core;
    using Windows.Foundation;

    /// <summary>
    /// WebHostHidden keeps this interface out of the JavaScript (web host) projection.
    /// </summary>
    [Windows.Foundation.Metadata.WebHostHidden]
    public interface IMPosControllerTTYUSBImpl
    {
        event EventHandler<string> statusUpdateEvent;
        event EventHandler<string> dataEvent;
        Windows.Foundation.IAsyncOperation<int> openService(UInt32 deviceId, UInt32 timeout);
        Windows.Foundation.IAsyncOperation<int> closeService(UInt32 closeTimeout);
        int selectInterface(int interfaceType, string address);
        int selectCommandMode(int commandMode);
        bool isOpen();
        Windows.Foundation.IAsyncOperation<int> setTransaction(int transactionMode);
        int getDeviceId();
        Windows.Foundation.IAsyncOperation<int> directIO([ReadOnlyArray()] byte[] data);
    }

    public sealed class IMPosControllerTTYUSBImplClass : IMPosControllerTTYUSBImpl
    {
        /// <summary>
        /// Shared by all instances, so each new wrapper gets the next value: the first gets 2048,
        /// the second 2049, and so on.
        /// </summary>
        static int _uniqueDeviceId = 2048;//add device suffix
        EltaTix.Plugin.CyroviaMpXamarinSDK.MPosControllerTTYUSBImplementation _usbSerialDev;

        public IMPosControllerTTYUSBImplClass()
        {
            // The post-increment passes the current counter value and then advances it.
            _usbSerialDev = new EltaTix.Plugin.CyroviaMpXamarinSDK.MPosControllerTTYUSBImplementation(120, _uniqueDeviceId++);
        }

        public event EventHandler<string> statusUpdateEvent;

        public event EventHandler<string> dataEvent;


        /// <summary>
        /// async void because it is attached as an event handler, so no caller awaits it.
        /// </summary>
        async void onStatusUpdateEvent(uint status)
        {
            EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosControllerTTYUSBImpl onStatusUpdateEvent, statusUpdateEvent?.Invoke, status = " + status.ToString());

            // In bypass command mode the reported id is -1; in any other mode it is the device's
            // DeviceID.
            int deviceId = -1;
            if (_usbSerialDev.CommandMode != EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
            {
                deviceId = _usbSerialDev.DeviceID;
            }

            // deviceId is read before dispatching, so the JSON carries the value from when the
            // event arrived.
            await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                () =>
                {
                    // A missing subscriber is only logged here; the null-conditional Invoke below
                    // then does nothing.
                    if (statusUpdateEvent == null)
                    {
                        EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosControllerTTYUSBImpl onStatusUpdateEvent, statusUpdateEvent is null ");
                    }

                    // For example, deviceId 2048 and status 1 give [{"deviceid": 2048,"status":
                    // 1}].
                    string statusInJsonFormat = "[{\"deviceid\": " + deviceId.ToString() + ",";
                    statusInJsonFormat = statusInJsonFormat + "\"status\": " + status.ToString() + "}]";

                    statusUpdateEvent?.Invoke(this, statusInJsonFormat);
                }
            );
        }

        async void onDataEvent(byte[] data)
        {
            EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosControllerTTYUSBImpl onDataEvent, dataEvent?.Invoke, data = " + data?.ToString());

            await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
            () =>
            {
                if (dataEvent == null)
                {
                    EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosControllerTTYUSBImpl onDataEvent, dataEvent is null ");
                    // Unlike the status handler, this one returns early and skips building the
                    // JSON.
                    return;
                }

                // Here the id is read inside the dispatched callback, so it reflects the command
                // mode at dispatch time.
                int uwpDeviceId = -1;
                if (_usbSerialDev.CommandMode != EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
                {
                    uwpDeviceId = _usbSerialDev.DeviceID;
                }

                string dataInJsonFormat = "[{\"deviceid\": " + uwpDeviceId.ToString() + ",";
                dataInJsonFormat = dataInJsonFormat + "\"data\": [";
                // Bytes are written as decimals with commas only between them. For example, bytes
                // 1 and 255 in bypass mode give [{"deviceid": -1,"data": [1,255]}], and an empty
                // array gives "data": [].
                for (int dataIndex = 0; dataIndex < data.Length; dataIndex++)
                {
                    dataInJsonFormat = dataInJsonFormat + string.Format("{0:d}", data[dataIndex]);
                    if (dataIndex != (data.Length - 1))
                    {
                        dataInJsonFormat = dataInJsonFormat + ",";
                    }
                }
                dataInJsonFormat = dataInJsonFormat + "]}]";
                EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosControllerTTYUSBImpl onDataEvent, dataInJsonFormat = " + dataInJsonFormat);

                dataEvent?.Invoke(this, dataInJsonFormat);
            }
            );
        }
        public Windows.Foundation.IAsyncOperation<int> openService(UInt32 deviceId, UInt32 timeout)
        {
            return Task.Run(async () =>
            {
                // Any id outside 120 to 129 is replaced by 256 before it reaches the device.
                if (deviceId < 120 || deviceId >= 130) deviceId = 256;
                int returnValue = await _usbSerialDev.openService(deviceId, timeout);
                // Handlers are attached only when the open returns 0, so a failed open forwards no
                // events.
                if (returnValue == 0)
                {
                    _usbSerialDev.statusUpdateEvent += onStatusUpdateEvent;
                    _usbSerialDev.dataEvent += onDataEvent;
                }

                return returnValue;
            }).AsAsyncOperation();
        }
        public Windows.Foundation.IAsyncOperation<int> closeService(UInt32 closeTimeout)
        {
            return Task.Run(async () =>
            {
                // Handlers are removed before closing, so events raised during the close are not
                // forwarded.
                _usbSerialDev.statusUpdateEvent -= onStatusUpdateEvent;
                _usbSerialDev.dataEvent -= onDataEvent;
                return await _usbSerialDev.closeService(closeTimeout);
            }).AsAsyncOperation();
        }
        public int selectInterface(int interfaceType, string address)
        {
            return _usbSerialDev.selectInterface(interfaceType, address);
        }
        public int selectCommandMode(int commandMode)
        {
            return _usbSerialDev.selectCommandMode(commandMode);
        }
        public bool isOpen()
        {
            return _usbSerialDev.IsOpen;
        }
        public Windows.Foundation.IAsyncOperation<int> setTransaction(int transactionMode)
        {
            // Task.Run plus AsAsyncOperation turns the device's task into a WinRT async operation.
            return Task.Run(async () =>
            {
                return await _usbSerialDev.setTransaction(transactionMode);
            }).AsAsyncOperation();
        }
        /// <summary>
        /// Returns DeviceID in every command mode, whereas the JSON events report -1 in bypass
        /// mode.
        /// </summary>
        public int getDeviceId()
        {
            return _usbSerialDev.DeviceID;
        }
        public Windows.Foundation.IAsyncOperation<int> directIO([ReadOnlyArray()] byte[] data)
        {
            return Task.Run(async () =>
            {
                return await _usbSerialDev.directIO(data);
            }).AsAsyncOperation();
        }
    }
}
