/*
 * Exposes a label printer to Windows Runtime callers by forwarding each call to one wrapped
 * printer implementation object held in _printerDev. Most device operations run the wrapped async
 * call inside Task.Run and hand the resulting Task<int> back as an IAsyncOperation<int>. A few
 * setters and getters are synchronous pass-throughs. openService subscribes to the wrapped
 * object's status and data events only when it returns 0, and closeService removes those
 * subscriptions before closing. Both event handlers turn the raw device notification into a JSON
 * array string and raise this class's own event on the main view's UI dispatcher.
 */
using System;
using WinRT;
using Windows.Foundation;
using System.Threading.Tasks;

namespace WinRT.EltaTix.UwpWrapper
{
    /// <summary>
    /// These attributes make the class activatable from the Windows Runtime with agile marshaling
    /// and both threading models, so callers can create it and call it from any apartment. Each
    /// public method returns either a plain value or an IAsyncOperation, because those are the
    /// shapes the runtime projection can carry. Every instance owns its own wrapped printer object
    /// and its own id taken from the shared counter below.
    /// </summary>
    [global::Windows.Foundation.Metadata.ActivatableAttribute(65541u)]
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.VersionAttribute(65541u)]

    public sealed class MPosDeviceLabelPrinterImpl : WinRT.EltaTix.UwpWrapper.IMPosDeviceLabelPrinterImplClass
    {
        // _printerDev must declared to type concrete class MPosDeviceLabelPrinterImplementation instead of interface IMPosDeviceLabelPrinterImplementation;
        //		the runtime can't find the RCW
        //
        private WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.MPosDeviceLabelPrinterImplementation _printerDev;

        // device id can be any unused id between 1 and 9
        // setting device id to big number to exclude from regular printer device id
        private const uint LABEL_PRINTER_ID = 512;

        /// <summary>
        /// The counter is static, so all instances share it. Each constructor call takes the
        /// current value and then increments it. The first instance gets 512, the second 513, and
        /// so on. That id becomes the wrapped device's DeviceID, which getDeviceId returns,
        /// openService uses in bypass mode and the events report.
        /// </summary>
        static int _uniqueDeviceId = (int)LABEL_PRINTER_ID;

        public MPosDeviceLabelPrinterImpl()
        {
            // The post-increment passes the counter's value before it is bumped. The first
            // argument is the literal 1, passed through unchanged.
            _printerDev = new WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.MPosDeviceLabelPrinterImplementation(1, _uniqueDeviceId++);
        }

        /// <summary>
        /// Raised on the UI thread with a one-element JSON array string, for example [{"deviceid":
        /// 512,"status": 3}].
        /// </summary>
        public event EventHandler<string> statusUpdateEvent;

        /// <summary>
        /// openService attaches this handler to the wrapped device's statusUpdateEvent after a
        /// successful open, and closeService detaches it. It is async void because the event
        /// delegate returns nothing. Any exception after the await therefore surfaces on the
        /// synchronization context rather than being returned to the raiser.
        /// </summary>
        private async void onStatusUpdateEvent(uint status)
        {
            WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDeviceLabelPrinterImpl onStatusUpdateEvent, statusUpdateEvent?.Invoke, status = " + status);

            // In bypass command mode the reported id is -1 rather than the device id. The id is
            // read here, before dispatching, so it reflects the command mode at the moment the
            // status arrived.
            int deviceID = (_printerDev.CommandMode == WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosCommandMode.MPOS_COMMAND_MODE_BYPASS ?
                -1 : _printerDev.DeviceID);

            // The marshalled lambda runs on the main view's CoreWindow dispatcher, so subscribers
            // receive the event on the UI thread. This depends on a main view with a CoreWindow
            // existing when the device raises a status.
            await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(
                Windows.UI.Core.CoreDispatcherPriority.Normal,
                () =>
                {
                    // Unlike onDataEvent, this branch only logs and then falls through. The
                    // null-conditional Invoke below turns the call into a no-op when nothing is
                    // subscribed.
                    if (statusUpdateEvent == null)
                        WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDeviceLabelPrinterImpl onStatusUpdateEvent, statusUpdateEvent is null ");
                    // Trace for status 3 on device 512 outside bypass mode: the first piece is
                    // [{"deviceid": 512, and the second appends "status": 3}]. Together they give
                    // [{"deviceid": 512,"status": 3}].
                    string jsonStatus = "[{\"deviceid\": " + deviceID.ToString() + ",";
                    jsonStatus += "\"status\": " + status.ToString() + "}]";
                    // The delegate statusUpdateEvent should have an interface for statusUpdateEvent. The event handler interface
                    // is actually set outside this class.
                    statusUpdateEvent?.Invoke(this, jsonStatus);
                });
        }

        /// <summary>
        /// Raised on the UI thread with the received bytes as decimal numbers inside a JSON array
        /// string.
        /// </summary>
        public event EventHandler<string> dataEvent;

        /// <summary>
        /// The subscription lifetime is the same as onStatusUpdateEvent's: it is added by a
        /// successful openService and removed by closeService. Unlike the status handler, this one
        /// reads the command mode and device id inside the dispatched lambda, so it sees the values
        /// current when the UI thread runs the lambda.
        /// </summary>
        private async void onDataEvent(byte[] data)
        {
            WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDeviceLabelPrinterImpl onDataEvent, dataEvent?.Invoke, data = " + data);

            await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(
                Windows.UI.Core.CoreDispatcherPriority.Normal,
                () =>
                {
                    // Returning early skips building the JSON string when there is no subscriber,
                    // since formatting every byte would be wasted work.
                    if (dataEvent == null)
                    {
                        WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDeviceLabelPrinterImpl onDataEvent, dataEvent is null ");
                        return;
                    }

                    // device id can be any unused id between 1 and 9
                    int deviceID = (_printerDev.CommandMode == WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosCommandMode.MPOS_COMMAND_MODE_BYPASS ?
                        -1 : _printerDev.DeviceID);

                    // parameters for callback event
                    string dataInJsonFormat = "[{\"deviceid\": " + deviceID.ToString() + ",";
                    // Each byte is appended as a decimal number. For data {27, 64} on device 512
                    // the result is [{"deviceid": 512,"data": [27,64]}]. An empty array yields
                    // "data": [] because the loop body never runs. A null array would throw at
                    // data.Length inside the dispatched lambda.
                    dataInJsonFormat += "\"data\": [";
                    for (int i = 0; i < data.Length; i++)
                    {
                        // The d format writes the byte as an unsigned decimal integer in the range
                        // 0 to 255, with no padding.
                        dataInJsonFormat += string.Format("{0:d}", data[i]);
                        // A comma goes after every element except the last, so the JSON array has
                        // no trailing comma.
                        if (i != data.Length - 1) dataInJsonFormat += ",";
                    }
                    dataInJsonFormat += "]}]";
                    // Logs the finished string before invoking the event, so the trace shows
                    // exactly what subscribers received.
                    WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("MPosDeviceLabelPrinterImpl onDataEvent, dataInJsonFormat = " + dataInJsonFormat);
                    // The delegate dataEvent should have an interface for dataEvent. The event handler interface
                    // is actually set outside this class.
                    dataEvent?.Invoke(this, dataInJsonFormat);
                });
        }

        /// <summary>
        /// Returns the wrapped open result, where 0 means success here, since only 0 attaches the
        /// event handlers. The work runs on a thread pool thread, and callers await the returned
        /// operation.
        /// </summary>
        public IAsyncOperation<int> openService(uint deviceId, uint timeout)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                // A local copy is made so the remapping below does not touch the captured
                // parameter.
                uint deviceId_main = deviceId;
                // Ids 1 through 9 pass through unchanged. Any other value, for example 0 or 10, is
                // replaced by 256. The remapped id is used only in the non-bypass branch.
                if (!(1 <= deviceId_main && deviceId_main < 10))
                {
                    // device id for addional 10th printer
                    deviceId_main = 256;
                }

                // In bypass mode the caller's deviceId is ignored entirely and the instance's own
                // DeviceID from the constructor counter is opened instead.
                if (_printerDev.CommandMode == WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
                {
                    int rc = await _printerDev.openService((uint)_printerDev.DeviceID, timeout);
                    // Handlers are attached only after a successful open, so a failed open leaves
                    // no subscription for closeService to remove.
                    if (rc == 0) { _printerDev.statusUpdateEvent += onStatusUpdateEvent; _printerDev.dataEvent += onDataEvent; }

                    return rc;
                }
                else
                {
                    // Non-bypass mode opens with the validated or remapped id. The handler
                    // attachment that follows is identical to the bypass branch.
                    int rc = await _printerDev.openService(deviceId_main, timeout);
                    if (rc == 0) { _printerDev.statusUpdateEvent += onStatusUpdateEvent; _printerDev.dataEvent += onDataEvent; }

                    return rc;
                }
            });

            // AsAsyncOperation adapts the Task<int> to the runtime's IAsyncOperation<int>, which
            // is the only async shape the projection can expose. The task is already running when
            // this returns.
            return task.AsAsyncOperation();
        }

        /// <summary>
        /// Both handlers are detached before the wrapped close is awaited. No further status or
        /// data notifications reach this wrapper's events from the moment the close begins.
        /// </summary>
        public IAsyncOperation<int> closeService(uint closeTimeout)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                _printerDev.statusUpdateEvent -= onStatusUpdateEvent;
                _printerDev.dataEvent -= onDataEvent;
                // The close result code is returned unchanged from the wrapped object.
                return await _printerDev.closeService(closeTimeout);
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// This runs synchronously. The selected mode later decides which id openService opens and
        /// whether events report -1 as their deviceid, so select it before opening.
        /// </summary>
        public int selectCommandMode(int commandMode)
        {
            return _printerDev.selectCommandMode(commandMode);
        }

        /// <summary>
        /// Synchronous pass-through. The interface type and address are handed to the wrapped
        /// object as given, with no validation here.
        /// </summary>
        public int selectInterface(int interfaceType, string address)
        {
            return _printerDev.selectInterface(interfaceType, address);
        }

        /// <summary>
        /// ReadOnlyArray tells the runtime projection that the array is input only, so its contents
        /// are passed in and not copied back to the caller. The bytes go to the wrapped directIO
        /// unchanged.
        /// </summary>
        public IAsyncOperation<int> directIO([global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArrayAttribute()] byte[] data)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.directIO(data);
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// Like the other wrappers below, this runs the wrapped call on the thread pool and returns
        /// its int result code unchanged.
        /// </summary>
        public IAsyncOperation<int> setTransaction(int transactionMode)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setTransaction(transactionMode);
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// Reads the wrapped object's IsOpen property directly, with no task or dispatch.
        /// </summary>
        public bool isOpen()
        {
            return _printerDev.IsOpen;
        }

        /// <summary>
        /// Synchronous pass-through, unlike setCharacterset, which is asynchronous.
        /// </summary>
        public int setTextEncoding(int textEncoding)
        {
            return _printerDev.setTextEncoding(textEncoding);
        }

        public IAsyncOperation<int> setCharacterset(int charset, int internationalCharset)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setCharacterset(charset, internationalCharset);
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// The char parameter is forwarded as-is. The runtime projection carries it as a UTF-16
        /// code unit.
        /// </summary>
        public IAsyncOperation<int> setPrintingType(char printingType)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setPrintingType(printingType);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setMargin(int horizontalMargin, int verticalMargin)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setMargin(horizontalMargin, verticalMargin);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setBackFeedOption(bool bEnable, int stepQuantity)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setBackFeedOption(bEnable, stepQuantity);
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// All four values, including the media type char, are forwarded unchanged.
        /// </summary>
        public IAsyncOperation<int> setLength(int labelLength, int gapLength, char mediaType, int offsetLength)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setLength(labelLength, gapLength, mediaType, offsetLength);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setWidth(int labelWidth)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setWidth(labelWidth);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setBufferMode(bool doubleBufferEnable)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setBufferMode(doubleBufferEnable);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setSpeed(int speed)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setSpeed(speed);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setDensity(int density)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setDensity(density);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setOrientation(char orientation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setOrientation(orientation);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setOffset(int offset)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setOffset(offset);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setCuttingPosition(int cuttingPosition)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setCuttingPosition(cuttingPosition);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setAutoCutter(bool enable, int period)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setAutoCutter(enable, period);
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// Forwards the copy count unchanged, with no range check in this wrapper.
        /// </summary>
        public IAsyncOperation<int> printBuffer(int numberOfCopies)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.printBuffer(numberOfCopies);
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// The wrapped call yields a uint, and the unchecked cast reinterprets its bits as int.
        /// Values up to int.MaxValue are unchanged, while larger ones turn negative, for example
        /// 4294967295 becomes -1.
        /// </summary>
        public IAsyncOperation<int> checkPrinterStatus()
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                uint status = await _printerDev.checkPrinterStatus();
                return (int)status;
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// Returns the id assigned from the constructor counter, not the deviceId argument given to
        /// openService.
        /// </summary>
        public int getDeviceId()
        {
            return _printerDev.DeviceID;
        }

        /// <summary>
        /// All twelve arguments pass through in the same order. Unlike drawTextVectorFont, this
        /// method has no italic flag.
        /// </summary>
        public IAsyncOperation<int> drawTextDeviceFont(string data, int xPos, int yPos, char fontSelection, 
            int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse, bool bold, 
            bool rightToLeft, int alignment)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawTextDeviceFont(data, xPos, yPos, fontSelection, fontWidth,
                    fontHeight, rightSpace, rotation, reverse, bold, rightToLeft, alignment);
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// The extra italic argument sits between bold and rightToLeft, both here and in the
        /// forwarded call.
        /// </summary>
        public IAsyncOperation<int> drawTextVectorFont(string data, int xPos, int yPos, char fontSelection, 
            int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse, bool bold, 
            bool italic, bool rightToLeft, int alignment)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawTextVectorFont(data, xPos, yPos, fontSelection, fontWidth,
                    fontHeight, rightSpace, rotation, reverse, bold, italic, rightToLeft, alignment);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> drawCircle(int xPos, int yPos, int sizeSelection, int multiplier)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawCircle(xPos, yPos, sizeSelection, multiplier);
            });

            return task.AsAsyncOperation();

        }    

        /// <summary>
        /// The booleans isDithering and isCompress are forwarded as given. drawImageFileLZMA
        /// reaches the wrapped drawImageFile with a different argument set.
        /// </summary>
        public IAsyncOperation<int> drawImageFile(string filePath, int xPos, int yPos, int width, 
            int brightness, bool isDithering, bool isCompress)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawImageFile(filePath, xPos, yPos, width, brightness, 
                    isDithering, isCompress);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// Same shape as drawImageFile, but the image arrives as a base64 string instead of a path.
        /// </summary>
        public IAsyncOperation<int> drawImageWithBase64(string base64String, int xPos, int yPos, int width, 
            int brightness, bool isDithering, bool isCompress)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawImageWithBase64(base64String, xPos, yPos, width, brightness, 
                    isDithering, isCompress);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// The option char and thickness are forwarded unchanged along with both corner
        /// coordinates.
        /// </summary>
        public IAsyncOperation<int> drawBlock(int startPosX, int startPosY, int endPosX, int endPosY, 
            char option, int thickness)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBlock(startPosX, startPosY, endPosX, endPosY, option, thickness);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// All ten arguments go to the wrapped drawBarcode1D in the same order.
        /// </summary>
        public IAsyncOperation<int> drawBarcode1D(string data, int xPos, int yPos, int barcodeType, int widthNarrow, 
            int widthWide, int height, int hri, int quietZoneWidth, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcode1D(data, xPos, yPos, barcodeType, widthNarrow, widthWide,
                    height, hri, quietZoneWidth, rotation);
            });

            return task.AsAsyncOperation();

        }

        public IAsyncOperation<int> drawBarcodeMaxiCode(string data, int xPos, int yPos, int mode)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeMaxiCode(data, xPos, yPos, mode);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// The boolean hri here differs from the int hri used by the 1D barcode methods. Both are
        /// passed through as typed.
        /// </summary>
        public IAsyncOperation<int> drawBarcodePDF417(string data, int xPos, int yPos, 
            int maximumRowCount, int maximumColumnCount, int errorCorrectionLevel, 
            int dataCompressionMethod, bool hri, int barcodeOriginPoint, 
            int moduleWidth, int barHeight, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodePDF417(data, xPos, yPos, maximumRowCount, maximumColumnCount,
                    errorCorrectionLevel, dataCompressionMethod, hri, barcodeOriginPoint,
                    moduleWidth, barHeight, rotation);
            });

            return task.AsAsyncOperation();

        }

        public IAsyncOperation<int> drawBarcodeQRCode(string data, int xPos, int yPos, int size, int model, 
            int errorCorrectionLevel, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeQRCode(data, xPos, yPos, size, model, errorCorrectionLevel, rotation);
            });

            return task.AsAsyncOperation();

        }

        public IAsyncOperation<int> drawBarcodeDataMatrix(string data, int xPos, int yPos, int size, 
            bool reverse, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeDataMatrix(data, xPos, yPos, size, reverse, rotation);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// optionalID is a string forwarded unchanged alongside the numeric settings.
        /// </summary>
        public IAsyncOperation<int> drawBarcodeAztec(string data, int xPos, int yPos, int size, 
            bool extendedChannel, int errorCorrectionLevel, bool menuSymbol, int numberOfSymbols, 
            string optionalID, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeAztec(data, xPos, yPos, size, extendedChannel,
                    errorCorrectionLevel, menuSymbol, numberOfSymbols, optionalID, rotation);
            });

            return task.AsAsyncOperation();

        }

        public IAsyncOperation<int> drawBarcodeCode49(string data, int xPos, int yPos, 
            int widthNarrow, int widthWide, int height, int hri, int startingMode, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeCode49(data, xPos, yPos, widthNarrow, widthWide, height,
                    hri, startingMode, rotation);
            });

            return task.AsAsyncOperation();

        }

        public IAsyncOperation<int> drawBarcodeCodaBlock(string data, int xPos, int yPos,
            int widthNarrow, int widthWide, int height, bool securityLevel,
            int numberOfCharactersPerRow, char mode, int numberOfRowToEncode)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeCodaBlock(data, xPos, yPos, widthNarrow, widthWide, height,
                    securityLevel, numberOfCharactersPerRow, mode, numberOfRowToEncode);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// Seven arguments, forwarded in order.
        /// </summary>
        public IAsyncOperation<int> drawBarcodeMicroPDF(string data, int xPos, int yPos, 
            int moduleWidth, int moduleHeight, int mode, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeMicroPDF(data, xPos, yPos, moduleWidth, moduleHeight,
                    mode, rotation);
            });

            return task.AsAsyncOperation();

        }
        public IAsyncOperation<int> drawBarcodeIMB(string data, int xPos, int yPos, bool hri, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeIMB(data, xPos, yPos, hri, rotation);
            });

            return task.AsAsyncOperation();

        }
    
        /// <summary>
        /// printCheckDigit is boolean, while checkDigitSelection and hri are ints, all passed
        /// straight through.
        /// </summary>
        public IAsyncOperation<int> drawBarcodeMSI(string data, int xPos, int yPos, int narrowWidth,
            int wideWidth, int height, int checkDigitSelection, bool printCheckDigit, 
            int hri, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeMSI(data, xPos, yPos, narrowWidth, wideWidth,
                    height, checkDigitSelection, printCheckDigit, hri, rotation);
            });

            return task.AsAsyncOperation();

        }

        public IAsyncOperation<int> drawBarcodePlessey(
            string data, int xPos, int yPos, int narrowWidth, int wideWidth,
            int height, bool printCheckDigit, int hri, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodePlessey(data, xPos, yPos, narrowWidth,
                    wideWidth, height, printCheckDigit, hri, rotation);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// The two MicroPDF417 parameters follow height and precede rotation, matching the wrapped
        /// call.
        /// </summary>
        public IAsyncOperation<int> drawBarcodeTLC39(string data, int xPos, int yPos, int narrowWidth, 
            int wideWidth, int height, int rowHeightOfMicroPDF417, int narrowWidthOfMicroPDF417, 
            int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeTLC39(data, xPos, yPos, narrowWidth, wideWidth, height,
                    rowHeightOfMicroPDF417, narrowWidthOfMicroPDF417, rotation);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// barcodeType selects the variant inside the wrapped object. This wrapper does not
        /// interpret it.
        /// </summary>
        public IAsyncOperation<int> drawBarcodeRSS(
            string data, int xPos, int yPos, int barcodeType, int magnification, int separatorHeight,
            int barcodeHeight, int segmentWidth, int rotation)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawBarcodeRSS(data, xPos, yPos, barcodeType, magnification, 
                    separatorHeight, barcodeHeight, segmentWidth, rotation);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// Forwards the RFID setup values unchanged and returns the wrapped result code.
        /// </summary>
        public IAsyncOperation<int> setupRFID(int rfidType, int numberOfRetries, int numberofLabel, int radioPower)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setupRFID(rfidType, numberOfRetries, numberofLabel, radioPower);
            });

            return task.AsAsyncOperation();
        }
        
        public IAsyncOperation<int> calibrateRFID()
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.calibrateRFID();
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> setRFIDPosition(int transPosition)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setRFIDPosition(transPosition);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// dataLength is forwarded as given and is not compared with data's length here.
        /// </summary>
        public IAsyncOperation<int> writeRFID(
            int dataType, int startingBlockNumber, int dataLength, string data)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.writeRFID(dataType, startingBlockNumber, dataLength, data);
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// All four password strings are forwarded in the order old access, old kill, new access,
        /// new kill.
        /// </summary>
        public IAsyncOperation<int> setRFIDPassword(
            string oldAccessPwd, string oldKillPwd, string newAccessPwd, string newKillPwd)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setRFIDPassword(oldAccessPwd,
                    oldKillPwd, newAccessPwd, newKillPwd);
            });

            return task.AsAsyncOperation();
        }

        public IAsyncOperation<int> lockRFID()
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.lockRFID();
            });

            return task.AsAsyncOperation();
        }

        /// <summary>
        /// fieldSizes is passed as a single string, and its format is left to the wrapped object.
        /// </summary>
        public IAsyncOperation<int> setEPCDataStructure(int totalSize, string fieldSizes)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.setEPCDataStructure(totalSize, fieldSizes);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// This calls the wrapped drawImageFile with int threshold and ditheringType arguments plus
        /// the COMPRESS_LZMA constant instead of two booleans, so it reaches a different overload
        /// from drawImageFile above. The threshold takes the position that brightness has there.
        /// </summary>
        public IAsyncOperation<int> drawImageFileLZMA(string filePath, int startPosX, 
            int startPosY, int width, int threshold, int ditheringType)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawImageFile(filePath, startPosX, startPosY, width, threshold,
                    ditheringType, WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPos.COMPRESS_LZMA);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// This mirrors drawImageFileLZMA for base64 input, with threshold, ditheringType and
        /// COMPRESS_LZMA in place of brightness and the two booleans.
        /// </summary>
        public IAsyncOperation<int> drawImageWithBase64LZMA(string base64String, int startPosX, int startPosY, 
            int width, int threshold, int ditheringType)
        {
            Task<int> task = Task.Run<int>(async () =>
            {
                return await _printerDev.drawImageWithBase64(base64String, startPosX, startPosY, width, threshold,
                    ditheringType, WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPos.COMPRESS_LZMA);
            });

            return task.AsAsyncOperation();

        }

        /// <summary>
        /// The wrapped getModelName delivers its result through a callback rather than a return
        /// value. The callback stores it in the captured local, which is returned once the await
        /// finishes. If the callback has not run by then, the caller receives the empty starting
        /// string.
        /// </summary>
        public IAsyncOperation<string> getModelName()
        {
            string modelName = "";
			Task<string> task = Task.Run<string>(async () =>
			{
				await _printerDev.getModelName(
					data => { modelName = data; });
				return modelName;
			});

			return task.AsAsyncOperation();
		}

		/// <summary>
		/// Same callback capture as getModelName. The version string set by the callback is
		/// returned after the await, or the empty initial value if no callback ran.
		/// </summary>
		public IAsyncOperation<string> getFirmwareVersion()
		{
			string fwVersion = "";
			Task<string> task = Task.Run<string>(async () =>
			{
				await _printerDev.getFirmwareVersion(
					data => { fwVersion = data; });
				return fwVersion;
			});

			return task.AsAsyncOperation();
		}

		/// <summary>
		/// Forwards the enable flag and returns the wrapped result code unchanged.
		/// </summary>
		public IAsyncOperation<int> setRewinder(bool enable)
		{
			Task<int> task = Task.Run<int>(async () =>
			{
				return await _printerDev.setRewinder(enable);
			});

			return task.AsAsyncOperation();
		}

    };
}
