using System;
using System.Threading.Tasks;
using System.Linq;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;


namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// TTY/USB controller. It matches the scanner controller except for the MPosResult codes, the
    /// explicit timeouts, directIO support and the data processor reset on open.
    /// </summary>
    internal class MPosControllerTTYUSBImplementation : MPosControllerTTYUSB, MPosControllerDevices
    {

        //! The device ID.
        public int DeviceID { get; private set; }

        //! The device type.
        public MPosDeviceType DeviceType { get; private set; }

        public String _ConnectionString { get; private set; }

        public MPosInterfaceType InterfaceType { get; private set; } = MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH;

        public bool IsOpen { get; private set; } = false;

        //! The Command mode.
        public MPosCommandMode CommandMode { get; private set; } = MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT;

        public IMPosConnection _MPosConnection { get; private set; } = null;

		/// <summary>
		/// Its stream is reset at the start of each open attempt.
		/// </summary>
		private MPosDeviceDataProcessor _DeviceDataProcessor = new MPosDeviceDataProcessor();

        //! A constructor. Use selectInterface(), selectCommandMode() before you call openService().
        public MPosControllerTTYUSBImplementation(int deviceType, int deviceId)
        {

            MPosDebug.WriteLine("TTYUSBImplementation Constructor : START");

            DeviceID = deviceId;
            DeviceType = (MPosDeviceType)deviceType;

            MPosDebug.WriteLine("TTYUSBImplementation Constructor : DeviceID = " + DeviceID.ToString());
            MPosDebug.WriteLine("TTYUSBImplementation Constructor : DeviceType = " + DeviceType.ToString());

            MPosDebug.WriteLine("TTYUSBImplementation Constructor : END");
        }

        /// <summary>
        /// Starts to open the device.
        /// </summary>
        /// <param name="timeout">the time that waits for device opending.</param>
        /// <returns>The result code</returns>
        public async Task<int> openService(uint timeout = 5)
        {
            // Returns MPOS_ALREADY_OPEN when already open. Otherwise it opens with the current
            // DeviceID, which is the constructor value until an open succeeds.
            if (IsOpen)
            {
                MPosDebug.WriteLine("TTYUSBImplementation openService : MPOS_ALREADY_OPEN");
                MPosDebug.WriteLine("TTYUSBImplementation openService : END");
                return MPosResult.MPOS_ALREADY_OPEN;
            }
			else
            {
				return await openService((uint)DeviceID, timeout);
            }
        }

        /// <summary>
        /// Starts to open the device.
        /// </summary>
        /// <param name="deviceId">The device ID.</param>
        /// <param name="timeout">The time that waits for device opending.</param>
        /// <returns>The result code</returns>
        public async Task<int> openService(uint deviceId = 0, uint timeout = 5)
        {
            MPosDebug.WriteLine("TTYUSBImplementation openService : START");
            MPosDebug.WriteLine("TTYUSBImplementation openService : ConnectionString = " + _ConnectionString);
            MPosDebug.WriteLine("TTYUSBImplementation openService : CommandMode = " + CommandMode.ToString());

            int resultCode;
            // Bypass mode is refused before any connection is built.
            if(CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
            {
            	MPosDebug.WriteLine("TTYUSBImplementation openService : END");
				return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}
			else
			{
				// Uses the interface and address stored by selectInterface, which default to
				// Bluetooth and null.
				_MPosConnection = MPosConnectionBuilderImplementation.Build(InterfaceType, _ConnectionString, (int)CommandMode);
				if (_MPosConnection == null)
				{
					MPosDebug.WriteLine("TTYUSBImplementation openService : MPosConnectionBuilder.Current.Build failed.");
					MPosDebug.WriteLine("TTYUSBImplementation openService : END");
        	    	// A failed build returns MPOS_FAIL_OPEN, the same code as a failed open below.
        	    	return MPosResult.MPOS_FAIL_OPEN;
				}
			}

            try
            {
                // Resets the data stream before the handlers are attached, so no data from a
                // previous session is carried into this one.
                _DeviceDataProcessor.initDataStream();
                _MPosConnection.addDataReadEvent(onDataReadEvent);
                _MPosConnection.addDisconnectedEvent(onDisconnectedEvent);
                _MPosConnection.addConnectedEvent(onConnectedEvent);
                _MPosConnection.addDeviceListUpdateEvent(onDeviceListUpdateEvent);

                bool openSuccess = await _MPosConnection.openAsync(DeviceType, timeout);
                if (openSuccess == true)
                {
                    // IsOpen is set early and cleared if the id check fails or anything throws.
                    IsOpen = true;

                    // deviceId is unsigned, so "<= 0" means 0. For example, 0 or 0xFF (255) and
                    // above trigger a search for the lowest id.
                    if (deviceId <= 0 || deviceId >= 0xFF)
                        deviceId = (uint)(await _MPosConnection.getLowestDeviceId(1500, this));

                    // The availability check here waits up to 1000, and the write below up to
                    // 3000, in the connection's own units.
                    bool isAvailable = await _MPosConnection.isAvailableDeviceId(this, deviceId, 1000);
                    if (isAvailable == true)
                    {
                        // DeviceID is updated only after the id is confirmed available.
                        DeviceID = (int)deviceId;

                        byte[] cmd = null;
                        // Puts the device in AUTO_ENABLE read mode for the confirmed id.
                        cmd = MPosBgateCmdBuilder.getReadModeCmd((uint)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);
                        await _MPosConnection.writeAsync(DeviceID, cmd, false, false, 3000);
                        cmd = null;
                    }
                    else
                    {
                        IsOpen = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("TTYUSBImplementation openService : ex.Message = " + ex.Message);
                IsOpen = false;
            }

            // Every failure path closes the connection with a timeout of 3, drops it and returns
            // MPOS_FAIL_OPEN.
            if (IsOpen == false)
            {
                await _MPosConnection.closeAsync(3);
                _MPosConnection = null;

                resultCode = MPosResult.MPOS_FAIL_OPEN;
            }
            else
            {
                resultCode = MPosResult.MPOS_SUCCESS;
            }

            // Only default mode registers the id. closeService removes it under the same
            // condition.
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT && resultCode == MPosResult.MPOS_SUCCESS)
                MPosConnectionBuilderImplementation.AddDevice(DeviceID);

            MPosDebug.WriteLine("TTYUSBImplementation openService : END");
            return resultCode;
        }

        /// <summary>
        /// Starts to close the device.
        /// </summary>
        public async Task<int> closeService(uint closeTimeout = 0)
        {
            MPosDebug.WriteLine("TTYUSBImplementation closeService : START");

            // Runs even if the open never succeeded, using the current DeviceID.
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
                MPosConnectionBuilderImplementation.RemoveDevice(DeviceID);

            IsOpen = false;

            // Initialize dataEvent & statusUpdateEvent Event
            statusUpdateEvent = null;
            dataEvent = null;

            if (_MPosConnection != null)
            {
                // Handlers are detached first, so events raised while closing no longer reach this
                // object.
                _MPosConnection.removeDataReadEvent(onDataReadEvent);
                _MPosConnection.removeDisconnectedEvent(onDisconnectedEvent);
                _MPosConnection.removeConnectedEvent(onConnectedEvent);
                _MPosConnection.removeDeviceListUpdateEvent(onDeviceListUpdateEvent);

                await _MPosConnection.closeAsync(closeTimeout);
                _MPosConnection = null;
            }

            MPosDebug.WriteLine("TTYUSBImplementation closeService : END");
            return MPosResult.MPOS_SUCCESS;
        }

        /**
         * Get the status of opening the device.
         * @return a flag of opening the device. (return true if you open the device successfully.)
         */
        /// <summary>
        /// Get the status of opening the device.
        /// </summary>
        /// <returns>True if you open the device successfully.</returns>
        public bool isOpen()
        {
            return IsOpen;
        }

        /// <summary>
        /// Selects the command mode. Specifies a command mode to controlt a device.
        /// This function must be called before opening the device.
        /// The setting is valid until the application closes the device.
        /// </summary>
        /// <param name="commandMode">The command mode.</param>
        /// <returns>The result code</returns>
        public int selectCommandMode(int commandMode)
        {
            MPosDebug.WriteLine("TTYUSBImplementation selectCommandMode : START");
            MPosDebug.WriteLine("TTYUSBImplementation selectCommandMode : commandMode = " + commandMode.ToString());

            if (commandMode == (int)MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
            {
                MPosDebug.WriteLine("ScannerImplementation selectCommandMode : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("ScannerImplementation selectCommandMode : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            MPosDebug.WriteLine("ScannerImplementation selectCommandMode : END");
            return MPosResult.MPOS_SUCCESS;
        }

        /**
         * Selects the interface type. Specifies an interface type to control a device.
         * This function must be called before opening the device.
         * The setting is valid until the application closes the device.
         * @param interfaceType
         * @param address
         *   The address is set in string. It should be incluced in null. If you want to connect to the bluetooth device, the address is the bluetooth MAC address.<br>
         *   For an example, MAC="xx:xx:xx:xx:xx:xx", means the bluetooth MAC address.<br>
         *   If the type is USB interface, this entry is ignored.
         * @return a result code
         */
        public int selectInterface(int interfaceType, String address)
        {
            MPosDebug.WriteLine("TTYUSBImplementation selectInterface : START");
            MPosDebug.WriteLine("TTYUSBImplementation selectInterface : interfaceType = " + interfaceType.ToString() + " address = " + address);

            // interfaceType must be a defined MPosInterfaceType value; otherwise both settings are
            // left unchanged.
            bool bValid = Enum.GetValues(typeof(MPosInterfaceType)).Cast<int>().Any(x => x == interfaceType);
            if (bValid == true)
            {
                InterfaceType = (MPosInterfaceType)interfaceType;
                _ConnectionString = address;

                MPosDebug.WriteLine("TTYUSBImplementation selectInterface : _ConnectionString = " + _ConnectionString);
                MPosDebug.WriteLine("TTYUSBImplementation selectInterface : END");
                return MPosResult.MPOS_SUCCESS;
            }
            else
            {
                MPosDebug.WriteLine("TTYUSBImplementation selectInterface : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("TTYUSBImplementation selectInterface : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
        }

        /// <summary>
        /// Specifies a transaction mode. This device does not support it.
        /// </summary>
        /// <param name="transactionMode">The mode of the transaction.</param>
        /// <returns>The result code</returns>
        public async Task<int> setTransaction(int transactionMode)
        {
            return MPosResult.MPOS_FAIL_NOTSUPPORTED_COMMAND;
        }

        /**
         * Sends a direct IO command to the device.<br>
         * Use setReadMode() to specify the data-read mode.
         * 
         * @param data
         *      The command data for the device. Refer to the programming guide of a target the device.
         * @return a result code
         */
        /// <summary>
        /// Sends a direct IO command to the device. Use setReadMode() to specify the data-read mode.
        /// </summary>
        /// <param name="data">The command data for the device.</param>
        /// <returns>The result code</returns>
        public async Task<int> directIO(byte[] data)
        {
            MPosDebug.WriteLine("PrinterImplementation directIO : START");
            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("TTYUSBImplementation directIO : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("TTYUSBImplementation directIO : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            else
            {
                int writtenSize = 0;
                // Null data writes nothing, so writtenSize stays 0 and the result is MPOS_FAIL.
                if (data != null)
                {
                    MPosDebug.WriteLine("TTYUSBImplementation directIO : data.Length = " + data.Length.ToString());

                    writtenSize = await _MPosConnection.writeAsync(DeviceID, data, false, true, 3000);
                    MPosDebug.WriteLine("TTYUSBImplementation directIO : written bytes = " + writtenSize.ToString());
                }

                MPosDebug.WriteLine("TTYUSBImplementation directIO : END");
                // Any positive count counts as success. For example, 3 of 10 bytes written still
                // returns MPOS_SUCCESS.
                return (writtenSize > 0) ? MPosResult.MPOS_SUCCESS : MPosResult.MPOS_FAIL;
            }
        }

        public event Action<byte[]> dataEvent;

        public event Action<uint> statusUpdateEvent;

        //! It will be invoked on device is connected.
        private async void onConnectedEvent()
        { 
            MPosDebug.WriteLine("TTYUSBImplementation onConnectedEvent");
            if (statusUpdateEvent == null) MPosDebug.WriteLine("TTYUSBImplementation onConnectedEvent : statusUpdateEvent is null");

            MPosDebug.WriteLine("TTYUSBImplementation onConnectedEvent : fireStatusUpdateEvent");
            statusUpdateEvent?.Invoke((uint)MPosStatus.MPOS_STATUS_CONNECT);
        }

        //! It will be invoked on device is disconnected.
        private void onDisconnectedEvent()
        {
            MPosDebug.WriteLine("TTYUSBImplementation onDisconnectedEvent");
            if (statusUpdateEvent == null) MPosDebug.WriteLine("TTYUSBImplementation onDisconnectedEvent : statusUpdateEvent is null");

            MPosDebug.WriteLine("TTYUSBImplementation onDisconnectedEvent : fireStatusUpdateEvent");
            statusUpdateEvent?.Invoke((uint)MPosStatus.MPOS_STATUS_DISCONNECT);
        }

        //! It will calls the callback of data-read event.
        private void onDataReadEvent(int deviceId, byte[] data)
        {
            MPosDebug.WriteLine("TTYUSBImplementation onDataReadEvent : deviceId = " + deviceId.ToString() + ", DeviceID = " + DeviceID.ToString());
            // Null data is dropped before any filtering.
            if (data == null) return;

            // Only default mode filters by device id. Other modes forward data from every id.
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                if (deviceId != DeviceID) return;
            }

            if (dataEvent == null) MPosDebug.WriteLine("TTYUSBImplementation onDataReadEvent : dataEvent is null");

            dataEvent?.Invoke(data);
        }

        //! It will calls the callback of device-list-update event.
        private void onDeviceListUpdateEvent(int[] devList)
        {
            // Status follows list membership: DISCONNECT when DeviceID is absent, CONNECT when
            // present. A null list throws ArgumentNullException.
            bool isArrivedDevice = devList.Any(x => x == DeviceID);
            if (isArrivedDevice == false)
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
