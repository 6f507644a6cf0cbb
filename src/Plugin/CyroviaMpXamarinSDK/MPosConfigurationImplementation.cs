/*
 * Holds the connection setup for one device and sends configuration commands to a gateway over an
 * IMPosConnection. selectInterface stores the interface type and address. openService builds and
 * opens a connection from them, attaches onDataReadEvent and registers the device ID with
 * MPosConnectionBuilderImplementation, and closeService undoes those steps. Every command method
 * first requires IsOpen and a connection. Write-only commands count as successful when writeAsync
 * returns a positive number, while read commands clear a reply key in _CmdDictionary, write the
 * request, then poll that key. onDataReadEvent fills _CmdDictionary from incoming gateway frames
 * keyed by their first byte, so the read methods depend on it running on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Linq;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// Implements both the configuration and the controller-device interfaces on one object, so the
    /// open state, the connection and the reply dictionary are shared by every method below.
    /// </summary>
    internal class MPosConfigurationImplementation : MposConfig, MPosControllerDevices
    {
        /// <summary>
        /// Set once by the constructor; openService(timeout) passes it on as the device id, and it
        /// is the value registered with and removed from MPosConnectionBuilderImplementation.
        /// </summary>
        public int DeviceID { get; private set; }
        public MPosDeviceType DeviceType { get; private set; }
        /// <summary>
        /// Stays Bluetooth until selectInterface accepts another value; openService reads it when
        /// building the connection, so it must be chosen before opening.
        /// </summary>
        public MPosInterfaceType InterfaceType { get; private set; } 
        = MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH;
        /// <summary>
        /// Becomes true only after openAsync succeeds and getLowestDeviceId has been awaited
        /// without an exception; closeService and failed opens reset it.
        /// </summary>
        public bool IsOpen { get; private set; } = false;
        /// <summary>
        /// selectCommandMode never assigns this, so it keeps the default value, which is the only
        /// mode in which onDataReadEvent stores replies.
        /// </summary>
        public MPosCommandMode CommandMode { get; private set; }
        = MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT;
        /// <summary>
        /// Assigned by openService and not cleared by closeService, which is why command methods
        /// test IsOpen as well as null.
        /// </summary>
        public IMPosConnection _MPosConnection { get; private set; } = null;
        /// <summary>
        /// Holds the address last accepted by selectInterface; it is null until then and is handed
        /// unchanged to the connection builder.
        /// </summary>
        public string _ConnectionString { get; private set; }
        /// <summary>
        /// Only records the id and casts deviceType to MPosDeviceType without a range check; no
        /// connection is made here.
        /// </summary>
        public MPosConfigurationImplementation(int deviceType, int deviceId)
        {
            MPosDebug.WriteLine("ConfigurationImplementation Constructor : START");

            DeviceID = deviceId;
            DeviceType = (MPosDeviceType)deviceType;

            MPosDebug.WriteLine("ConfigurationImplementation Constructor : DeviceID = " + DeviceID.ToString());
            MPosDebug.WriteLine("ConfigurationImplementation Constructor : DeviceType = " + DeviceType.ToString());
            MPosDebug.WriteLine("ConfigurationImplementation Constructor : END");
        }

        /// <summary>
        /// Short-circuits when already open, otherwise opens using the DeviceID given to the
        /// constructor and returns that call's result.
        /// </summary>
        public async Task<int> openService(uint timeout = 5)
        {
            int ret = -1;
            if( IsOpen ){
                MPosDebug.WriteLine("ConfigurationImplementation openService : MPOS_ALREADY_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation openService : END");
                return MPosResult.MPOS_ALREADY_OPEN;
            }
            // The cast selects the two-argument overload, so the stored DeviceID and the caller's
            // timeout are both forwarded.
            ret = await openService((uint)DeviceID, timeout);
            return ret;
        }
        /// <summary>
        /// The deviceId argument is only logged; the connection is built from InterfaceType,
        /// _ConnectionString and CommandMode, and the device registered on success is DeviceID.
        /// Returns 0 on success, MPOS_ALREADY_OPEN if open, otherwise MPOS_FAIL_OPEN.
        /// </summary>
        public async Task<int> openService(uint deviceId = 0, uint timeout = 5)
        {
            int ret = 0;
            MPosDebug.WriteLine("ConfigurationImplementation openService : START");
            MPosDebug.WriteLine("ConfigurationImplementation openService : deviceId = " + deviceId.ToString()
                + ", timeout = " + timeout.ToString());
            MPosDebug.WriteLine("ConfigurationImplementation openService : InterfaceType = " + InterfaceType.ToString()
                + ", _ConnectionString = " + _ConnectionString);
            MPosDebug.WriteLine("ConfigurationImplementation openService : CommandMode = " + CommandMode.ToString());

            if (this.IsOpen)
            {
                MPosDebug.WriteLine("ConfigurationImplementation openService : MPOS_ALREADY_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation openService : END");
                return MPosResult.MPOS_ALREADY_OPEN;
            }

            // A null result from the builder ends the call at once with MPOS_FAIL_OPEN, before any
            // handler is attached, so no cleanup is needed on that path.
            this._MPosConnection = MPosConnectionBuilderImplementation.Build(this.InterfaceType, this._ConnectionString, (int)this.CommandMode);
            if (this._MPosConnection == null)
            {
                MPosDebug.WriteLine("ConfigurationImplementation openService : MPosConnectionBuilder.Current.Build failed.");
                MPosDebug.WriteLine("ConfigurationImplementation openService : END");
                return MPosResult.MPOS_FAIL_OPEN;
            }
            try
            {
                // The handler is attached before openAsync, so data the connection reports during
                // or after opening is routed into _CmdDictionary.
                this._MPosConnection.addDataReadEvent(new Action<int, byte[]>(this.onDataReadEvent));
                // IsOpen stays false if openAsync returns false, which leads to the failure branch
                // below; the 1000 passed to getLowestDeviceId is awaited before the device counts
                // as open.
                if (await this._MPosConnection.openAsync(this.DeviceType, timeout))
                {
                    await this._MPosConnection.getLowestDeviceId(1000);
                    this.IsOpen = true;
                    MPosConnectionBuilderImplementation.AddDevice(this.DeviceID);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from attaching, opening or the device id query is logged and
                // turned into a failed open rather than thrown to the caller.
                MPosDebug.WriteLine("ConfigurationImplementation openService : ex.Message = " + ex.Message);
                this.IsOpen = false;
            }

            if (this.IsOpen)
                ret = 0;
            else
            {
                // On failure closeService runs so the handler is detached, the device id is
                // removed from the builder and the connection is closed, leaving the object ready
                // for another open attempt.
                ret = MPosResult.MPOS_FAIL_OPEN;
                await closeService();
            }

            MPosDebug.WriteLine("ConfigurationImplementation openService : END");
            return ret;
        }
        /// <summary>
        /// Can be called whether or not the device is open; each step tolerates a missing
        /// connection, and it always returns 0.
        /// </summary>
        public async Task<int> closeService(uint closeTimeout = 0)
        {
            MPosDebug.WriteLine("ConfigurationImplementation closeService : START");
            // Passes a fresh delegate for the same instance method; delegate equality in .NET
            // compares target and method, so it matches the one added in openService.
            this._MPosConnection?.removeDataReadEvent(new Action<int, byte[]>
                (this.onDataReadEvent));
            // Runs even when the device was never added, for example when called from a failed
            // openService.
            MPosConnectionBuilderImplementation.RemoveDevice(this.DeviceID);
            if (this._MPosConnection != null) await this._MPosConnection.closeAsync(closeTimeout);
            this.IsOpen = false;
            // Clearing both events drops every subscriber, so callers must subscribe again after
            // the next open.
            this.statusUpdateEvent = null;
            this.dataEvent = null;
            MPosDebug.WriteLine("ConfigurationImplementation closeService : END");
            return 0;
        }
        /// <summary>
        /// Reports the same flag the command methods check before sending anything.
        /// </summary>
        public bool isOpen()
        {
            return this.IsOpen;
        }
        /// <summary>
        /// Only validates: MPOS_COMMAND_MODE_BYPASS returns MPOS_FAIL_INVALID_PARAMETER and any
        /// other value returns 0, but CommandMode is left unchanged either way.
        /// </summary>
        public int selectCommandMode(int commandMode)
        {
            MPosDebug.WriteLine("ConfigurationImplementation selectCommandMode : START");
            MPosDebug.WriteLine("ConfigurationImplementation selectCommandMode : commandMode = " + commandMode.ToString());

            if(commandMode == (int)MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
            {
                MPosDebug.WriteLine("ConfigurationImplementation selectCommandMode : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("ConfigurationImplementation selectCommandMode : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            MPosDebug.WriteLine("ConfigurationImplementation selectCommandMode : END");
            return 0;
        }
        public int selectInterface(int interfaceType, string address)
        {
            MPosDebug.WriteLine("ConfigurationImplementation selectInterface : START");
            MPosDebug.WriteLine("ConfigurationImplementation selectInterface : interfaceType = "
                    + interfaceType.ToString()
                    + " address = " + address);

            // Accepts only integers equal to a defined MPosInterfaceType value; for example, a
            // value that no enum member has returns MPOS_FAIL_INVALID_PARAMETER and leaves both
            // stored settings untouched.
            bool isValidInterface = Enum.GetValues(typeof(MPosInterfaceType)).Cast<int>().Any(x => x == interfaceType);
            if (isValidInterface)
            {
                // Interface and address are stored together and take effect only on the next
                // openService; an already open connection is not rebuilt.
                this.InterfaceType = (MPosInterfaceType)interfaceType;
                this._ConnectionString = address;

                MPosDebug.WriteLine("ConfigurationImplementation selectInterface : _ConnectionString = "
                                    + this._ConnectionString);
                MPosDebug.WriteLine("ConfigurationImplementation selectInterface : END");
                return 0;
            }

            MPosDebug.WriteLine("ConfigurationImplementation selectInterface : MPOS_FAIL_INVALID_PARAMETER");
            MPosDebug.WriteLine("ConfigurationImplementation selectInterface : END");
            return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
        }
        /// <summary>
        /// Always returns MPOS_FAIL_NOTSUPPORTED_COMMAND and sends nothing, whatever the
        /// transaction mode or open state.
        /// </summary>
        public async Task<int> setTransaction(int transactionMode)
        {
            return MPosResult.MPOS_FAIL_NOTSUPPORTED_COMMAND;
        }
        /// <summary>
        /// Like setTransaction, always returns MPOS_FAIL_NOTSUPPORTED_COMMAND and never writes the
        /// given bytes.
        /// </summary>
        public async Task<int> directIO(byte[] data)
        {
            return MPosResult.MPOS_FAIL_NOTSUPPORTED_COMMAND;
        }
        /// <summary>
        /// Returns MPOS_FAIL_NO_OPEN when closed; otherwise it asks the connection for its device
        /// ids without sending a command, and passes them to the callback.
        /// </summary>
        public async Task<int> searchDevices(Action<int[]> devIdListDelegate)
        {
            int ret = 0;
            MPosDebug.WriteLine("ConfigurationImplementation searchDevices : START");
            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation searchDevices : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation searchDevices : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            // getAllDeviceId is synchronous here, so this method completes without awaiting
            // anything.
            var devIdList = this._MPosConnection.getAllDeviceId();
            MPosDebug.WriteLine("ConfigurationImplementation searchDevices : devIdList.Length = "
                                + devIdList.Length.ToString());
            // An empty list is reported as MPOS_FAIL_READ_TIMEOUT and the callback is not called;
            // a non-empty list is passed as returned.
            if (devIdList.Length > 0)
            {
                devIdListDelegate?.Invoke(devIdList);
                ret = 0;
            }
            else
                ret = MPosResult.MPOS_FAIL_READ_TIMEOUT;

            MPosDebug.WriteLine("ConfigurationImplementation searchDevices : END");

            return ret;
        }
        /// <summary>
        /// Sends a serial settings write for devID through the gateway command channel and does not
        /// wait for a reply; MPOS_SUCCESS only means writeAsync returned a positive count.
        /// </summary>
        public async Task<int> setSerialConfig(int devID, int baudRate, int dataBit, int stopBit, int parityBit)
        {
            MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : START");
            MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : devID = " + devID.ToString()
                + " baudRate = " + baudRate.ToString()
                + " dataBit = " + dataBit.ToString());
            MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : stopBit = " + stopBit.ToString()
                + " parityBit = " + parityBit.ToString());

            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            // Allowed ranges are baudRate 0 to 7, dataBit 0 to 1, stopBit 0 to 1 and parityBit 0
            // to 2; for example baudRate 8 or parityBit 3 returns MPOS_FAIL_INVALID_PARAMETER
            // before anything is sent. devID is not checked here.
            if ((baudRate < 0) || (7 < baudRate)
                || (dataBit < 0) || (1 < dataBit) || (stopBit < 0) || (1 < stopBit)
                || (parityBit < 0) || (2 < parityBit))
            {
                MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            byte[] cmd = null;
            cmd = MPosBgateCmdBuilder.getTTYUSBSerialConfigWriteCmd(
                devID, baudRate, dataBit, stopBit, parityBit);
            // A result of zero or less is reported as MPOS_FAIL_READ_TIMEOUT even though no read
            // is attempted.
            int ret = await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);
            if (ret > 0)
            {
                MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : END");
                return MPosResult.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }
        /// <summary>
        /// Same flow as setSerialConfig, with an extra flowControl value and its own command
        /// builder; its log lines use the setSerialConfig label.
        /// </summary>
        public async Task<int> setSerialConfiguration(int devID, int baudRate, int dataBit, int stopBit, int parityBit, int flowControl)
        {
            MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : START");
            MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : devID = " + devID.ToString()
                + " baudRate = " + baudRate.ToString()
                + " dataBit = " + dataBit.ToString());
            MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : stopBit = " + stopBit.ToString()
                + " parityBit = " + parityBit.ToString() + " flowControl = " + flowControl.ToString());

            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            // Adds flowControl 0 to 1 to the ranges checked by setSerialConfig; a value of 2
            // returns MPOS_FAIL_INVALID_PARAMETER.
            if ((baudRate < 0) || (7 < baudRate)
                || (dataBit < 0) || (1 < dataBit) || (stopBit < 0) || (1 < stopBit)
                || (parityBit < 0) || (2 < parityBit) || (flowControl < 0) || (1 < flowControl))
            {
                MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            byte[] cmd = null;
            cmd = MPosBgateCmdBuilder.getTTYUSBSerialConfigurationWriteCmd(
                devID, baudRate, dataBit, stopBit, parityBit, flowControl);
            int ret = await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);
            if (ret > 0)
            {
                MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : END");
                return MPosResult.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("ConfigurationImplementation setSerialConfig : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }
        /// <summary>
        /// Unlike the setters, checks that devID is among the connection's device ids, then writes
        /// a read request and waits for onDataReadEvent to store the reply under key 0x03.
        /// </summary>
        public async Task<int> getSerialConfig(int devID, Action<int[]> serialConfig)
        {
            MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : START");


            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            var devIdList = this._MPosConnection.getAllDeviceId();
            // A devID not reported by the connection returns MPOS_FAIL_INVALID_PARAMETER without
            // sending anything.
            if (false == devIdList.Any(x => x == devID))
            {
                MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            byte[] cmd = null;
            cmd = MPosBgateCmdBuilder.getTTYUSBSerialConfigReadCmd(devID);
            // Removing the key first means the loop below can only finish early on a reply that
            // arrived after this request.
            this._CmdDictionary.Remove((byte)0x03);
            int ret = await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);
            if (ret > 0)
            {
                var cmdTimer = new Stopwatch();
                cmdTimer.Start();
                // Checks every 10 ms and gives up once more than 1500 ms have passed, so a missing
                // reply costs about 1.5 s before MPOS_FAIL_READ_TIMEOUT.
                while(!this._CmdDictionary.ContainsKey((byte)0x03))
                {
                    await Task.Delay(10);
                    if (cmdTimer.ElapsedMilliseconds > 1500)
                        break;
                }
                if(this._CmdDictionary.ContainsKey((byte)0x03))
                {
                    int idx = 0;
                    // The stored value already lacks the frame's key byte, and one more byte is
                    // skipped here; e.g. a frame 0x03,a,b,c,d is stored as a,b,c,d and the
                    // callback receives b,c,d as ints.
                    var ary = new int[
                        this._CmdDictionary[(byte)0x03]
                            .Skip(1).ToArray().Length];
                    var rData = 
                        this._CmdDictionary[(byte)0x03]
                            .Skip(1).ToArray();
                    foreach (var x in rData)
                    {
                        ary[idx++] = x;
                    }
                    rData = null;
                    serialConfig?.Invoke(ary);

                    // The entry is removed after the callback so the next request starts from an
                    // empty slot.
                    this._CmdDictionary.Remove((byte)0x03);

                    MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : END");
                    return MPosResult.MPOS_SUCCESS;
                }
            }
            MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }
        /// <summary>
        /// Same request-and-poll flow as getSerialConfig, but uses the configuration read command
        /// and waits for key 0x0D; its log lines use the getSerialConfig label.
        /// </summary>
        public async Task<int> getSerialConfiguration(int devID, Action<int[]> serialConfig)
        {
            MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : START");

            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            var devIdList = this._MPosConnection.getAllDeviceId();
            if (false == devIdList.Any(x => x == devID))
            {
                MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            byte[] cmd = null;
            cmd = MPosBgateCmdBuilder.getTTYUSBSerialConfigurationReadCmd(devID);
            // Clears any earlier 0x0D reply so only a response to this request ends the wait.
            this._CmdDictionary.Remove((byte)0x0D);
            int ret = await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);
            if (ret > 0)
            {
                var cmdTimer = new Stopwatch();
                cmdTimer.Start();
                while (!this._CmdDictionary.ContainsKey((byte)0x0D))
                {
                    await Task.Delay(10);
                    if (cmdTimer.ElapsedMilliseconds > 1500)
                        break;
                }
                if (this._CmdDictionary.ContainsKey((byte)0x0D))
                {
                    int idx = 0;
                    var ary = new int[
                        this._CmdDictionary[(byte)0x0D]
                            .Skip(1).ToArray().Length];
                    var rData =
                        this._CmdDictionary[(byte)0x0D]
                            .Skip(1).ToArray();
                    foreach (var x in rData)
                    {
                        ary[idx++] = x;
                    }
                    rData = null;
                    serialConfig?.Invoke(ary);

                    this._CmdDictionary.Remove((byte)0x0D);

                    MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : END");
                    return MPosResult.MPOS_SUCCESS;
                }
            }
            MPosDebug.WriteLine("ConfigurationImplementation getSerialConfig : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }
        /// <summary>
        /// Takes no device id; the serial number request goes to the gateway command channel and
        /// the reply is expected under key 0x18.
        /// </summary>
        public async Task<int> getBgateSerialNumber(Action<String> serialNumberDelegate)
        {
            MPosDebug.WriteLine("ConfigurationImplementation getBgateSerialNumber : START");

            //1. MPOS Connection Open Check
            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation getBgateSerialNumber : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation getBgateSerialNumber : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            //2. Get SerialNumber
            byte[] cmd = null;
            cmd = MPosBgateCmdBuilder.getBgateSerialNumberReadCmd();
            // Clears any earlier 0x18 reply so only one that arrives after this write is read.
            this._CmdDictionary.Remove((byte)0x18);
            int ret = await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);
            if (ret > 0)
            {
                var cmdTimer = new Stopwatch();
                cmdTimer.Start();
                while (!this._CmdDictionary.ContainsKey((byte)0x18))
                {
                    await Task.Delay(10);
                    if (cmdTimer.ElapsedMilliseconds > 1500)
                        break;
                }
                if (this._CmdDictionary.ContainsKey((byte)0x18))
                {
                    // The whole stored payload is decoded as ASCII with no extra byte skipped;
                    // e.g. a frame 0x18,0x41,0x42 is stored as 0x41,0x42 and yields "AB".
                    var serialNumber = System.Text.Encoding.ASCII.GetString(
                        this._CmdDictionary[(byte)0x18].ToArray());
                    MPosDebug.WriteLine("ConfigurationImplementation getBgateSerialNumber : sn = " + serialNumber);
                    serialNumberDelegate?.Invoke(serialNumber);

                    // Received value deletion
                    this._CmdDictionary.Remove((byte)0x18);

                    MPosDebug.WriteLine("ConfigurationImplementation getBgateSerialNumber : END");
                    return MPosResult.MPOS_SUCCESS;
                }
            }
            MPosDebug.WriteLine("ConfigurationImplementation getBgateSerialNumber : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }
        /// <summary>
        /// Checks devID against the connection's ids like getSerialConfig, then expects the reply
        /// under key 0x45 and returns it as ASCII text.
        /// </summary>
        public async Task<int> getUSBDevice(int devID, Action<String> USBDevice)
        {
            MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : START");

            //1. MPOS Connection Open Check
            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            var devIdList = this._MPosConnection.getAllDeviceId();
            if (false == devIdList.Any(x => x == devID))
            {
                MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            byte[] cmd = null;
            cmd = MPosBgateCmdBuilder.getUSBDeviceReadCmd(devID);
            this._CmdDictionary.Remove((byte)0x45);
            // The result of writeAsync is not inspected, so the method always waits up to about
            // 1.5 s for key 0x45 before reporting MPOS_FAIL_READ_TIMEOUT.
            await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);

            var cmdTimer = new Stopwatch();
            cmdTimer.Start();
            while (!this._CmdDictionary.ContainsKey((byte)0x45))
            {
                await Task.Delay(10);
                if (cmdTimer.ElapsedMilliseconds > 1500)
                    break;
            }
            if (this._CmdDictionary.ContainsKey((byte)0x45))
            {
                // The payload after the key byte is decoded whole as ASCII and passed to the
                // callback before the entry is removed.
                var usbDevice = System.Text.Encoding.ASCII.GetString(
                    this._CmdDictionary[(byte)0x45].ToArray());
                MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : sn = " + usbDevice);
                USBDevice?.Invoke(usbDevice);

                // Received value deletion
                this._CmdDictionary.Remove((byte)0x45);

                MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : END");
                return MPosResult.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }
        /// <summary>
        /// DevType is passed straight to the command builder with no validation, and the reply is
        /// expected under key 0x40.
        /// </summary>
        public async Task<int> getCustomDevices(int DevType, Action<String> CustomDevice)
        {
            MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : START");

            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation getUSBDevice : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            byte[] cmd = null;
            // Clears any earlier 0x40 reply; the write result is not inspected, so the same
            // polling follows whether or not bytes were sent.
            cmd = MPosBgateCmdBuilder.getCustomDevicesReadCmd(DevType);
            this._CmdDictionary.Remove((byte)0x40);
            await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);

            var cmdTimer = new Stopwatch();
            cmdTimer.Start();
            while (!this._CmdDictionary.ContainsKey((byte)0x40))
            {
                await Task.Delay(10);
                if (cmdTimer.ElapsedMilliseconds > 1500)
                    break;
            }
            if (this._CmdDictionary.ContainsKey((byte)0x40))
            {
                var value = System.Text.Encoding.ASCII.GetString(
                    this._CmdDictionary[(byte)0x40].ToArray());
                MPosDebug.WriteLine("ConfigurationImplementation getCustomDevices : sn = " + value);

                CustomDevice?.Invoke(value);

                // Received value deletion
                this._CmdDictionary.Remove((byte)0x40);

                MPosDebug.WriteLine("ConfigurationImplementation getCustomDevices : END");
                return MPosResult.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("ConfigurationImplementation getCustomDevices : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }
        /// <summary>
        /// Sends an add request built from DevType, vid and pid without checking them; success is
        /// based only on writeAsync returning a positive count, and no reply is awaited.
        /// </summary>
        public async Task<int> addCustomDevice(int DevType, String vid, String pid, Action<String> addCustomDevice)
        {
            MPosDebug.WriteLine("ConfigurationImplementation addCustomDevice : START");
            MPosDebug.WriteLine("ConfigurationImplementation addCustomDevice : vid = "
                + vid + " pid = " + pid);

            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation addCustomDevice : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation addCustomDevice : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            byte[] cmd = null;
            cmd = MPosBgateCmdBuilder.getaddCustomDeviceWriteCmd(DevType, vid, pid);
            int ret = await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);
            if (ret > 0)
            {
                MPosDebug.WriteLine("ConfigurationImplementation addCustomDevice : END");
                return MPosResult.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("ConfigurationImplementation addCustomDevice : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }
        /// <summary>
        /// Mirrors addCustomDevice with the delete command, with the same success rule and no wait
        /// for a reply.
        /// </summary>
        public async Task<int> delCustomDevice(int DevType, String vid, String pid, Action<String> delCustomDevice)
        {
            MPosDebug.WriteLine("ConfigurationImplementation delCustomDevice : START");
            MPosDebug.WriteLine("ConfigurationImplementation delCustomDevice : vid = "
                + vid + " pid = " + pid);

            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation delCustomDevice : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation delCustomDevice : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            byte[] cmd = null;
            cmd = MPosBgateCmdBuilder.getdelCustomDeviceWriteCmd(DevType, vid, pid);
            int ret = await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);
            if (ret > 0)
            {
                MPosDebug.WriteLine("ConfigurationImplementation delCustomDevice : END");
                return MPosResult.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("ConfigurationImplementation delCustomDevice : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }
        /// <summary>
        /// Sends a reinitialise command for DevType; as with the other write-only commands, only a
        /// positive writeAsync result gives MPOS_SUCCESS.
        /// </summary>
        public async Task<int> reInitCustomDeviceType(int DevType, Action<String> reIntCustomDevice)
        {
            MPosDebug.WriteLine("ConfigurationImplementation reInitCustomDeviceType : START");
            if (!this.IsOpen || null == this._MPosConnection)
            {
                MPosDebug.WriteLine("ConfigurationImplementation reInitCustomDeviceType : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("ConfigurationImplementation reInitCustomDeviceType : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            byte[] cmd = null;
            cmd = MPosBgateCmdBuilder.getreInitCustomDeviceTypeWriteCmd(DevType);
            int ret = await this._MPosConnection.writeAsync((int)BgateDeviceId.COMMAND, cmd, false, false);
            if (ret > 0)
            {
                MPosDebug.WriteLine("ConfigurationImplementation reInitCustomDeviceType : END");
                return MPosResult.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("ConfigurationImplementation reInitCustomDeviceType : END");
            return MPosResult.MPOS_FAIL_READ_TIMEOUT;
        }

        // Data structures
        public Dictionary<byte, byte[]> _CmdDictionary { get; private set; } = new Dictionary<byte, byte[]>();

        // MposControllerDevice interface
        public event Action<byte[]> dataEvent;
        /// <summary>
        /// Like dataEvent, nothing shown here raises it, and closeService clears its subscribers.
        /// </summary>
        public event Action<uint> statusUpdateEvent;

        // MPosConnection interface method handler
        private void onDataReadEvent(int deviceId, byte[] data)
        {
            // Stores each incoming gateway frame in _CmdDictionary under its first byte, with the
            // remaining bytes as the value; this is how the polling read methods receive their
            // replies.
            MPosDebug.WriteLine("ConfigurationImplementation onDataReadEvent : deviceId = " + deviceId.ToString());
            // Null data is ignored, and so is all data when CommandMode is not the default mode.
            if (null == data || MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT != CommandMode)
                return;

            // Frames reported for any device id other than 0 are dropped, so only gateway replies
            // reach the dictionary.
            if (0 != deviceId) // non Bgate
                return;

            foreach (var x in data)
                MPosDebug.WriteLine("ConfigurationImplementation onDataReadEvent : 0x" + String.Format("{0:X2}", x));
            MPosDebug.WriteLine("ConfigurationImplementation onDataReadEvent : KEY = 0x" 
                + String.Format("{0:X2}", data[0]) + " , Length = " + data.Length.ToString());

            // Any existing entry for the key is removed first because Dictionary.Add throws on a
            // duplicate key; the newest frame for a key always replaces the older one.
            if (this._CmdDictionary.ContainsKey(data[0]))
                this._CmdDictionary.Remove(data[0]);
            this._CmdDictionary.Add(data[0], data.Skip(1).Take(data.Length - 1).ToArray());
        }
    }
}
