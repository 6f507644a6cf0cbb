using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Graphics.Imaging;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    partial class	MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices
    {
		private byte[] getCharactersetCmd(int characterset)
		{
            MPosDebug.WriteLine("PrinterImplementation getCharactersetCmd : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation getCharactersetCmd : characterset = " + characterset.ToString(), _DebugId);
            bool valid = false;
            valid = Enum.GetValues(typeof(MPosCodePage)).Cast<int>().Any(x => x == characterset);
            valid |= Enum.GetValues(typeof(MPosEastAsiaCodePage)).Cast<int>().Any(x => x == characterset);

            if (characterset >= 0 && characterset <= 100)
            {
                valid = true;
            }

            if (!valid)
            {
                MPosDebug.WriteLine("PrinterImplementation getCharactersetCmd : END", _DebugId);
                return null;
            }

            byte[] command = new byte[] { 0x1B, 0x74, 0x00 };
            switch ((MPosCodePage)characterset)
            {
                case MPosCodePage.MPOS_CODEPAGE_CP437:
                    command[2] = 0x00;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_KATAKANA:
                    command[2] = 0x01;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP850:
                    command[2] = 0x02;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP860:
                    command[2] = 0x03;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP863:
                    command[2] = 0x04;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP865:
                    command[2] = 0x05;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_WPC1252:
                    command[2] = 0x10;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP866:
                    command[2] = 0x11;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP852:
                    command[2] = 0x12;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP858:
                    command[2] = 0x13;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP862:
                    command[2] = 0x15;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP864:
                    command[2] = 0x16;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_THAI42:
                    command[2] = 0x17;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_WPC1253:
                    command[2] = 0x18;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_WPC1254:
                    command[2] = 0x19;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_WPC1257:
                    command[2] = 0x1A;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_FARSI:
                    command[2] = 0x1B;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_FARSI_II:
                    command[2] = 0x1B;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_WPC1251:
                    command[2] = 0x1C;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP737:
                    command[2] = 0x1D;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP775:
                    command[2] = 0x1E;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_THAI14:
                    command[2] = 0x1F;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_WPC1255:
                    command[2] = 0x21;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_THAI11:
                    command[2] = 0x22;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_THAI18:
                    command[2] = 0x23;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP855:
                    command[2] = 0x24;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP857:
                    command[2] = 0x25;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_CP928:
                    command[2] = 0x26;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_THAI16:
                    command[2] = 0x27;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_WPC1256:
                    command[2] = 0x28;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_WPC1258:
                    command[2] = 0x29;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_KHMER:
                    command[2] = 0x2A;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_WPC1250:
                    command[2] = 0x2F;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_LATIN9:
                    command[2] = 0x30;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_TCVN:
                    command[2] = 0x31;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_TCVN_CAPTIAL:
                    command[2] = 0x32;
                    break;
                case MPosCodePage.MPOS_CODEPAGE_VISCII:
                    command[2] = 0x33;
                    break;
                default:
                    command[2] = (byte)characterset;
                    break;
            }

            switch ((MPosEastAsiaCodePage)characterset)
            {
                case MPosEastAsiaCodePage.MPOS_CODEPAGE_SHIFTJIS:
                    command[2] = 0x01;
                    break;
                case MPosEastAsiaCodePage.MPOS_CODEPAGE_GB2312:
                case MPosEastAsiaCodePage.MPOS_CODEPAGE_KSC5601:
                case MPosEastAsiaCodePage.MPOS_CODEPAGE_BIG5:
                case MPosEastAsiaCodePage.MPOS_CODEPAGE_GB18030:
                    command = null;
                    break;
                default:
                    break;
            }

            if (command != null) MPosDebug.WriteLine("PrinterImplementation getCharactersetCmd : command[2] = " + command[2].ToString(), _DebugId);
            MPosDebug.WriteLine("PrinterImplementation getCharactersetCmd : END", _DebugId);
            return command;
		}

#if UNBUILT_VARIANT
		private async Task<byte[]> getPrintImageData(WriteableBitmap wb, int width, int alignment, int threshold, bool isDithering = true, int compressType = 1)
        {
            BitmapDecoder decoder = null;
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : B START");
            try
            {
                MPosDebug.WriteLine("getPrintImageData : STEP 1");
                decoder = await BitmapDecoder.CreateAsync(wb.ToStream().AsRandomAccessStream());
                MPosDebug.WriteLine("getPrintImageData : STEP 2 decoder = " + decoder.ToString());
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                MPosDebug.WriteLine("getPrintImageData : STEP 3 " + e.ToString());
            }
            catch (Exception e)
            {
                MPosDebug.WriteLine("getPrintImageData : STEP 4 - " + e);
            }
            MPosDebug.WriteLine("getPrintImageData : STEP 5 decoder.PixelWidth = " + decoder.PixelWidth.ToString() + ", decoder .PixelHeight = " + decoder.PixelHeight.ToString());
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : B END");
            return await getPrintImageData(decoder, width, alignment, threshold, isDithering, compressType);
        }
#endif

#if UNBUILT_VARIANT
        private async Task<byte[]> getPrintImageData(WriteableBitmap wb, int width, int alignment, int brightness, bool isDithering = true, bool isCompress = true)
        {

            BitmapDecoder decoder = null;
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : S START");
            try
            {
                MPosDebug.WriteLine("getPrintImageData : STEP 1");
                decoder = await BitmapDecoder.CreateAsync(wb.ToStream().AsRandomAccessStream());
                MPosDebug.WriteLine("getPrintImageData : STEP 2 decoder = " + decoder.ToString());
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                MPosDebug.WriteLine("getPrintImageData : STEP 3 " + e.ToString());
            }
            catch (Exception e)
            {
                MPosDebug.WriteLine("getPrintImageData : STEP 4 - " + e);
            }
            MPosDebug.WriteLine("getPrintImageData : STEP 5 decoder.PixelWidth = " + decoder.PixelWidth.ToString() + ", decoder .PixelHeight = " + decoder.PixelHeight.ToString());

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : S END");
            return await getPrintImageData(decoder, width, alignment, brightness, isDithering, isCompress);
        }
#endif

#if UNBUILT_VARIANT
        private async Task<byte[]> getPrintImageData(BitmapDecoder decoder, int width, int alignment, int threshold, bool isDithering = true, int compressType = 1)
        {
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 1 START width = " + width + ", alignment = " + alignment + ", threshold = " + threshold + ", isDithering = " + isDithering + ", compressType = " + compressType);
            byte[] image;

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 2");
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 3");

            BitmapPixelFormat pixelFormat;
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 7");
            pixelFormat = BitmapPixelFormat.Bgra8;
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 9");
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 10");
            SoftwareBitmap softwareBitmap = await decoder.GetSoftwareBitmapAsync(pixelFormat, BitmapAlphaMode.Straight);
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 11 softwareBitmap = " + softwareBitmap.GetType() + ", softwareBitmap.PixelWidth = " + softwareBitmap.PixelWidth + ", softwareBitmap.PixelHeight = " + softwareBitmap.PixelHeight + ", softwareBitmap.BitmapPixelFormat = " + softwareBitmap.BitmapPixelFormat + ", softwareBitmap.BitmapAlphaMode = " + softwareBitmap.BitmapAlphaMode);

            softwareBitmap = SoftwareBitmap.Convert(softwareBitmap, BitmapPixelFormat.Rgba8, BitmapAlphaMode.Straight);
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 13 softwareBitmap = " + softwareBitmap.GetType() + ", softwareBitmap.PixelWidth = " + softwareBitmap.PixelWidth + ", softwareBitmap.PixelHeight = " + softwareBitmap.PixelHeight + ", softwareBitmap.BitmapPixelFormat = " + softwareBitmap.BitmapPixelFormat + ", softwareBitmap.BitmapAlphaMode = " + softwareBitmap.BitmapAlphaMode);

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 15");
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 16");
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 17");
            byte[] rawPixArray;
            using (InMemoryRandomAccessStream is_raStream = new InMemoryRandomAccessStream())
            {
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 18");
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : is_raStream.Size = " + is_raStream.Size);
                BitmapEncoder bitmapEncoder = await BitmapEncoder.CreateAsync(BitmapEncoder.BmpEncoderId, is_raStream);

                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 19");
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : bitmapEncoder = " + ((bitmapEncoder == null) ? "null" : "exist"));

                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 20");
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 21 softwareBitmap.PixelWidth = " + softwareBitmap.PixelWidth + ", softwareBitmap.PixelHeight = " + softwareBitmap.PixelHeight);
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 22 softwareBitmap.BitmapPixelFormat = " + softwareBitmap.BitmapPixelFormat + ", softwareBitmap.BitmapAlphaMode = " + softwareBitmap.BitmapAlphaMode);
                bitmapEncoder.SetSoftwareBitmap(softwareBitmap);

                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 23");
                await bitmapEncoder.FlushAsync();
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 24");

                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 25 is_raStream.Size = " + is_raStream.Size);
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : raStream.Size = " + is_raStream.Size);
                rawPixArray = new byte[is_raStream.Size];
                using (var reader = new DataReader(is_raStream.GetInputStreamAt(0)))
                {
                    await reader.LoadAsync((uint)is_raStream.Size);
                    MPosDebug.WriteLine("PrinterImplementation getPrintImageData : reader.UnconsumedBuffer.Length = " + reader.UnconsumedBufferLength);
                    reader.ReadBytes(rawPixArray);
                }
            }

            MPosDebug.WriteLine("rawPixArray.Length = " + rawPixArray.Length + ", decoder.PixelWidth = " + decoder.PixelWidth + ", decoder.PixelHeight = " + decoder.PixelHeight);
            image = getPrintImageData(rawPixArray, (int)decoder.PixelWidth, (int)decoder.PixelHeight, alignment, pixelFormat);

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : A END");
            return image;
        }
#endif

#if UNBUILT_VARIANT
        private async Task<byte[]> getPrintImageData(BitmapDecoder decoder, int width, int alignment, int brightness, bool isDithering = true, bool isCompress = true)
        {

            byte[] image;

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 3");

            BitmapPixelFormat pixelFormat;
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 7");
            pixelFormat = BitmapPixelFormat.Bgra8;
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 9");
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 10");
            SoftwareBitmap softwareBitmap = await decoder.GetSoftwareBitmapAsync(pixelFormat, BitmapAlphaMode.Straight);
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 11 softwareBitmap = " + softwareBitmap.GetType() + ", softwareBitmap.PixelWidth = " + softwareBitmap.PixelWidth + ", softwareBitmap.PixelHeight = " + softwareBitmap.PixelHeight + ", softwareBitmap.BitmapPixelFormat = " + softwareBitmap.BitmapPixelFormat + ", softwareBitmap.BitmapAlphaMode = " + softwareBitmap.BitmapAlphaMode);

            softwareBitmap = SoftwareBitmap.Convert(softwareBitmap, BitmapPixelFormat.Rgba8, BitmapAlphaMode.Straight);
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 13 softwareBitmap = " + softwareBitmap.GetType() + ", softwareBitmap.PixelWidth = " + softwareBitmap.PixelWidth + ", softwareBitmap.PixelHeight = " + softwareBitmap.PixelHeight + ", softwareBitmap.BitmapPixelFormat = " + softwareBitmap.BitmapPixelFormat + ", softwareBitmap.BitmapAlphaMode = " + softwareBitmap.BitmapAlphaMode);

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 15");
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 16");
            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 17");
            byte[] rawPixArray;
            using (InMemoryRandomAccessStream is_raStream = new InMemoryRandomAccessStream())
            {
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 18");
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : is_raStream.Size = " + is_raStream.Size);
                BitmapEncoder bitmapEncoder = await BitmapEncoder.CreateAsync(BitmapEncoder.BmpEncoderId, is_raStream);

                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 19");
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : bitmapEncoder = " + ((bitmapEncoder == null) ? "null" : "exist"));

                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 20");
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 21 softwareBitmap.PixelWidth = " + softwareBitmap.PixelWidth + ", softwareBitmap.PixelHeight = " + softwareBitmap.PixelHeight);
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 22 softwareBitmap.BitmapPixelFormat = " + softwareBitmap.BitmapPixelFormat + ", softwareBitmap.BitmapAlphaMode = " + softwareBitmap.BitmapAlphaMode);
                bitmapEncoder.SetSoftwareBitmap(softwareBitmap);

                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 23");
                await bitmapEncoder.FlushAsync();
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 24");

                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : 25 is_raStream.Size = " + is_raStream.Size);
                MPosDebug.WriteLine("PrinterImplementation getPrintImageData : raStream.Size = " + is_raStream.Size);
                rawPixArray = new byte[is_raStream.Size];
                using (var reader = new DataReader(is_raStream.GetInputStreamAt(0)))
                {
                    await reader.LoadAsync((uint)is_raStream.Size);
                    MPosDebug.WriteLine("PrinterImplementation getPrintImageData : reader.UnconsumedBuffer.Length = " + reader.UnconsumedBufferLength);
                    reader.ReadBytes(rawPixArray);
                }
            }

            MPosDebug.WriteLine("rawPixArray.Length = " + rawPixArray.Length + ", decoder.PixelWidth = " + decoder.PixelWidth + ", decoder.PixelHeight = " + decoder.PixelHeight);
            image = await getCompressedPrintImageData(rawPixArray, (int)decoder.PixelWidth, (int)decoder.PixelHeight, width, alignment, pixelFormat, brightness, isCompress);

            MPosDebug.WriteLine("PrinterImplementation getPrintImageData : A END");
            return image;
        }
#endif

        private uint interpreteStatusData(byte[] statusBufferArray)
        {
            uint status = 0;

            if ((statusBufferArray[0] & 0x20) != 0)
                status |= 0x01;
            if ((statusBufferArray[0] & 0x04) != 0)
                status |= 0x0100;
            else
                status |= 0x0080;

            if ((statusBufferArray[1] & 0x01) != 0)
                status |= 0x0040;

            if ((statusBufferArray[2] & 0x0C) != 0)
            {
                if ((status & 0x01) == 0)
                    status |= 0x02;
            }
            else
            {
                if (((statusBufferArray[2] & 0x01) != 0) && ((statusBufferArray[2] & 0x02) != 0))
                    status |= 0x04;
            }

            MPosDebug.WriteLine("PrinterImplementation interpreteStatusData : status + 0x" + status.ToString("X2"));

            return status;

        }

        private void fireStatusUpdateEvent(uint status, bool forceFireEvent = false)
        {
            MPosDebug.WriteLine("PrinterImplementation: status = " + status);
            _lastStatus = status;

            removeCashDrawerStatus();

            if (!_AsbEnable && !forceFireEvent)
            {
                return;
            }

            if( statusUpdateEvent == null) MPosDebug.WriteLine("PrinterImplementation statusUpdateEvent is null");

            MPosDebug.WriteLine("PrinterImplementation fireStatusUpdateEvent");
            statusUpdateEvent?.Invoke(_lastStatus);
        }

        public event Action<byte[]> dataEvent;

        public event Action<uint> statusUpdateEvent;


#if UNBUILT_VARIANT
        private async void onStatusUpdateEvent(int deviceId, byte[] data)
        {
            MPosDebug.WriteLine("PrinterImplementation onStatusUpdateEvent : 0");

            await Task.Run(() =>
            {
                _DeviceDataProcessor.WriteData(data);
            });

        }
#endif

        private async void onConnectedEvent()
        {
        }

        private void onDisconnectedEvent()
        {
            _lastStatus |= 0x00000008;
            MPosDebug.WriteLine("PrinterImplementation onDisconnectedEvent");
            fireStatusUpdateEvent(0x00000008);
        }

        private void onDataReadEvent(int deviceId, byte[] data)
        {
            MPosDebug.WriteLine("PrinterImplementation onDataReadEvent : deviceId = " + deviceId + ", DeviceID = " + DeviceID);
            if(data == null) return;
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                if (deviceId != DeviceID)
                    return;
            }

            _DeviceDataProcessor.writeData(data);
        }

#if UNBUILT_VARIANT
        public async Task<int> cutPaper(bool feed, bool fullCut)
        {
            MPosDebug.WriteLine("PrinterImplementation cutPaper : START");
            if (Printer == null)
            {
                MPosDebug.WriteLine("PrinterImplementation cutPaper : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            byte[] cmd;
            int result = Printer.GetCutPaperCommand(feed, fullCut, out cmd);
            if (result != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation cutPaper : END");
                return result;
            }

            await Task.Delay(300);

            int ret = this.sendData(cmd, _WriteDataOption);

            MPosDebug.WriteLine("PrinterImplementation cutPaper : END");
            return ret;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> asbEnable(bool enable)
        {
            MPosDebug.WriteLine("PrinterImplementation asbEnable : START");
            _AsbEnable = enable;

            if(_AsbEnable)
            {
                MPosDebug.WriteLine("PrinterImplementation asbEnable : enableStatusNotification");
                enableStatusNotification();
                MPosDebug.WriteLine("PrinterImplementation asbEnable : END");
                return (int)await this.checkPrinterStatus();
            }
            else
            {
                removeStatusNotification();
            }
            MPosDebug.WriteLine("PrinterImplementation asbEnable : END");
            return 0;
        }
#endif

        /// <summary>
        /// The firmware of some models send the press cash drawer open button status even if the button is not pressed
        /// because the models has the problem that the button status is not reset in some kind of situations.
        /// Because of the problem, we need to remove the button state in the app.
        /// </summary>
        private void removeCashDrawerStatus()
        {
            if (!string.IsNullOrWhiteSpace(_ModelName) && _ModelName.Contains("SPP"))
            {
                _lastStatus &= ~(uint)(0x100);
                _lastStatus &= ~(uint)(0x80);
            }
        }

#if UNBUILT_VARIANT
        public async Task<uint> checkPrinterStatus()
        {
            MPosDebug.WriteLine("PrinterImplementation checkPrinterStatus : START");
            byte[] cmd2send;
            int ret = Printer.GetPrinterStatusCommand(0, 1, out cmd2send); 
            if (ret != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation checkPrinterStatus : END");
                return 0;
            }

            await Task.Run(() =>
            {
                _DeviceDataProcessor.Reset();
                _DeviceDataProcessor.WriteData(cmd2send);
            });

            await Task.Delay(100);

            byte[] statusBufferArray = new byte[6];
            await Task.Run(() =>
            {
                bool ret2 = _DeviceDataProcessor.GetBufferWithWaitingDataForMilliSec(statusBufferArray, 100);
                if (!ret2)
                {
                    MPosDebug.WriteLine("PrinterImplementation checkPrinterStatus : END");
                    return;
                }
            });

            uint retStatus =  interpreteStatusData(statusBufferArray);
            MPosDebug.WriteLine("PrinterImplementation checkPrinterStatus : END");
            return retStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> getModelName(Action<string> modelDelegate)
        {
            MPosDebug.WriteLine("PrinterImplementation getModelName : START");
            byte[] cmd2send;
            int ret = Printer.GetInformationCommand(1, 0, out cmd2send); // Fixed Value
            if (ret != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation getModelName : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            await Task.Run(() =>
            {
                _DeviceDataProcessor.Reset();
                _DeviceDataProcessor.WriteData(cmd2send);
            });

            await Task.Delay(500);

            byte[] recvData = null;
            await Task.Run(() =>
            {
                bool ret2 = _DeviceDataProcessor.GetBufferWithWaitingDataForMilliSec(ref recvData, 500);
                if (!ret2)
                {
                    MPosDebug.WriteLine("PrinterImplementation getModelName : END");
                    return;
                }
            });

            MPosDebug.WriteLine("PrinterImplementation getModelName : END");
            if (recvData == null)
            {
                return (int)MPosResult.MPOS_XLIB_ERR_RESPONSE;
            }
            modelDelegate(Encoding.ASCII.GetString(recvData));

            return MPosXlibConstants.MPOS_XLIB_SUCCESS;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> getFirmwareVersion(Action<string> versionDelegate)
        {
            MPosDebug.WriteLine("PrinterImplementation getFirmwareVersion : START");
            byte[] cmd2send;
            int ret = Printer.GetInformationCommand(2, 0, out cmd2send); // Fixed Value
            if (ret != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation getFirmwareVersion : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            await Task.Run(() =>
            {
                _DeviceDataProcessor.Reset();
                _DeviceDataProcessor.WriteData(cmd2send);
            });

            await Task.Delay(500);

            byte[] recvData = null;

            await Task.Run(() =>
            {
                bool ret2 = _DeviceDataProcessor.GetBufferWithWaitingDataForMilliSec(ref recvData, 500);
                if (!ret2)
                {
                    MPosDebug.WriteLine("PrinterImplementation getFirmwareVersion : END");
                    return;
                }
            });
            MPosDebug.WriteLine("PrinterImplementation getFirmwareVersion : END");
            if (recvData == null)
            {
                return (int)MPosResult.MPOS_XLIB_ERR_RESPONSE;
            }
            versionDelegate(Encoding.ASCII.GetString(recvData));

            return MPosXlibConstants.MPOS_XLIB_SUCCESS;
        }
#endif

#if UNBUILT_VARIANT
		public async Task<int> getCodePageName( Action<string> cpNameDelegate )
        {
            byte[] cmd2send;
            int ret = Printer.GetInformationCommand( 3, 1, out cmd2send ); // Fixed Value
            if( ret != MPosXlibConstants.MPOS_XLIB_SUCCESS )
            {
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

			await Task.Run (() => {
	            _DeviceDataProcessor.Reset();
	            _DeviceDataProcessor.WriteData(cmd2send);
			});

            await Task.Delay( 500 );

            byte[] recvData = null;

            await Task.Run (() => {
	            bool ret2 = _DeviceDataProcessor.GetBufferWithWaitingDataForMilliSec(ref recvData, 500);
	            if( !ret2 )
	            {
	                return;
	            }
			});

            if( recvData == null )
            {
				return (int)MPosResult.MPOS_XLIB_ERR_RESPONSE;
            }
            cpNameDelegate( Encoding.ASCII.GetString( recvData ) );

			return MPosXlibConstants.MPOS_XLIB_SUCCESS;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printCompositeSymbology(string data1d, int symbol1d, string data2d, int symbol2d, int moduleSize, int alignment)
        {
            MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : START");

            byte[] encData1d;

            int ret2 = Printer.EncodeDataWithCharacterSet(Encoding.UTF8, data1d, out encData1d);
            if (ret2 != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }
            byte[] encData2d;

            ret2 = Printer.EncodeDataWithCharacterSet(Encoding.UTF8, data2d, out encData2d);
            if (ret2 != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            byte[] cmd2send;
            int ret = Printer.CreatePrintCompositeSymbology(MPosPrintComponent.MPOS_XLIB_COMPONENT_SERIES1, encData1d, encData1d.Length, (MPosBarcodeType)symbol1d, MPosPrintLabel.MPOS_XLIB_LABEL_NONE, MPosPrintComponent.MPOS_XLIB_COMPONENT_DATA, encData2d, encData2d.Length, (MPosMacroPDFType)symbol2d, (MPosAlignment)alignment, moduleSize, out cmd2send);
            if (ret != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            await Task.Delay(300);
            int ret3 = this.sendData(cmd2send);
            MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : END");
            return ret3;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printDataMatrix(string data, int alignment, int moduleSize)
        {
            MPosDebug.WriteLine("PrinterImplementation printDataMatrix : START");

            byte[] encData;

            int ret2 = Printer.EncodeDataWithCharacterSet(Encoding.UTF8, data, out encData);
            if (ret2 != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printDataMatrix : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            byte[] cmd2send;
            int ret = Printer.CreatePrintTwoDimensionMatrix(encData, encData.Length, (MPosAlignment)alignment, moduleSize, out cmd2send);
            if (ret != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printDataMatrix : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            await Task.Delay(300);
            int ret3 = this.sendData(cmd2send);
            MPosDebug.WriteLine("PrinterImplementation printDataMatrix : END");
            return ret3;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printGS1Databar(string data, int symbology, int alignment, int moduleSize)
        {
            MPosDebug.WriteLine("PrinterImplementation printGS1Databar : START");

            byte[] encData;

            int ret2 = Printer.EncodeDataWithCharacterSet(Encoding.UTF8, data, out encData);
            if (ret2 != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printGS1Databar : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            byte[] cmd2send;
            int ret = Printer.CreatePrintGs1Databar(encData, encData.Length, (MPosGS1DatabarType)symbology, (MPosAlignment)alignment, moduleSize, out cmd2send);
            if (ret != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printGS1Databar : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            await Task.Delay(300);
            int ret3 = this.sendData(cmd2send);
            MPosDebug.WriteLine("PrinterImplementation printGS1Databar : END");
            return ret3;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printQRCode(string data, int model, int alignment, int moduleSize, int eccLevel)
        {
            MPosDebug.WriteLine("PrinterImplementation printQRCode : START");
            byte[] encData;

            int ret2 = Printer.EncodeDataWithCharacterSet(Encoding.UTF8, data, out encData);
            if (ret2 != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printQRCode : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            byte[] cmd2send;
            int ret = Printer.CreatePrintTwoDimensionQrcode(encData, encData.Length, (MPosQrcodeModel)model, moduleSize, (MPosQrcodeEcc)eccLevel, (MPosAlignment)alignment, out cmd2send);
            if (ret != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printQRCode : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            await Task.Delay(300);
            int ret3 = this.sendData(cmd2send);
            MPosDebug.WriteLine("PrinterImplementation printQRCode : END");
            return ret3;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printPDF417(string data, int symbology, int alignment, int columnNumber, int rowNumber, int moduleWidth, int moduleHeight, int eccLevel)
        {
            MPosDebug.WriteLine("PrinterImplementation printPDF417 : START");

            byte[] encData;

            int ret2 = Printer.EncodeDataWithCharacterSet(Encoding.UTF8, data, out encData);
            if (ret2 != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printPDF417 : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            byte[] cmd2send;
            int ret = Printer.CreatePrintTwoDimensionPdf417(encData, (MPosPDFType)symbology, (MPosAlignment)alignment, columnNumber, rowNumber, moduleWidth, moduleHeight, (MPosPDFLevel)eccLevel, false, false, out cmd2send);
            if (ret != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printPDF417 : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            await Task.Delay(300);
            int ret3 = this.sendData(cmd2send);
            MPosDebug.WriteLine("PrinterImplementation printPDF417 : END");
            return ret3;
        }
#endif

#if UNBUILT_VARIANT
		public async Task<int> print1DBarcode( string data, int symbology, int width, int height, int alignment, int textPosition )
		{
            MPosDebug.WriteLine("PrinterImplementation print1DBarcode : START");
			byte[] encData;

			int ret2 = Printer.EncodeDataWithCharacterSet( Encoding.UTF8, data, out encData );
			if( ret2 != MPosXlibConstants.MPOS_XLIB_SUCCESS )
			{
                MPosDebug.WriteLine("PrinterImplementation print1DBarcode : END");
				return (int)MPosResult.MPOS_XLIB_ERR_PARAM;			
			}

			byte[] cmd2send;
			int ret = Printer.CreatePrintOneDimensionBarcode( encData, (MPosBarcodeType)symbology, width, height, (MPosAlignment)alignment, (MPosBarcodeText)textPosition, out cmd2send );
			if( ret != MPosXlibConstants.MPOS_XLIB_SUCCESS )
			{
                MPosDebug.WriteLine("PrinterImplementation print1DBarcode : END");
				return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
			}

            await Task.Delay(300);
            int ret3 = this.sendData(cmd2send);
            MPosDebug.WriteLine("PrinterImplementation print1DBarcode : END");
            return ret3;
        }
#endif

#if UNBUILT_VARIANT
		public async Task<int> printText( string data, MPosFontAttribute attribute )
        {
            MPosDebug.WriteLine("PrinterImplementation printText : START");
			byte[] encData;

			int ret1 = Printer.EncodeDataWithCharacterSet( Encoding.UTF8, data, out encData );
			if( ret1 != MPosXlibConstants.MPOS_XLIB_SUCCESS )
			{
                MPosDebug.WriteLine("PrinterImplementation printText : END");
				return (int)MPosResult.MPOS_XLIB_ERR_PARAM;			
			}

			byte[] cmd2send;

			int ret;
			switch( attribute.MarkType )
			{
				default:
				case MPosFontMarkType.MPOS_FONT_MARK_NONE:
					ret = Printer.CreatePrintText( encData, attribute.Width, attribute.Height, (MPosAlignment)attribute.Alignment, out cmd2send );
					break;
				case MPosFontMarkType.MPOS_FONT_MARK_UNDERLINE:
					ret = Printer.CreatePrintUnderlineText( encData, attribute.Width, attribute.Height, (MPosAlignment)attribute.Alignment, out cmd2send );
					break;
				case MPosFontMarkType.MPOS_FONT_MARK_REVERSE:
					ret = Printer.CreatePrintReverseText( encData, attribute.Width, attribute.Height, (MPosAlignment)attribute.Alignment, out cmd2send );
                    break;
            }

            if (ret != MPosXlibConstants.MPOS_XLIB_SUCCESS)
            {
                MPosDebug.WriteLine("PrinterImplementation printText : END");
                return (int)MPosResult.MPOS_XLIB_ERR_PARAM;
            }

            await Task.Delay(300);
            int ret2 = this.sendData(cmd2send);
            MPosDebug.WriteLine("PrinterImplementation printText : END");
            return ret2;
        }
#endif
    }
}
