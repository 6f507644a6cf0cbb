/*
 * Wraps one SDK printer device object so WinRT callers can reach it, running most SDK calls
 * through Task.Run and exposing them as IAsyncOperation results. A successful openService
 * subscribes to the SDK's status and data callbacks, and closeService unsubscribes them. Between
 * those calls, each callback is moved onto the main view's UI dispatcher and turned into a
 * JSON-like string for the public events. In that string the device id is reported as -1 whenever
 * the SDK device is in bypass command mode. Synchronous members pass their arguments and results
 * straight through to the SDK object.
 */
using System;
using System.Threading.Tasks;
using Windows.Foundation;
using System.Runtime.InteropServices.WindowsRuntime;

namespace WinRT.EltaTix.UwpWrapper
{
    public sealed class MPosDevicePrinterImplClass : IMPosDevicePrinterImplClass
    {
        /// <summary>
        /// The single SDK device behind every member; it is created in the constructor and never
        /// replaced.
        /// </summary>
        private Plugin.CyroviaMpXamarinSDK.MPosDevicePrinterImplementation _printerDev;
        /// <summary>
        /// Static counter shared by all instances: the first wrapper passes 256 to the SDK
        /// constructor, the next 257, and so on, because the value is read and then incremented.
        /// </summary>
        private static int _uniqueDeviceId = 256;

        public MPosDevicePrinterImplClass()
        {
            _printerDev = new Plugin.CyroviaMpXamarinSDK.MPosDevicePrinterImplementation(10, _uniqueDeviceId++);

        }

        /// <summary>
        /// Raised on the UI thread with a string shaped like [{"deviceid": 10,"status": 3}].
        /// </summary>
        public event EventHandler<string> statusUpdateEvent;
        /// <summary>
        /// Raised on the UI thread with a string shaped like [{"deviceid": 10,"data": [1,2,3]}].
        /// </summary>
        public event EventHandler<string> dataEvent;
        /// <summary>
        /// SDK status callback, attached only after openService succeeds. The device id is captured
        /// here, before dispatching, so the id reflects the command mode at callback time.
        /// </summary>
        private async void onStatusUpdateEvent(uint status)
        {
            Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDevicePrinterImpl onStatusUpdateEvent, statusUpdateEvent?.Invoke, status = " + status);
            int deviceId = _printerDev.CommandMode == Plugin.CyroviaMpXamarinSDK.Abstractions.MPosCommandMode.MPOS_COMMAND_MODE_BYPASS
                ? -1
                : _printerDev.DeviceID;
                
            // The lambda runs on the main view's dispatcher, so handlers of statusUpdateEvent run
            // on the UI thread, not on the SDK's callback thread.
            await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, 
                () =>
            {
                // A missing subscriber is only logged; the method does not return here, and the
                // null-conditional invoke below then does nothing.
                if(statusUpdateEvent == null)
                {
                    Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDevicePrinterImpl onStatusUpdateEvent, statusUpdateEvent is null ");
                }

                String str;

                // Built by concatenation, not a JSON serializer. With deviceId -1 in bypass mode
                // and status 5, the text is [{"deviceid": -1,"status": 5}].
                str = "[{\"deviceid\": " + deviceId.ToString() + ",";
                str += "\"status\": " + status.ToString() + "}]";

                statusUpdateEvent?.Invoke(this, str);
                
            });
        }

        /// <summary>
        /// SDK data callback, attached only after openService succeeds. Its payload is marshalled
        /// to the UI thread like the status callback.
        /// </summary>
        private async void onDataEvent(byte[] data)
        {
            Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDevicePrinterImpl onDataEvent, dataEvent?.Invoke, data = " + data?.ToString());

            await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, 
                () =>
            {
                // Unlike the status path, a missing subscriber ends the work early, so no string
                // is built.
                if (dataEvent == null)
                {
                    Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDevicePrinterImpl onDataEvent, dataEvent is null ");
                    return;
                }

                // Here the device id is read inside the dispatched lambda, so it reflects the
                // command mode when the UI thread runs it.
                int deviceId = _printerDev.CommandMode == Plugin.CyroviaMpXamarinSDK.Abstractions.MPosCommandMode.MPOS_COMMAND_MODE_BYPASS
                    ? -1
                    : _printerDev.DeviceID;

                var dataInJsonFormat = "[{\"deviceid\": " + deviceId.ToString() + ",";
                dataInJsonFormat += "\"data\": [";

                // Each byte is written as an unsigned decimal, with commas between bytes and none
                // after the last. Bytes {0, 255} give "data": [0,255], and an empty array gives
                // "data": [].
                for (int i = 0; i < data.Length; i++)
                {
                    dataInJsonFormat += System.String.Format("{0:d}", data[i]);
                    if (i != (data.Length - 1))
                        dataInJsonFormat += ",";
                }

                dataInJsonFormat += "]}]";
                Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDevicePrinterImpl onDataEvent, dataInJsonFormat = " + dataInJsonFormat);
                dataEvent?.Invoke(this, dataInJsonFormat);
                
            });
        }



        //
        // device connect
        //
        public IAsyncOperation<int> openService(uint deviceId, uint timeout)
        {
            // Ids from 10 through 19 are kept as given. Any other id is replaced with 256; for
            // example, 5 or 300 both become 256.
            if((deviceId >= 10) && (deviceId < 20))
            {
                ;
            }
            else
            {
                deviceId = 256;
            }
            return Task.Run(async () =>
            {
                int result = 0;
                // In bypass mode the caller's id, even after the range check, is ignored and the
                // SDK device's own DeviceID is used.
                if (_printerDev.CommandMode == Plugin.CyroviaMpXamarinSDK.Abstractions.MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
                    result = await _printerDev.openService((uint)_printerDev.DeviceID, timeout);
                else
                    result = await _printerDev.openService(deviceId, timeout);

                // Handlers are attached only when the SDK reports 0. A failed open leaves no
                // subscriptions, and the error code is returned unchanged.
                if (result == 0)
                {
                    _printerDev.statusUpdateEvent += onStatusUpdateEvent;
                    _printerDev.dataEvent += onDataEvent;
                }
                return result;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Detaches both callbacks before asking the SDK to close. No further events are forwarded
        /// even if the close itself returns an error.
        /// </summary>
        public IAsyncOperation<int> closeService(uint closeTimeout)
        {
            return Task.Run(async () =>
            {
                _printerDev.statusUpdateEvent -= onStatusUpdateEvent;
                _printerDev.dataEvent -= onDataEvent;
                return await _printerDev.closeService(closeTimeout);
            }).AsAsyncOperation();
        }


        // 
        // device control
        //
        public int selectCommandMode(int commandMode)
        {
            return _printerDev.selectCommandMode(commandMode);
        }

        /// <summary>
        /// Synchronous pass-through of the interface type and address to the SDK.
        /// </summary>
        public int selectInterface(int interfaceType, string address)
        {
            return _printerDev.selectInterface(interfaceType, address);
        }

        /// <summary>
        /// Reads the SDK's IsOpen property directly, without Task.Run.
        /// </summary>
        public bool isOpen()
        {
            return _printerDev.IsOpen;
        }

        /// <summary>
        /// Sends the caller's bytes to the SDK as they are. ReadOnlyArray marks the array as
        /// input-only for the WinRT boundary.
        /// </summary>
        public IAsyncOperation<int> directIO([ReadOnlyArray] byte[] data)
        {
            return Task.Run(() => _printerDev.directIO(data)).AsAsyncOperation();
        }

        public IAsyncOperation<int> openDrawer(int pinNumber)
        {
            // A pinNumber of 0 selects the first fixed byte sequence; any other value, including
            // negatives, selects the second.
            if (pinNumber == 0)
                return Task.Run(() => _printerDev.directIO(new byte[] { 27, 112, 0, 25, 255 })).AsAsyncOperation();
            else
                return Task.Run(() => _printerDev.directIO(new byte[] { 27, 112, 1, 25, 255 })).AsAsyncOperation();
        }

        public IAsyncOperation<int> cutPaper(int cutType)
        {
            // Only cutType 1 sends the three-byte sequence; every other value sends the four-byte
            // one.
            if(cutType == 1)
                return Task.Run(() => _printerDev.directIO(new byte[] { 29, 86, 1 })).AsAsyncOperation();
            else
                return Task.Run(() => _printerDev.directIO(new byte[] { 29, 86, 66, 0 })).AsAsyncOperation();           
        }

        public IAsyncOperation<int> asbEnable(bool enable)
        {
            return Task.Run(() => _printerDev.asbEnable(enable)).AsAsyncOperation();
        }

        //
        // getting status
        //
        public IAsyncOperation<uint> checkBattStatus()
        {
            // Runs the SDK query on a thread-pool thread and exposes its unsigned result.
            return Task.Run(() => _printerDev.checkBattStatus()).AsAsyncOperation();
        }

        public IAsyncOperation<uint> checkPrinterStatus()
        {
            return Task.Run(() => _printerDev.checkPrinterStatus()).AsAsyncOperation();
        }

        //
        // compound printings
        //
        public IAsyncOperation<int> printDataMatrix(string data, int alignment, int moduleSize)
        {
            // Like the other compound printing members, the arguments go unchanged to the SDK on a
            // thread-pool thread, and the SDK's int result is returned.
            return Task.Run(() => _printerDev.printDataMatrix(data, alignment, moduleSize)).AsAsyncOperation();
        }

        public IAsyncOperation<int> printQRCode(string data, int model, int alignment, int moduleSize, int eccLevel)
        {
            return Task.Run(() => _printerDev.printQRCode(data, model, alignment, moduleSize, eccLevel)).AsAsyncOperation();
        }

        public IAsyncOperation<int> printPDF417(string data, int symbology, int alignment, int columnNumber, int rowNumber, int moduleWidth, int moduleHeight, int eccLevel)
        {
            return Task.Run(() => _printerDev.printPDF417(data, symbology, alignment, columnNumber, rowNumber, moduleWidth, moduleHeight, eccLevel)).AsAsyncOperation();
        }

        public IAsyncOperation<int> printGS1Databar(string data, int symbology, int alignment, int moduleSize)
        {
            return Task.Run(() => _printerDev.printGS1Databar(data, symbology, alignment, moduleSize)).AsAsyncOperation();
        }

        public IAsyncOperation<int> print1DBarcode(string data, int symbology, int width, int height, int alignment, int textPosition)
        {
            return Task.Run(() => _printerDev.print1DBarcode(data, symbology, width, height, alignment, textPosition)).AsAsyncOperation();
        }

        public IAsyncOperation<int> printText(string data, Abstractions.MPosFontAttribute attribute)
        {
            // A null attribute stays null and is passed to the SDK as null. Otherwise each field
            // is copied, and the enum fields are cast by numeric value between the wrapper's and
            // the SDK's enum types.
            Plugin.CyroviaMpXamarinSDK.Abstractions.MPosFontAttribute sdkAttribute = null;
            if (attribute != null)
            {
                sdkAttribute = new Plugin.CyroviaMpXamarinSDK.Abstractions.MPosFontAttribute();
                sdkAttribute.FontType = (Plugin.CyroviaMpXamarinSDK.Abstractions.MPosFontType)attribute.FontType;
                sdkAttribute.Width = (Plugin.CyroviaMpXamarinSDK.Abstractions.MPosFontSizeWidth)attribute.Width;
                sdkAttribute.Height = (Plugin.CyroviaMpXamarinSDK.Abstractions.MPosFontSizeHeight)attribute.Height;
                sdkAttribute.Underline = (Plugin.CyroviaMpXamarinSDK.Abstractions.MPosFontUnderline)attribute.Underline;
                sdkAttribute.Alignment = (Plugin.CyroviaMpXamarinSDK.Abstractions.MPosAlignment)attribute.Alignment;
                sdkAttribute.Bold = attribute.Bold;
                sdkAttribute.Color = attribute.Color;
                sdkAttribute.Reverse = attribute.Reverse;
                sdkAttribute.CodePage = attribute.CodePage;
            }

            return Task.Run(() => _printerDev.printText(data, sdkAttribute)).AsAsyncOperation();

        }

        public IAsyncOperation<int> printBitmapWithBase64(
            string base64String, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            // Arguments go unchanged to the SDK's PrintBitmapWithBase64, whose name differs in
            // case from this member.
            return Task.Run(() => _printerDev.PrintBitmapWithBase64(base64String, width, alignment, brightness, isDithering, isCompress)).AsAsyncOperation();
        }

        public IAsyncOperation<int> printBitmapFile(
            string filePath, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            return Task.Run(() => _printerDev.printBitmapFile(filePath, width, alignment, brightness, isDithering, isCompress)).AsAsyncOperation();
        }

        public IAsyncOperation<int> printBitmap(
            object platformImage, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            // platformImage is typed as object and forwarded without any check or conversion.
            return Task.Run(() => _printerDev.printBitmap(platformImage, width, alignment, brightness, isDithering, isCompress)).AsAsyncOperation();
        }

        public IAsyncOperation<int> printPDFfile(
            string filePath, int startPage, int endPage, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            return Task.Run(() => _printerDev.printPDFfile(filePath, startPage, endPage, width, alignment, brightness, isDithering, isCompress)).AsAsyncOperation();
        }

        //
        // more printer functions
        //
        public IAsyncOperation<int> setCharacterset(int characterset)
        {
            return Task.Run(() => _printerDev.setCharacterset(characterset)).AsAsyncOperation();
        }

        /// <summary>
        /// Synchronous, unlike setCharacterset and setInternationalCharacterset, which run through
        /// Task.Run.
        /// </summary>
        public int setTextEncoding(int textEncoding)
        {
            return _printerDev.setTextEncoding(textEncoding);
        }

        public IAsyncOperation<int> setInternationalCharacterset(int internationalCharacterset)
        {
            return Task.Run(() => _printerDev.setInternationalCharacterset(internationalCharacterset)).AsAsyncOperation();
        }

        // Page mode
        public IAsyncOperation<int> setPagemode(int pageMode)
        {
            return Task.Run(() => _printerDev.setPagemode(pageMode)).AsAsyncOperation();
        }

        // Page mode
        public int setPagemodePrintArea(int x, int y, int width, int height)
        {
            return _printerDev.setPagemodePrintArea(x, y, width, height);
        }

        public int setPagemodeDirection(int direction)
        {
            return _printerDev.setPagemodeDirection(direction);
        }

        public int setPagemodePosition(int x, int y)
        {
            return _printerDev.setPagemodePosition(x, y);
        }

        // transaction mode
        public IAsyncOperation<int> setTransaction(int transactionMode)
        {
            return Task.Run(() => _printerDev.setTransaction(transactionMode)).AsAsyncOperation();
        }

        /// <summary>
        /// Returns the SDK's DeviceID as it is, even in bypass mode, where the events report -1
        /// instead.
        /// </summary>
        public int getDeviceId()
        {
            return _printerDev.DeviceID;
        }

        /// <summary>
        /// Calls the SDK overload that takes threshold and ditheringType, with the compression
        /// argument fixed to the SDK's LZMA constant.
        /// </summary>
        public IAsyncOperation<int> printBitmapFileLZMA(string filePath, int width, int alignment, int threshold, int ditheringType)
        {
            return Task.Run(() => _printerDev.printBitmapFile(filePath, width, alignment, threshold, ditheringType, 
            Plugin.CyroviaMpXamarinSDK.Abstractions.MPos.COMPRESS_LZMA)).AsAsyncOperation();
        }

        /// <summary>
        /// Same pattern as printBitmapFileLZMA, but with a base64 image string instead of a file
        /// path.
        /// </summary>
        public IAsyncOperation<int> printBitmapWithBase64LZMA(string base64String, int width, int alignment, int threshold, int ditheringType)
        {
            return Task.Run(() => _printerDev.PrintBitmapWithBase64(base64String, width, alignment,
            threshold, ditheringType, Plugin.CyroviaMpXamarinSDK.Abstractions.MPos.COMPRESS_LZMA)).AsAsyncOperation();
        }

        public IAsyncOperation<int> printBox(int left, int top, int right, int bottom, int thickness)
        {
            return Task.Run(() => _printerDev.printBox(left, top, right, bottom, thickness)).AsAsyncOperation();
        }

        public IAsyncOperation<int> printLine(int x1, int y1, int x2, int y2, int thickness)
        {
            return Task.Run(() => _printerDev.printLine(x1, y1, x2, y2, thickness)).AsAsyncOperation();
        }

        // Additional capability
        public IAsyncOperation<String> getModelName()
        {
            // The SDK gives its answer through a callback that writes this captured local. The
            // value is returned after the SDK call is awaited, so if the callback never fires the
            // result is an empty string.
            string modelName = "";
            return Task.Run(async () => 
            {
                await _printerDev.getModelName((string n) => modelName = n);
                return modelName;
            }).AsAsyncOperation();
        }

        public IAsyncOperation<String> getFirmwareVersion()
        {
            // Uses the same callback-into-local pattern as getModelName, returning an empty string
            // if no version is delivered.
            string fwVersion = "";
            return Task.Run(async () =>
            {
                await _printerDev.getFirmwareVersion((string v) => fwVersion = v);
                return fwVersion;
            }).AsAsyncOperation();
        
        }
    }
}
