/*
 * Turns an image into a label printer command and sends it to the open device, taking the image
 * either from a file or from a Base64 string. drawImageFile picks a decoder by file extension,
 * loads the file through StorageFile and gets resized pixel data from
 * MPosImagePrintCommand.getResizedPixelData. drawImageWithBase64 decodes the bytes itself with
 * BitmapDecoder and scales them with a BitmapTransform. Both build a command with an
 * MPosImagePrintCommand label builder, append CR LF, and write it through the shared
 * _MPosConnection to DeviceID. Both require IsOpen and return 0 after a successful write, or an
 * MPosResult code otherwise.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// Implementation for LabelPrinter
    /// </summary>
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        /// <summary>
        /// Writes the bitmap image based on a specified file.
        /// </summary>
        /// <param name="filePath">Image file path</param>
        /// <param name="threshold">Threshold level that determines which range of colors to be
        /// replaced with white and which range of colors to be replaced with black. You can specify
        /// the values in numbers in the range of 1 to 255. The smaller the value, the darker the image becomes.
        /// </param>
        /// <param name="startPosX">Horizontal start position</param>
        /// <param name="startPosY">Vertical start position</param>
        /// <returns>result code</returns>
        public virtual async Task<int> drawImageFile(string filePath, int startPosX, int startPosY, int width, int threshold, int ditheringType, int compressType)
        {
            // These HRESULT values are compared against the caught exception's HResult, and only
            // these two let the exception propagate to the caller.
            const int E_ACCESSDENIED = -2147024891;   // 0x80070005
            const int E_FILENOTFOUND = -2147024894;     // 0x80070002

            // Please refer here to deal with specific return code from StorageFile.GetFileFromApplicationUriAsync API.
            // https://docs.microsoft.com/en-us/uwp/api/windows.storage.storagefile.getfilefromapplicationuriasync?view=winrt-22621

            int writtenBytes = MPosResult.MPOS_FAIL;

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : START");

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : filePath = " + filePath
                                + ", threshold = " + threshold
                                + ", startPosX = " + startPosX
                                + ", startPosY = " + startPosY);

            // A closed device returns before the path is even parsed, so no decoder is chosen and
            // no file is touched.
            if (!IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // Extension matching ignores case because the path is upper-cased first, so "logo.Png"
            // becomes "LOGO.PNG" and selects the PNG decoder. The upper-cased copy is used only
            // for this test, and the original path is used to open the file.
            string filePathCopy = filePath.ToUpper();
            Guid bitmapDecoderId;
            if (filePathCopy.EndsWith(".JPG")) bitmapDecoderId = BitmapDecoder.JpegDecoderId;
            else if (filePathCopy.EndsWith(".JPEG")) bitmapDecoderId = BitmapDecoder.JpegDecoderId;
            else if (filePathCopy.EndsWith(".GIF")) bitmapDecoderId = BitmapDecoder.GifDecoderId;
            else if (filePathCopy.EndsWith(".PNG")) bitmapDecoderId = BitmapDecoder.PngDecoderId;
            else if (filePathCopy.EndsWith(".BMP")) bitmapDecoderId = BitmapDecoder.BmpDecoderId;
            else
            {
                // An unknown extension throws instead of returning a result code, and because this
                // is outside the try block the exception reaches the caller as it is.
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_NOT_SUPPORTED_IMAGE_TYPE");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                throw new Exception("NOT SUPPORTED IMAGE TYPE");
            }

            // Only zero is rejected here, so negative widths are passed on to getResizedPixelData
            // unchanged.
            if (width == 0)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            try
            {
                StorageFile file = null;
                // This two-element buffer is handed to getResizedPixelData, and its entries are
                // then read as the width and height of monochromePixelData when the command is
                // built, so it must keep length two.
                uint[] originalSize = { 0, 0 };
                byte[] command = null;
                byte[] monochromePixelData = null;

                // The scheme test uses Contains, not StartsWith, so any path that holds one of
                // these URI prefixes is opened as an application URI. Every other path is opened
                // as a plain file system path.
                if (filePath.Contains("ms-appx:///") || filePath.Contains("ms-appdata:///") || filePath.Contains("ms-appx-web:///"))
                {
                    file = await StorageFile.GetFileFromApplicationUriAsync(new Uri(filePath));
                }
                else
                {
                    file = await StorageFile.GetFileFromPathAsync(filePath);
                }

                // Get resized image pixel data
                monochromePixelData = await MPosImagePrintCommand.getResizedPixelData(file, bitmapDecoderId, width, originalSize);

                // Any ditheringType other than 0 turns dithering on, so 1 and 2 both enable it.
                bool isDithering = true;

                if (ditheringType == 0) isDithering = false;

                // compressType picks the builder: 1 selects the RLE command and 2 the LZMA
                // command. Any other value, including 0 or a negative, falls back to
                // getLabelLDCmd. The literal 50 sits in the slot where drawImageWithBase64 passes
                // its brightness, which matches that method's default.
                if (compressType == 1) command = MPosImagePrintCommand.getLabelRleCmd(monochromePixelData, (uint)startPosX, (uint)startPosY, originalSize[0], originalSize[1], 50, isDithering, threshold);
                else if (compressType == 2) command = MPosImagePrintCommand.getLabelLZMACmd(monochromePixelData, (uint)startPosX, (uint)startPosY, originalSize[0], originalSize[1], 50, isDithering, threshold);
                else command = MPosImagePrintCommand.getLabelLDCmd(monochromePixelData, (uint)startPosX, (uint)startPosY, originalSize[0], originalSize[1], 50, isDithering, threshold);

                // If the builder returns null, nothing is written and writtenBytes stays
                // MPOS_FAIL.
                if (command != null)
                {
                    // The command is terminated with CR LF before it is sent.
                    byte[] dataToSend = MPosByteArrayHelper.concat(new byte[][]
                    {
                        command,
                        Encoding.ASCII.GetBytes("\r\n")
                    });

                    writtenBytes = await _MPosConnection.writeAsync(DeviceID, dataToSend, true, true, 3000);

                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : written bytes = " + writtenBytes);

                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");

                    // Any positive byte count is treated as success and mapped to 0, even if it is
                    // smaller than dataToSend.Length. Zero or a negative result becomes MPOS_FAIL.
                    if (writtenBytes > 0)
                        writtenBytes = 0;
                    else
                        writtenBytes = MPosResult.MPOS_FAIL;
                }

                // Drops the references to the file, the size buffer and the image data before the
                // method returns.
                file = null;

                originalSize = null;

                command = null;

                monochromePixelData = null;
            }
            catch (Exception ex)
            {
                int resultCode = ex.HResult;

                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : Exception Code = 0x" + resultCode.ToString("X2"));

                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : Exception = " + ex);

                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");

                // Access-denied and file-not-found errors are rethrown so the caller can tell them
                // apart. Any other exception is only logged, and the method falls through to
                // return writtenBytes, which is usually still MPOS_FAIL.
                if (resultCode == E_ACCESSDENIED)
                {
                    throw ex;
                }

                if (resultCode == E_FILENOTFOUND)
                {
                    throw ex;
                }
            }

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");

            return writtenBytes;
        }

        /// <summary>
        /// Writes the bitmap image based on a specified Base64 string with writeAsyncWithMPosCallback function
        /// </summary>
        /// <param name="base64String">Base64 format string of a bitmap image</param>
        /// <param name="xPos">Horizontal start position</param>
        /// <param name="yPos">Vertical start position</param>
        /// <param name="brightness">Brightness</param>
        /// <returns>result code</returns>
        public async Task<int> drawImageWithBase64(string base64String, int xPos, int yPos, int width, int brightness, bool isDithering, bool isCompress)
        {
            // The result stays MPOS_FAIL unless a complete write finishes, and any exception
            // inside the try leaves it unchanged.
            int writtenBytes = MPosResult.MPOS_FAIL;

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : START");

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : brightness = " + brightness
                                + ", xPos = " + xPos
                                + ", yPos = " + yPos
                                + ", width = " + width);

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : isCompress = " + isCompress
                                + ", base64String.Length = " + base64String.Length
                                + ", isDithering = " + isDithering);

            if (!IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            try
            {
                // The decoded bytes are staged in an in-memory stream so BitmapDecoder can read
                // them. An invalid Base64 string makes FromBase64String throw a FormatException,
                // which the catch below logs, and the method then returns MPOS_FAIL.
                InMemoryRandomAccessStream stream = new InMemoryRandomAccessStream();
                using (DataWriter writer = new DataWriter(stream))
                {
                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : FromBase64String");
                    writer.WriteBytes(Convert.FromBase64String(base64String));

                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : StoreAsync");
                    await writer.StoreAsync();

                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : CreateAsync");
                    // StoreAsync leaves the stream position at the end, so the stream is rewound
                    // to 0 and the decoder reads from the first byte.
                    stream.Seek(0);
                    // CreateAsync detects the format from the image bytes themselves, so unlike
                    // drawImageFile no extension or decoder id is needed.
                    var decoder = await BitmapDecoder.CreateAsync(stream);

                    SoftwareBitmap softwareBitmap = await decoder.GetSoftwareBitmapAsync();

                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : PixelHeight = " + softwareBitmap.PixelHeight + ", PixelWidth = " + softwareBitmap.PixelWidth);

                    byte[] dataToSend = null;

                    uint resizeWidth = 0;
                    uint resizeHeight = 0;

                    // Any negative width, -2 included, keeps the decoded size. A positive width
                    // scales the height in proportion using integer division: width 400 on an 800
                    // by 600 image gives 600 * 400 / 800 = 300.
                    if (width == -2 || width < 0)
                    {
                        resizeWidth = decoder.PixelWidth;
                        resizeHeight = decoder.PixelHeight;
                    }
                    else
                    {
                        resizeWidth = (uint)width;
                        resizeHeight = decoder.PixelHeight * resizeWidth / decoder.PixelWidth;
                    }

                    // The transform carries the target size to GetPixelDataAsync, and its
                    // ScaledWidth and ScaledHeight are later passed to the command builder as the
                    // image dimensions.
                    BitmapTransform transform = new BitmapTransform()
                    {
                        ScaledWidth = resizeWidth,
                        ScaledHeight = resizeHeight,
                    };

                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : PixelWidth = " + decoder.PixelWidth + ", PixelHeight = " + decoder.PixelHeight);
                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : resizeWidth = " + resizeWidth + ", resizeHeight = " + resizeHeight);

                    // Pixels come back as 4-byte BGRA with straight alpha, with EXIF orientation
                    // ignored and no color management, so a 400 by 300 result is 400 * 300 * 4 =
                    // 480000 bytes.
                    PixelDataProvider pixelData = await decoder.GetPixelDataAsync(
                                BitmapPixelFormat.Bgra8,
                                BitmapAlphaMode.Straight,
                                transform,
                                ExifOrientationMode.IgnoreExifOrientation,
                                ColorManagementMode.DoNotColorManage);

                    if (pixelData != null)
                    {
                        // isCompress chooses the RLE builder over getLabelLDCmd. A brightness of 0
                        // or less is replaced by 50, and the fixed 128 fills the slot where
                        // drawImageFile passes its threshold.
                        if (isCompress) dataToSend = MPosImagePrintCommand.getLabelRleCmd(pixelData.DetachPixelData(), (uint)xPos, (uint)yPos, transform.ScaledWidth, transform.ScaledHeight, (uint)(brightness > 0 ? brightness : 50), isDithering ,128);
                        else dataToSend = MPosImagePrintCommand.getLabelLDCmd(pixelData.DetachPixelData(), (uint)xPos, (uint)yPos, transform.ScaledWidth, transform.ScaledHeight, (uint)(brightness > 0 ? brightness : 50), isDithering, 128);

                        if (dataToSend != null)
                        {
                            var buffer = MPosByteArrayHelper.concat(new byte[][]
                                {
                                    dataToSend,
                                    Encoding.ASCII.GetBytes("\r\n")
                                });

                            writtenBytes = await _MPosConnection.writeAsync(DeviceID, buffer, true, true, 3000);

                            MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : written bytes = " + writtenBytes + ", dataToSend = " + buffer.Length);

                            // Unlike drawImageFile, success here requires the reported count to
                            // equal the full buffer length, including the CR LF. A partial write
                            // becomes MPOS_FAIL.
                            if (writtenBytes == buffer.Length)
                                writtenBytes = 0;
                            else
                                writtenBytes = MPosResult.MPOS_FAIL;
                        }
                    }

                    decoder = null;

                    softwareBitmap = null;

                    dataToSend = null;

                    transform = null;

                    pixelData = null;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and the exception is not rethrown, so callers see
                // MPOS_FAIL for decode or write errors.
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageWithBase64 : ex = " + ex.Message);
            }

            return writtenBytes;
        }
    }
}
