/*
 * Wraps a scanner device object for Windows Runtime callers. It exposes the open, close,
 * transaction and raw-I/O calls as IAsyncOperation results and re-raises the device's status and
 * data callbacks as JSON strings. Handlers are attached to the inner device only after openService
 * returns 0 and are detached in closeService, so events are relayed only between a successful open
 * and a close. Each relayed event is posted to the main view's UI dispatcher before
 * statusUpdateEvent or dataEvent is raised.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.UwpWrapper
{
    public sealed class MPosControllerScannerImpl
    {
        /// <summary>
        /// Static counter shared by every instance: each constructor takes the current value and
        /// then increments it, so the first wrapper gets 4096 and the next gets 4097.
        /// </summary>
        private static int _uniqueDeviceId = 4096;
        private MPosControllerScannerImplementation _scannerDev;

        public event EventHandler<string> statusUpdateEvent;
        public event EventHandler<string> dataEvent;

        public MPosControllerScannerImpl()
        {
            _scannerDev = new MPosControllerScannerImplementation(40, _uniqueDeviceId++);
        }

        private async void onStatusUpdateEvent(UInt32 status)
        {
            MPosDebug.WriteLine("MPosControllerScannerImpl onStatusUpdateEvent, statusUpdateEvent?.Invoke, status = " + status);

            // The device id is read before dispatching, so the JSON reports -1 in bypass command
            // mode and otherwise the device's own id.
            int deviceId = (_scannerDev.CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_BYPASS) ? -1 : _scannerDev.DeviceID;
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                if (statusUpdateEvent == null)
                {
                    MPosDebug.WriteLine("MPosControllerScannerImpl onStatusUpdateEvent, statusUpdateEvent is null ");
                }

                // Built and raised even when no handler is attached. For id 41 and status 3 this
                // gives [{"deviceid": 41,"status": 3}].
                string statusInJsonFormat = "[{\"deviceid\": " + deviceId.ToString() + ",";
                statusInJsonFormat += "\"status\": " + status.ToString() + "}]";
                statusUpdateEvent?.Invoke(this, statusInJsonFormat);
            });
        }

        private async void onDataEvent(Byte[] data)
        {
            MPosDebug.WriteLine("MPosControllerScannerImpl onDataEvent, dataEvent?.Invoke, data = " + data + "(" + data.Length + ")");

            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                if (dataEvent == null)
                {
                    MPosDebug.WriteLine("MPosControllerScannerImpl onDataEvent, dataEvent is null ");
                }
                else
                {
                    // Unlike the status path, the id is read inside the dispatched callback, so it
                    // reflects the command mode at the time the callback runs.
                    int deviceId = (_scannerDev.CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_BYPASS) ? -1 : _scannerDev.DeviceID;
                    string dataInJsonFormat = "[{\"deviceid\": " + deviceId.ToString() + ",";
                    dataInJsonFormat += "\"data\": [";
                    // Each byte is written in decimal, with commas between bytes. Bytes 0x41 and
                    // 0x0D give "data": [65,13], and an empty array gives "data": [].
                    for (int i = 0; i < data.Length; i++)
                    {
                        dataInJsonFormat += String.Format("{0:d}", data[i]);
                        if (i != data.Length - 1)
                            dataInJsonFormat += ",";
                    }
                    dataInJsonFormat += "]}]";
                    MPosDebug.WriteLine("MPosControllerScannerImpl onDataEvent, dataInJsonFormat = " + dataInJsonFormat);
                    dataEvent?.Invoke(this, dataInJsonFormat);
                }
            });
        }

        public Windows.Foundation.IAsyncOperation<int> openService(uint deviceId, uint timeout)
        {
            // Task.Run plus AsAsyncOperation turns the inner Task result into a Windows Runtime
            // async operation.
            return (System.Threading.Tasks.Task.Run(async () =>
            {
                // Ids from 40 to 49 pass through unchanged, and any other id is replaced by 256.
                // For example, 45 stays 45 and 50 becomes 256.
                if ((deviceId < 40u) || (deviceId >= 50u))
                {
                    deviceId = 256u;
                }
                int ret = await _scannerDev.openService(deviceId, timeout);
                // A second successful open without a close attaches the handlers again, so each
                // event would then be relayed twice.
                if (ret == 0)
                {
                    _scannerDev.statusUpdateEvent += onStatusUpdateEvent;
                    _scannerDev.dataEvent += onDataEvent;
                }
                return ret;
            })).AsAsyncOperation();
        }

        public Windows.Foundation.IAsyncOperation<int> closeService(uint closeTimeout)
        {
            return (System.Threading.Tasks.Task.Run(async () =>
            {
                // Handlers are removed before closing, whatever the close returns. Removing a
                // handler that was never added has no effect.
                _scannerDev.statusUpdateEvent -= onStatusUpdateEvent;
                _scannerDev.dataEvent -= onDataEvent;
                return await _scannerDev.closeService(closeTimeout);
            })).AsAsyncOperation();
        }

        public int selectInterface(int interfaceType, String address)
        {
            return _scannerDev.selectInterface(interfaceType, address);
        }

        public int selectCommandMode(int commandMode)
        {
            return _scannerDev.selectCommandMode(commandMode);
        }

        public bool isOpen()
        {
            return _scannerDev.IsOpen;
        }

        public Windows.Foundation.IAsyncOperation<int> setTransaction(int transactionMode)
        {
            return (System.Threading.Tasks.Task.Run(async () =>
            {
                return await _scannerDev.setTransaction(transactionMode);
            })).AsAsyncOperation();
        }

        public int getDeviceId()
        {
            return _scannerDev.DeviceID;
        }

        /// <summary>
        /// ReadOnlyArray marks the buffer as input-only for Windows Runtime marshalling. The bytes
        /// are passed to the device unchanged.
        /// </summary>
        public Windows.Foundation.IAsyncOperation<int> directIO([ReadOnlyArray()] Byte[] data)
        {
            return (System.Threading.Tasks.Task.Run(async () =>
            {
                return await _scannerDev.directIO(data);
            })).AsAsyncOperation();
        }
    }
}
