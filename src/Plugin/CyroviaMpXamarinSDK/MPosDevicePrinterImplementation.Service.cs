using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Graphics.Imaging;
using Windows.Graphics.Printing;
using Windows.Graphics.Printing.OptionDetails;
using Windows.ApplicationModel.DataTransfer;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// MPosDevicePrinterImplementation
    /// </summary>
    internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices
    {
        #region Open method

        /// <summary>
        /// openService (Public API)
        /// </summary>
        /// <param name="timeout">Timeout ms</param>
        /// <returns>Response message</returns>
        public async Task<int> openService(uint timeout)
        {
            if(this.IsOpen)
            {
                MPosDebug.WriteLine("PrinterImplementation openService : MPOS_ALREADY_OPEN", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation openService : END", _DebugId);
                return MPosResult.MPOS_ALREADY_OPEN;
            }
            else
            {
                return await this.openService((uint)DeviceID, timeout);
            }
        }

        #endregion Open method

        #region Close method

        /// <summary>
        /// closeService (Public API)
        /// </summary>
        /// <param name="closeTimeout">Timeout ms</param>
        /// <returns>Response message</returns>
        public async Task<int> closeService(uint closeTimeout)
        {
            MPosDebug.WriteLine("PrinterImplementation closeService : START", _DebugId);

#if UNBUILT_VARIANT
            int ret = (await this.getModelName(null));
            if(ret != 0)
            {
                return 1000;
            }
#endif
            if(this.CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT) MPosConnectionBuilderImplementation.RemoveDevice(DeviceID);
            this.IsOpen = false;
            this._AsbEnable = false;

            this.statusUpdateEvent = null;
            this.dataEvent = null;

            this._DeviceDataProcessor.clearDataStream();

            if(this._MPosConnection != null)
            {
                this._MPosConnection.removeStatusUpdateEvent(this.onStatusUpdateEvent);
                this._MPosConnection.removeDataReadEvent(this.onDataReadEvent);
                this._MPosConnection.removeDisconnectedEvent(this.onDisconnectedEvent);
                this._MPosConnection.removeConnectedEvent(this.onConnectedEvent);
                await this._MPosConnection.closeAsync(closeTimeout);
                this._MPosConnection = null;
            }

            MPosDebug.WriteLine("PrinterImplementation closeService : END", _DebugId);

            return 0;
        }

        #endregion Close method

        #region Device method

        /// <summary>
        /// directIO (Public API)
        /// </summary>
        /// <param name="data">Byte array data that do direct IO</param>
        /// <returns>response & data(byte[])</returns>
        public async Task<int> directIO(byte[] data)
        {
            MPosDebug.WriteLine("PrinterImplementation directIO : START", _DebugId);

            if(!this.IsOpen || this._MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation directIO : MPOS_FAIL_NO_OPEN", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation directIO : END", _DebugId);
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            int responsecode = 0;
            if(data != null)
            {
                MPosDebug.WriteLine("PrinterImplementation directIO : data.Length = " + data.Length, _DebugId);
                responsecode = (await this._MPosConnection.writeAsync(this.DeviceID, data, true, true, 3000));
                MPosDebug.WriteLine("PrinterImplementation directIO : written bytes = " + responsecode, _DebugId);
                int count = MPosByteArrayHelper.searchBytePattern(new byte[] { 0x1d, 0x49 }, data).Count;
                count += MPosByteArrayHelper.searchBytePattern(new byte[] { 0x10, 0x04 }, data).Count;
                if(count > 0)
                {
                    _ = this._DeviceDataProcessor.getDataFromMemoryStream(0, (dataArray) => {
#pragma warning disable CS0618 // Type or member is obsolete
                        this.dataEvent?.Invoke(dataArray);
#pragma warning restore CS0618 // Type or member is obsolete
                    }, 1500);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation directIO : END", _DebugId);

            if(responsecode > 0)
            {
                return 0;
            }
            else
            {
                return MPosResult.MPOS_FAIL;
            }
        }

        #endregion Device method

        #region Printer method

        /// <summary>
        /// Get print image byte array data of BMP (GS v 0 cmd + data)
        /// </summary>
        /// <param name="wb">Windows.UI.Xaml's WriteableBitmap</param>
        /// <param name="width">Printing width initial value</param>
        /// <param name="alignment">Printing alignment : 0:Left 1:Center 2:Right</param>
        /// <param name="threshold">Printing threshold</param>
        /// <param name="isDithering">Dithering true or false</param>
        /// <param name="compressType">Compulsion of compress type (0:invalid(S-POS auto), 1:Rastor compress, 2:LZMA compress</param>
        /// <returns>Byte array of print data</returns>
        private async Task<byte[]> getPrintImageData(WriteableBitmap wb, int width, int alignment, int threshold, bool isDithering, int compressType)
        {
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : START");

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : WriteableBitmap");

            uint[] returnMonochromeSizeArray = new uint[2];
            byte[] returnImageArray = null;
            byte[] returnPrintData = null;
            StorageFile file = null;
            Guid bmp_encoder = BitmapEncoder.BmpEncoderId;
            Guid bmp_decoder = BitmapDecoder.BmpDecoderId;

            if(wb == null)
            {
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : END");
                return null;
            }

            for(int i = 0; i < 6; i++)
            {
                int format = i;
                switch(format)
                {
                    case 0:
                        bmp_encoder = BitmapEncoder.BmpEncoderId;
                        bmp_decoder = BitmapDecoder.BmpDecoderId;
                        break;
                    case 1:
                        bmp_encoder = BitmapEncoder.PngEncoderId;
                        bmp_decoder = BitmapDecoder.PngDecoderId;
                        break;
                    case 2:
                        bmp_encoder = BitmapEncoder.JpegEncoderId;
                        bmp_decoder = BitmapDecoder.JpegDecoderId;
                        break;
                    case 3:
                        bmp_encoder = BitmapEncoder.GifEncoderId;
                        bmp_decoder = BitmapDecoder.GifDecoderId;
                        break;
                    case 4:
                        bmp_encoder = BitmapEncoder.TiffEncoderId;
                        bmp_decoder = BitmapDecoder.TiffDecoderId;
                        break;
                    case 5:
                        bmp_encoder = BitmapEncoder.JpegXREncoderId;
                        bmp_decoder = BitmapDecoder.JpegXRDecoderId;
                        break;
                }

                file = (await MPosImagePrintCommand.writeableBitmapToStorageFile(wb, bmp_encoder));
                if(file != null)
                {
                    returnImageArray = (await MPosImagePrintCommand.getResizedPixelData(file, bmp_decoder, width, returnMonochromeSizeArray));
                    file = null;
                    await MPosImagePrintCommand.deleteTempImageFile();
                }
                compressType = (_PageModeInOut)? 0 : compressType;
                if(returnImageArray != null)
                {
                    if(compressType == 1)
                        returnPrintData = MPosImagePrintCommand.getRleCmd(returnImageArray, returnMonochromeSizeArray[0], returnMonochromeSizeArray[1], 50, alignment, isDithering, threshold);
                    else if(compressType == 2)
                        returnPrintData = MPosImagePrintCommand.getLZMACmd(returnImageArray, returnMonochromeSizeArray[0], returnMonochromeSizeArray[1], 50, alignment, isDithering, threshold);
                    else
                        returnPrintData = MPosImagePrintCommand.getGSv0Cmd(returnImageArray, returnMonochromeSizeArray[0], returnMonochromeSizeArray[1], 50, alignment, isDithering, threshold);
                    break;
                }
                else
                {
                    returnImageArray = null;
                }
            }

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : END");

            return returnPrintData;
        }

        /// <summary>
        /// Get print image byte array data of BMP (GS ( L cmd + data) for building model CL1E/CT1E
        /// </summary>
        /// <param name="wb">Windows.UI.Xaml's WriteableBitmap</param>
        /// <param name="width">Printing width initial value</param>
        /// <param name="alignment">Printing alignment : 0:Left 1:Center 2:Right</param>
        /// <param name="brightness">Printing brightness</param>
        /// <param name="isDithering">Dithering true or false</param>
        /// <param name="isCompress">Compress true or false</param>
        /// <returns>Byte array of print data</returns>
        private async Task<byte[]> getPrintImageData(WriteableBitmap wb, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : START");

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : WriteableBitmap");

            uint[] returnMonochromeSizeArray = new uint[2];
            byte[] returnImageArray = null;
            byte[] returnPrintData = null;
            StorageFile file = null;
            Guid bmp_encoder = BitmapEncoder.BmpEncoderId;
            Guid bmp_decoder = BitmapDecoder.BmpDecoderId;

            if(wb == null)
            {
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : END");
                return null;
            }

            for(int i = 0; i < 6; i++)
            {
                int format = i;
                switch(format)
                {
                    case 0:
                        bmp_encoder = BitmapEncoder.BmpEncoderId;
                        bmp_decoder = BitmapDecoder.BmpDecoderId;
                        break;
                    case 1:
                        bmp_encoder = BitmapEncoder.PngEncoderId;
                        bmp_decoder = BitmapDecoder.PngDecoderId;
                        break;
                    case 2:
                        bmp_encoder = BitmapEncoder.JpegEncoderId;
                        bmp_decoder = BitmapDecoder.JpegDecoderId;
                        break;
                    case 3:
                        bmp_encoder = BitmapEncoder.GifEncoderId;
                        bmp_decoder = BitmapDecoder.GifDecoderId;
                        break;
                    case 4:
                        bmp_encoder = BitmapEncoder.TiffEncoderId;
                        bmp_decoder = BitmapDecoder.TiffDecoderId;
                        break;
                    case 5:
                        bmp_encoder = BitmapEncoder.JpegXREncoderId;
                        bmp_decoder = BitmapDecoder.JpegXRDecoderId;
                        break;
                }

                file = (await MPosImagePrintCommand.writeableBitmapToStorageFile(wb, bmp_encoder));
                if(file != null)
                {
                    returnImageArray = (await MPosImagePrintCommand.getResizedPixelData(file, bmp_decoder, width, returnMonochromeSizeArray));
                    file = null;
                    await MPosImagePrintCommand.deleteTempImageFile();
                }
                isCompress = (_PageModeInOut)? false : isCompress;
                if(returnImageArray != null)
                {
                    if(isCompress == true)
                        returnPrintData = MPosImagePrintCommand.getRleCmd(returnImageArray, returnMonochromeSizeArray[0], returnMonochromeSizeArray[1], (uint)brightness, alignment, isDithering, 128);
                    else
                        returnPrintData = MPosImagePrintCommand.getGSv0Cmd(returnImageArray, returnMonochromeSizeArray[0], returnMonochromeSizeArray[1], (uint)brightness, alignment, isDithering, 128);
                    break;
                }
                else
                {
                    returnImageArray = null;
                }
            }

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : END");

            return returnPrintData;
        }

        /// <summary>
        /// Get print image byte array data of BMP (converted to PNG once) (GS v 0 cmd + data)
        /// </summary>
        /// <param name="decoder">BitmapDecoder</param>
        /// <param name="width">Printing width initial value</param>
        /// <param name="alignment">Printing alignment : 0:Left 1:Center 2:Right</param>
        /// <param name="threshold">Printing threshold</param>
        /// <param name="isDithering">Dithering true or false</param>
        /// <param name="compressType">Compulsion of compress type (0:invalid(S-POS auto), 1:Rastor compress, 2:LZMA compress</param>
        /// <returns>Byte array of print data</returns>
#if UNBUILT_VARIANT
        private async Task<byte[]> getPrintImageData(BitmapDecoder decoder, int width, int alignment, int threshold, bool isDithering, int compressType)
        {
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : START");

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : BitmapDecoder");

            byte[] returnImageArray = null;
            byte[] returnPrintData = null;
            BitmapTransform bt = null;
            PixelDataProvider provider = null;
            byte[] dataArray = null;
            PixelDataProvider providerScaling = null;
            Exception error = null;

            if(decoder == null)
            {
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : END");
                return null;
            }

            uint orginalWidth = decoder.PixelWidth;
            uint orginalHeight = decoder.PixelHeight;

            uint scaledWidth = 0;
            uint scaledHeight = 0;

            dataArray = (await MPosImagePrintCommand.getMonochromeImageArray(decoder, (int)width, false, false));

            await MPosDebug.WriteLineWpfWorkerAsync(async () => {
                try
                {
                    provider = await decoder.GetPixelDataAsync(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Ignore, new BitmapTransform(), ExifOrientationMode.IgnoreExifOrientation, ColorManagementMode.ColorManageToSRgb);
                }
                catch(Exception ex)
                {
                    error = ex;
                }
            });

            returnImageArray = (null != provider)? provider.DetachPixelData() : dataArray;

            uint monochromeWidth;
            uint monochromeHeight;
            returnImageArray = MPosImagePrintCommand.getResizedPixelData(returnImageArray, width, orginalWidth, orginalHeight, out monochromeWidth, out monochromeHeight);

            compressType = (_PageModeInOut)? 0 : compressType;
            if(returnImageArray != null)
            {
                if(compressType == 1)
                    returnPrintData = MPosImagePrintCommand.getRleCmd(returnImageArray, monochromeWidth, monochromeHeight, (uint)this.ImageBrightness, alignment, isDithering, threshold);
                else if(compressType == 2)
                    returnPrintData = MPosImagePrintCommand.getLZMACmd(returnImageArray, monochromeWidth, monochromeHeight, (uint)this.ImageBrightness, alignment, isDithering, threshold);
                else
                    returnPrintData = MPosImagePrintCommand.getGSv0Cmd(returnImageArray, monochromeWidth, monochromeHeight, (uint)this.ImageBrightness, alignment, isDithering, threshold);
            }
            else
            {
                returnImageArray = null;
            }

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : END");

            return returnPrintData;
        }
#endif

        #endregion Printer method
    }
}
