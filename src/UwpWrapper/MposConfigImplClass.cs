/*
 * Exposes an MPosConfigurationImplementation instance to WinRT callers, forwarding each public
 * call to it and returning its result. Awaitable inner calls run inside Task.Run and are returned
 * as IAsyncOperation. Callback-style results are stored in a local and returned once the inner
 * task completes. A successful openService subscribes to the inner object's status and data
 * events; the handlers switch to the main view's UI dispatcher and raise them again as JSON
 * strings through statusUpdateEvent and dataEvent, so no events arrive before openService
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.UI.Core;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.UwpWrapper
{
    public sealed class MposConfigImplClass : IMposConfigImplClass
    {
        /// <summary>
        /// Each constructor call reads the counter and then increments it, so every instance in the
        /// process gets a different number.
        /// </summary>
        static int _uniqueDeviceId = 1024; // supports multiple unique devices in a single process
        MPosConfigurationImplementation _configDev;
        public MposConfigImplClass()
        {
            // The first instance passes 1024 and leaves the counter at 1025; the next passes 1025.
            _configDev = new MPosConfigurationImplementation(255, _uniqueDeviceId++);
        }

        public event EventHandler<string> statusUpdateEvent;
        public event EventHandler<string> dataEvent;

        /// <summary>
        /// Subscribed to the inner status event only after a successful open. The device id is read
        /// before the dispatch, and -1 replaces it in bypass mode; status 3 in bypass mode gives
        /// [{"deviceid": -1,"status": 3}].
        /// </summary>
        async void onStatusUpdateEvent(uint status)
        {
            MPosDebug.WriteLine("MposConfigImpl onStatusUpdateEvent, statusUpdateEvent?.Invoke, status = " + status.ToString());

            int devId = _configDev.CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_BYPASS ? -1 : _configDev.DeviceID;
            // Subscribers run on the main view's UI dispatcher thread rather than on the thread
            // that raised the inner event.
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => {
                // Unlike onDataEvent, this only logs a missing subscriber and still builds the
                // string, which the null-conditional Invoke then discards.
                if (statusUpdateEvent?.GetInvocationList() == null) MPosDebug.WriteLine("MposConfigImpl onStatusUpdateEvent, statusUpdateEvent is null ");

                string jsonstr = "[{\"deviceid\": " + devId.ToString() + "," +
                                 "\"status\": " + status.ToString() + "}]";   
                statusUpdateEvent?.Invoke(this, jsonstr); // notification format for the device Event
            });
        }

        /// <summary>
        /// Receives raw bytes from the inner data event and raises them again as a JSON array of
        /// decimal values.
        /// </summary>
        async void onDataEvent(byte[] data)
        {
            MPosDebug.WriteLine("MposConfigImpl onDataEvent, dataEvent?.Invoke, data = " + data?.ToString());
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => {
                // Returns early when nothing is subscribed, so no JSON is built.
                if (dataEvent?.GetInvocationList() == null)
                {
                    MPosDebug.WriteLine("MposConfigImpl onDataEvent, dataEvent is null ");
                    return;
                }
                // Read on the dispatcher thread, so the command mode checked is the one current
                // when the lambda runs, not when the event fired.
                int devId = _configDev.CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_BYPASS ? -1 : _configDev.DeviceID;
                string jsonstr = "[{\"deviceid\": " + devId.ToString() + ",";
                jsonstr += "\"data\": [";
                // Bytes {1, 255} on device 5 outside bypass mode give [{"deviceid": 5,"data":
                // [1,255]}]; an empty array gives "data": [].
                for (int i = 0; i < data.Length; i++)
                {
                    jsonstr += String.Format("{0:d}", data[i]);
                    // The comma goes after every element except the last.
                    if (i != data.Length - 1) jsonstr += ",";
                }
                jsonstr += "]}]";
                MPosDebug.WriteLine("MposConfigImpl onDataEvent, dataInJsonFormat = " + jsonstr);
                dataEvent?.Invoke(this, jsonstr); // notification format for the device Event
            });
        }

        /// <summary>
        /// Whatever deviceId the caller passes, the value sent to the inner openService is replaced
        /// by the assignment below.
        /// </summary>
        public IAsyncOperation<int> openService(uint deviceId, uint timeout)
        {
            deviceId = 0; // zero not support multi-instance!! 1-not in use, >=2 multi-instance!!
            return (Task.Run(async () =>
            {
                int openStatus = await _configDev.openService(deviceId, timeout);
                // The handlers are attached only on status 0; any other status is returned
                // unchanged and leaves both events silent.
                if (openStatus == 0)
                {
                    _configDev.statusUpdateEvent += onStatusUpdateEvent;
                    _configDev.dataEvent += onDataEvent;
                }
                return openStatus;
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Returns the inner close status unchanged.
        /// </summary>
        public IAsyncOperation<int> closeService(uint closeTimeout)
        {
            return (Task.Run(async () =>
            {
                return await _configDev.closeService(closeTimeout);
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Synchronous pass-through; the inner return code reaches the caller unchanged.
        /// </summary>
        public int selectInterface(int interfaceType, String address)
        {
            return _configDev.selectInterface(interfaceType, address);
        }

        public int selectCommandMode(int commandMode)
        {
            return _configDev.selectCommandMode(commandMode);
        }

        /// <summary>
        /// Reports the inner object's IsOpen state directly.
        /// </summary>
        public bool isOpen()
        {
            return (_configDev.IsOpen);
        }

        /// <summary>
        /// The list is whatever the callback delivered before the inner task finished, or null if
        /// the callback never ran.
        /// </summary>
        public IAsyncOperation<IList<int>> searchDevices()
        {
            return (Task<IList<int>>.Run(async () =>
            {
                IList<int> devList = null;
                await _configDev.searchDevices((int[] list) =>
                {
                    devList = list;
                });
                return devList;
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Uses the same callback-capture pattern as searchDevices, forwarding to the inner
        /// getSerialConfig.
        /// </summary>
        public IAsyncOperation<IList<int>> getSerialConfig(int targetDeviceID)
        {
            return (Task.Run(async () =>
            {
                IList<int> serialConfigValues = null;
                await _configDev.getSerialConfig(targetDeviceID, (int[] values) =>
                {
                    serialConfigValues = values;
                });
                return serialConfigValues;
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Same as getSerialConfig but forwards to the inner getSerialConfiguration.
        /// </summary>
        public IAsyncOperation<IList<int>> getSerialConfiguration(int targetDeviceID)
        {
            return (Task.Run(async () =>
            {
                IList<int> serialConfigValues = null;
                await _configDev.getSerialConfiguration(targetDeviceID, (int[] values) =>
                {
                    serialConfigValues = values;
                });
                return serialConfigValues;
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Forwards the four serial parameters and returns the inner status code.
        /// </summary>
        public IAsyncOperation<int> setSerialConfig(int devID, int baudRate, int dataBit, int stopBit, int parityBit)
        {
            return (Task.Run(async () =>
            {
                return await _configDev.setSerialConfig(devID, baudRate, dataBit, stopBit, parityBit);
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Like setSerialConfig, with an added flowControl argument passed through.
        /// </summary>
        public IAsyncOperation<int> setSerialConfiguration(int devID, int baudRate, int dataBit, int stopBit, int parityBit, int flowControl)
        {
            return (Task.Run(async () =>
            {
                return await _configDev.setSerialConfiguration(devID, baudRate, dataBit, stopBit, parityBit, flowControl);
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Returns the serial number string handed to the callback, or null if none was delivered.
        /// </summary>
        public IAsyncOperation<string> getBgateSerialNumber()
        {
            return (Task.Run(async () =>
            {
                string serialNumber = null;
                await _configDev.getBgateSerialNumber((string sn) =>
                {
                    serialNumber = sn;
                });
                return serialNumber;
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Returns the raw DeviceID, whereas the event JSON substitutes -1 in bypass mode.
        /// </summary>
        public int getDeviceId()
        {
            return _configDev.DeviceID;
        }

        /// <summary>
        /// ReadOnlyArray marks the array as input-only for WinRT marshaling, so changes made to it
        /// are not copied back to the caller.
        /// </summary>
        public IAsyncOperation<int> directIO([ReadOnlyArray()] byte[] data)
        {
            return (Task.Run(async () =>
            {
                return await _configDev.directIO(data);
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Forwards the transaction mode and returns the inner status code.
        /// </summary>
        public IAsyncOperation<int> setTransaction(int transactionMode)
        {
            return (Task.Run(async () =>
            {
                return await _configDev.setTransaction(transactionMode);
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Returns the string given to the callback, or null if the callback did not run.
        /// </summary>
        public IAsyncOperation<string> getUSBDevice(int deviceId)   // for USB OPOS Devices
        {
            return (Task.Run(async () =>
            {
                string USBDevice = null;
                await _configDev.getUSBDevice(deviceId, (string ub) =>
                {
                    USBDevice = ub;
                });
                return USBDevice;
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Same capture pattern: null when the callback is not invoked before completion.
        /// </summary>
        public IAsyncOperation<string> getCustomDevices(int deviceType)
        {
            return (Task.Run(async () =>
            {
                string CustomDevices = null;
                await _configDev.getCustomDevices(deviceType, (string cd) =>
                {
                    CustomDevices = cd;
                });
                return CustomDevices;
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Returns the callback's string when one arrives; otherwise the numeric status as text,
        /// for example -1 becomes "-1".
        /// </summary>
        public IAsyncOperation<string> addCustomDevice(int deviceType, string vid, string pid)
        {
            return (Task.Run(async () =>
            {
                string CustomDevices = null;
                int statusResult = await _configDev.addCustomDevice(deviceType, vid, pid, (string acd) =>
                {
                    CustomDevices = acd;
                });
                // Callers receive a string either way, so the text itself must be inspected to
                // tell a device list from a status code.
                return CustomDevices ?? statusResult.ToString();
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Uses the same fallback as addCustomDevice: the callback string if set, otherwise the
        /// inner status formatted as text.
        /// </summary>
        public IAsyncOperation<string> delCustomDevice(int deviceType, string vid, string pid)
        {
            return (Task.Run(async () =>
            {
                string CustomDevices = null;
                int statusResult = await _configDev.delCustomDevice(deviceType, vid, pid, (string dcd) =>
                {
                    CustomDevices = dcd;
                });
                return CustomDevices ?? statusResult.ToString();
            }).AsAsyncOperation());
        }

        /// <summary>
        /// Uses the same callback-or-status fallback as addCustomDevice, for a whole device type.
        /// </summary>
        public IAsyncOperation<string> reInitCustomDeviceType(int deviceType)
        {
            return (Task.Run(async () =>
            {
                string CustomDevices = null;
                int statusResult = await _configDev.reInitCustomDeviceType(deviceType, (string rcd) =>
                {
                    CustomDevices = rcd;
                });
                return CustomDevices ?? statusResult.ToString();
            }).AsAsyncOperation());
        }
    }
}
