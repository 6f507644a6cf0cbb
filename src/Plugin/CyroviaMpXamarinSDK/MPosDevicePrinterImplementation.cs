using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices
    {
        public MPosDeviceType DeviceType { get; private set; }
        public MPosInterfaceType InterfaceType { get; private set; } = MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH;
        public MPosCommandMode CommandMode { get; private set; } = MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT;
        public string _ModelName { get; private set; }
        public string _FirmwareVersion { get; private set; }
        public string _CodePageName { get; private set; }
        public int DeviceID { get; private set; }
        public bool IsOpen { get; private set; } = false;
        public bool _PageModeInOut { get; private set; }
        public bool _TransactionModeInOut { get; private set; }
        public int _TextEncoding { get; private set; } = 1252;
        public string _ConnectionString { get; private set; }
        public bool _AsbEnable { get; private set; } = false;
        public IMPosConnection _MPosConnection { get; private set; } = null;

        private MPosDeviceDataProcessor _DeviceDataProcessor = new MPosDeviceDataProcessor();
        private string _DebugId;
        private uint _lastStatus = 0x00;

        public MPosDevicePrinterImplementation(int deviceType, int deviceId)
        {
            MPosDebug.WriteLine("DevicePrinterImplementation Constructor : START", _DebugId);
            DeviceID = deviceId;
            DeviceType = (MPosDeviceType)deviceType;
            this._DebugId = DebugHelper.GetId(this);
            MPosDebug.WriteLine("DevicePrinterImplementation Constructor : DeviceID = " + DeviceID.ToString(), _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation Constructor : DeviceType = " + DeviceType.ToString(), _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation Constructor : END", _DebugId);
        }

        public async Task<int> openService(uint deviceId = 0x00, uint timeout = 3)
#if UNBUILT_VARIANT
        {
            
            var result = _ErrorHandler.MPOS_SUCCESS;

            MPosDebug.WriteLine("DevicePrinterImplementation openService : START", _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation openService : deviceId = " + deviceId.ToString(), _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation openService : timeout = " + timeout.ToString(), _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation openService : _DebugId = " + _DebugId, _DebugId);

            result = await _DevicesContext.openService((uint)DeviceID, (uint)InterfaceType, (uint)this.DeviceType, _ConnectionString, timeout);

            if (result != _ErrorHandler.MPOS_SUCCESS)
            {
                MPosDebug.WriteLine("DevicePrinterImplementation openService : _DevicesContext.openService() = " + result.ToString(), _DebugId);
                MPosDebug.WriteLine("DevicePrinterImplementation openService : END", _DebugId);
                return (int)result;
            }

            _MPosConnection = _DevicesContext._PrinterContext._MPosConnection;
            _ModelName = _DevicesContext._PrinterContext._ModelName;
            _FirmwareVersion = _DevicesContext._PrinterContext._FirmwareVersion;
            _CodePageName = _DevicesContext._PrinterContext._CodePageName;
            _PageModeInOut = _DevicesContext._PrinterContext._PageModeInOut;
            _TransactionModeInOut = false;
            IsOpen = true;

            MPosDebug.WriteLine("DevicePrinterImplementation openService : END", _DebugId);
            return (int)result;
        }
#else
        {
            MPosDebug.WriteLine("DevicePrinterImplementation openService : START", _DebugId);
            _MPosConnection = MPosConnectionBuilderImplementation.Build(InterfaceType, _ConnectionString, (int)CommandMode);
            if (_MPosConnection == null)
            {
                MPosDebug.WriteLine("DevicePrinterImplementation openService : Build failed", _DebugId);
                return 1000;
            }

            _MPosConnection.addStatusUpdateEvent(onStatusUpdateEvent);
            _MPosConnection.addDataReadEvent(onDataReadEvent);
            _MPosConnection.addDisconnectedEvent(onDisconnectedEvent);
            _MPosConnection.addConnectedEvent(onConnectedEvent);
            _DeviceDataProcessor.initDataStream();

            bool opened = await _MPosConnection.openAsync(DeviceType, timeout);
            if (opened && CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                if (deviceId < 1 || deviceId > 254) deviceId = (uint)await _MPosConnection.getLowestDeviceId(1500, this);
                opened = await _MPosConnection.isAvailableDeviceId(this, deviceId);
                if (opened)
                {
                    DeviceID = (int)deviceId;
                    await _MPosConnection.writeAsync(DeviceID, MPosBgateCmdBuilder.getReadModeCmd((uint)DeviceID, BgateDeviceReadMode.AUTO_ENABLE), false, false);
                    MPosConnectionBuilderImplementation.AddDevice(DeviceID);
                }
            }

            if (!opened)
            {
                _MPosConnection.removeStatusUpdateEvent(onStatusUpdateEvent);
                _MPosConnection.removeDataReadEvent(onDataReadEvent);
                _MPosConnection.removeDisconnectedEvent(onDisconnectedEvent);
                _MPosConnection.removeConnectedEvent(onConnectedEvent);
                await _MPosConnection.closeAsync();
                _MPosConnection = null;
                MPosDebug.WriteLine("DevicePrinterImplementation openService : END (failed)", _DebugId);
                return 1000;
            }

            IsOpen = true;
            _PageModeInOut = _MPosConnection._PageModeInOut;
            _TransactionModeInOut = false;
            await getModelName((name) => _ModelName = name);
            await getFirmwareVersion((version) => _FirmwareVersion = version);
            await getCodePageName((name) => _CodePageName = name);

            MPosDebug.WriteLine("DevicePrinterImplementation openService : END", _DebugId);
            return 0;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> openService(uint timeout = 3)
        {
            var result = _ErrorHandler.MPOS_SUCCESS;

            MPosDebug.WriteLine("DevicePrinterImplementation openService : START", _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation openService : timeout = " + timeout.ToString(), _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation openService : _DebugId = " + _DebugId, _DebugId);

            result = await openService(0x00, timeout);

            MPosDebug.WriteLine("DevicePrinterImplementation openService : result = " + result.ToString(), _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation openService : END", _DebugId);
            return (int)result;
        }
#endif
        
#if UNBUILT_VARIANT
        public async Task<int> closeService(uint closeTimeout = 0)
        {
            var result = _ErrorHandler.MPOS_SUCCESS;
            uint deviceIdToClose = 0x00;
            uint deviceClosed = 0;

            MPosDebug.WriteLine("DevicePrinterImplementation closeService : START", _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation closeService : deviceID = " + this.DeviceID.ToString(), _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation closeService : closeTimeout = " + closeTimeout.ToString(), _DebugId);

            deviceIdToClose = (uint)_DevicesContext._PrinterContext.DeviceID;

            result = await _DevicesContext.closeService(ref deviceClosed, closeTimeout);

            IsOpen = false;
            
            MPosDebug.WriteLine("DevicePrinterImplementation closeService : result = " + result.ToString(), _DebugId);
            MPosDebug.WriteLine("DevicePrinterImplementation closeService : END", _DebugId);
            return (int)result;
        }
#endif

        public int selectInterface(int interfaceType, string address)
        {
            MPosDebug.WriteLine("PrinterImplementation selectInterface : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation selectInterface : interfaceType = " + interfaceType.ToString(), _DebugId);
            MPosDebug.WriteLine("PrinterImplementation selectInterface : address = " + address.ToString(), _DebugId);

            var validInterfaceType = Enum.GetValues(typeof(MPosInterfaceType)).Cast<int>().Any(i => i == interfaceType);

            if (validInterfaceType)
            {
                InterfaceType = (MPosInterfaceType)interfaceType;
                _ConnectionString = address;
                MPosDebug.WriteLine("PrinterImplementation selectInterface : _ConnectionString = " + _ConnectionString, _DebugId);
                MPosDebug.WriteLine("PrinterImplementation selectInterface : END", _DebugId);
                return 0;
            }
            else
            {
                MPosDebug.WriteLine("PrinterImplementation selectInterface : MPOS_FAIL_INVALID_PARAMETER", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation selectInterface : END", _DebugId);
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
        }

        public int selectCommandMode(int commandMode)
        {
            MPosDebug.WriteLine("PrinterImplementation selectCommandMode : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation selectCommandMode : commandMode = " + commandMode.ToString(), _DebugId);

            var validCommandMode = Enum.GetValues(typeof(MPosCommandMode)).Cast<int>().Any(i => i == commandMode);

            if (validCommandMode)
            {
                CommandMode = (MPosCommandMode)commandMode;
                MPosDebug.WriteLine("PrinterImplementation selectCommandMode : CommandMode = " + CommandMode.ToString(), _DebugId);
                MPosDebug.WriteLine("PrinterImplementation selectCommandMode : END", _DebugId);
                return 0;
            }
            else
            {
                MPosDebug.WriteLine("PrinterImplementation selectCommandMode : MPOS_FAIL_INVALID_PARAMETER", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation selectCommandMode : END", _DebugId);
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
        }

        public bool isOpen()
        {            
            return IsOpen;
        }

#if UNBUILT_VARIANT
        public async Task<int> directIO(byte[] data)
        {
            int result = _ErrorHandler.MPOS_SUCCESS;

            MPosDebug.WriteLine("PrinterImplementation directIO : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation directIO : data = " + MPosHelper.GetHexText(data), _DebugId);

            if (data == null)
            {
                MPosDebug.WriteLine("PrinterImplementation directIO : INVALID PARAMETER", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation directIO : END", _DebugId);
                return _ErrorHandler.MPOS_FAIL_INVALID_PARAMETER;
            }

            var connection = _MPosConnection;
            result = await _DevicesContext.directIOSend(ref connection, this._DebugId, data);
            _MPosConnection = connection;

            MPosDebug.WriteLine("PrinterImplementation directIO : result = " + result.ToString(), _DebugId);
            MPosDebug.WriteLine("PrinterImplementation directIO : END", _DebugId);

            return result;
        }
#endif

        private byte[] getEscapeCharCmd(ref string data)
        {
            MPosDebug.WriteLine("PrinterImplementation getEscapeCharCmd : data = " + data + ", length = " + data.Length.ToString(), _DebugId);

            if (data.Length >= 2 && Char.IsDigit(data[0]))
            {
                // Set escape character.
                string strDigit = System.Text.RegularExpressions.Regex.Match(data, @"\d+").Value;

                if (strDigit.Length + 2 <= data.Length)
                {
                    switch (data.Substring(strDigit.Length, 2))
                    {
                        // Line Feed.
                        case "lF":
                            data = data.Substring(strDigit.Length + 2, data.Length - (strDigit.Length + 2));
                            byte[] cmd = new byte[int.Parse(strDigit)];
                            for (int i = 0; i < cmd.Length; i++)
                            {
                                cmd[i] = 0x0a;
                            }
                            return cmd;

                        // Full Cut.
                        case "fP":
                            // [GS][V][B][n]
                            data = data.Substring(strDigit.Length + 2, data.Length - (strDigit.Length + 2));
                            return new byte[] { 0x1d, 0x56, 0x42, 0x00 };

                        // Select Font.
                        case "fT":
                            data = data.Substring(strDigit.Length + 2, data.Length - (strDigit.Length + 2));
                            switch (int.Parse(strDigit))
                            {
                                case 0:
                                    // Font A.
                                    return new byte[] { 0x08, 0x4d, 0x00, 0x41 };
                                case 1:
                                    // Font B.
                                    return new byte[] { 0x08, 0x4d, 0x00, 0x42 };
                                case 2:
                                    // Font C.
                                    return new byte[] { 0x08, 0x4d, 0x00, 0x43 };
                                default:
                                    // Font A(Same as 0).
                                    return new byte[] { 0x08, 0x4d, 0x00, 0x41 };
                            }

                        // Character size.
                        case "hC":
                            data = data.Substring(strDigit.Length + 2, data.Length - (strDigit.Length + 2));
                            switch (int.Parse(strDigit))
                            {
                                // x1, x1.
                                case 1:
                                    return new byte[] { 0x1d, 0x21, 0x00 };
                                // x2, x1.
                                case 2:
                                    return new byte[] { 0x1d, 0x21, 0x10 };
                                // x3, x1.
                                case 3:
                                    return new byte[] { 0x1d, 0x21, 0x20 };
                                // x4, x1.
                                case 4:
                                    return new byte[] { 0x1d, 0x21, 0x30 };
                                // x5, x1.
                                case 5:
                                    return new byte[] { 0x1d, 0x21, 0x40 };
                                // x6, x1.
                                case 6:
                                    return new byte[] { 0x1d, 0x21, 0x50 };
                                // x7, x1.
                                case 7:
                                    return new byte[] { 0x1d, 0x21, 0x60 };
                                // x8, x1.
                                case 8:
                                    return new byte[] { 0x1d, 0x21, 0x70 };
                                // x1, x1(Same as 0).
                                default:
                                    return new byte[] { 0x1d, 0x21, 0x00 };
                            }

                        // Character size.
                        case "vC":
                            data = data.Substring(strDigit.Length + 2, data.Length - (strDigit.Length + 2));
                            switch (int.Parse(strDigit))
                            {
                                // x1, x1.
                                case 1:
                                    return new byte[] { 0x1d, 0x21, 0x00 };
                                // x1, x2.
                                case 2:
                                    return new byte[] { 0x1d, 0x21, 0x01 };
                                // x1, x3.
                                case 3:
                                    return new byte[] { 0x1d, 0x21, 0x02 };
                                // x1, x4.
                                case 4:
                                    return new byte[] { 0x1d, 0x21, 0x03 };
                                // x1, x5.
                                case 5:
                                    return new byte[] { 0x1d, 0x21, 0x04 };
                                // x1, x6.
                                case 6:
                                    return new byte[] { 0x1d, 0x21, 0x05 };
                                // x1, x7.
                                case 7:
                                    return new byte[] { 0x1d, 0x21, 0x06 };
                                // x1, x8.
                                case 8:
                                    return new byte[] { 0x1d, 0x21, 0x07 };
                                // x1, x1(Same as 0).
                                default:
                                    return new byte[] { 0x1d, 0x21, 0x00 };
                            }

                        // Under bar.
                        case "uC":
                            data = data.Substring(strDigit.Length + 2, data.Length - (strDigit.Length + 2));
                            switch (int.Parse(strDigit))
                            {
                                // 1 dot.
                                case 1:
                                    return new byte[] { 0x1b, 0x2d, 0x01 };
                                // 2 dot.
                                case 2:
                                    return new byte[] { 0x1b, 0x2d, 0x02 };
                                // 1 dot(Same as 0).
                                default:
                                    return new byte[] { 0x1b, 0x2d, 0x01 };
                            }
                    }
                }

                if (strDigit.Length + 1 <= data.Length)
                {
                    switch (data.Substring(strDigit.Length, 1))
                    {
                        // Partial cut.
                        case "P":
                            // [GS][V][1]
                            data = data.Substring(strDigit.Length + 1, data.Length - (strDigit.Length + 1));
                            return new byte[] { 0x1d, 0x56, 0x31 };

                        // Character size.
                        case "C":
                            data = data.Substring(strDigit.Length + 1, data.Length - (strDigit.Length + 1));
                            switch (int.Parse(strDigit))
                            {
                                // x1, x1.
                                case 1:
                                    return new byte[] { 0x1d, 0x21, 0x00 };
                                // 2x1.
                                case 2:
                                    return new byte[] { 0x1d, 0x21, 0x10 };
                                // 1x2.
                                case 3:
                                    return new byte[] { 0x1d, 0x21, 0x01 };
                                // 2x2.
                                case 4:
                                    return new byte[] { 0x1d, 0x21, 0x11 };
                                // x1, x1(Same as 0).
                                default:
                                    return new byte[] { 0x1d, 0x21, 0x00 };
                            }
                    }
                }

            }

            if (data.Substring(0, (data.Length >= 4) ? 4 : data.Length).CompareTo("!rvC") == 0)
            {
                // Invert.
                data = ((data.Length == 4) ? "" : data.Substring(4, data.Length - 4));
                return new byte[] { 0x1d, 0x42, 0x00 };
            }
            else if (data.Substring(0, (data.Length >= 3) ? 3 : data.Length).CompareTo("!uC") == 0)
            {
                // Under bar.
                data = ((data.Length == 3) ? "" : data.Substring(3, data.Length - 3));
                return new byte[] { 0x1b, 0x2d, 0x00 };
            }
            else if (data.Substring(0, (data.Length >= 3) ? 3 : data.Length).CompareTo("!bC") == 0)
            {
                // Bold.
                data = ((data.Length == 3) ? "" : data.Substring(3, data.Length - 3));
                return new byte[] { 0x1b, 0x45, 0x00 };
            }
            else if (data.Substring(0, (data.Length >= 3) ? 3 : data.Length).CompareTo("rvC") == 0)
            {
                // Invert.
                data = ((data.Length == 3) ? "" : data.Substring(3, data.Length - 3));
                return new byte[] { 0x1d, 0x42, 0x01 };
            }
            else if (data.Substring(0, (data.Length >= 2) ? 2 : data.Length).CompareTo("uC") == 0)
            {
                // Under bar.
                data = ((data.Length == 2) ? "" : data.Substring(2, data.Length - 2));
                return new byte[] { 0x1b, 0x2d, 0x02 };
            }
            else if (data.Substring(0, (data.Length >= 2) ? 2 : data.Length).CompareTo("lA") == 0)
            {
                // Align left.
                data = ((data.Length == 2) ? "" : data.Substring(2, data.Length - 2));
                return new byte[] { 0x1b, 0x61, 0x00 };
            }
            else if (data.Substring(0, (data.Length >= 2) ? 2 : data.Length).CompareTo("cA") == 0)
            {
                // Align center.
                data = ((data.Length == 2) ? "" : data.Substring(2, data.Length - 2));
                return new byte[] { 0x1b, 0x61, 0x01 };
            }
            else if (data.Substring(0, (data.Length >= 2) ? 2 : data.Length).CompareTo("rA") == 0)
            {
                // Align right.
                data = ((data.Length == 2) ? "" : data.Substring(2, data.Length - 2));
                return new byte[] { 0x1b, 0x61, 0x02 };
            }
            else if (data.Substring(0, (data.Length >= 2) ? 2 : data.Length).CompareTo("aM") == 0)
            {
                // Font A.
                data = ((data.Length == 2) ? "" : data.Substring(2, data.Length - 2));
                return new byte[] { 0x08, 0x4d, 0x00, 0x41 };
            }
            else if (data.Substring(0, (data.Length >= 2) ? 2 : data.Length).CompareTo("bM") == 0)
            {
                // Font B.
                data = ((data.Length == 2) ? "" : data.Substring(2, data.Length - 2));
                return new byte[] { 0x08, 0x4d, 0x00, 0x42 };
            }
            else if (data.Substring(0, (data.Length >= 2) ? 2 : data.Length).CompareTo("cM") == 0)
            {
                // Font C.
                data = ((data.Length == 2) ? "" : data.Substring(2, data.Length - 2));
                return new byte[] { 0x08, 0x4d, 0x00, 0x43 };
            }
            else if (data.Substring(0, (data.Length >= 2) ? 2 : data.Length).CompareTo("bC") == 0)
            {
                // Bold.
                data = ((data.Length == 2) ? "" : data.Substring(2, data.Length - 2));
                return new byte[] { 0x1b, 0x45, 0x01 };
            }
            else if (data.Substring(0, (data.Length >= 1) ? 1 : data.Length).CompareTo("N") == 0)
            {
                // Default mode.
                data = ((data.Length == 1) ? "" : data.Substring(1, data.Length - 1));
                return new byte[] { 0x08, 0x4d, 0x00, 0x41, 0x1b, 0x61, 0x00, 0x1b, 0x45, 0x00, 0x1d, 0x42, 0x00, 0x1b, 0x2d, 0x00, 0x1d, 0x21, 0x00 };
            }
            else
            {
                MPosDebug.WriteLine("PrinterImplementation getEscapeCharCmd : NO MATCH", _DebugId);
                return null;
            }
        }

        internal static byte[] getCode128SubsetData(String data, byte[] attributeCmd)
        {
            int value = 0;
            int index = 2;
            byte[] parsedData = null;
            byte[] parsedCodeData = null;

            if (data.Length >= 2 && (data.Substring(0, 2).CompareTo("{C") == 0) && data.Skip(2).All(char.IsDigit) && ((data.Length % 2) == 0))
            {
                parsedData = Encoding.ASCII.GetBytes(data);
                parsedCodeData = new byte[parsedData.Length / 2 + 1];
                Buffer.BlockCopy(parsedData, 0, parsedCodeData, 0, 2);
                for (int i = 2; i < data.Length; i += 2)
                {
                    value = parsedData[i] * 10 - 480;
                    value += parsedData[i + 1] - 48;
                    parsedCodeData[index++] = (byte)value;
                }
                MPosDebug.WriteLine("PrinterImplementation getCode128SubsetData : parsedCodeData.Length = " + parsedCodeData.Length.ToString());
                attributeCmd[18] = (byte)parsedCodeData.Length;
            }
            else
            {
                parsedCodeData = Encoding.ASCII.GetBytes(data);
            }
            return parsedCodeData;
        }

        internal static byte[] getFontAttributeCommand(MPosFontAttribute attribute)
        {
            if (attribute == null)
                return null;

            byte[] fontAttributeCmd = new byte[] { 0x1b, 0x61, 0x00, 0x1b, 0x4d, 0x00, 0x1b, 0x45, 0x00, 0x1b, 0x2d, 0x00, 0x1d, 0x42, 0x00, 0x1d, 0x21, 0x00 };

            switch (attribute.Alignment)
            {
                case MPosAlignment.MPOS_ALIGNMENT_LEFT:
                    fontAttributeCmd[2] = 0x00;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_CENTER:
                    fontAttributeCmd[2] = 0x01;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_RIGHT:
                    fontAttributeCmd[2] = 0x02;
                    break;
                default:
                    fontAttributeCmd[0] = 0x00;
                    fontAttributeCmd[1] = 0x00;
                    break;
            }

            switch (attribute.FontType)
            {
                case MPosFontType.MPOS_FONT_TYPE_A:
                    fontAttributeCmd[5] = 0x00;
                    break;
                case MPosFontType.MPOS_FONT_TYPE_B:
                    fontAttributeCmd[5] = 0x01;
                    break;
                case MPosFontType.MPOS_FONT_TYPE_C:
                    fontAttributeCmd[5] = 0x02;
                    break;
            }

            if (attribute.Bold)
                fontAttributeCmd[8] = 0x01;

            switch (attribute.Underline)
            {
                case MPosFontUnderline.MPOS_FONT_UNDERLINE_1:
                    fontAttributeCmd[11] = 0x01;
                    break;
                case MPosFontUnderline.MPOS_FONT_UNDERLINE_2:
                    fontAttributeCmd[11] = 0x02;
                    break;
            }

            if (attribute.Reverse)
                fontAttributeCmd[14] = 0x01;

            fontAttributeCmd[17] = (byte)(Convert.ToInt32(attribute.Width) | Convert.ToInt32(attribute.Height));

            return fontAttributeCmd;
        }
    }
}
