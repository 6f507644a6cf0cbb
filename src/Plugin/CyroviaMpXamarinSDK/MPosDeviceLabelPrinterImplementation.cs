using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        #region Internal attribute
        private string _DebugId;
        #endregion

        #region Interface attribute
        public string _ModelName { get; private set; }
        public string _FirmwareVersion { get; private set; }
        public int DeviceID { get; private set; }
        public MPosDeviceType DeviceType { get; private set; }
        public bool TransactionModeInOut { get; private set; }
        public MPosCommandMode CommandMode { get; private set; }

        public MPosLabelCodePage CodePage { get; set; } = MPosLabelCodePage.MPOS_CODEPAGE_WPC1252;
        public MPosICS ICS { get; set; } = MPosICS.MPOS_ICS_USA;
#pragma warning disable CS0169
        public MPosInterfaceType InterfaceType { get; private set; } = MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH;
        public string _ConnectionString { get; private set; }
#pragma warning restore CS0169

        public bool IsOpen { get; private set; } = false;

        public IMPosConnection _MPosConnection { get; private set; } = null;
        private MPosDeviceDataProcessor _DeviceDataProcessor = new MPosDeviceDataProcessor();
        #endregion

        #region Constructor
        public MPosDeviceLabelPrinterImplementation(int deviceType, int deviceId)
        {
            DeviceID = deviceId;
            DeviceType = (MPosDeviceType)deviceType;
            _DebugId = DebugHelper.GetId(this);
        }
        #endregion

        #region Open / Close
#if UNBUILT_VARIANT
        public async Task<int> openService(uint deviceId = 0, uint timeout = 5)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation OpenService : START");
            MPosDebug.WriteLine("LabelPrinterImplementation OpenService : deviceId = " + deviceId.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation OpenService : timeout = " + timeout.ToString());
            int result = 0;
            MPosDebug.WriteLine("LabelPrinterImplementation OpenService : Presenter Theard = " + System.Threading.Thread.CurrentThread.ToString());
            deviceId = 0xfffffff1;
            MPosDebug.WriteLine("LabelPrinterImplementation OpenService : Deviceid = " + deviceId.ToString());
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : Open Start");
            _MPosConnection = WinRT.EltaTix.Plugin.CommonInterfaceLocator.MPos2HostConnection;
            if (InterfaceType == MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation OpenService : AAA");
                result = await _MPosConnection.OpenBluetooth(_ConnectionString, timeout);
            }
            else if (InterfaceType == MPosInterfaceType.MPOS_INTERFACE_LAN)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation OpenService : BBB");
                result = await _MPosConnection.OpenLan(_ConnectionString, timeout);
            }
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : Open End");
            if (result != 0)
            {
                int deviceResult = 1000;
                if (result == (int)MPosCaldanexInternalError.MPOS_CALDANEXINTERNALERROR_DEVICE_ALREADY_OPENED)
                {
                    deviceResult = 1001;
                }
                MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : END");
                MPosDebug.WriteLine("LabelPrinterImplementation OpenService : deviceResult = " + deviceResult.ToString());
                MPosDebug.WriteLine("LabelPrinterImplementation OpenService : END");
                return deviceResult;
            }
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : setEventHandler Start");
            _MPosConnection.setEventHandler(this.onConnectedEvent, this.onDisconnectedEvent, this.onDataReadEvent);
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : setEventHandler End");
            MPosDebug.WriteLine("LabelPrinterImplementation OpenService : IsOpen = true");
            IsOpen = true;
            MPosDebug.WriteLine("LabelPrinterImplementation OpenService : END");
            return 0;
        }
        public async Task<int> openService(uint timeout = 5)
        {
            int result = 0;
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : Open Start");
            _MPosConnection = WinRT.EltaTix.Plugin.CommonInterfaceLocator.MPos2HostConnection;
            if (InterfaceType == MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH)
            {
                result = await _MPosConnection.OpenBluetooth(_ConnectionString, timeout);
            }
            else if (InterfaceType == MPosInterfaceType.MPOS_INTERFACE_LAN)
            {
                result = await _MPosConnection.OpenLan(_ConnectionString, timeout);
            }
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : Open End");
            if (result != 0)
            {
                int deviceResult = 1000;
                if (result == (int)MPosCaldanexInternalError.MPOS_CALDANEXINTERNALERROR_DEVICE_ALREADY_OPENED)
                {
                    deviceResult = 1001;
                }
                MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : END");
                return deviceResult;
            }
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : setEventHandler Start");
            _MPosConnection.setEventHandler(this.onConnectedEvent, this.onDisconnectedEvent, this.onDataReadEvent);
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : setEventHandler End");
            IsOpen = true;
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation openService : END");
            return 0;
        }
#endif
#if UNBUILT_VARIANT
        public async Task<int> closeService(uint closeTimeout = 0)
        {
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation closeService : END");
            int result = 0;
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation closeService : " + closeTimeout);
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation closeService : " + closeTimeout);
            result = await _MPosConnection.Close(closeTimeout);
            MPosDebug.WriteLine("MPosDeviceLabelPrinterImplementation closeService : END");
            return result;
        }
#endif
        #endregion

        #region Method
        public int selectCommandMode(int commandMode)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation selectCommandMode : START");
            MPosDebug.WriteLine("LabelPrinterImplementation selectCommandMode : commandMode = " + commandMode.ToString());
            bool isModeExist = Enum.GetValues(typeof(MPosCommandMode)).Cast<int>().Any(e => e == commandMode);
            if (isModeExist)
            {
                CommandMode = (MPosCommandMode)commandMode;
                MPosDebug.WriteLine("LabelPrinterImplementation selectCommandMode : END");
                return MPosResult.MPOS_SUCCESS;
            }
            else
            {
                MPosDebug.WriteLine("LabelPrinterImplementation selectCommandMode : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation selectCommandMode : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
        }
        public int selectInterface(int interfaceType, string address)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation selectInterface : START");
            MPosDebug.WriteLine("LabelPrinterImplementation selectInterface : interfaceType = " + interfaceType.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation selectInterface : address = " + address.ToString());
            bool isInterfaceExist = Enum.GetValues(typeof(MPosInterfaceType)).Cast<int>().Any(e => e == interfaceType);
            if (isInterfaceExist)
            {
                InterfaceType = (MPosInterfaceType)interfaceType;
                _ConnectionString = address;
                MPosDebug.WriteLine("LabelPrinterImplementation selectInterface : END");
                return MPosResult.MPOS_SUCCESS;
            }
            else
            {
                MPosDebug.WriteLine("LabelPrinterImplementation selectInterface : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation selectInterface : END");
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
            MPosDebug.WriteLine("LabelPrinterImplementation directIO : START");
            int result;
            result = await _MPosConnection.Send(data);
            MPosDebug.WriteLine("LabelPrinterImplementation directIO : END");
            return result;
        }
#endif
        public async Task<int> printRawData(byte[] data)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation printRawData : START");
            int result;
            MPosDebug.WriteLine("LabelPrinterImplementation printRawData : data = " + data);
            result = await directIO(data);
            MPosDebug.WriteLine("LabelPrinterImplementation printRawData : END");
            return result;
        }
        public event Action<Byte[]> dataEvent = null;
        public event Action<uint> statusUpdateEvent = null;
        private async void onConnectedEvent()
        {
            return;
        }
        private void onDisconnectedEvent()
        {
            MPosDebug.WriteLine("LabelPrinterImplementation onDisconnectedEvent");
            return;
        }
        private void onDataReadEvent(int deviceId, byte[] data)
        {
            if (data == null)
                return;
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                if (deviceId != DeviceID)
                    return;
            }
            _DeviceDataProcessor.writeData(data);
            return;
        }
        #endregion

        #region Label Method
#if UNBUILT_VARIANT
        public async Task<int> printBuffer(int numberOfCopies)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation printBuffer : START");
            MPosDebug.WriteLine("LabelPrinterImplementation printBuffer : numberOfCopies = " + numberOfCopies.ToString());
            int result = 0;
            result = await printRawData(getEncodedTextData("^PQ" + numberOfCopies.ToString()));
            MPosDebug.WriteLine("LabelPrinterImplementation printBuffer : END");
            return result;
        }
        public async Task<UInt32> checkPrinterStatus()
        {
            MPosDebug.WriteLine("LabelPrinterImplementation checkPrinterStatus : START");
            uint printerStatus = 0;
            await printBuffer(0);
            printerStatus = printerStatus | (uint)POSPrinterStatusBit.PTR_PS_ERROR | (uint)POSPrinterStatusBit.FPTR_SS_ERROR_PRINTER;
            MPosDebug.WriteLine("LabelPrinterImplementation checkPrinterStatus : END");
            return printerStatus;
        }
#endif
        private string getCharSetSelectCommand(int internationalCharSet, int codepage)
        {
            string charSelect = "CS" + internationalCharSet.ToString() + ",";
            switch ((MPosLabelCodePage)codepage)
            {
                case MPosLabelCodePage.MPOS_CODEPAGE_CP437:
                    charSelect += "0";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP850:
                    charSelect += "1";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP852:
                    charSelect += "2";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP860:
                    charSelect += "3";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP863:
                    charSelect += "4";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP865:
                    charSelect += "5";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1252:
                    charSelect += "6";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP857:
                    charSelect += "8";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP737:
                    charSelect += "9";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1250:
                    charSelect += "10";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1253:
                    charSelect += "11";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1254:
                    charSelect += "12";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP855:
                    charSelect += "13";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP862:
                    charSelect += "14";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP866:
                    charSelect += "15";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1251:
                    charSelect += "16";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1255:
                    charSelect += "17";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP928:
                    charSelect += "18";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP864:
                    charSelect += "19";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP775:
                    charSelect += "20";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1257:
                    charSelect += "21";
                    break;

                case MPosLabelCodePage.MPOS_CODEPAGE_CP858:
                    charSelect += "22";
                    break;

                default:
                    return "";
            }
            charSelect += "\r\n";
            return charSelect;
        }
        private byte[] getEncodedTextData(string data, int codepage = -1)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation getEncodedTextData : START");
            byte[] encodedData = null;
            if (data.Length <= 0)
                return null;

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            if (codepage < 0)
            {
                codepage = (int)CodePage;
            }
            switch ((MPosLabelCodePage)codepage)
            {
                ////NOT SUPPORTED
                case MPosLabelCodePage.MPOS_CODEPAGE_CP864:
                    return null;
                    break;

                default:
                    encodedData = Encoding.GetEncoding(codepage).GetBytes(data);
                    break;
            }
            if (encodedData != null)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation getEncodedTextData : encodedData.Length = " + encodedData.Length.ToString());
            }
            MPosDebug.WriteLine("LabelPrinterImplementation getEncodedTextData : END");
            return encodedData;
        }
        #endregion

        #region Device Method
#if UNBUILT_VARIANT
        public async Task<int> getModelName(Action<string> modelDelegate)
        {
            await Task.Delay((int)GlobalAttributes.DefaultDelay);
            _ModelName = WinRT.EltaTix.Plugin.CommonInterfaceLocator.DeviceDataHolder.GetConnectedDevice(this.DeviceID).Model;
            modelDelegate.Invoke(_ModelName);
            return (int)MPosResultState.MPOS_SUCCESS;
        }
        public async Task<int> getFirmwareVersion(Action<string> versionDelegate)
        {
            await Task.Delay((int)GlobalAttributes.DefaultDelay);
            _FirmwareVersion = WinRT.EltaTix.Plugin.CommonInterfaceLocator.DeviceDataHolder.GetConnectedDevice(this.DeviceID).FirmwareVersion;
            versionDelegate.Invoke(_FirmwareVersion);
            return (int)MPosResultState.MPOS_SUCCESS;
        }
        public async Task<int> setTransaction(int transactionMode)
        {
            await Task.Delay((int)GlobalAttributes.DefaultDelay);
            int result = (int)MPosResultState.MPOS_SUCCESS;
            bool isNeedEffect = GlobalAttributes.RequireTransactionMode && (TransactionModeInOut != (transactionMode > (int)POSPrinterTransactionMode.INOUT));
            if (isNeedEffect)
            {
                result = await printRawData(getEncodedTextData(getCharSetSelectCommand((int)ICS, (int)CodePage)));
                if (result >= 0)
                {
                    TransactionModeInOut = transactionMode > (int)POSPrinterTransactionMode.INOUT ? true : false;
                }
            }
            return result;
        }
#endif
        public int setTextEncoding(int textEncoding)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation setTextEncoding : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setTextEncoding : textEncoding = " + textEncoding.ToString());
            if (!IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setTextEncoding : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setTextEncoding : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            bool isCodePageExist = Enum.GetValues(typeof(MPosLabelCodePage)).Cast<int>().Any(e => e == textEncoding) && textEncoding != (int)MPosLabelCodePage.MPOS_CODEPAGE_CP928 && textEncoding != (int)MPosLabelCodePage.MPOS_CODEPAGE_CP864;
            if (!isCodePageExist)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            CodePage = (MPosLabelCodePage)textEncoding;
            MPosDebug.WriteLine("LabelPrinterImplementation setTextEncoding : END");
            return MPosResult.MPOS_SUCCESS;
        }
        public async Task<int> setCharacterset(int charset, int internationalCharset)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : charset = " + charset.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : internationalCharset = " + internationalCharset.ToString());
            int result;
            result = 0;
            if (!(IsOpen))
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            bool isCodePageExist = Enum.GetValues(typeof(MPosLabelCodePage)).Cast<int>().Any(e => e == charset) && charset != (int)MPosLabelCodePage.MPOS_CODEPAGE_CP928 && charset != (int)MPosLabelCodePage.MPOS_CODEPAGE_CP864;
            if (!isCodePageExist)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            result = await printRawData(getEncodedTextData(getCharSetSelectCommand(internationalCharset, charset)));
            if (result == 0)
            {
                CodePage = (MPosLabelCodePage)charset;
                ICS = (MPosICS)internationalCharset;
            }
            MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : END");
            return result;
        }
        #endregion

#if UNBUILT_VARIANT
        #region Label-specific methods

        public async Task<int> setPrintingType(char printingType)
        {
            byte[] command;
            if (printingType == 'm')
                command = getEncodedTextData("^AG");
            else
                command = getEncodedTextData("^AR");
            return await printRawData(command);
        }

        public async Task<int> setMargin(int horizontalMargin, int verticalMargin)
        {
            byte[] command;
            if (horizontalMargin >= 0)
            {
                command = getEncodedTextData("^MH" + horizontalMargin.ToString());
                await printRawData(command);
            }

            if (verticalMargin >= 0)
            {
                command = getEncodedTextData("^MT" + verticalMargin.ToString());
                return await printRawData(command);
            }
            return (int)MPosResultState.MPOS_SUCCESS;
        }

        public async Task<int> setBackFeedOption(bool bEnable, int stepQuantity = 0)
        {
            byte[] command;
            if (bEnable == true) // ON
            {
                string stepStr = "";

                if (stepQuantity < 0)
                    stepStr = "";
                else
                    stepStr = stepQuantity.ToString();

                command = getEncodedTextData("^CT" + stepStr);
                await printRawData(command);

                command = getEncodedTextData("^CR");
                await printRawData(command);
            }
            else // OFF
            {
                command = getEncodedTextData("^CK");
                await printRawData(command);
            }
            return (int)MPosResultState.MPOS_SUCCESS;
        }
        #endregion
#endif
    }
}
