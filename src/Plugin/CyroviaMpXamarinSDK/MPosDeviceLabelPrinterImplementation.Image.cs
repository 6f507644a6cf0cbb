using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
#if UNBUILT_VARIANT
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.SDK;
#endif

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// ラベルプリンターのデバイス操作クラス
    /// </summary>
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        /// <summary>
        /// ビットマップデータを印刷する
        /// </summary>
        /// <param name="bitmapSrc">ビットマップデータ</param>
        /// <param name="startPosX">印刷開始X座標</param>
        /// <param name="startPosY">印刷開始Y座標</param>
        /// <param name="width">幅</param>
        /// <param name="threshold">2値化のしきい値</param>
        /// <param name="ditheringType">ビットマップ画像をディザリングするか</param>
        /// <param name="compressType">バイナリデータの圧縮タイプ兼データフォーマット種別</param>
        public async Task<int> drawImage(object bitmapSrc, int startPosX, int startPosY, int width, int threshold, int ditheringType, int compressType)
        {
            int resultCode = MPosResult.MPOS_FAIL;

            MPosDebug.WriteLine("LabelPrinterImplementation drawImage : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawImage : threshold = " + threshold + ", startPosX = " + startPosX + ", startPosY = " + startPosY);

            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            WriteableBitmap bmp = bitmapSrc as WriteableBitmap;
            if (bmp == null)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            if (width == 0)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            try
            {
                uint[] orgSize = new uint[2];
                StorageFile tempImageFile = null;
                byte[] orgPixels = null;
                byte[] printData = null;

                Guid encoderId = BitmapEncoder.BmpEncoderId;
                Guid decoderId = BitmapDecoder.BmpDecoderId;

                for (int tryCount = 0; tryCount < 6; tryCount++)
                {
                    switch (tryCount)
                    {
                        case 0:
                            encoderId = BitmapEncoder.BmpEncoderId;
                            decoderId = BitmapDecoder.BmpDecoderId;
                            break;
                        case 1:
                            encoderId = BitmapEncoder.PngEncoderId;
                            decoderId = BitmapDecoder.PngDecoderId;
                            break;
                        case 2:
                            encoderId = BitmapEncoder.JpegEncoderId;
                            decoderId = BitmapDecoder.JpegDecoderId;
                            break;
                        case 3:
                            encoderId = BitmapEncoder.GifEncoderId;
                            decoderId = BitmapDecoder.GifDecoderId;
                            break;
                        case 4:
                            encoderId = BitmapEncoder.TiffEncoderId;
                            decoderId = BitmapDecoder.TiffDecoderId;
                            break;
                        case 5:
                            encoderId = BitmapEncoder.JpegXREncoderId;
                            decoderId = BitmapDecoder.JpegXRDecoderId;
                            break;
                    }

                    tempImageFile = await MPosImagePrintCommand.writeableBitmapToStorageFile(bmp, encoderId);
                    if (tempImageFile != null)
                    {
                        orgPixels = await MPosImagePrintCommand.getResizedPixelData(tempImageFile, decoderId, width, orgSize);

                        tempImageFile = null;

                        await MPosImagePrintCommand.deleteTempImageFile();
                    }

                    if (orgPixels != null)
                    {
                        break;
                    }
                }

                if (orgPixels != null)
                {
                    bool isDithering = true;
                    if (ditheringType == 0) isDithering = false;

                    if (compressType == 1)
                    {
                        printData = MPosImagePrintCommand.getLabelRleCmd(
                            orgPixels, (uint)startPosX, (uint)startPosY, orgSize[0], orgSize[1],
                            50/* brightness */, isDithering, threshold);
                    }
                    else if (compressType == 2)
                    {
                        printData = MPosImagePrintCommand.getLabelLZMACmd(
                            orgPixels, (uint)startPosX, (uint)startPosY, orgSize[0], orgSize[1],
                            50/* brightness */, isDithering, threshold);
                    }
                    else
                    {
                        printData = MPosImagePrintCommand.getLabelLDCmd(
                            orgPixels, (uint)startPosX, (uint)startPosY, orgSize[0], orgSize[1],
                            50/* brightness */, isDithering, threshold);
                    }

                    if (printData != null)
                    {
                        printData = MPosByteArrayHelper.concat(
                            new byte[][]
                            {
                                printData,
                                Encoding.ASCII.GetBytes("\r\n")
                            });

                        int writeSize = await _MPosConnection.writeAsync(DeviceID, printData, true, true, 3000);

                        MPosDebug.WriteLine("PrinterImplementation drawImage : written bytes = " + writeSize);
                        MPosDebug.WriteLine("PrinterImplementation drawImage : END");

                        if (writeSize > 0)
                            resultCode = 0;
                        else
                            resultCode = MPosResult.MPOS_FAIL;

                        printData = null;
                    }

                    orgPixels = null;
                }
                orgSize = null;
                printData = null;
                orgPixels = null;
                encoderId = new Guid();
                decoderId = new Guid();
                tempImageFile = null;
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : Exception Code = 0x" + ex.HResult.ToString("X2"));
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : Exception = " + ex);
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : END");

                if (ex.HResult == -2147024891)
                    throw ex;
                else if (ex.HResult == -2147024894)
                    throw ex;
            }

            MPosDebug.WriteLine("LabelPrinterImplementation drawImage : END");

            return resultCode;
        }

        /// <summary>
        /// 画像ファイルを印刷する
        /// </summary>
        /// <param name="filePath">画像ファイルのパス</param>
        /// <param name="startPosX">印刷開始X座標</param>
        /// <param name="startPosY">印刷開始Y座標</param>
        /// <param name="width">幅</param>
        /// <param name="brightness">明るさ</param>
        /// <param name="isDithering">ビットマップ画像をディザリングするか</param>
        /// <param name="isCompress">RLE圧縮するか</param>
        public async Task<int> drawImageFile(string filePath, int startPosX, int startPosY, int width, int brightness, bool isDithering, bool isCompress)
        {
            int resultCode = MPosResult.MPOS_FAIL;

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : filePath = " + filePath + ", brightness = " + brightness + ", startPosX = " + startPosX + ", startPosY = " + startPosY);

            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            Guid decoderId;
            string fileExtUpperCase = filePath.ToUpper();
            if (fileExtUpperCase.EndsWith(".JPG") == true) decoderId = BitmapDecoder.JpegDecoderId;
            else if (fileExtUpperCase.EndsWith(".JPEG") == true) decoderId = BitmapDecoder.JpegDecoderId;
            else if (fileExtUpperCase.EndsWith(".GIF") == true) decoderId = BitmapDecoder.GifDecoderId;
            else if (fileExtUpperCase.EndsWith(".PNG") == true) decoderId = BitmapDecoder.PngDecoderId;
            else if (fileExtUpperCase.EndsWith(".BMP") == true) decoderId = BitmapDecoder.BmpDecoderId;
            else
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_NOT_SUPPORTED_IMAGE_TYPE");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                throw new Exception("NOT SUPPORTED IMAGE TYPE");
            }

            if (width == 0)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            try
            {
                StorageFile retImgFile = null;
                uint[] orgSize = new uint[2];
                byte[] printData = null;

                byte[] orgPixels = null;

                if (filePath.Contains("ms-appx:///") || filePath.Contains("ms-appdata:///") || filePath.Contains("ms-appx-web:///"))
                {
                    retImgFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri(filePath));
                }
                else
                {
                    retImgFile = await StorageFile.GetFileFromPathAsync(filePath);
                }

                orgPixels = await MPosImagePrintCommand.getResizedPixelData(retImgFile, decoderId, width, orgSize);

                if (isCompress)
                {
                    printData = MPosImagePrintCommand.getLabelRleCmd(
                        orgPixels, (uint)startPosX, (uint)startPosY, orgSize[0], orgSize[1],
                        (uint)(brightness > 0 ? brightness : 50), isDithering, 128);
                }
                else
                {
                    printData = MPosImagePrintCommand.getLabelLDCmd(
                        orgPixels, (uint)startPosX, (uint)startPosY, orgSize[0], orgSize[1],
                        (uint)(brightness > 0 ? brightness : 50), isDithering, 128);
                }

                if (printData != null)
                {
                    printData = MPosByteArrayHelper.concat(
                        new byte[][]
                        {
                            printData,
                            Encoding.ASCII.GetBytes("\r\n")
                        });

                    int writeSize = await _MPosConnection.writeAsync(DeviceID, printData, true, true, 3000);

                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : written bytes = " + writeSize);
                    MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");

                    if (writeSize > 0)
                        resultCode = 0;
                    else
                        resultCode = MPosResult.MPOS_FAIL;

                    printData = null;
                }

                retImgFile = null;
                orgSize = null;
                printData = null;
                orgPixels = null;
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : Exception Code = 0x" + ex.HResult.ToString("X2"));
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : Exception = " + ex);
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");

                if (ex.HResult == -2147024891)
                    throw ex;
                else if (ex.HResult == -2147024894)
                    throw ex;
            }

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");

            return resultCode;
        }

#if UNBUILT_VARIANT
        /// <summary>
        /// 画像ファイルを印刷する
        /// </summary>
        /// <param name="filePath">画像ファイルのパス</param>
        /// <param name="startPosX">印刷開始X座標</param>
        /// <param name="startPosY">印刷開始Y座標</param>
        /// <param name="width">幅</param>
        /// <param name="threshold">2値化のしきい値</param>
        /// <param name="ditheringType">ビットマップ画像をディザリングするか</param>
        /// <param name="compressType">バイナリデータの圧縮タイプ兼データフォーマット種別</param>
        public async Task<int> drawImageFile(string filePath, int startPosX, int startPosY, int width, int threshold, int ditheringType, int compressType)
        {
            int resultCode = MPosWinRTLib.MPOS_FAIL;

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : filePath = " + filePath + ", threshold = " + threshold + ", startPosX = " + startPosX + ", startPosY = " + startPosY);

            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                return MPosWinRTLib.MPOS_FAIL_NO_OPEN;
            }

            Guid decoderId = BitmapDecoder.BmpDecoderId;
            string fileExtUpperCase = filePath.ToUpper();
            if (fileExtUpperCase.EndsWith(".JPG") == true) decoderId = BitmapDecoder.JpegDecoderId;
            else if (fileExtUpperCase.EndsWith(".JPEG") == true) decoderId = BitmapDecoder.JpegDecoderId;
            else if (fileExtUpperCase.EndsWith(".GIF") == true) decoderId = BitmapDecoder.GifDecoderId;
            else if (fileExtUpperCase.EndsWith(".PNG") == true) decoderId = BitmapDecoder.PngDecoderId;
            else if (fileExtUpperCase.EndsWith(".BMP") == true) decoderId = BitmapDecoder.BmpDecoderId;
            else
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_NOT_SUPPORTED_IMAGE_TYPE");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                throw new Exception("NOT SUPPORTED IMAGE TYPE");
            }

            if (width == 0)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                return MPosWinRTLib.MPOS_FAIL_INVALID_PARAMETER;
            }

            try
            {
                StorageFile retImgFile = null;
                uint[] orgSize = new uint[2];
                byte[] printData = null;

                byte[] orgPixels = null;

                if (filePath.Contains("ms-appx:///") || filePath.Contains("ms-appdata:///") || filePath.Contains("ms-appx-web:///"))
                {
                    retImgFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri(filePath));
                }
                else
                {
                    retImgFile = await StorageFile.GetFileFromPathAsync(filePath);
                }

                orgPixels = await MPosImagePrintCommand.getResizedPixelData(retImgFile, decoderId, width, orgSize);

                if (orgPixels != null)
                {
                    bool isDithering = true;
                    if (ditheringType == MPosConstants.DITHERING_NONE) isDithering = false;

                    if (compressType == MPosConstants.TYPE_RLE)
                    {
                        printData = MPosImagePrintCommand.getLabelRleCmd(
                            orgPixels, (uint)startPosX, (uint)startPosY, orgSize[0], orgSize[1],
                            50/* brightness */, isDithering, MPosConstants.LABEL_COMP_BIN_THRESHOLD_DEFAULT /* threshold */);
                    }
                    else if (compressType == MPosConstants.TYPE_LZMA)
                    {
                        MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : MPOS_FAIL_INVALID_PARAMETER compressType = LZMA");
                        MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");
                        return MPosWinRTLib.MPOS_FAIL_INVALID_PARAMETER;
                    }
                    else
                    {
                        printData = MPosImagePrintCommand.getLabelLDCmd(
                            orgPixels, (uint)startPosX, (uint)startPosY, orgSize[0], orgSize[1],
                            50/* brightness */, isDithering, MPosConstants.THRESHOLD_DEFAULT /* threshold */);
                    }

                    if (printData != null)
                    {
                        printData = MPosByteArrayHelper.concat(
                            new byte[][]
                            {
                                printData,
                                Encoding.ASCII.GetBytes(MPosEscPos.LF_STR)
                            });

                        int writeSize = await _MPosConnection.writeAsync(DeviceID, printData, true, true, 3000);

                        int nLength = writeSize;
                        MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : written bytes = " + writeSize);
                        MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");

                        if (nLength > 0)
                            resultCode = MPosWinRTLib.MPOS_SUCCESS;
                        else
                            resultCode = MPosWinRTLib.MPOS_FAIL;

                        printData = null;
                    }

                    orgPixels = null;
                }
                retImgFile = null;
                orgSize = null;
                printData = null;
                orgPixels = null;
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : Exception Code = 0x" + ex.HResult.ToString("X2"));
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : Exception = " + ex);
                MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");

                if (ex.HResult == MPosWinRTLib.E_ACCESSDENIED)
                    throw ex;
                else if (ex.HResult == MPosWinRTLib.ERROR_TOOBIG)
                    throw ex;
            }

            MPosDebug.WriteLine("LabelPrinterImplementation drawImageFile : END");

            return resultCode;
        }
#endif
    }
}
