using System;
using System.Text;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;

using System.IO;
using System.Linq;

using Windows.ApplicationModel;
using Windows.Storage;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.UI.Xaml.Media.Imaging;

using Windows.UI.Core;
using Windows.UI.ViewManagement;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, Abstractions.MPosControllerDevices
    {
        public async Task<Int32> setCuttingPosition(Int32 cuttingPosition)
        {
            Int32 ret = MPosResult.MPOS_FAIL;
            Int32 writeSize = 0;

            String command = null;

            MPosDebug.WriteLine("LabelPrinterImplementation setCuttingPosition : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setCuttingPosition : cuttingPosition = " + cuttingPosition.ToString());

            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setCuttingPosition : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setCuttingPosition : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            if (cuttingPosition < -100) cuttingPosition = -100;
            if (cuttingPosition > 100) cuttingPosition = 100;
            command = "TA";

            if (cuttingPosition >= 0)
            {
                command += cuttingPosition.ToString();
            }
            else
            {
                cuttingPosition *= -1;
                command += "-" + cuttingPosition.ToString();
            }

            writeSize = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(command + "\r\n"), true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation setCuttingPosition : written bytes = " + writeSize.ToString());

            MPosDebug.WriteLine("PrinterImplementation setCuttingPosition : END");

            if (writeSize <= 0) return MPosResult.MPOS_FAIL;

            ret = MPosResult.MPOS_SUCCESS;

            return ret;
        }

        public async Task<Int32> setAutoCutter(Boolean enable, Int32 period)
        {
            Int32 ret = MPosResult.MPOS_FAIL;
            Int32 writeSize = 0;

            String command = null;

            MPosDebug.WriteLine("LabelPrinterImplementation setAutoCutter : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setAutoCutter : enable = " + enable.ToString() + ", period = " + period.ToString());

            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setAutoCutter : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setAutoCutter : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            if (period <= 0) period = 1;

            command = "CUT";

            if (enable)
            {
                command += "y," + period.ToString();
            }
            else
            {
                command += "n";
            }

            writeSize = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(command + "\r\n"), true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation setAutoCutter : written bytes = " + writeSize.ToString());

            MPosDebug.WriteLine("PrinterImplementation setAutoCutter : END");

            if (writeSize <= 0) return MPosResult.MPOS_FAIL;

            ret = MPosResult.MPOS_SUCCESS;

            return ret;
        }

        public async Task<Int32> drawCircle(Int32 startPosX, Int32 startPosY, Int32 sizeSelection, Int32 multiplier)
        {
            Int32 ret = 
MPosResult.MPOS_FAIL;
            Int32 writeSize = 0;

            String command = null;

            Boolean checkValue = false;

            MPosDebug.WriteLine("LabelPrinterImplementation drawCircle : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawCircle : startPosX = " + startPosX.ToString() +
                ", startPosY = " + startPosY.ToString() + ", sizeSelection = " + sizeSelection.ToString() +
                ", multiplier = " + multiplier.ToString());
            
            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawCircle : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawCircle : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            checkValue = Enum.GetValues(typeof(Abstractions.MPosLabelCircle)).Cast<Int32>().Any(x => x == sizeSelection);

            if (!checkValue)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawCircle : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawCircle : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (startPosX < 0) startPosX = 0;
            if (startPosY < 0) startPosY = 0;
            if (multiplier < 1) multiplier = 1;
            if (multiplier > 4) multiplier = 4;

            command = "CD";
            command += startPosX.ToString() + ",";
            command += startPosY.ToString() + ",";
            command += sizeSelection.ToString() + ",";
            command += multiplier.ToString();

            writeSize = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(command + "\r\n"), true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation drawCircle : written bytes = " + writeSize.ToString());

            MPosDebug.WriteLine("PrinterImplementation drawCircle : END");

            if (writeSize <= 0) return MPosResult.MPOS_FAIL;

            ret = MPosResult.MPOS_SUCCESS;

            return ret;
        }

        public async Task<Int32> drawImage(Object bitmapSrc, Int32 startPosX, Int32 startPosY, Int32 width, Int32 brightness, Boolean isDithering, Boolean isCompress)
        {
            Int32 ret = MPosResult.MPOS_FAIL;

            WriteableBitmap bitmap = null;

            Int32 writeSize = 0;

            UInt32[] outDimension = new UInt32[2];
            Byte[] pixelValues = null;
            Byte[] imageData = null;

            Guid encoderId;
            Guid decoderId;

            StorageFile destinationFile = null;
            Byte[] commandData = null;

            try
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : START");
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : brightness = " + brightness.ToString() + ", startPosX = " + startPosX.ToString() + ", startPosY = " + startPosY.ToString());

                if (this.IsOpen == false)
                {
                    MPosDebug.WriteLine("LabelPrinterImplementation drawImage : MPOS_FAIL_NO_OPEN");
                    MPosDebug.WriteLine("LabelPrinterImplementation drawImage : END");
                    return MPosResult.MPOS_FAIL_NO_OPEN;
                }

                bitmap = bitmapSrc as Windows.UI.Xaml.Media.Imaging.WriteableBitmap;

                if (bitmap == null)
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

                outDimension = new UInt32[2];
                pixelValues = null;
                imageData = null;

                encoderId = BitmapEncoder.BmpEncoderId;
                decoderId = BitmapDecoder.BmpDecoderId;

                destinationFile = null;
                commandData = null;
               
                for (Int32 index = 0; index < 6; index++)
                {
                    switch (index)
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

                    destinationFile = await MPosImagePrintCommand.writeableBitmapToStorageFile(bitmap, encoderId);

                    if (destinationFile != null)
                    { 
                        pixelValues = await MPosImagePrintCommand.getResizedPixelData(destinationFile, decoderId, width, outDimension);

                        destinationFile = null;
                        await MPosImagePrintCommand.deleteTempImageFile();
                    }

                    if (pixelValues != null) break;
                }

                if (pixelValues != null)
                {
                    if (isCompress)
                        imageData = MPosImagePrintCommand.getLabelRleCmd(pixelValues, (UInt32)startPosX, (UInt32)startPosY, outDimension[0], outDimension[1], (UInt32)(brightness > 0 ? brightness : 50), isDithering, 128);
                    else
                        imageData = MPosImagePrintCommand.getLabelLDCmd(pixelValues, (UInt32)startPosX, (UInt32)startPosY, outDimension[0], outDimension[1], (UInt32)(brightness > 0 ? brightness : 50), isDithering, 128);

                    if (imageData != null)
                    {
                        commandData = WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosByteArrayHelper.concat(imageData, Encoding.ASCII.GetBytes("\r\n"));
                        writeSize = await _MPosConnection.writeAsync(DeviceID, commandData, true, true, 3000);

                        MPosDebug.WriteLine("PrinterImplementation drawImage : written bytes = " + writeSize.ToString());

                        MPosDebug.WriteLine("PrinterImplementation drawImage : END");

                        if (writeSize <= 0) ret = MPosResult.MPOS_FAIL;
                        else ret = MPosResult.MPOS_SUCCESS;

                        commandData = null;
                    }

                    pixelValues = null;
                }

                outDimension = null;
                imageData = null;
                pixelValues = null;

                encoderId = new Guid();
                decoderId = new Guid();

                destinationFile = null;
            }

            catch (Exception e)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : Exception Code = 0x" + e.HResult.ToString("X2"));
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : Exception = " + e.ToString());
                MPosDebug.WriteLine("LabelPrinterImplementation drawImage : END");

                // Access denied
                if (e.HResult == unchecked((Int32)0x80070005))
                    throw e;

                // File not found
                if (e.HResult == unchecked((Int32)0x80070002))
                    throw e;
            }

            MPosDebug.WriteLine("LabelPrinterImplementation drawImage : END");

            return ret;
        }

#if UNBUILT_VARIANT
        public async Task<Int32> drawNativeImage(Object bitmapSrc, Int32 startPosX, Int32 startPosY, Int32 width, Int32 threshold, Int32 ditheringType, Int32 compressType)
        {
            Int32 ret = MPosResult.MPOS_FAIL;

            try
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawNativeImage : START");

                if (this.IsOpen == false)
                {
                    MPosDebug.WriteLine("LabelPrinterImplementation drawNativeImage : MPOS_FAIL_NO_OPEN");
                    MPosDebug.WriteLine("LabelPrinterImplementation drawNativeImage : END");
                    return MPosResult.MPOS_FAIL_NO_OPEN;
                }
            }

            catch (Exception e)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawNativeImage : Exception Code = 0x" + e.HResult.ToString("X2"));
                MPosDebug.WriteLine("LabelPrinterImplementation drawNativeImage : Exception = " + e.ToString());
                MPosDebug.WriteLine("LabelPrinterImplementation drawNativeImage : END");

                // Cancel operation
                if (e.HResult == unchecked((Int32)0x80070327))
                    throw e;

                // Disk Full
                if (e.HResult == unchecked((Int32)0x80070070))
                    throw e;
            }

            return ret;
        }
#endif
    }
}
