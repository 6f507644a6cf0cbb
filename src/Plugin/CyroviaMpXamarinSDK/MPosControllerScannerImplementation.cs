/*
 * Adapts one scanner device to a connection object shared through
 * MPosConnectionBuilderImplementation, and turns that connection's callbacks into this object's
 * dataEvent and statusUpdateEvent. selectInterface must be called before openService, because
 * openService builds the connection from the interface type and connection string that
 * selectInterface stores. openService then subscribes the four connection handlers, opens the
 * link, settles the device ID and switches the device to automatic read mode. In default command
 * mode it also registers the ID with the builder. closeService undoes all of this in reverse, and
 * bypass mode is refused at every entry point.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using System.Runtime.InteropServices.WindowsRuntime;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal class MPosControllerScannerImplementation : MPosControllerScanner, MPosControllerDevices
    {
        public int DeviceID { get; private set; }
        public MPosDeviceType DeviceType { get; private set; }
        /// <summary>
        /// Null until selectInterface succeeds, and passed unchanged to
        /// MPosConnectionBuilderImplementation.Build.
        /// </summary>
        public string _ConnectionString { get; private set; }
        /// <summary>
        /// Stays Bluetooth unless selectInterface is given another valid interface value.
        /// </summary>
        public MPosInterfaceType InterfaceType { get; private set; } = MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH;
        public bool IsOpen { get; private set; } = false;
        public MPosCommandMode CommandMode { get; private set; } = MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT;
        /// <summary>
        /// Created by openService and set back to null whenever opening fails or closeService runs.
        /// </summary>
        public IMPosConnection _MPosConnection { get; private set; } = null;

        public MPosControllerScannerImplementation(int deviceType, int deviceId)
        {
            MPosDebug.WriteLine("ScannerImplementation Constructor : START");
            DeviceID = deviceId;
            DeviceType = (MPosDeviceType)deviceType;
            MPosDebug.WriteLine("ScannerImplementation Constructor : DeviceID = " + DeviceID.ToString());
            MPosDebug.WriteLine("ScannerImplementation Constructor : DeviceType = " + DeviceType.ToString());
            MPosDebug.WriteLine("ScannerImplementation Constructor : END");
        }

        /// <summary>
        /// Returns MPOS_ALREADY_OPEN instead of opening a second connection. Otherwise it reopens
        /// with the ID held in DeviceID, which is the constructor value or the last ID resolved.
        /// </summary>
        public async Task<int> openService(uint timeout = 5)
        {
            if (IsOpen)
            {
                MPosDebug.WriteLine("ScannerImplementation openService : MPOS_ALREADY_OPEN");
                MPosDebug.WriteLine("ScannerImplementation openService : END");
                return (int)MPosStatusCode.MPOS_ALREADY_OPEN;
            }
            return await openService((uint)DeviceID, timeout);
        }

        /// <summary>
        /// This overload does not check IsOpen itself, so calling it directly while open replaces
        /// _MPosConnection without closing the old one.
        /// </summary>
        public async Task<int> openService(uint deviceId = 0, uint timeout = 5)
        {
            int result;
            MPosDebug.WriteLine("ScannerImplementation openService : START");
            MPosDebug.WriteLine("ScannerImplementation openService : ConnectionString = " + _ConnectionString);
            MPosDebug.WriteLine("ScannerImplementation openService : CommandMode = " + CommandMode.ToString());

            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
            {
                MPosDebug.WriteLine("ScannerImplementation openService : END");
                return (int)MPosStatusCode.MPOS_FAIL_INVALID_PARAMETER;
            }
            // A null result means the builder could not produce a connection for the selected
            // interface and address, and nothing has been subscribed yet.
            _MPosConnection = MPosConnectionBuilderImplementation.Build(InterfaceType, _ConnectionString, (int)CommandMode);
            if (_MPosConnection == null)
            {
                MPosDebug.WriteLine("ScannerImplementation openService : MPosConnectionBuilder.Current.Build failed.");
                MPosDebug.WriteLine("ScannerImplementation openService : END");
                return (int)MPosStatusCode.MPOS_MPSERVICE_CONNECTION_FAILED;
            }

            try{
                // The handlers are subscribed before openAsync, so any connected or data events
                // raised while the link opens already reach this instance.
                _MPosConnection.addDataReadEvent(onDataReadEvent);
                _MPosConnection.addDisconnectedEvent(onDisconnectedEvent);
                _MPosConnection.addConnectedEvent(onConnectedEvent);
                _MPosConnection.addDeviceListUpdateEvent(onDeviceListUpdateEvent);

                var openResult = await _MPosConnection.openAsync(DeviceType, timeout);
                if (openResult)
                {
                    IsOpen = true;

                    // Only 1 to 254 is used as given. For example, 0 or 255 asks the connection
                    // for its lowest device ID via getLowestDeviceId(1500, this), and that ID is
                    // then checked for availability like any other.
                    if (deviceId <= 0 || deviceId >= 255)
                    {
                        deviceId = (uint)await _MPosConnection.getLowestDeviceId(1500, this);
                    }

                    var isAvailable = await _MPosConnection.isAvailableDeviceId(this, deviceId);
                    if (!isAvailable)
                    {
                        // An unavailable ID undoes the open flag, so the connection is closed and
                        // a connection failure is returned below.
                        IsOpen = false;
                    }
                    else
                    {
                        DeviceID = (int)deviceId;

                        byte[] readMode = null;
                        // The read-mode command is built for the final DeviceID, so an ID resolved
                        // above is the one that gets AUTO_ENABLE. The result of the write is not
                        // checked.
                        readMode = MPosBgateCmdBuilder.getReadModeCmd((uint)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);

                        await _MPosConnection.writeAsync(DeviceID, readMode, false, false);

                        readMode = null;
                    }
                }
            }
            catch(Exception ex)
            {
                // An exception from subscribing, opening, resolving the ID or writing is logged
                // and treated as a failed open.
                MPosDebug.WriteLine("ScannerImplementation openService : ex.Message = " + ex.Message);
                IsOpen = false;
            }

            // Every failure after Build ends here, so the connection is closed and dropped and
            // each failed open returns the same connection-failed code.
            if (!IsOpen)
            {
                await _MPosConnection.closeAsync();
                _MPosConnection = null;
                result = (int)MPosStatusCode.MPOS_MPSERVICE_CONNECTION_FAILED;
            }
            else
            {
                result = (int)MPosStatusCode.MPOS_SUCCESS;
            }

            // Registering only on success in default mode pairs with the RemoveDevice call in
            // closeService.
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT && result == (int)MPosStatusCode.MPOS_SUCCESS)
            {
                MPosConnectionBuilderImplementation.AddDevice(DeviceID);
            }

            MPosDebug.WriteLine("ScannerImplementation openService : END");
            return result;
        }

        public async Task<int> closeService(uint closeTimeout = 0)
        {
            MPosDebug.WriteLine("ScannerImplementation closeService : START");

            // Runs whether or not the service was ever opened, and in default mode only, mirroring
            // AddDevice in openService.
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT) MPosConnectionBuilderImplementation.RemoveDevice(DeviceID);

            IsOpen = false;

            // Both events lose every subscriber, so a caller that reopens this instance must
            // subscribe again to get data or status.
            statusUpdateEvent = null;
            dataEvent = null;

            if (_MPosConnection != null)
            {
                // The handlers are removed before closeAsync, so this instance gets no further
                // callbacks from a connection it no longer owns. The method returns success even
                // when there was no connection.
                _MPosConnection.removeDataReadEvent(onDataReadEvent);
                _MPosConnection.removeDisconnectedEvent(onDisconnectedEvent);
                _MPosConnection.removeConnectedEvent(onConnectedEvent);
                _MPosConnection.removeDeviceListUpdateEvent(onDeviceListUpdateEvent);

                await _MPosConnection.closeAsync(closeTimeout);
                _MPosConnection = null;
            }
            MPosDebug.WriteLine("ScannerImplementation closeService : END");
            return (int)MPosStatusCode.MPOS_SUCCESS;
        }

        public bool isOpen()
        {
            return IsOpen;
        }

        /// <summary>
        /// Only validates the value, returning invalid parameter for bypass and success for any
        /// other number.
        /// </summary>
        public int selectCommandMode(int commandMode)
        {
            int nResult;
            MPosDebug.WriteLine("ScannerImplementation selectCommandMode : START");
            MPosDebug.WriteLine("ScannerImplementation selectCommandMode : commandMode = " + commandMode.ToString());
            if (commandMode == (int)MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
            {
                MPosDebug.WriteLine("ScannerImplementation selectCommandMode : MPOS_FAIL_INVALID_PARAMETER");
                nResult = (int)MPosStatusCode.MPOS_FAIL_INVALID_PARAMETER;
            }
            else
            {
                nResult = (int)MPosStatusCode.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("ScannerImplementation selectCommandMode : END");
            return nResult;
        }

        public int selectInterface(int interfaceType, string address)
        {
            MPosDebug.WriteLine("ScannerImplementation selectInterface : START");
            MPosDebug.WriteLine("ScannerImplementation selectInterface : interfaceType = " + interfaceType.ToString() + " address = " + address);
            // Checks the number against the defined MPosInterfaceType values. An undefined number
            // leaves InterfaceType and _ConnectionString unchanged and returns invalid parameter.
            var isValidType = Enum.GetValues(typeof(MPosInterfaceType)).Cast<int>().Any(x => x == interfaceType);
            if (isValidType)
            {
                InterfaceType = (MPosInterfaceType)interfaceType;
                _ConnectionString = address;
                MPosDebug.WriteLine("ScannerImplementation selectInterface : _ConnectionString = " + _ConnectionString);
                MPosDebug.WriteLine("ScannerImplementation selectInterface : END");
                return (int)MPosStatusCode.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("ScannerImplementation selectInterface : MPOS_FAIL_INVALID_PARAMETER");
            MPosDebug.WriteLine("ScannerImplementation selectInterface : END");
            return (int)MPosStatusCode.MPOS_FAIL_INVALID_PARAMETER;
        }

        /// <summary>
        /// Transactions are not supported by this device type, whatever the mode passed in.
        /// </summary>
        public async Task<int> setTransaction(int transactionMode)
        {
            return (int)MPosStatusCode.MPOS_FAIL_NOTSUPPORTED_COMMAND;
        }

        /// <summary>
        /// Raw pass-through writes are refused the same way, regardless of the data given.
        /// </summary>
        public async Task<int> directIO(byte[] data)
        {
            return (int)MPosStatusCode.MPOS_FAIL_NOTSUPPORTED_COMMAND;
        }

        public event Action<byte[]> dataEvent;
        public event Action<uint> statusUpdateEvent;

        private async void onConnectedEvent()
        {
            MPosDebug.WriteLine("ScannerImplementation onConnectedEvent");
            if (statusUpdateEvent == null) MPosDebug.WriteLine("ScannerImplementation onConnectedEvent : statusUpdateEvent is null");
            MPosDebug.WriteLine("ScannerImplementation onConnectedEvent : fireStatusUpdateEvent");
            // Subscribers learn of connection changes only through this status code; with no
            // subscriber the event is just logged.
            statusUpdateEvent?.Invoke((uint)MPosStatus.MPOS_STATUS_CONNECT);
        }

        private void onDisconnectedEvent()
        {
            MPosDebug.WriteLine("ScannerImplementation onDisconnectedEvent");
            if (statusUpdateEvent == null) MPosDebug.WriteLine("ScannerImplementation onDisconnectedEvent : statusUpdateEvent is null");
            MPosDebug.WriteLine("ScannerImplementation onDisconnectedEvent : fireStatusUpdateEvent");
            statusUpdateEvent?.Invoke((uint)MPosStatus.MPOS_STATUS_DISCONNECT);
        }

        /// <summary>
        /// Null payloads are dropped. In default mode the shared connection can carry data for
        /// other devices, so only data tagged with this DeviceID is forwarded. For example, data
        /// for device 3 is ignored when DeviceID is 2, while other modes forward every payload.
        /// </summary>
        private void onDataReadEvent(int deviceId, byte[] data)
        {
            MPosDebug.WriteLine("ScannerImplementation onDataReadEvent : deviceId = " + deviceId.ToString()+", DeviceID = "+ DeviceID.ToString());
            if (data == null) return;
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                if (deviceId != DeviceID) return;
            }
            if (dataEvent == null) MPosDebug.WriteLine("ScannerImplementation onDataReadEvent : dataEvent is null");
            dataEvent?.Invoke(data);
        }

        /// <summary>
        /// Raises a status on every list update, even when nothing changed for this device.
        /// Presence of DeviceID in the list maps to connect and absence maps to disconnect.
        /// </summary>
        private void onDeviceListUpdateEvent(int[] devList)
        {
            var exist = devList.Any(x => x == DeviceID);
            if (exist == false)
            {
                statusUpdateEvent?.Invoke((uint)MPosStatus.MPOS_STATUS_DISCONNECT);
            }
            else
            {
                statusUpdateEvent?.Invoke((uint)MPosStatus.MPOS_STATUS_CONNECT);
            }
        }
    }
}
