/*
 * Wraps one printer device from the MPos plugin behind a lazily created singleton and exposes it
 * as operations that return integer result codes, keeping a list of named device entries that is
 * stored as XML in the app's local folder. The expected call order is: register or look up an
 * entry (AddEntry, Open), then claim it (Claim opens the service over the interface recorded for
 * that entry), then call SetDeviceEnable(true). Print, barcode, bitmap, page-mode and status calls
 * return MPOS_FAIL_DEVICE_DISABLE while the enable flag is false. Release or Close shuts the
 * service, clears both flags and empties the in-memory list, which Open or AddEntry reload from
 * the file. The device object and the entry list are static and shared by every caller, while the
 * enable and claimed flags belong to the single instance.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Streams;
using System.IO;
using System.Xml;
using Windows.Graphics.Imaging;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using System.Threading;
using System.Linq;
using DeviceEntry = WinRT.EltaTix.CyroviaDeviceInfoEntryClass;

namespace WinRT.EltaTix
{
    /// <summary>
    /// Every public method reports its outcome as an int taken from MPosResultCode, except
    /// GetPrinterStatus, which can return a status bit mask, and the lookup and flag getters, which
    /// return lists, strings or booleans.
    /// </summary>
    class CyroviaReactNativeSDKHelper
    {
        /// <summary>
        /// The constructor is private, so the only instance is the one that the Instance getter
        /// creates and keeps in MposUwpApiWrapper.
        /// </summary>
        private CyroviaReactNativeSDKHelper()
        {
        }

        /// <summary>
        /// The first read loads the saved entries, creates the printer device and creates the
        /// instance, all under _locker so that concurrent first reads do the setup once. Later
        /// reads skip the lock body's work and return the stored instance.
        /// </summary>
        public static CyroviaReactNativeSDKHelper Instance
        {
            get
            {
                lock (_locker)
                {
                    // _initialized is set only after all three steps have run, so if device
                    // creation throws, the next read of Instance retries the whole setup.
                    if (!_initialized)
                    {
                        InitDevInfoCollection();
                        // MposDeviceType is never reassigned in this class, so the device created
                        // here is always a printer controller. The print methods still check its
                        // type with "is" before casting.
                        MposDeviceObj = new MPosDeviceFactoryImplementation().createDevice(MposDeviceType);
                        MposUwpApiWrapper = new CyroviaReactNativeSDKHelper();
                        _initialized = true;
                    }
                }

                return MposUwpApiWrapper;
            }
        }

        /// <summary>
        /// Holds the singleton. Instance assigns it, and Claim writes DeviceClaimed through it.
        /// </summary>
        public static CyroviaReactNativeSDKHelper MposUwpApiWrapper { get; private set; } = null;

        /// <summary>
        /// The shared controller that every device call goes through. It is null until Instance
        /// first runs, which is why the print paths test it for null.
        /// </summary>
        public static MPosControllerDevices MposDeviceObj { get; private set; } = null;

        public static MPosDeviceType MposDeviceType { get; private set; } = MPosDeviceType.MPOS_DEVICE_PRINTER;

        /// <summary>
        /// Set only by SetDeviceEnable, which requires DeviceClaimed. Release resets it. Almost
        /// every device operation checks it first.
        /// </summary>
        public bool DeviceEnable { get; private set; } = false;

        /// <summary>
        /// Becomes true only after a successful openService in Claim, and goes back to false in
        /// Release.
        /// </summary>
        public bool DeviceClaimed { get; private set; } = false;

        public static string CodePage { get; private set; } = "WPC1252";

        /// <summary>
        /// Name of the entry file inside ApplicationData.Current.LocalFolder. InitDevInfoCollection
        /// reads it and AddEntry rewrites it.
        /// </summary>
        public static string XmlFileName { get; private set; } = "DeviceEntry.xml";

        /// <summary>
        /// A count of one lets only one Claim open the service at a time. No other method waits on
        /// it.
        /// </summary>
        private static SemaphoreSlim _printSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Device entries keyed by Name. Both the loader and AddEntry keep names unique, which is
        /// what lets Claim and AddEntry use Single() after an Any() check without throwing.
        /// </summary>
        private static ObservableCollection<DeviceEntry> _deviceEntryCollection = new ObservableCollection<DeviceEntry>();
        private static readonly object _locker = new object();
        /// <summary>
        /// Guarded by _locker in the Instance getter, and read and written nowhere else.
        /// </summary>
        private static bool _initialized = false;

        /// <summary>
        /// Initialize device information collection
        /// </summary>
        private static void InitDevInfoCollection()
        {
            // If the file does not exist, the method returns before clearing, so whatever entries
            // are already in memory are left untouched.
            if (System.IO.File.Exists(System.IO.Path.Combine(ApplicationData.Current.LocalFolder.Path, XmlFileName)) == false)
            {
                MPosDebug.WriteLine("InitDevInfoCollection : xml file not found");
                return;
            }

            // The collection is rebuilt from the file rather than merged with it, so entries that
            // are only in memory are dropped here.
            _deviceEntryCollection.Clear();

            try
            {
                using (XmlReader xReader = XmlReader.Create(System.IO.Path.Combine(ApplicationData.Current.LocalFolder.Path, XmlFileName)))
                {
                    // Slots 0, 1 and 2 hold the latest deviceName, interfaceType and address
                    // values. They are not reset between devices, so a device block that lacks a
                    // field reuses the value from the previous block.
                    string[] xmlDataArray = new string[3];
                    xReader.MoveToContent();

                    // Each start element is matched by name. Read() then steps onto its text node
                    // so that Value returns the element's content.
                    while (xReader.Read())
                    {
                        if (xReader.IsStartElement() == false)
                        {
                            continue;
                        }

                        switch (xReader.Name.Trim())
                        {
                            case "deviceName":
                                xReader.Read();
                                xmlDataArray[0] = xReader.Value.Trim();
                                break;
                            case "interfaceType":
                                xReader.Read();
                                xmlDataArray[1] = xReader.Value.Trim();
                                break;
                            // An entry is added only when "address" is reached, using the two
                            // values read before it. For that reason address must come after
                            // deviceName and interfaceType in each device block, which is the
                            // order AddEntry writes.
                            case "address":
                                xReader.Read();
                                xmlDataArray[2] = xReader.Value.Trim();
                                MPosDebug.WriteLine("InitDevInfoCollection : XML DATA = " + xmlDataArray[0] + " " + xmlDataArray[1] + " " + xmlDataArray[2]);

                                // When the file holds the same name twice, the first block wins
                                // and later ones are skipped. For example, two blocks named "P1"
                                // with addresses A and B leave a single "P1" entry with address A.
                                if (_deviceEntryCollection.Any(x => x.Name == xmlDataArray[0]) == false)
                                {
                                    _deviceEntryCollection.Add(new DeviceEntry()
                                    {
                                        Name = xmlDataArray[0],
                                        InterfaceType = xmlDataArray[1],
                                        Address = xmlDataArray[2]
                                    });
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse or I/O errors are only logged. Entries added before the error stay in the
                // collection and the method returns normally.
                MPosDebug.WriteLine("InitDevInfoCollection : ex = " + ex);
            }

            MPosDebug.WriteLine("InitDevInfoCollection : Count = " + _deviceEntryCollection.Count.ToString());
        }

        /// <summary>
        /// Opens no connection. It only confirms that an entry with the trimmed name exists,
        /// loading the file first if the list is empty. For example, " P1 " succeeds when an entry
        /// named "P1" is present.
        /// </summary>
        public int Open(string deviceName)
        {
            MPosDebug.WriteLine("Open : deviceName = " + deviceName);

            // After Release has emptied the list, this reload is what makes the saved entries
            // visible again.
            if (_deviceEntryCollection.Count <= 0)
            {
                InitDevInfoCollection();
            }

            if (_deviceEntryCollection.Any(x => x.Name == deviceName.Trim()) == true)
            {
                return (int)MPosResultCode.MPOS_SUCCESS;
            }

            return (int)MPosResultCode.MPOS_FAIL_INVALID_DEVICE_NAME;
        }

        /// <summary>
        /// Looks up the entry by name, picks the transport from its interface type, and then, while
        /// holding _printSemaphore, selects the interface and the ESC/POS command mode and opens
        /// the service with the given timeout. On success it also sets the text encoding and ASB
        /// before marking the device claimed. It does not set DeviceEnable, so the caller must
        /// still call SetDeviceEnable(true) before printing.
        /// </summary>
        public async Task<int> Claim(string deviceName, uint timeout = (uint)MPosTimeout.MPOS_POS_3SECS)
        {
            int result = (int)MPosResultCode.MPOS_FAIL;
            DeviceEntry deviceInfo;
            int selectInterface;

            MPosDebug.WriteLine("Claim : deviceName = " + deviceName + ", timeout =" + timeout);

            // The name is compared exactly as given, without trimming, and the list is not
            // reloaded here. A Claim made straight after Release, with no Open or AddEntry in
            // between, therefore returns MPOS_FAIL_NO_DEVICE_FOUND.
            if (!_deviceEntryCollection.Any(x => x.Name == deviceName))
            {
                MPosDebug.WriteLine("Claim : MPOS_FAIL_NO_DEVICE_FOUND");
                return (int)MPosResultCode.MPOS_FAIL_NO_DEVICE_FOUND;
            }
            deviceInfo = _deviceEntryCollection.Where(x => x.Name == deviceName).Single();
            MPosDebug.WriteLine("Claim : Address = " + deviceInfo.Address.Trim());
            MPosDebug.WriteLine("Claim : InterfaceType = " + deviceInfo.InterfaceType.Trim());

            // The interface type string selects the transport: "0" is USB, "1" and "2" are TCP/IP,
            // "3" and "4" are Bluetooth RFCOMM, and anything else fails. GetNetworkDevice labels
            // Wi-Fi "1", Ethernet "2" and Bluetooth "4", so entries saved from its output land on
            // the matching transport.
            selectInterface = (int)MPosCommInterface.MPOS_COMM_USB;

            switch (deviceInfo.InterfaceType.Trim())
            {
                case "0":
                    selectInterface = (int)MPosCommInterface.MPOS_COMM_USB;
                    break;
                case "1":
                case "2":
                    selectInterface = (int)MPosCommInterface.MPOS_COMM_TCPIP;
                    break;
                case "3":
                case "4":
                    selectInterface = (int)MPosCommInterface.MPOS_COMM_BTRFCOMM;
                    break;
                default:
                    MPosDebug.WriteLine("Claim : MPOS_FAIL_INVALID_INTERFACE");

                    return (int)MPosResultCode.MPOS_FAIL_INVALID_INTERFACE;
            }

            try
            {
                // WaitAsync sits inside the try, so the finally block always releases. If
                // openService or a later call throws, the semaphore is freed and the exception
                // reaches the caller.
                await _printSemaphore.WaitAsync();
                CyroviaReactNativeSDKHelper.MposDeviceObj.selectInterface(selectInterface, deviceInfo.Address.Trim());
                // The interface and command mode are set on the controller before openService,
                // because the service is opened with these settings.
                CyroviaReactNativeSDKHelper.MposDeviceObj.selectCommandMode((int)MPosCommMode.MPOS_COMMAND_ESCPOS);

                // result carries openService's code to the caller. On failure, DeviceClaimed is
                // left unchanged.
                result = await CyroviaReactNativeSDKHelper.MposDeviceObj.openService(timeout);
                if (result == (int)MPosResultCode.MPOS_SUCCESS)
                {
                    // The device's code page name comes back through the SetTextEncoding callback,
                    // which maps it to a character set and applies it to the controller.
                    await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).getCodePageName(SetTextEncoding);
                    await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).asbEnable(true);   // the printer raises statusUpdateEvent only with ASB on
                    // DeviceClaimed is set only after the encoding and ASB steps complete. If
                    // either of them throws, the flag stays false.
                    CyroviaReactNativeSDKHelper.MposUwpApiWrapper.DeviceClaimed = true;
                }
            }
            finally
            {
                _printSemaphore.Release();
            }

            return result;
        }

        /// <summary>
        /// Returns MPOS_FAIL without touching any state when the device object is null. Otherwise
        /// it closes the service with a timeout argument of 0, clears both flags and empties the
        /// entry list, whatever closeService returns.
        /// </summary>
        public async Task<int> Release()
        {
            int result = (int)MPosResultCode.MPOS_FAIL;

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                result = await CyroviaReactNativeSDKHelper.MposDeviceObj.closeService(0);

                DeviceEnable = false;
                DeviceClaimed = false;

                // The saved file is kept. Only the in-memory list is emptied, and Open and
                // AddEntry reload it from the file.
                _deviceEntryCollection.Clear();
            }

            return result;
        }

        /// <summary>
        /// Behaves exactly like Release.
        /// </summary>
        public async Task<int> Close()
        {
            return await Release();
        }

        /// <summary>
        /// Adds or replaces the entry with this name and then rewrites the whole XML file from the
        /// in-memory list. The list is loaded from the file first when it is empty, so that saving
        /// does not drop entries that exist only on disk.
        /// </summary>
        public async Task<int> AddEntry(string deviceName, string interfaceType, string address)
        {
            if (_deviceEntryCollection.Count <= 0)
            {
                InitDevInfoCollection();
            }

            // A matching name is removed before the add, so a repeated call for "P1" replaces its
            // interface type and address instead of adding a duplicate.
            if (_deviceEntryCollection.Any(x => x.Name == deviceName))
                _deviceEntryCollection.Remove(_deviceEntryCollection.Where(x => x.Name == deviceName).Single());

            // The in-memory list is changed before the file write. If writing fails, the method
            // returns MPOS_ERROR but the new entry stays in memory until the next reload.
            _deviceEntryCollection.Add(new DeviceEntry()
            {
                Name = deviceName,
                InterfaceType = interfaceType,
                Address = address
            });

            try
            {
                MPosDebug.WriteLine("AddEntry : LocalFolder.Path = " + ApplicationData.Current.LocalFolder.Path);

                StorageFolder _storageFolder = ApplicationData.Current.LocalFolder;
                // ReplaceExisting truncates the file, so the content written below is the complete
                // list and nothing from the previous file survives.
                StorageFile sampleFile = await _storageFolder.CreateFileAsync(CyroviaReactNativeSDKHelper.XmlFileName,
                    CreationCollisionOption.ReplaceExisting);

                using (IRandomAccessStream iRandomAccessStream = await sampleFile.OpenAsync(FileAccessMode.ReadWrite))
                {
                    Stream stream = iRandomAccessStream.AsStreamForWrite();
                    // Async = true is required for the FlushAsync call below. Indent only affects
                    // layout, and the reader ignores whitespace between elements.
                    XmlWriterSettings settings = new XmlWriterSettings() { Async = true, Indent = true };

                    MPosDebug.WriteLine("AddEntry : _deviceEntryCollection.Count = " + _deviceEntryCollection.Count.ToString());

                    using (XmlWriter xWriter = XmlWriter.Create(stream, settings))
                    {
                        // The layout is devices > device > deviceName, interfaceType, address. The
                        // address element is written last, which is the position
                        // InitDevInfoCollection relies on when it completes an entry.
                        xWriter.WriteStartDocument();
                        xWriter.WriteStartElement("devices");

                        foreach (DeviceEntry data in _deviceEntryCollection)
                        {
                            MPosDebug.WriteLine("AddEntry : DATA = " + data.Name + " " + data.InterfaceType + " " + data.Address);

                            xWriter.WriteStartElement("device");
                            xWriter.WriteElementString("deviceName", data.Name);
                            xWriter.WriteElementString("interfaceType", data.InterfaceType);
                            xWriter.WriteElementString("address", data.Address);
                            xWriter.WriteEndElement();
                        }

                        xWriter.WriteEndElement();
                        xWriter.WriteEndDocument();
                        xWriter.Flush();
                        await xWriter.FlushAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while creating, opening or writing the file ends here with
                // MPOS_ERROR. Only the exception message is logged.
                MPosDebug.WriteLine("AddEntry : ex = " + ex.Message);

                return (int)MPosResultCode.MPOS_ERROR;
            }

            return (int)MPosResultCode.MPOS_SUCCESS;
        }

        /// <summary>
        /// A mode equal to PrintTransactionMode.BEGIN sets the normal transaction. Any other value
        /// turns the transaction off. If the device is null or not a printer, MPOS_FAIL is
        /// returned.
        /// </summary>
        public async Task<int> TransactionPrint(int mode)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("TransactionPrint : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    if (mode == (int)PrintTransactionMode.BEGIN)
                    {
                        result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).setTransaction((int)MPosTransaction.MPOS_TRANSACTION_NORMAL);
                    }
                    else
                    {
                        result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).setTransaction((int)MPosTransaction.MPOS_TRANSACTION_OFF);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sends the caller's bytes to the printer as they are, and returns the controller's
        /// result, or MPOS_FAIL when the device is missing or not a printer.
        /// </summary>
        public async Task<int> DirectIO(byte[] data)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("directIO : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).directIO(data);
                }
            }

            return result;
        }

        /// <summary>
        /// Prints the string with a null second argument to printText, and returns the controller's
        /// result code.
        /// </summary>
        public async Task<int> PrintNormal(string data)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("PrintNormal : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).printText(data, null);
                }
            }

            return result;
        }

        /// <summary>
        /// Handles only PDF417 and QR code symbologies (plain and U variants). The symbol size
        /// comes from the fixed arguments in each call below, so the height, width and hriPosition
        /// parameters do not affect the printed code.
        /// </summary>
        public async Task<int> Print2dCode(string data, int symbology, int height, int width, int alignment, int hriPosition)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("Print2dCode : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            // From here on, the method returns MPOS_FAIL_INVALID_PARAM unless a supported
            // symbology reaches a printer controller.
            result = (int)MPosResultCode.MPOS_FAIL_INVALID_PARAM;

            MPosDebug.WriteLine("Print2dCode : symbology = " + symbology + " alignment = " + alignment + " hriPosition = " + hriPosition);

            // Maps the caller's negative alignment to the controller's zero-based value: -1
            // becomes 0, -2 becomes 1 and -3 becomes 2.
            alignment = (alignment * -1) - 1;
            // Same shift for the text position, offset by 11: -11 becomes 0, -12 becomes 1 and -13
            // becomes 2.
            hriPosition = (hriPosition * -1) - 11;

            // Both PDF417 variants print as MPOS_BCS_PDF417, and both QR variants print as
            // MPOS_BCS_2DQRCODE.
            switch ((UposCodeType)symbology)
            {
                case UposCodeType.PTR_BCS_PDF417:
                case UposCodeType.PTR_BCS_UPDF417:
                    if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                    {
                        result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).printPDF417(data, (int)MPosBCSPDF417Type.MPOS_BCS_PDF417, alignment, 0, 0, 3, 3, 48);
                    }
                    break;
                case UposCodeType.PTR_BCS_QRCODE:
                case UposCodeType.PTR_BCS_UQRCODE:
                    if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                    {
                        result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).printQRCode(data, (int)MPosBCS2DSymbology.MPOS_BCS_2DQRCODE, alignment, 3, 51);
                    }
                    break;
                default:
                    MPosDebug.WriteLine("Print2dCode : NOT SUPPORTED CODE");
                    return (int)MPosResultCode.MPOS_FAIL_INVALID_PARAM;
            }

            return result;
        }

        /// <summary>
        /// Prints 1D barcodes. Any symbology value at or above PTR_BCS_PDF417 is handed to
        /// Print2dCode, so one entry point covers both kinds.
        /// </summary>
        public async Task<int> PrintBarCode(string data, int symbology, int height, int width, int alignment, int hriPosition)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("PrintBarCode : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            // The hand-off happens before the alignment and text-position conversion, so
            // Print2dCode receives the caller's raw values and converts them once itself.
            if (symbology >= (int)UposCodeType.PTR_BCS_PDF417)
            {
                result = await Print2dCode(data, symbology, height, width, alignment, hriPosition);

                return result;
            }

            result = (int)MPosResultCode.MPOS_FAIL_INVALID_PARAM;

            MPosDebug.WriteLine("PrintBarCode : symbology = " + symbology + " alignment = " + alignment + " hriPosition = " + hriPosition);

            // Same mapping as in Print2dCode, for example alignment -2 becomes 1 and hriPosition
            // -13 becomes 2.
            alignment = (alignment * -1) - 1;
            hriPosition = (hriPosition * -1) - 11;

            switch ((UposCodeType)symbology)
            {
                // Parsed Code128 is sent as plain Code128. Data of even length gets "{C" in front,
                // so "123456" becomes "{C123456", while odd-length data such as "12345" is sent
                // unchanged.
                case UposCodeType.PTR_BCS_CODE128_PARSED:
                    symbology = (int)MPosBCSSymbology.MPOS_BCS_CODE128;

                    if ((data.Length % 2) == 0)
                        data = "{C" + data;
                    break;
                case UposCodeType.PTR_BCS_UPCA:
                case UposCodeType.PTR_BCS_UPCE:
                case UposCodeType.PTR_BCS_EAN8:
                case UposCodeType.PTR_BCS_EAN13:
                case UposCodeType.PTR_BCS_ITF:
                case UposCodeType.PTR_BCS_CODABAR:
                case UposCodeType.PTR_BCS_CODE39:
                case UposCodeType.PTR_BCS_CODE93:
                // These symbologies are passed to print1DBarcode with their value unchanged. Any
                // symbology not listed, including every value below PTR_BCS_PDF417 that is not
                // named here, fails with MPOS_FAIL_INVALID_PARAM.
                case UposCodeType.PTR_BCS_CODE128:
                    break;
                default:
                    MPosDebug.WriteLine("PrintBarCode : NOT SUPPORTED CODE");
                    return (int)MPosResultCode.MPOS_FAIL_INVALID_PARAM;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
            {
                result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).print1DBarcode(data, symbology, width, height, alignment, hriPosition);
            }

            return result;
        }

        /// <summary>
        /// Asks MPosImagePrintCommand to create an image file from the URL, then prints that file.
        /// MPOS_FAIL_URL_ERROR is returned when no file path comes back or the device is not a
        /// printer.
        /// </summary>
        public async Task<int> PrintBitmapWithURL(string uriString, int width, int alignment)
        {
            var result = (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("PrintBitmapWithURL : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            result = (int)MPosResultCode.MPOS_FAIL_URL_ERROR;

            MPosDebug.WriteLine("PrintBitmapWithURL : uriString = " + uriString);

            string fullPath = await MPosImagePrintCommand.createImageFileFromURL(uriString);
            if (!string.IsNullOrEmpty(fullPath))
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    // A positive width is passed through. Zero or a negative width falls back to
                    // MPOS_BITMAP_STANDARD. The alignment is shifted as in the barcode methods, so
                    // -1 becomes 0.
                    if (width > 0)
                    {
                        result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).printBitmapFile(fullPath, width, (alignment * -1) - 1, MPos.IMAGE_BRIGHTNESS_50, true, true);
                    }
                    else
                    {
                        result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).printBitmapFile(fullPath, (int)PrintBitmapWidth.MPOS_BITMAP_STANDARD, (alignment * -1) - 1, MPos.IMAGE_BRIGHTNESS_50, true, true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Decodes a base64 image in memory, scales it, converts the BGRA pixels into a raster
        /// command with getRleCmd and sends the command bytes through directIO. Invalid base64 or
        /// an undecodable image ends in the catch, which returns MPOS_FAIL_BITMAP_ERROR.
        /// </summary>
        public async Task<int> PrintBitmapWithBase64(string base64String, int width, int alignment)
        {
            // This starts at MPOS_SUCCESS and is replaced by directIO's result only when the
            // device is a printer controller.
            var result = (int)MPosResultCode.MPOS_SUCCESS;
            byte[] cmdData = null;
            BitmapDecoder bitmapDecoder = null;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("PrintBitmapWithBase64 : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            try
            {
                var stream = new InMemoryRandomAccessStream();
                using (var writer = new DataWriter(stream))
                {
                    writer.WriteBytes(Convert.FromBase64String(base64String));
                    await writer.StoreAsync();

                    // The stream position is rewound to 0 after StoreAsync so that the decoder
                    // reads the bytes from the start.
                    stream.Seek(0);
                    bitmapDecoder = await BitmapDecoder.CreateAsync(stream);
                    SoftwareBitmap softwareBitmap = await bitmapDecoder.GetSoftwareBitmapAsync();
                    MPosDebug.WriteLine("printBitmapWithBase64 : softwareBitmap.PixelHeight = " + softwareBitmap.PixelHeight);
                    MPosDebug.WriteLine("printBitmapWithBase64 : softwareBitmap.PixelWidth = " + softwareBitmap.PixelWidth);

                    BitmapTransform transform = null;
                    // A width of zero or less keeps the decoded size. A positive width sets the
                    // target width, and the height is scaled in integer arithmetic. For example,
                    // an 800x400 image with width 400 becomes 400x200, and with width 300 it
                    // becomes 300x150.
                    if (width <= 0)
                    {
                        transform = new BitmapTransform()
                        {
                            ScaledWidth = Convert.ToUInt32(softwareBitmap.PixelWidth),
                            ScaledHeight = Convert.ToUInt32(softwareBitmap.PixelHeight)
                        };
                    }
                    else
                    {
                        transform = new BitmapTransform()
                        {
                            ScaledWidth = (uint)width,
                            ScaledHeight = Convert.ToUInt32(softwareBitmap.PixelHeight * width / softwareBitmap.PixelWidth)   // keep the aspect ratio
                        };
                    }

                    // Pixels are requested as straight-alpha Bgra8 with EXIF orientation and color
                    // management turned off, so the converter receives four bytes per pixel at the
                    // transformed size.
                    PixelDataProvider pixelD = await bitmapDecoder.GetPixelDataAsync(
                        BitmapPixelFormat.Bgra8,
                        BitmapAlphaMode.Straight,
                        transform,
                        ExifOrientationMode.IgnoreExifOrientation,
                        ColorManagementMode.DoNotColorManage);

                    // The width and height passed to the converter are the transform's scaled
                    // values, which match the pixel buffer just produced. The alignment is shifted
                    // here as well, so -3 becomes 2.
                    cmdData = MPosImagePrintCommand.getRleCmd(pixelD.DetachPixelData(), transform.ScaledWidth, transform.ScaledHeight, (uint)PrintCommandInfo.BITMAP_STANDARD_INTERPOLATION_THRESHOLD, (alignment * -1) - 1, true, (int)BitmapConvertThreshold.MPOS_GRAY_COLOR_THRESHOLD);

                    if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                    {
                        result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).directIO(cmdData);
                    }
                }
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("printBitmapWithBase64 : ex = " + ex);
                // Exceptions from decoding, scaling, conversion or directIO all collapse into this
                // single code, and the exception is written to the debug log.
                result = (int)MPosResultCode.MPOS_FAIL_BITMAP_ERROR;
            }

            return result;
        }

        /// <summary>
        /// Copies the current entries into a new list, so adding to or removing from the returned
        /// list does not change the stored collection. The list is empty if nothing has been loaded
        /// or added yet.
        /// </summary>
        public IList<DeviceEntry> GetEntry()
        {
            List<DeviceEntry> deviceEntryList = new List<DeviceEntry>();

            if (_deviceEntryCollection.Count > 0)
            {
                foreach (DeviceEntry data in _deviceEntryCollection)
                {
                    deviceEntryList.Add(data);
                }
            }

            MPosDebug.WriteLine("GetEntry : Count = " + deviceEntryList.Count.ToString());

            return deviceEntryList;
        }

        /// <summary>
        /// Reports the flag only. It does not query the device.
        /// </summary>
        public bool GetDeviceEnable()
        {
            MPosDebug.WriteLine("GetDeviceEnable : DeviceEnable = " + DeviceEnable.ToString());

            return DeviceEnable;
        }

        /// <summary>
        /// Searches for Wi-Fi printers, or Ethernet printers when wireless is false, for
        /// searchTime, and returns the results as a JSON array string. An empty string is returned
        /// when the search fails or finds nothing.
        /// </summary>
        public async Task<string> GetNetworkDevice(bool wireless, int searchTime)
        {
            var returnString = "";

            MPosDebug.WriteLine("GetNetworkDevice : wireless = " + wireless + ", searchTime = " + searchTime);

            MposLookup mposLU = MPosLookupUtil.Current;
            MPosInterfaceType mposIfType = MPosInterfaceType.MPOS_INTERFACE_WIFI;

            if (wireless == false)
                mposIfType = MPosInterfaceType.MPOS_INTERFACE_ETHERNET;

            // refreshDevicesList runs the search. getDeviceList afterwards reads the results for
            // the same interface type.
            int result = await mposLU.refreshDevicesList((int)mposIfType, searchTime);
            if (result != (int)MPosResultCode.MPOS_SUCCESS)
            {
                return returnString;
            }

            ObservableCollection<MposConnectionInformation> deviceList = mposLU.getDeviceList((int)mposIfType);
            MPosDebug.WriteLine("GetNetworkDevice : deviceList.Count = " + deviceList?.Count.ToString());

            // Returning here for an empty list also keeps the trailing-comma trim below from
            // acting on a string that holds only "[".
            if (deviceList == null || deviceList.Count == 0)
            {
                return returnString;
            }

            // Each device becomes an object like {"interfacetype": "2","address":
            // "<ip>:<port>","devicename": "<name>"}. The interface type is written as a quoted
            // string and the name has trailing spaces removed.
            string jsonData = "";
            jsonData += "[";
            foreach (MposConnectionInformation networkDevInfo in deviceList)
            {
                MPosDebug.WriteLine("GetNetworkDevice : networkDevInfo.Name = " + networkDevInfo.Name);

                jsonData += "{\"interfacetype\": ";
                // The labels "1", "2" and "4" match the interface codes that Claim maps to TCP/IP
                // and Bluetooth, so a result can be stored with AddEntry and claimed directly.
                if (networkDevInfo.InterfaceType == MPosInterfaceType.MPOS_INTERFACE_WIFI)
                    jsonData += "\"1\"";
                else if (networkDevInfo.InterfaceType == MPosInterfaceType.MPOS_INTERFACE_ETHERNET)
                    jsonData += "\"2\"";
                else if (networkDevInfo.InterfaceType == MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH)
                    jsonData += "\"4\"";
                jsonData += ",";

                jsonData += "\"address\": ";

                jsonData += "\"";

                jsonData += networkDevInfo.IpAddress + ":" + networkDevInfo.PortNumber;

                jsonData += "\",";

                jsonData += "\"devicename\": ";

                jsonData += "\"";

                jsonData += networkDevInfo.Name.TrimEnd();

                jsonData += "\"";

                jsonData += "},";
            }

            // Every object ends with a comma, so the final character is dropped before the array
            // is closed. For example, "[{...},{...}," becomes "[{...},{...}]".
            jsonData = jsonData.Substring(0, jsonData.Length - 1);
            jsonData += "]";

            MPosDebug.WriteLine("GetNetworkDevice : jsonData = " + jsonData);

            return jsonData;
        }

        /// <summary>
        /// Lists paired Bluetooth printers in the same JSON shape as GetNetworkDevice, with a fixed
        /// search time of 1. An empty string is returned when the search fails or finds nothing.
        /// </summary>
        public async Task<string> GetPairedDevice()
        {
            var returnString = "";

            MposLookup mposLU = MPosLookupUtil.Current;
            MPosInterfaceType mposIfType = MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH;

            int result = await mposLU.refreshDevicesList((int)mposIfType, 1);
            if (result != (int)MPosResultCode.MPOS_SUCCESS)
            {
                return returnString;
            }

            ObservableCollection<MposConnectionInformation> deviceList = mposLU.getDeviceList((int)mposIfType);
            MPosDebug.WriteLine("GetPairedDevice : deviceList.Count = " + deviceList?.Count.ToString());

            if (deviceList == null || deviceList.Count == 0)
            {
                return returnString;
            }


            string jsonData = "";
            jsonData += "[";
            foreach (MposConnectionInformation networkDevInfo in deviceList)
            {
                // Differs from the network listing: interfacetype is the number 4 without quotes,
                // the address is the device's Address with no port, and the name is written
                // without trimming.
                jsonData += "{\"interfacetype\": 4";
                jsonData += ",";

                jsonData += "\"address\": ";

                jsonData += "\"";

                jsonData += networkDevInfo.Address;

                jsonData += "\",";

                jsonData += "\"devicename\": ";

                jsonData += "\"";

                jsonData += networkDevInfo.Name;

                jsonData += "\"";
            
                jsonData += "},";
            }

            jsonData = jsonData.Substring(0, jsonData.Length - 1);
            jsonData += "]";

            MPosDebug.WriteLine("GetPairedDevice : jsonData = " + jsonData);

            return jsonData;
        }

        /// <summary>
        /// Returns the printer's status bits as an int after reworking them, or a failure code when
        /// the device is disabled, missing or not a printer. A caller cannot always tell a status
        /// value from a result code by the number alone.
        /// </summary>
        public async Task<int> GetPrinterStatus()
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            MPosDebug.WriteLine("GetPrinterStatus : START");

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("GetPrinterStatus : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    uint status = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).checkPrinterStatus();

                    MPosDebug.WriteLine("GetPrinterStatus : status = 0x" + ((int)status).ToString("X2"));

                    // A printer error is reported under the generic MPOS_STATUS_ERROR bit instead:
                    // the specific bit is cleared and the generic one is set.
                    if ((status & (uint)MPosStatusCode.MPOS_STATUS_PRINTER_ERROR) != 0)
                    {
                        MPosDebug.WriteLine("GetPrinterStatus : MPOS_STATUS_PRINTER_ERROR");

                        status = status & ~(uint)MPosStatusCode.MPOS_STATUS_PRINTER_ERROR;
                        status = status | (uint)MPosStatusCode.MPOS_STATUS_ERROR;
                    }

                    // Both drawer bits are removed from the returned value, so drawer state never
                    // shows up in this method's result.
                    if ((status & (uint)MPosStatusCode.MPOS_STATUS_DRAWER_LOW) != 0)
                    {
                        MPosDebug.WriteLine("GetPrinterStatus : MPOS_STATUS_DRAWER_LOW");

                        status = status & ~(uint)MPosStatusCode.MPOS_STATUS_DRAWER_LOW;
                    }

                    if ((status & (uint)MPosStatusCode.MPOS_STATUS_DRAWER_HIGH) != 0)
                    {
                        MPosDebug.WriteLine("GetPrinterStatus : MPOS_STATUS_DRAWER_HIGH");

                        status = status & ~(uint)MPosStatusCode.MPOS_STATUS_DRAWER_HIGH;
                    }

                    // The unsigned status is cast to int. Other status bits pass through
                    // unchanged.
                    result = (int)status;
                }
            }

            MPosDebug.WriteLine("GetPrinterStatus : result = " + result.ToString());


            MPosDebug.WriteLine("GetPrinterStatus : END");

            return result;
        }

        /// <summary>
        /// Only QUERY_PRINTER_STATUS does real work. DEVICE_POWER_OFF and INTERNAL_PROCESS_CHECK
        /// return MPOS_ERROR, and any other level returns MPOS_FAIL.
        /// </summary>
        public async Task<int> CheckHealth(int level)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("CheckHealth : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    switch (level)
                    {
                        case (int)HealthCheckLevel.DEVICE_POWER_OFF:
                            result = (int)MPosResultCode.MPOS_ERROR;
                            break;
                        case (int)HealthCheckLevel.QUERY_PRINTER_STATUS:
                            {
                                string printData = "CheckHealth: ";
                                uint status = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).checkPrinterStatus();
                                // A single condition is reported, checked in this order: cover
                                // open, then paper empty, then near end, then printer error. With
                                // both the cover-open and paper-empty bits set, the text is "Cover
                                // Open".
                                if ((status & (uint)MPosStatusCode.MPOS_STATUS_COVER_OPEN) != 0)
                                    printData += "Cover Open";
                                else if ((status & (uint)MPosStatusCode.MPOS_STATUS_PAPER_EMPTY) != 0)
                                    printData += "Paper Empty";
                                else if ((status & (uint)MPosStatusCode.MPOS_STATUS_PAPER_NEAR_END) != 0)
                                    printData += "Near End";
                                else if ((status & (uint)MPosStatusCode.MPOS_STATUS_PRINTER_ERROR) != 0)
                                    printData += "Error";
                                else
                                    printData += "Successful";
                                printData += "\r\n";

                                // The result is printed on the receipt, for example "CheckHealth:
                                // Paper Empty" followed by CR LF, and the method returns
                                // PrintNormal's result instead of the status.
                                result = await PrintNormal(printData);
                            }
                            break;
                        case (int)HealthCheckLevel.INTERNAL_PROCESS_CHECK:
                            result = (int)MPosResultCode.MPOS_ERROR;
                            break;
                        default:
                            result = (int)MPosResultCode.MPOS_FAIL;
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Converts a CharacterSetCode value to the matching MPosCharacterSetCode and applies it to
        /// the printer's text encoding.
        /// </summary>
        public int SetCharacterSet(int characterSet)
        {
            MPosDebug.WriteLine("SetCharacterSet : START");

            MPosDebug.WriteLine("SetCharacterSet : characterSet = " + characterSet.ToString());

            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("SetCharacterSet : MPOS_FAIL_DEVICE_DISABLE");
                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            // Values that match no case fall through unchanged and are passed to setTextEncoding
            // as given.
            switch (characterSet)
            {
                case (int)CharacterSetCode.USA_CAN_PA85:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_437_USA;
                    break;
                case (int)CharacterSetCode.MULTILANGUAL_PC850:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_850_MULTI;
                    break;
                case (int)CharacterSetCode.PORTUGAL_PC860:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_860_PORT;
                    break;
                case (int)CharacterSetCode.CANADIAN_FRENCH_PC863:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_863_FRCA;
                    break;
                case (int)CharacterSetCode.NORDIC_PC865:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_865_NORD;
                    break;
                case (int)CharacterSetCode.WEST_EUROPE_WINDOWS1252:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_1252_WEST;
                    break;
                case (int)CharacterSetCode.RUSSIA_PC866:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_866_RUSS;
                    break;
                case (int)CharacterSetCode.CENTRAL_EUROPE_PC852:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_852_CENT;
                    break;
                case (int)CharacterSetCode.MULTILANGUAL_PC858:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_858_MULTIE;
                    break;
                case (int)CharacterSetCode.ISRAEL_PC862:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_862_ISRLHEB;
                    break;
                case (int)CharacterSetCode.JAPANESE_KATAKANA:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_8411_KANA;
                    break;
                case (int)CharacterSetCode.JAPANESE_JIS_0x201:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_8414_JAPN201;
                    break;
                case (int)CharacterSetCode.JAPANESE_JIS_0x208:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_8416_JAPN208;
                    break;
                case (int)CharacterSetCode.JAPANESE_JIS_0x212:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_8418_JAPN212;
                    break;
                case (int)CharacterSetCode.JAPANESE_SHIFT_JIS:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_8442_JAPN_SHIFT;
                    break;
                case (int)CharacterSetCode.GREECE_WINDOWS1253:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_1253_GREK;
                    break;
                case (int)CharacterSetCode.TURKEY_WINDOWS1254:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_1254_TURK;
                    break;
                case (int)CharacterSetCode.ESTONIA_LATIN_WINDOWS1257:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_1257_ESTO;
                    break;
                case (int)CharacterSetCode.RUSSIA_WINDOWS1251:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_1251_RUSS;
                    break;
                case (int)CharacterSetCode.THAI_CP874:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_7065_THAI;
                    break;
                case (int)CharacterSetCode.GREEK_737:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_737_GRK;
                    break;
                case (int)CharacterSetCode.BALTIC_RIM_775:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_775_LATINR;
                    break;
                case (int)CharacterSetCode.WEST_EUROPE_WINDOWS1255:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_1255_HEBR;
                    break;
                case (int)CharacterSetCode.RUSSIA_855:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_855_CYRIL;
                    break;
                case (int)CharacterSetCode.TURKEY_857:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_857_TURK;
                    break;
                case (int)CharacterSetCode.GREEK_928:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_928_GREK;
                    break;
                case (int)CharacterSetCode.VIETNAM_WINDOWS1258:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_1258_VIET;
                    break;
                case (int)CharacterSetCode.CENTRAL_EUROPE_WINDOWS1250:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_1250_EAST;
                    break;
                case (int)CharacterSetCode.TCVN_3_1:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_3031_TCVN3A;
                    break;
                case (int)CharacterSetCode.TCVN_3_2:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_3032_TCVN3B;
                    break;
                case (int)CharacterSetCode.KOREA_KS5601:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_949_KOREA;
                    break;
                case (int)CharacterSetCode.CHINA_GB2312:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_936_CHINA;
                    break;
                case (int)CharacterSetCode.CHINA_BIG5:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_950_BIG5;
                    break;
                case (int)CharacterSetCode.JAPANESE_SHIFT_JIS_2:
                    characterSet = (int)MPosCharacterSetCode.CHARSET_932_JAPN_SHIFT;
                    break;
            }


            // setTextEncoding is called synchronously here, and its return value becomes the
            // result. MPOS_FAIL is returned when the device is missing or not a printer.
            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    result = ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).setTextEncoding(characterSet);
                }
            }


            MPosDebug.WriteLine("SetCharacterSet : END");


            return result;
        }

        /// <summary>
        /// Claim passes this method as the callback for getCodePageName. It maps the code page name
        /// reported by the device to a character set and applies it, without returning a result to
        /// Claim.
        /// </summary>
        private void SetTextEncoding(string codepage)
        {
            MPosDebug.WriteLine("SetTextEncoding : START");

            MPosDebug.WriteLine("SetTextEncoding : codepage = " + codepage);

            // Windows-1252 is used when no pattern below matches the name.
            int characterSet = (int)MPosCharacterSetCode.CHARSET_1252_WEST;
            // Matching uses substring search and the first hit wins, so a name that contains two
            // of these tokens resolves to whichever is tested earlier. For example, "WPC1251"
            // selects CHARSET_1251_RUSS.
            if (codepage.IndexOf("PC437") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_437_USA;
            else if (codepage.IndexOf("PC850") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_850_MULTI;
            else if (codepage.IndexOf("PC852") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_852_CENT;
            else if (codepage.IndexOf("PC855") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_855_CYRIL;
            else if (codepage.IndexOf("PC857") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_857_TURK;
            else if (codepage.IndexOf("PC858") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_858_MULTIE;
            else if (codepage.IndexOf("PC860") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_860_PORT;
            else if (codepage.IndexOf("PC862") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_862_ISRLHEB;
            else if (codepage.IndexOf("PC863") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_863_FRCA;
            else if (codepage.IndexOf("PC864") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_864_ARABIC;
            else if (codepage.IndexOf("PC865") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_865_NORD;
            else if (codepage.IndexOf("PC866") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_866_RUSS;
            else if (codepage.IndexOf("PC737") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_737_GRK;
            else if (codepage.IndexOf("PC775") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_775_LATINR;
            else if (codepage.IndexOf("PC928") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_928_GREK;
            else if (codepage.IndexOf("WPC1250") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_1250_EAST;
            else if (codepage.IndexOf("WPC1251") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_1251_RUSS;
            else if (codepage.IndexOf("WPC1252") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_1252_WEST;
            else if (codepage.IndexOf("WPC1253") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_1253_GREK;
            else if (codepage.IndexOf("WPC1254") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_1254_TURK;
            else if (codepage.IndexOf("WPC1255") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_1255_HEBR;
            else if (codepage.IndexOf("WPC1256") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_1256_ARAB;
            else if (codepage.IndexOf("WPC1257") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_1257_ESTO;
            else if (codepage.IndexOf("WPC1258") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_1258_VIET;
            else if (codepage.IndexOf("FARSI") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_7065_THAI;
            else if (codepage.IndexOf("KHMER") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_7066_KHMER;
            else if (codepage.IndexOf("THAI11") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_8411_KANA;
            else if (codepage.IndexOf("THAI14") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_8414_JAPN201;
            else if (codepage.IndexOf("THAI16") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_8416_JAPN208;
            else if (codepage.IndexOf("THAI18") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_8418_JAPN212;
            else if (codepage.IndexOf("THAI42") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_8442_JAPN_SHIFT;
            else if (codepage.IndexOf("TCVN-3(1)") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_3031_TCVN3A;
            else if (codepage.IndexOf("TCVN-3(2)") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_3032_TCVN3B;
            else if (codepage.IndexOf("VISCII") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_3033_VISCII;
            else if (codepage.IndexOf("KATAKANA") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_932_JAPN_SHIFT;
            else if (codepage.IndexOf("KS5601") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_949_KOREA;
            else if (codepage.IndexOf("BIG5") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_950_BIG5;
            else if (codepage.IndexOf("GB2312") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_936_CHINA;
            else if (codepage.IndexOf("SHIFT-JIS") >= 0)
                characterSet = (int)MPosCharacterSetCode.CHARSET_932_JAPN_SHIFT;

            // The result of setTextEncoding is discarded because the callback has no way to report
            // it.
            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).setTextEncoding(characterSet);
                }
            }

            MPosDebug.WriteLine("SetTextEncoding : END");
        }

        /// <summary>
        /// Modes 2 and 3 are both sent to setPagemode as 0, and every other mode value is passed
        /// through unchanged. The controller's result is returned.
        /// </summary>
        public async Task<int> PageModePrint(int mode)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("PageModePrint : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    result = await ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).setPagemode((mode == 2 || mode == 3) ? 0 : mode);   // UPOS PTR_PM_PRINT_SAVE/NORMAL: print and leave
                }
            }

            return result;
        }

        /// <summary>
        /// Changes only the local flag and makes no device call. It fails with
        /// MPOS_FAIL_NOT_CLAIMED before a successful Claim, and it can also set the flag to false,
        /// which blocks the print methods again.
        /// </summary>
        public int SetDeviceEnable(bool enable)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceClaimed == false)
            {
                result = (int)MPosResultCode.MPOS_FAIL_NOT_CLAIMED;

                MPosDebug.WriteLine("SetDeviceEnable : MPOS_FAIL_NOT_CLAIMED");

                return result;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                // With a null device object, the flag is left as it was and MPOS_FAIL is returned.
                DeviceEnable = enable;
                result = (int)MPosResultCode.MPOS_SUCCESS;
            }
            MPosDebug.WriteLine("SetDeviceEnable : DeviceEnable = " + DeviceEnable.ToString());

            return result;
        }

        /// <summary>
        /// Sets the page-mode print area to the given origin and size through a synchronous
        /// controller call, and returns that call's code.
        /// </summary>
        public async Task<int> SetPageModePrintArea(int x, int y, int width, int height)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("SetPageModePrintArea : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    result = ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).setPagemodePrintArea(x, y, width, height);
                }
            }

            return result;
        }

        /// <summary>
        /// Passes the direction value straight to setPagemodeDirection and returns its code.
        /// </summary>
        public async Task<int> SetPageModePrintDirection(int direction)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("SetPageModePrintDirection : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                {
                    result = ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).setPagemodeDirection(direction);
                }
            }

            return result;
        }

        /// <summary>
        /// Moves only the vertical position. The horizontal argument is
        /// MPOS_PAGEMODE_USE_CURRENT_POSITION, so x stays where it is.
        /// </summary>
        public async Task<int> SetPageModeVerticalPosition(int y)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("SetPageModeVerticalPosition : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                    result = ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).setPagemodePosition((int)MPosPagemodePrintPosition.MPOS_PAGEMODE_USE_CURRENT_POSITION, y);
            }

            return result;
        }

        /// <summary>
        /// Mirror of the vertical setter: x is applied and y keeps its current position.
        /// </summary>
        public async Task<int> SetPageModeHorizontalPosition(int x)
        {
            var result = (int)MPosResultCode.MPOS_FAIL;

            if (DeviceEnable == false)
            {
                MPosDebug.WriteLine("SetPageModeHorizontalPosition : MPOS_FAIL_DEVICE_DISABLE");

                return (int)MPosResultCode.MPOS_FAIL_DEVICE_DISABLE;
            }

            if (CyroviaReactNativeSDKHelper.MposDeviceObj != null)
            {
                if (CyroviaReactNativeSDKHelper.MposDeviceObj is MPosControllerPrinter)
                    result = ((MPosControllerPrinter)CyroviaReactNativeSDKHelper.MposDeviceObj).setPagemodePosition(x, (int)MPosPagemodePrintPosition.MPOS_PAGEMODE_USE_CURRENT_POSITION);
            }

            return result;
        }
    }
}
