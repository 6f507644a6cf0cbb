using System;
using System.Threading.Tasks;
using System.Resources;
using System.Diagnostics.Contracts;
#if __ANDROID__
using Android.Graphics;
#elif __IOS__ || __CATALYST__
using Foundation;
using UIKit;
#elif __MACOS__
using AppKit;
using Foundation;
#else
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
#if WINDOWS_UWP
using System.Runtime.InteropServices.WindowsRuntime;
#endif

using System.Runtime.CompilerServices;
#endif

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices
    {
        //--------------------------------------------------------------
        async private Task<byte[]> getPrintImageData(BitmapDecoder decoder, int width, int alignment, int threshold, bool isDithering, int compressType)
        {
            byte[] commandData = null;

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : START");

            try
            {
                uint newWidth, newHeight;

                if (width == MPos.IMAGE_WIDTH_FIT_TO_PAPER)
                {
                    newWidth = decoder.PixelWidth;
                    newHeight = decoder.PixelHeight;
                }
                else
                {
                    newWidth = (uint)width;
                    newHeight = decoder.PixelHeight * newWidth / decoder.PixelWidth;
                }

                BitmapTransform transform = new BitmapTransform()
                {
                    ScaledWidth = newWidth,
                    ScaledHeight = newHeight
                };

                var pixelData = await decoder.GetPixelDataAsync(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Straight, transform, ExifOrientationMode.IgnoreExifOrientation, ColorManagementMode.DoNotColorManage);
                var rgbaBytes = pixelData.DetachPixelData();

                compressType = (_PageModeInOut == true) ? MPos.COMPRESS_NONE : compressType;

                if (compressType == MPos.COMPRESS_RLE)
                {
                    commandData = MPosImagePrintCommand.getRleCmd(rgbaBytes, newWidth, newHeight, MPos.IMAGE_BRIGHTNESS_50, alignment, isDithering, threshold);
                }
                else if (compressType == MPos.COMPRESS_LZMA)
                {
                    commandData = MPosImagePrintCommand.getLZMACmd(rgbaBytes, newWidth, newHeight, MPos.IMAGE_BRIGHTNESS_50, alignment, isDithering, threshold);
                }
                else
                {
                    commandData = MPosImagePrintCommand.getGSv0Cmd(rgbaBytes, newWidth, newHeight, MPos.IMAGE_BRIGHTNESS_50, alignment, isDithering, threshold);
                }

                transform = null;
                pixelData = null;
                rgbaBytes = null;
            }
            catch(Exception ex)
            {
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : ex = " + ex.Message);
            }

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : END");

            return commandData;
        }
        //--------------------------------------------------------------
        async private Task<byte[]> getPrintImageData(BitmapDecoder decoder, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            byte[] commandData = null;

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : START");

            try
            {
                uint newWidth, newHeight;

                if (width == MPos.IMAGE_WIDTH_FIT_TO_PAPER)
                {
                    newWidth = decoder.PixelWidth;
                    newHeight = decoder.PixelHeight;
                }
                else
                {
                    newWidth = (uint)width;
                    newHeight = decoder.PixelHeight * newWidth / decoder.PixelWidth;
                }

                BitmapTransform transform = new BitmapTransform()
                {
                    ScaledWidth = newWidth,
                    ScaledHeight = newHeight
                };

                var pixelData = await decoder.GetPixelDataAsync(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Straight, transform, ExifOrientationMode.IgnoreExifOrientation, ColorManagementMode.DoNotColorManage);
                var rgbaBytes = pixelData.DetachPixelData();

                isCompress = (_PageModeInOut == true) ? false : isCompress;

                if (isCompress)
                {
                    commandData = MPosImagePrintCommand.getRleCmd(rgbaBytes, newWidth, newHeight, (uint)brightness, alignment, isDithering, 128);
                }
                else
                {
                    commandData = MPosImagePrintCommand.getGSv0Cmd(rgbaBytes, newWidth, newHeight, (uint)brightness, alignment, isDithering, 128);
                }

                transform = null;
                pixelData = null;
                rgbaBytes = null;
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : ex = " + ex.Message);
            }

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : END");

            return commandData;
        }
        //--------------------------------------------------------------
        async public Task<uint> checkPrinterStatus()
        {
            MPosDebug.WriteLine("PrinterImplementation checkPrinterStatus : START");

            if (_AsbEnable == true)
            {
                fireStatusUpdateEvent(_lastStatus, false);
                MPosDebug.WriteLine("PrinterImplementation checkPrinterStatus : _AsbEnable");
            }

            MPosDebug.WriteLine("PrinterImplementation checkPrinterStatus : _lastStatus = 0x" + _lastStatus.ToString("X2"));
            MPosDebug.WriteLine("PrinterImplementation checkPrinterStatus : END");

            return _lastStatus;
        }
        //--------------------------------------------------------------
        async public Task<uint> checkBattStatus()
        {
            uint result = MPosResult.MPOS_FAIL;
            byte[] readData = null;
            byte status;

            MPosDebug.WriteLine("PrinterImplementation checkBattStatus : START");

            if ((_lastStatus & MPos.MPOS_STATUS_BATT_LOW) != 0)
            {
                MPosDebug.WriteLine("PrinterImplementation checkBattStatus : MPOS_STATUS_BATT_LOW");
                MPosDebug.WriteLine("PrinterImplementation checkBattStatus : END");
                return _lastStatus;
            }

            var printerCommandData = new byte[] { 0x1D, 0x49, 0x62 };

            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                var readMode = MPosBgateCmdBuilder.getReadModeCmd((UInt32)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);
                var addHeaderData = MPosBgateCmdBuilder.addMPosHeaderData((UInt32)DeviceID, printerCommandData);
                printerCommandData = MPosByteArrayHelper.concat(new byte[][] { readMode, addHeaderData });
            }

            int writtenByte = await _MPosConnection.writeAsync(DeviceID, printerCommandData, false, false, MPos.DEFAULT_TIMEOUT);

            if (writtenByte != printerCommandData.Length)
            {
                MPosDebug.WriteLine("PrinterImplementation checkBattStatus : writeAsync failed.");
                MPosDebug.WriteLine("PrinterImplementation checkBattStatus : END");

                return result;
            }

            readData = await _DeviceDataProcessor.getDataFromMemoryStream(4, null, 1500);

            if (readData == null)
            {
                MPosDebug.WriteLine("PrinterImplementation checkBattStatus : NO READ DATA");

                return result;
            }

            MPosDebug.WriteLine("PrinterImplementation checkBattStatus : readData.Length = " + readData.Length);

            if (readData.Length < 4)
            {
                MPosDebug.WriteLine("PrinterImplementation checkBattStatus : Less than 4 bytes");

                return result;
            }

            if (readData[readData.Length - 4] == 0x37 && readData[readData.Length - 3] == 0x45 && readData[readData.Length - 1] == 0x00)
            {
                MPosDebug.WriteLine("PrinterImplementation checkBattStatus : readData[" + (readData.Length - 2) + "] = " + readData[readData.Length - 2]);

                status = readData[readData.Length - 2];

                switch (status)
                {
                    case 0x30:
                        result = MPos.MPOS_STATUS_NO_BATT_STATUS;
                        break;
                    case 0x31:
                        result = MPos.MPOS_STATUS_BATT_LOW;
                        fireStatusUpdateEvent(result, false);
                        break;
                    case 0x32:
                        result = MPos.MPOS_STATUS_POWER_LOW_VOLTAGE;
                        fireStatusUpdateEvent(result, false);
                        break;
                    case 0x33:
                        result = MPos.MPOS_STATUS_POWER_TEMPERATURE_FAULT;
                        fireStatusUpdateEvent(result, false);
                        break;
                    default:
                        break;
                } // switch end
            }

            MPosDebug.WriteLine("PrinterImplementation checkBattStatus : END");

            return result;
        }
        //--------------------------------------------------------------
        async public Task<int> asbEnable(bool enable)
        {
            byte[] writeData = { 0x1D, 0x61, 0xFF };
            byte[] readModeCmd;
            byte[] headerData;
            byte[] command;

            MPosDebug.WriteLine("PrinterImplementation asbEnable : START");

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation asbEnable : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation asbEnable : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                readModeCmd = MPosBgateCmdBuilder.getReadModeCmd((UInt32)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);
                headerData = MPosBgateCmdBuilder.addMPosHeaderData((UInt32)DeviceID, writeData);
                command = writeData = MPosBgateCmdBuilder.getPnpEnableDisableCmd(true);
                writeData = MPosByteArrayHelper.concat(new byte[][] { readModeCmd, headerData, command });
                readModeCmd = null;
                headerData = null;
                command = null;
            }

            _AsbEnable = enable;

            if (enable)
            {
                int writeLength = await _MPosConnection.writeAsync(DeviceID, writeData, false, false, MPos.DEFAULT_TIMEOUT);

                if (writeLength != writeData.Length)
                {
                    _AsbEnable = false;
                    MPosDebug.WriteLine("PrinterImplementation asbEnable : failed to write ASB-Enable data");
                    MPosDebug.WriteLine("PrinterImplementation asbEnable : END");

                    return MPosResult.MPOS_FAIL;
                }

                fireStatusUpdateEvent(_lastStatus, true);
            }

            MPosDebug.WriteLine("PrinterImplementation asbEnable : END");

            return MPosResult.MPOS_SUCCESS;
        }
        //--------------------------------------------------------------
        async private void resetAsbStatus()
        {
            _lastStatus = _lastStatus & 0xFFFFFFF7;

            await asbEnable(_AsbEnable);
        }
        //--------------------------------------------------------------
        async public Task<int> cutPaper(bool feed, bool fullCut)
        {
            int result = MPosResult.MPOS_FAIL;
            int dataLength = 0;
            byte[] printData = { 0x1D, (byte)'V', 0x00, 0x00 };

            MPosDebug.WriteLine("PrinterImplementation cutPaper : START");

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation cutPaper : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation cutPaper : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            if (feed)
            {
                if (fullCut == true) printData[2] = 0x41;
                else if (fullCut == false) printData[2] = 0x42;
            }
            else
            {
                if (fullCut == true) printData[2] = 0x00;
                else if (fullCut == false) printData[2] = 0x01;
            }

            dataLength = await _MPosConnection.writeAsync(DeviceID, printData, true, true, MPos.DEFAULT_TIMEOUT);

            MPosDebug.WriteLine("PrinterImplementation cutPaper : written bytes = " + dataLength);
            MPosDebug.WriteLine("PrinterImplementation cutPaper : END", _DebugId);

            if (dataLength != printData.Length)
            {
                result = MPosResult.MPOS_FAIL;
            }
            else
            {
                result = MPosResult.MPOS_SUCCESS;
            }

            return result;
        } // end of cutPaper
          //--------------------------------------------------------------
        async private void onStatusUpdateEvent(int deviceId, byte[] data)
        {
            MPosDebug.WriteLine("PrinterImplementation onStatusUpdateEvent : deviceId = " + deviceId + ", DeviceID = " + DeviceID);

            if (data != null && data.Length >= 4)
            {
                if (CommandMode != MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT || deviceId == DeviceID)
                {
                    var status = interpreteStatusData(data);
                    if (_lastStatus != status)
                    {
                        await Task.Run(() => { fireStatusUpdateEvent(status, false); });
                    }
                }
            }
        }
        //--------------------------------------------------------------

    } // end of class
}
