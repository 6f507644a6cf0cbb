/*
 * Turns drawing requests into label printer commands and writes them to the device through the
 * shared connection. Each method first returns MPOS_FAIL_NO_OPEN when the device is not open, then
 * checks or clamps its arguments, builds the command bytes, adds CR LF and sends them with
 * writeAsync on DeviceID. Block and 1D barcode requests become ASCII text commands with
 * comma-separated fields. An image is decoded from Base64, scaled, and handed to
 * MPosImagePrintCommand, which builds the binary command. The methods keep no state between calls,
 * so once the device is open they can be called in any order.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;


using System.Linq;

using Windows.Storage;
using Windows.Storage.Streams;

using Windows.Graphics.Imaging;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        /// <summary>
        /// Returns 0 only when every byte of the built command was written. Otherwise it returns
        /// MPOS_FAIL, or MPOS_FAIL_NO_OPEN when the device is closed. Any exception inside the try,
        /// such as malformed Base64 or bytes no decoder recognises, is logged and the call ends as
        /// MPOS_FAIL.
        /// </summary>
        public async Task<int> drawImageWithBase64(string base64String, int xPos, int yPos, int width, int threshold, int ditheringType, int compressType)
        {
            int ret = MPosResult.MPOS_FAIL;

            MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : START");
            MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : threshold = {threshold}, xPos = {xPos}, yPos = {yPos}, width = {width}");
            // A null base64String throws here, before the try, so the caller gets an exception
            // rather than MPOS_FAIL.
            MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : compressType = {compressType}, base64String.Length = {base64String.Length}, ditheringType = {ditheringType}");
            if (IsOpen == false)
            {
                MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            try
            {
                var randomAccessStream = new InMemoryRandomAccessStream();
                // The decoded bytes go into an in-memory stream first, because BitmapDecoder reads
                // from a random access stream and not from a byte array.
                using (var dataWriter = new DataWriter(randomAccessStream))
                {
                    MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : FromBase64String");
                    dataWriter.WriteBytes(Convert.FromBase64String(base64String));

                    MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : StoreAsync");
                    // StoreAsync commits the buffered bytes to the stream; until it runs, the
                    // decoder would find the stream empty.
                    await dataWriter.StoreAsync();

                    MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : CreateAsync");
                    // Writing leaves the position at the end of the stream, so it is rewound;
                    // otherwise the decoder would have nothing to read.
                    randomAccessStream.Seek(0);
                    var ImageDecoder = await BitmapDecoder.CreateAsync(randomAccessStream);
                    // This bitmap is only used to log the dimensions; the pixels sent to the
                    // printer come from GetPixelDataAsync below.
                    var ImageBitmap = await ImageDecoder.GetSoftwareBitmapAsync();
                    
                    MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : PixelHeight = {ImageBitmap.PixelHeight}, PixelWidth = {ImageBitmap.PixelWidth}");
                    
                    byte[] dataToPrinter = null;
                    
                    uint resizeWidth   = 0;
                    uint resizeHeight  = 0;
                   
                    // A negative width keeps the image's own size. Otherwise the height is scaled
                    // by the same ratio using unsigned integer division, e.g. an 800x600 image
                    // with width 400 gives 600*400/800 = 300.
                    if ((width == -2) || (width < 0))
                    {
                        resizeWidth = ImageDecoder.PixelWidth;
                        resizeHeight= ImageDecoder.PixelHeight;
                    }
                    else
                    {
                        resizeWidth  = (uint)width;
                        resizeHeight = ((ImageDecoder.PixelHeight * resizeWidth) / ImageDecoder.PixelWidth);
                    }
                    
                    var transform = new BitmapTransform()
                    {
                        ScaledWidth = resizeWidth,
                        ScaledHeight = resizeHeight
                    };
                    
                    MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : PixelWidth = {ImageDecoder.PixelWidth}, PixelHeight = {ImageDecoder.PixelHeight}");
                    MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : resizeWidth = {resizeWidth}, resizeHeight = {resizeHeight}");
                    // Pixels come back as four bytes each in BGRA order at the scaled size. EXIF
                    // rotation and colour profiles are ignored.
                    var image = await ImageDecoder.GetPixelDataAsync(BitmapPixelFormat.Bgra8,
                                                                      BitmapAlphaMode.Straight,
                                                                      transform,
                                                                      ExifOrientationMode.IgnoreExifOrientation,
                                                                      ColorManagementMode.DoNotColorManage);
                    
                    if (image != null)
                    {
                        bool isDithering = true;

                        // Only ditheringType 0 turns dithering off; every other value turns it on.
                        // threshold is passed to the builder unchanged.
                        if (ditheringType == 0) isDithering = false;
                        
                        // compressType 1 selects getLabelRleCmd, 2 selects getLabelLZMACmd, and
                        // any other value falls back to getLabelLDCmd. All three get the same
                        // pixels, position, scaled size and flags.
                        if (compressType == 1)
                        {
                            dataToPrinter = MPosImagePrintCommand.getLabelRleCmd(image.DetachPixelData(), (UInt32)xPos, (UInt32)yPos, transform.ScaledWidth, transform.ScaledHeight, 50, isDithering, threshold);
                        }
                        else if (compressType == 2)
                        {
                            dataToPrinter = MPosImagePrintCommand.getLabelLZMACmd(image.DetachPixelData(), (UInt32)xPos, (UInt32)yPos, transform.ScaledWidth, transform.ScaledHeight, 50, isDithering, threshold);
                        }
                        else
                        {
                            dataToPrinter = MPosImagePrintCommand.getLabelLDCmd(image.DetachPixelData(), (UInt32)xPos, (UInt32)yPos, transform.ScaledWidth, transform.ScaledHeight, 50, isDithering, threshold);
                        }

                        // If the builder returns null, nothing is sent and ret stays MPOS_FAIL.
                        if (dataToPrinter != null)
                        {
                            byte[] dataToSend = MPosByteArrayHelper.concat(dataToPrinter, (Encoding.ASCII.GetBytes("\r\n")));
                            int writenBytes   = await _MPosConnection.writeAsync(DeviceID, dataToSend, true, true, 3000);

                            MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : written bytes = {writenBytes}, dataToSend = {dataToSend.Length}");

                            // Here a partial write counts as a failure, unlike drawBlock and
                            // drawBarcode1D, which accept any positive byte count.
                            if (writenBytes == dataToSend.Length) ret = 0;
                            dataToSend = null;
                        }
                    }
                    
                    //	Dispose
                    ImageDecoder = null;
                    ImageBitmap = null;
                    dataToPrinter = null;
                    
                    transform = null;
                    image = null;
                }
                
                //	Dispose
                randomAccessStream = null;
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine($"LabelPrinterImplementation drawImageWithBase64 : ex = {ex.Message}");
            }
            
            return ret;
        }

        /// <param name="startPosX">線/面開始位置(X座標)</param>
        /// <param name="startPosY">線/面開始位置(Y座標)</param>
        /// <param name="endPosX">線/面終了位置(X座標)</param>
        /// <param name="endPosY">線/面終了位置(Y座標)</param>
        /// <param name="option">線/面属性</param>
        /// <param name="thickness">線/面太さ[dot]</param>
        public async Task<int> drawBlock(int startPosX, int startPosY, int endPosX, int endPosY, char option, int thickness)
        {
            // Returns MPOS_SUCCESS when writeAsync reports at least one byte written and MPOS_FAIL
            // otherwise. It returns MPOS_FAIL_NO_OPEN when the device is closed, and
            // MPOS_FAIL_INVALID_PARAMETER when option is not a block option.
            int ret = MPosResult.MPOS_FAIL;

            MPosDebug.WriteLine($"LabelPrinterImplementation drawBlock : START");
            MPosDebug.WriteLine($"LabelPrinterImplementation drawBlock : startPosX = {startPosX}, startPosY = {startPosY}");
            MPosDebug.WriteLine($"LabelPrinterImplementation drawBlock : endPosX = {endPosX}, endPosY = {endPosY}, option = {option}, thickness = {thickness}");
            if (IsOpen == false)
            {
                MPosDebug.WriteLine($"LabelPrinterImplementation drawBlock : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine($"LabelPrinterImplementation drawBlock : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            
            // option is a char, so its character code is compared with the numeric values of
            // MPosLabelBlock. A character that matches no member is rejected before anything is
            // sent.
            bool IsValid = Enum.GetValues(typeof(MPosLabelBlock)).Cast<int>().Any(x => x == option);
            if (!IsValid)
            {
                MPosDebug.WriteLine($"LabelPrinterImplementation drawBlock : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine($"LabelPrinterImplementation drawBlock : END");

                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            
            // Negative coordinates are clamped to 0 rather than rejected; coordinates beyond the
            // label are not checked.
            if (startPosX < 0) startPosX = 0;
            if (startPosY < 0) startPosY = 0;
            if (endPosX   < 0) endPosX   = 0;
            if (endPosY   < 0) endPosY   = 0;
            
            // A thickness below 1 becomes 1. The thickness is only written for box and slope
            // blocks.
            if (thickness < 1) thickness = 1;

            // The command text is BD followed by the four coordinates, each ending in a comma,
            // then the option part.
            string cbData = "BD";
            cbData = cbData + startPosX.ToString()  + ",";
            cbData = cbData + startPosY.ToString()  + ",";
            cbData = cbData + endPosX.ToString()    + ",";
            cbData = cbData + endPosY.ToString()    + ",";

            MPosLabelBlock block = (MPosLabelBlock)option;

            switch (block)
            {
                case MPosLabelBlock.MPOS_LABEL_DRAW_BLOCK_OPTION_LINE_DELETE:
                case MPosLabelBlock.MPOS_LABEL_DRAW_BLOCK_OPTION_LINE_EXCLUSIVE_OR:
                case MPosLabelBlock.MPOS_LABEL_DRAW_BLOCK_OPTION_LINE_OVERWRITING:
                    {
                        // ToString on a char yields the character itself, not its numeric code, so
                        // the option is sent as a single character.
                        cbData = cbData + option.ToString();
                    }
                    break;
                    
                case MPosLabelBlock.MPOS_LABEL_DRAW_BLOCK_OPTION_BOX:
                case MPosLabelBlock.MPOS_LABEL_DRAW_BLOCK_OPTION_SLOPE:
                    {
                        // Box and slope add a comma and the thickness. For example, start 10,20,
                        // end 100,-5 and thickness 0 give BD10,20,100,0, then the option
                        // character, then ,1.
                        cbData = cbData + option.ToString() + ",";
                        cbData = cbData + thickness.ToString();
                    }
                    break;
            }

            // The text is encoded as ASCII, with CR LF added to end the command.
            var writenBytes = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(cbData + "\r\n"), true, true, 3000);

            MPosDebug.WriteLine($"PrinterImplementation drawBlock : written bytes = {writenBytes}");
            MPosDebug.WriteLine($"PrinterImplementation drawBlock : END");

            ret = writenBytes > 0 ? MPosResult.MPOS_SUCCESS : MPosResult.MPOS_FAIL;

            return ret;
        }

        /// <param name="data">バーコードの情報・符号化文字列</param>
        /// <param name="xPos">バーコード印刷開始位置(X座標)</param>
        /// <param name="yPos">バーコード印刷開始位置(Y座標)</param>
        /// <param name="barcodeType">バーコードタイプ</param>
        /// <param name="widthNarrow">バーコードの細いバーの横幅[dot]</param>
        /// <param name="widthWide">バーコードの太いバーの横幅[dot]</param>
        /// <param name="height">バーコードの高さ[dot]</param>
        /// <param name="hri">HRI印刷設定</param>
        /// <param name="quietZoneWidth">クワイエットゾーン（余白）の幅[dot]</param>
        /// <param name="rotation">回転方向</param>
        public async Task<int> drawBarcode1D(string data, int xPos, int yPos, int barcodeType, int widthNarrow, int widthWide, int height, int hri, int quietZoneWidth, int rotation)
        {
            // Returns MPOS_SUCCESS when writeAsync reports at least one byte written and MPOS_FAIL
            // otherwise. It returns MPOS_FAIL_NO_OPEN when the device is closed, and
            // MPOS_FAIL_INVALID_PARAMETER when hri, rotation or barcodeType is not a member of its
            // enum.
            int ret = MPosResult.MPOS_FAIL;

            MPosDebug.WriteLine($"LabelPrinterImplementation drawBarcode1D : START");
            MPosDebug.WriteLine($"LabelPrinterImplementation drawBarcode1D : data = {data}, xPos = {xPos}, yPos = {yPos}");
            MPosDebug.WriteLine($"LabelPrinterImplementation drawBarcode1D : barcodeType = {barcodeType}, widthNarrow = {widthNarrow}, widthWide = {widthWide}");
            MPosDebug.WriteLine($"LabelPrinterImplementation drawBarcode1D : height = {height}, hri = {hri}, quietZoneWidth = {quietZoneWidth}, rotation = {rotation}");
            if (IsOpen == false)
            {
                MPosDebug.WriteLine($"LabelPrinterImplementation drawBarcode1D : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine($"LabelPrinterImplementation drawBarcode1D : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            
            bool[] paramSetCheckArray = {true, true, true};
            
            // hri, rotation and barcodeType must each equal a value of their enum, and one
            // mismatch rejects the whole call. widthNarrow, widthWide and height are sent without
            // any check.
            paramSetCheckArray[0] = Enum.GetValues(typeof(MPosLabelHRI)).Cast<int>().Any(x => x == hri);
            paramSetCheckArray[1] = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);
            paramSetCheckArray[2] = Enum.GetValues(typeof(MPosLabel1dCodeType)).Cast<int>().Any(x => x == barcodeType);
            
            if (!paramSetCheckArray.All(x => x == true))
            {
                MPosDebug.WriteLine($"LabelPrinterImplementation drawBarcode1D : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine($"LabelPrinterImplementation drawBarcode1D : END");

                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            
            // Positions are clamped to 0, and the quiet zone is clamped to the range 0 to 20; for
            // example, a quietZoneWidth of 25 is sent as 20.
            if (xPos < 0) xPos = 0;
            if (yPos < 0) yPos = 0;
            
            if (quietZoneWidth < 0) quietZoneWidth = 0;
            if (quietZoneWidth > 20) quietZoneWidth = 20;
            
            string cbData = "B1";
            cbData = cbData + xPos.ToString() + ",";
            cbData = cbData + yPos.ToString() + ",";
            cbData = cbData + barcodeType.ToString() + ",";
            cbData = cbData + widthNarrow.ToString() + ",";
            cbData = cbData + widthWide.ToString() + ",";
            cbData = cbData + height.ToString() + ",";
            // rotation is written before hri, the reverse of their order in the parameter list.
            cbData = cbData + rotation.ToString() + ",";
            cbData = cbData + hri.ToString() + ",";
            cbData = cbData + quietZoneWidth.ToString() + ",";

            // This log line shows the command before the data is added on the next line.
            MPosDebug.WriteLine($"LabelPrinterImplementation drawBarcode1D : printCommand = {cbData}");
            // The data is wrapped in single quotes as it is. For data 123 at 5,-3 with narrow 2,
            // wide 4, height 50, rotation 0, hri 2 and quiet zone 25, the command is B15,0, then
            // the barcodeType number, then ,2,4,50,0,2,20,'123'.
            cbData = cbData + "'" + data + "'";
            
            // Encoding.ASCII replaces each character outside ASCII with a question mark, so such
            // characters in the data reach the printer changed.
            var writenBytes = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(cbData + "\r\n"), true, true, 3000);

            MPosDebug.WriteLine($"PrinterImplementation drawBarcode1D : written bytes = {writenBytes}");
            MPosDebug.WriteLine($"PrinterImplementation drawBarcode1D : END");

            // Any positive byte count counts as success, even if it is less than the full command
            // length.
            ret = writenBytes > 0 ? MPosResult.MPOS_SUCCESS : MPosResult.MPOS_FAIL;

            return ret;
        }
    }
}
