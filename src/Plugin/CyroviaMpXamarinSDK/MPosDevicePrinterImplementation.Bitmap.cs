using System;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
#if UNBUILT_VARIANT
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.WinRT;
#endif
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;
using System.Threading.Tasks;
using Windows.UI.Xaml.Media.Imaging;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK {
    internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices {


		public async Task<int> PrintBitmapWithBase64(string base64String, int width, int alignment, int threshold, int ditheringType, int compressType) {

			int ret = MPosResult.MPOS_FAIL;

			byte[] imgPrintCmd = null;

			MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : START");

			if (!IsOpen || _MPosConnection == null) {
				MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : MPOS_FAIL_NO_OPEN");
				MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : END");
				return MPosResult.MPOS_FAIL_NO_OPEN;
			}

			MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : width = " + width + 
				", alignment = " + alignment + ", threshold = " + threshold);
			MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : ditheringType = " + ditheringType + 
				", compressType = " + compressType);

			try {
				InMemoryRandomAccessStream BitmapStreamIMRAS = new InMemoryRandomAccessStream();
				using (DataWriter BitmapDataWriter = new DataWriter(BitmapStreamIMRAS))
				{
					// Store the image data in a DataWriter's internal buffer, which is transferred if we call StoreAsync()
					BitmapDataWriter.WriteBytes(Convert.FromBase64String(base64String));

					await BitmapDataWriter.StoreAsync();

					BitmapStreamIMRAS.Seek(0);
					BitmapDecoder BitmapDecoderInstance = await BitmapDecoder.CreateAsync(BitmapStreamIMRAS);
					SoftwareBitmap BitmapSource = await BitmapDecoderInstance.GetSoftwareBitmapAsync();
					MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : PixelHeight = " + BitmapSource.PixelHeight + ", PixelWidth = " + BitmapSource.PixelWidth);

					uint resizeWidth = 0;
					uint resizeHeight = 0;

					if (width == -2 || width < 0) {
						resizeWidth = BitmapDecoderInstance.PixelWidth;
						resizeHeight = BitmapDecoderInstance.PixelHeight;
					}
					else {
						resizeWidth = (uint)width;
						resizeHeight = BitmapDecoderInstance.PixelHeight * resizeWidth / BitmapDecoderInstance.PixelWidth;
					}

					BitmapTransform transform = new BitmapTransform
					{
						ScaledWidth = resizeWidth,
						ScaledHeight = resizeHeight
					};

					MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : PixelWidth = " + BitmapDecoderInstance.PixelWidth + ", PixelHeight = " + BitmapDecoderInstance.PixelHeight);
					MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : resizeWidth = " + resizeWidth + ", resizeHeight = " + resizeHeight);

					PixelDataProvider pixelDataProvider = await BitmapDecoderInstance.GetPixelDataAsync(
						BitmapPixelFormat.Rgba8,
						BitmapAlphaMode.Premultiplied,
						transform,
						ExifOrientationMode.IgnoreExifOrientation,
						ColorManagementMode.DoNotColorManage);

					if (pixelDataProvider != null) {

						compressType = _PageModeInOut ? 0 : compressType;

						bool isDithering = true;

						if (ditheringType == 0)
							isDithering = false;

						if (compressType == 1)
							imgPrintCmd = MPosImagePrintCommand.getRleCmd(pixelDataProvider.DetachPixelData(), transform.ScaledWidth, transform.ScaledHeight, 50, alignment, isDithering, threshold);
						else if (compressType == 2)
							imgPrintCmd = MPosImagePrintCommand.getLZMACmd(pixelDataProvider.DetachPixelData(), transform.ScaledWidth, transform.ScaledHeight, 50, alignment, isDithering, threshold);
						else
							imgPrintCmd = MPosImagePrintCommand.getGSv0Cmd(pixelDataProvider.DetachPixelData(), transform.ScaledWidth, transform.ScaledHeight, 50, alignment, isDithering, threshold);

						int writtenBytes = await _MPosConnection.writeAsync(DeviceID, imgPrintCmd, true, true, 3000);

						MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : written bytes = " + writtenBytes + ", imgPrintCmd = " + imgPrintCmd.Length);


						if (writtenBytes == imgPrintCmd.Length) {
							ret = 0;
						}

					}
				}
			}
			catch (Exception ex) {
				MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : ex = " + ex.Message);
				ret = MPosResult.MPOS_FAIL_WRITE;
			}

			MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : END");

			return ret;
		}



		public async Task<int> printBitmap(object platformImage, int width, int alignment, int brightness, bool isDithering, bool isCompress) {
			int ret = MPosResult.MPOS_FAIL;

			MPosDebug.WriteLine("PrinterImplementation printBitmap : START");

			MPosDebug.WriteLine("PrinterImplementation printBitmap : width = " + width + ", alignment = " + alignment + ", brightness = " + brightness);
			MPosDebug.WriteLine("PrinterImplementation printBitmap : isDithering = " + isDithering + ", isCompress = " + isCompress);

			if (!IsOpen || _MPosConnection == null) {
				MPosDebug.WriteLine("PrinterImplementation printBitmap : MPOS_FAIL_NO_OPEN");
				MPosDebug.WriteLine("PrinterImplementation printBitmap : END");
				return MPosResult.MPOS_FAIL_NO_OPEN;
			}

			if (width == 0) {
				MPosDebug.WriteLine("PrinterImplementation printBitmap : MPOS_FAIL_INVALID_PARAMETER");
				MPosDebug.WriteLine("PrinterImplementation printBitmap : END");
				return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}

			if (!(platformImage is BitmapImage) && !(platformImage is WriteableBitmap)) {
				MPosDebug.WriteLine("PrinterImplementation printBitmap : Type not supported");
				MPosDebug.WriteLine("PrinterImplementation printBitmap : END");
				return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}

			int writtenBytes = 0;
			byte[] imgDataCmd = null;


			try {
				if (platformImage is WriteableBitmap) {

					imgDataCmd = await getPrintImageData(platformImage as WriteableBitmap, width, alignment, brightness, isDithering, isCompress);

				} else if (platformImage is BitmapImage) {
					RandomAccessStreamReference streamReference = RandomAccessStreamReference.CreateFromUri((platformImage as BitmapImage).UriSource);
					using (IRandomAccessStream fileStream = await streamReference.OpenReadAsync())
					{
						BitmapDecoder bitmapDecoder = await BitmapDecoder.CreateAsync(fileStream);

						imgDataCmd = await getPrintImageData(bitmapDecoder, width, alignment, brightness, isDithering, isCompress);
					}
				}

			} catch (Exception ex) {
				MPosDebug.WriteLine("PrinterImplementation printBitmap : Exception = " + ex);
			}

			if (imgDataCmd != null) {
				writtenBytes = await _MPosConnection.writeAsync(DeviceID, imgDataCmd, true, true, 3000);
			}

			MPosDebug.WriteLine("PrinterImplementation printBitmap : written bytes = " + writtenBytes);
			MPosDebug.WriteLine("PrinterImplementation printBitmap : END");

			if (imgDataCmd != null && writtenBytes == imgDataCmd.Length) {
				ret = 0;
			}
			else {
				ret = MPosResult.MPOS_FAIL;
			}

			return ret;
		}
	}
}
