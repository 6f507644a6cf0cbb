/*
 * Prints an image on an open mPOS printer, from a stored file or from a Base64 string, by turning
 * it into a printer image command and writing that command to the device connection. Both methods
 * first return MPOS_FAIL_NO_OPEN unless IsOpen is true and _MPosConnection is set. Both report
 * success only when the byte count written equals the command's length. The file method hands the
 * decoded image to getPrintImageData for scaling and encoding. The Base64 method scales the pixels
 * itself and calls MPosImagePrintCommand directly. Errors thrown inside the try blocks come back
 * as MPosResult codes.
 */
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml;
using Windows.Foundation;
using Windows.ApplicationModel;
using System.Runtime.InteropServices.WindowsRuntime;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices
    {
        // **********************************************************************
        //  MPOS PRINTER COMMONI FUNCTION
        // **********************************************************************
        public async Task<int> printBitmapFile(string filePath, int width, int alignment, int threshold, int ditheringType, int compressType)
        {
            // Starts as MPOS_FAIL, so an exception whose HResult is not one of the two mapped
            // below still returns failure.
            int _returnValue = MPosResult.MPOS_FAIL;
            MPosDebug.WriteLine("PrinterImplementation printBitmap : START");
            if ((!IsOpen) || (_MPosConnection == null))
            {
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : filePath = " + filePath);
            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : width = " + width + ", alignment = " + alignment + ", threshold = " + threshold);
            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : ditheringType = " + ditheringType + ", compressType = " + compressType);
            // The decoder is chosen from the upper-cased extension, not from the file's content,
            // so "photo.Png" gives ".PNG" and the PNG decoder, and a PNG renamed to ".jpg" is
            // decoded as JPEG.
            string pathUpper    = System.IO.Path.GetExtension(filePath).ToUpper();
            Guid   imgDecoderId;
            if      (pathUpper.Contains(".JPG"))  { imgDecoderId = BitmapDecoder.JpegDecoderId; }
            else if (pathUpper.Contains(".JPEG")) { imgDecoderId = BitmapDecoder.JpegDecoderId; }
            else if (pathUpper.Contains(".GIF"))  { imgDecoderId = BitmapDecoder.GifDecoderId; }
            else if (pathUpper.Contains(".PNG"))  { imgDecoderId = BitmapDecoder.PngDecoderId; }
            else if (pathUpper.Contains(".BMP"))  { imgDecoderId = BitmapDecoder.BmpDecoderId; }
            else
            {
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : MPOS_FAIL_NOT_SUPPORTED_IMAGE_TYPE");
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");
                // An unknown extension returns MPOS_FAIL_INVALID_PARAMETER, the same code as a
                // zero width, even though the log line names an unsupported image type.
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            // Only zero is rejected here; negative and positive widths are passed to
            // getPrintImageData unchanged.
            if (width == 0)
            {
                // "width" must not be "0".
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            int           iWrittenByte = 0;
            byte[]        bmpPrintCmdBuffer = null;
            StorageFile   imgFile = null;
            BitmapDecoder imgDecoder = null;
            Boolean       isDithering = true;
            try
            {
                // Strings containing one of the app URI schemes are resolved as application URIs;
                // anything else is treated as a file system path.
                if ((filePath.Contains("ms-appx:///")) || (filePath.Contains("ms-appdata:///")) || (filePath.Contains("ms-appx-web:///")))
                     imgFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri(filePath));
                else imgFile = await StorageFile.GetFileFromPathAsync(filePath);
                // The stream stays open only while the decoder is in use, so decoding, command
                // building and writing all happen inside this block.
                using (IRandomAccessStream imgStream = await imgFile.OpenAsync(FileAccessMode.Read))
                {
                    imgDecoder = await BitmapDecoder.CreateAsync(imgDecoderId, imgStream);
                    isDithering = true;
                    // Only a ditheringType of 0 turns dithering off; every other value, negative
                    // ones included, turns it on.
                    if (ditheringType == 0) isDithering = false;
                    // A null buffer is not written and leads to MPOS_FAIL below rather than an
                    // exception.
                    bmpPrintCmdBuffer = await this.getPrintImageData(imgDecoder, width, alignment, threshold, isDithering, compressType);
                    if (bmpPrintCmdBuffer != null)
                    {
                        // The same write arguments are used as in PrintBitmapWithBase64.
                        iWrittenByte = await this._MPosConnection.writeAsync(this.DeviceID, bmpPrintCmdBuffer, true, true, 3000);
                    }
                    imgDecoder = null;
                }
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : written bytes = " + iWrittenByte);
                _returnValue = MPosResult.MPOS_SUCCESS;
                // Success needs a non-null buffer written in full; a partial write, for example
                // 900 of 1000 bytes, gives MPOS_FAIL.
                if ((bmpPrintCmdBuffer == null) || (!(iWrittenByte == bmpPrintCmdBuffer.Length))) _returnValue = MPosResult.MPOS_FAIL;
                imgFile = null;
            }
            catch (Exception e)
            {
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : Exception Code = 0x" + e.HResult.ToString("X2"));
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : Exception = " + e);
                MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");
                // These two HResult values are the only ones given their own codes,
                // MPOS_FAIL_ACCESS and MPOS_FAIL_FILE_NOT_FOUND; they are tested separately, and
                // the later assignment wins.
                if (e.HResult == -2147024891)
                {
                    _returnValue = MPosResult.MPOS_FAIL_ACCESS;
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : UnauthorizedAccessException");
                }
                if (e.HResult == -2147024894)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : FileNotFoundException");
                    _returnValue = MPosResult.MPOS_FAIL_FILE_NOT_FOUND;
                }
            }
            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");
            return _returnValue;
        }

        /// <summary>
        /// Decodes a Base64-encoded image in memory, scales it, encodes it as a run-length or
        /// uncompressed raster command, and writes it. Unlike printBitmapFile, the image format is
        /// detected by the decoder, and a zero width is not rejected here.
        /// </summary>
        public async Task<int> PrintBitmapWithBase64(string base64String, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            // Stays MPOS_FAIL when no pixel data is returned or the write is short; MPOS_SUCCESS
            // is set only after a complete write.
            int returnValue = MPosResult.MPOS_FAIL;
            byte[] bmpPrintCmdBuffer = null;
            MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : START");
            if ((!IsOpen) || (_MPosConnection == null))
            {
                MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : width = " + width + ", alignment = " + alignment + ", brightness = " + brightness);
            MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : isDithering = " + isDithering + ", isCompress = " + isCompress);
            try
            {
                InMemoryRandomAccessStream    imgStream = new InMemoryRandomAccessStream();
                using (DataWriter             imgStreamWriter = new DataWriter(imgStream))
                {
                    // Conver Base64 please
                    imgStreamWriter.WriteBytes(Convert.FromBase64String(base64String));

                    // Write to the stream
                    await imgStreamWriter.StoreAsync();

                    // Decode the image and get the SoftwareBitmap.
                    imgStream.Seek(0);
                    // No decoder id is passed, so the format is detected from the image bytes
                    // themselves.
                    BitmapDecoder bitmapDecoder = await BitmapDecoder.CreateAsync(imgStream);  //  InMemoryRandomAccessStream
                    SoftwareBitmap orgImgBitPMap = await bitmapDecoder.GetSoftwareBitmapAsync();
                    MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : PixelHeight = " + orgImgBitPMap.PixelHeight + ", PixelWidth = " + orgImgBitPMap.PixelWidth);

                    uint resizeWidth = 0, resizeHeight = 0;
                    // Any negative width, -2 included, keeps the image at its original size.
                    if ((width == -2) || (width < 0))
                    {
                        resizeWidth  = bitmapDecoder.PixelWidth;
                        resizeHeight = bitmapDecoder.PixelHeight;
                    }
                    else
                    {
                        resizeWidth  = (uint)width;
                        // Height keeps the aspect ratio using unsigned integer math, multiplying
                        // before dividing: an 800x600 image at width 384 gives 600*384/800 = 288,
                        // and a height of 601 also gives 288 because the remainder is dropped.
                        resizeHeight = bitmapDecoder.PixelHeight * resizeWidth / bitmapDecoder.PixelWidth;
                    }
                    BitmapTransform    transform = new BitmapTransform() { ScaledWidth = resizeWidth, ScaledHeight = resizeHeight };
                    MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : PixelWidth = " + bitmapDecoder.PixelWidth + ", PixelHeight = " + bitmapDecoder.PixelHeight);
                    MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : resizeWidth = " + resizeWidth + ", resizeHeight = " + resizeHeight);

                    // Pixels arrive as 8-bit BGRA with straight alpha, already scaled by the
                    // transform; EXIF orientation is ignored, so a photo tagged as rotated prints
                    // in its stored orientation.
                    PixelDataProvider pixelData = await bitmapDecoder.GetPixelDataAsync(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Straight, transform, ExifOrientationMode.IgnoreExifOrientation, ColorManagementMode.DoNotColorManage);
                    if (pixelData != null)
                    {
                        // Compression is turned off whenever _PageModeInOut is set, whatever the
                        // caller asked for.
                        isCompress = this._PageModeInOut ? false : isCompress;
                        // The same pixels, scaled size, brightness, alignment and dithering flag
                        // go to either encoder; only the choice of getRleCmd or getGSv0Cmd
                        // differs.
                        if (isCompress) bmpPrintCmdBuffer = MPosImagePrintCommand.getRleCmd(pixelData.DetachPixelData(), transform.ScaledWidth, transform.ScaledHeight, (uint)brightness, alignment, isDithering, 128);
                        else            bmpPrintCmdBuffer = MPosImagePrintCommand.getGSv0Cmd(pixelData.DetachPixelData(), transform.ScaledWidth, transform.ScaledHeight, (uint)brightness, alignment, isDithering, 128);
                        int iWrittenByte = await this._MPosConnection.writeAsync(this.DeviceID, bmpPrintCmdBuffer, true, true, 3000);
                        MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : written bytes = " + iWrittenByte + ", imgPrintCmd = " + bmpPrintCmdBuffer.Length);
                        // Only a complete write counts as success; anything shorter keeps
                        // MPOS_FAIL.
                        if (iWrittenByte == bmpPrintCmdBuffer.Length) returnValue = MPosResult.MPOS_SUCCESS;
                    }
                    bitmapDecoder = null;
                    orgImgBitPMap = null;
                    transform = null;
                    pixelData = null;
                }
                imgStream = null;
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : ex = " + ex.Message);
                // Every exception, including invalid Base64 text rejected by
                // Convert.FromBase64String or an undecodable image, is reported as
                // MPOS_FAIL_WRITE.
                returnValue = MPosResult.MPOS_FAIL_WRITE;
            }
            MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : END");
            return returnValue;
        }
    }
}
