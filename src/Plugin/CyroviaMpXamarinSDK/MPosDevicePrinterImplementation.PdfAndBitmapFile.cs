/*
 * Prints a PDF page range or a single image file on the connected mPOS printer. printPDFfile
 * renders each page to a bitmap and hands it to printBitmap, stopping at the first page that
 * fails. printBitmapFile decodes the image with a decoder chosen from the file extension, converts
 * it with getPrintImageData and writes the bytes straight to _MPosConnection. Both require the
 * printer to be open with a live connection, and both map known file-access HResults to specific
 * MPosResult codes.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Graphics.Imaging;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Storage;
using Windows.Data.Pdf;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
	/// <summary>
	/// Implementation for MPosDevice Printer
	/// </summary>
	internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices
	{
		/// <summary>
		/// Prints pages startPage..endPage inclusive (zero-based) and returns the result of the
		/// last page attempted, or a failure code from the open check or the exception handler.
		/// </summary>
		public async Task<int> printPDFfile(
			string filePath,
			int startPage,
			int endPage,
			int width,
			int alignment,
			int brightness,
			bool isDithering,
			bool isCompress
		)
		{
			// Stays MPOS_FAIL_PRINT if the try block completes without reaching printBitmap.
			int result = MPosResult.MPOS_FAIL_PRINT;

			// The do/while(false) lets each failure path break out to the single return below.
			do
			{
				MPosDebug.WriteLine("PrinterImplementation printPDFfile : START");

				if ((IsOpen == false) || (_MPosConnection == null))
				{
					MPosDebug.WriteLine("PrinterImplementation printPDFfile : MPOS_FAIL_NO_OPEN");
					MPosDebug.WriteLine("PrinterImplementation printPDFfile : END");

					result = MPosResult.MPOS_FAIL_NO_OPEN;

					break;
				}

				MPosDebug.WriteLine("PrinterImplementation printPDFfile : filePath = " + filePath);
				MPosDebug.WriteLine("PrinterImplementation printPDFfile : width = " + width.ToString() + ", alignment = " + alignment.ToString() + ", brightness = " + brightness.ToString());
				MPosDebug.WriteLine("PrinterImplementation printPDFfile : isDithering = " + isDithering.ToString() + ", isCompress = " + isCompress.ToString());

				try
				{
					StorageFile file = null;
					file = await StorageFile.GetFileFromPathAsync(filePath);

					var pdf = await PdfDocument.LoadFromFileAsync(file);

					// The page range is clamped to the document. For a 5-page PDF, -2..10 becomes
					// 0..4 and a negative endPage means "through the last page". A request of 7..2
					// clamps startPage to 4, then to endPage, so only page 2 prints.
					if (startPage < 0)
						startPage = 0;
					if (startPage >= pdf.PageCount)
						startPage = (int)pdf.PageCount - 1;
					if (endPage < 0)
						endPage = (int)pdf.PageCount - 1;
					if (endPage >= pdf.PageCount)
						endPage = (int)pdf.PageCount - 1;
					if (startPage > endPage)
						startPage = endPage;

					// The loop compares a uint against an int, so the clamping above must leave
					// both bounds non-negative.
					for (uint pageIndex = (uint)startPage; pageIndex <= endPage; pageIndex++)
					{
						var page = pdf.GetPage(pageIndex);
						var bitmapImage = new WriteableBitmap((int)page.Size.Width, (int)page.Size.Height);

						// The page is rendered into an in-memory stream, and that stream is then
						// loaded as the bitmap's source. The stream is disposed once the page has
						// been printed.
						using (var ims = new InMemoryRandomAccessStream())
						{
							await page.RenderToStreamAsync(ims);
							await bitmapImage.SetSourceAsync(ims);

							result = await printBitmap(bitmapImage, width, alignment, brightness, isDithering, isCompress);
						}

						// Later pages are skipped once a page fails, so the returned code is that
						// page's failure.
						if (result != MPosResult.MPOS_SUCCESS)
						{
							MPosDebug.WriteLine("PrinterImplementation printPDFfile : printBitmap failed, break the loop");
							break;
						}
						bitmapImage = null;
						page = null;

					}

					file = null;
					pdf = null;
				}
				catch (Exception ex)
				{
					MPosDebug.WriteLine("PrinterImplementation printPDFfile : Exception Code = 0x" + ex.HResult.ToString("X2"));
					MPosDebug.WriteLine("PrinterImplementation printPDFfile : Exception = " + ex.ToString());
					MPosDebug.WriteLine("PrinterImplementation printPDFfile : END");

					result = MPosResult.MPOS_FAIL_PRINT;
					// Known HResults override the generic print failure: this one yields
					// MPOS_FAIL_ACCESS and the next one yields MPOS_FAIL_FILE_NOT_FOUND.
					if (ex.HResult == unchecked((int)0x80070005))
					{
						result = MPosResult.MPOS_FAIL_ACCESS;
						MPosDebug.WriteLine("PrinterImplementation printPDFfile : UnauthorizedAccessException");
					}
					if (ex.HResult == unchecked((int)0x80070002))
					{
						MPosDebug.WriteLine("PrinterImplementation printPDFfile : FileNotFoundException");
						result = MPosResult.MPOS_FAIL_FILE_NOT_FOUND;
					}
				}
			}
			while (false);

			return result;
		}


		/// <summary>
		/// Prints a single JPEG, GIF, PNG or BMP file. It returns MPOS_SUCCESS only when the
		/// converted image buffer is written out in full.
		/// </summary>
		public async Task<int> printBitmapFile(
			String filePath,
			int width,
			int alignment,
			int brightness,
			Boolean isDithering,
			Boolean isCompress)
		{
			int result;

			do
			{
				MPosDebug.WriteLine("PrinterImplementation printBitmap : START");

				if ((IsOpen == false) || (_MPosConnection == null))
				{
					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : MPOS_FAIL_NO_OPEN");
					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");

					result = MPosResult.MPOS_FAIL_NO_OPEN;

					break;
				}

				MPosDebug.WriteLine("PrinterImplementation printBitmapFile : filePath = " + filePath);
				MPosDebug.WriteLine("PrinterImplementation printBitmapFile : width = " + width.ToString() + ", alignment = " + alignment.ToString() + ", brightness = " + brightness.ToString());
				MPosDebug.WriteLine("PrinterImplementation printBitmapFile : isDithering = " + isDithering.ToString() + ", isCompress = " + isCompress.ToString());

				// The decoder is picked from the upper-cased extension, not from the file content,
				// so "logo.Png" uses PngDecoderId. Any other extension returns
				// MPOS_FAIL_INVALID_PARAMETER before the file is opened.
				String filePathEx = Path.GetExtension(filePath).ToUpper();
				Guid bitmapDecoderGuid;
				if (filePathEx.Contains(".JPG"))
					bitmapDecoderGuid = BitmapDecoder.JpegDecoderId;
				else if (filePathEx.Contains(".JPEG"))
					bitmapDecoderGuid = BitmapDecoder.JpegDecoderId;
				else if (filePathEx.Contains(".GIF"))
					bitmapDecoderGuid = BitmapDecoder.GifDecoderId;
				else if (filePathEx.Contains(".PNG"))
					bitmapDecoderGuid = BitmapDecoder.PngDecoderId;
				else if (filePathEx.Contains(".BMP"))
					bitmapDecoderGuid = BitmapDecoder.BmpDecoderId;
				else
				{
					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : MPOS_FAIL_NOT_SUPPORTED_IMAGE_TYPE");
					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");

					result = MPosResult.MPOS_FAIL_INVALID_PARAMETER;

					break;
				}

				// Only a zero width is rejected here; other values go unchanged to
				// getPrintImageData.
				if (width == 0)
				{
					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : MPOS_FAIL_INVALID_PARAMETER");
					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");

					result = MPosResult.MPOS_FAIL_INVALID_PARAMETER;

					break;
				}

				int writeByte = 0;
				byte[] printImageData = null;

				try
				{
					StorageFile	file = null;
					// App package and app-data URIs must be resolved through
					// GetFileFromApplicationUriAsync; any other string is treated as a file system
					// path.
					if (filePath.Contains("ms-appx:///")
						|| filePath.Contains("ms-appdata:///")
						|| filePath.Contains("ms-appx-web:///"))
						file = await StorageFile.GetFileFromApplicationUriAsync(new Uri(filePath));
					else
						file = await StorageFile.GetFileFromPathAsync(filePath);

					using (IRandomAccessStream fileStream = await file.OpenAsync(FileAccessMode.Read))
					{
						// Create a decoder for the image file
						BitmapDecoder decoder = await BitmapDecoder.CreateAsync(bitmapDecoderGuid, fileStream);

						// Check image data and create output buffer
						printImageData = await getPrintImageData(decoder, width, alignment, brightness, isDithering, isCompress);
						// A null buffer from getPrintImageData skips the write, leaving writeByte
						// at 0, and the check below turns that into MPOS_FAIL_PRINT.
						if (printImageData != null)
						{
							writeByte = await _MPosConnection.writeAsync(DeviceID, printImageData, true, true, 3000u);
						}
					}
					file = null;

					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : written bytes = " + writeByte.ToString());
					result = MPosResult.MPOS_SUCCESS;
					// A partial write also counts as a failure. For example, 900 bytes written out
					// of a 1024-byte buffer gives MPOS_FAIL_PRINT.
					if ((printImageData == null) || (writeByte != printImageData.Length))
						result = MPosResult.MPOS_FAIL_PRINT;
				}
				catch (Exception ex)
				{
					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : Exception Code = 0x" + ex.HResult.ToString("X2"));
					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : Exception = " + ex.ToString());
					MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");

					result = MPosResult.MPOS_FAIL_PRINT;
					// This uses the same HResult mapping as printPDFfile, so callers see identical
					// access and not-found codes from both methods.
					if (ex.HResult == unchecked((int)0x80070005))
					{
						result = MPosResult.MPOS_FAIL_ACCESS;
						MPosDebug.WriteLine("PrinterImplementation printBitmapFile : UnauthorizedAccessException");
					}
					if (ex.HResult == unchecked((int)0x80070002))
					{
						MPosDebug.WriteLine("PrinterImplementation printBitmapFile : FileNotFoundException");
						result = MPosResult.MPOS_FAIL_FILE_NOT_FOUND;
					}
				}

				MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END");
			}
			while (false);

			return result;
		}
	}
}
