/*
 * Sends bitmaps, page-mode lines and boxes, and character-set selections to an open printer
 * connection. Each public method checks that the device is open and that _MPosConnection exists,
 * validates or clamps its arguments, builds a byte command and writes it through
 * _MPosConnection.writeAsync with a 3000 timeout. It then turns the byte count into an MPosResult
 * code, with 0 meaning success. printLine and printBox also require _MPosConnection._PageModeInOut
 * to be true, so page mode has to be entered before they are called. printBitmap, printLine and
 * printBox catch and log exceptions and report MPOS_FAIL.
 */
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK {
	internal partial class MPosDevicePrinterImplementation : Abstractions.MPosControllerPrinter, Abstractions.MPosControllerDevices {
		/// <summary>
		/// Returns 0 only when a print buffer was produced and every byte of it was written. The
		/// image is converted by one of two getPrintImageData overloads, chosen by its runtime
		/// type. width, alignment, threshold and compressType are passed through unchanged.
		/// </summary>
		public async System.Threading.Tasks.Task<int> printBitmap(object platformImage, int width, int alignment, int threshold, int ditheringType, int compressType) {
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : START");
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : width = " + width.ToString() + ", alignment = " + alignment.ToString() + ", threshold = " + threshold.ToString());
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : ditheringType = " + ditheringType.ToString() + ", compressType = " + compressType.ToString());
			if (IsOpen == false || _MPosConnection == null) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : MPOS_FAIL_NO_OPEN");
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}
			// Only a zero width is rejected here; negative and other widths go on to
			// getPrintImageData.
			if (width == 0) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : MPOS_FAIL_INVALID_PARAMETER");
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : END");
				return Abstractions.MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}
			// Accepts a BitmapImage or a WriteableBitmap; any other object, including null, is
			// rejected before any conversion starts.
			if (platformImage is Windows.UI.Xaml.Media.Imaging.BitmapImage == false && platformImage as Windows.UI.Xaml.Media.Imaging.WriteableBitmap == null) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : Type not supported");
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : END");
				return Abstractions.MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}
			int writtenBytes = 0;
			System.Byte[] printData = null;
			try {
				if (platformImage is Windows.UI.Xaml.Media.Imaging.WriteableBitmap) {
					// Any nonzero ditheringType turns dithering on, so 1 and 2 both give true.
					bool dithering = true;
					if (ditheringType == 0)
						dithering = false;
					printData = await getPrintImageData(platformImage as Windows.UI.Xaml.Media.Imaging.WriteableBitmap, width, alignment, threshold, dithering, compressType);
				}
				else if (platformImage is Windows.UI.Xaml.Media.Imaging.BitmapImage) {
					// A BitmapImage is not read from its pixels. Its UriSource is reopened as a
					// stream and decoded again, so an image whose UriSource cannot be opened or
					// decoded ends up in the catch block.
					Windows.Storage.Streams.RandomAccessStreamReference reference = Windows.Storage.Streams.RandomAccessStreamReference.CreateFromUri((platformImage as Windows.UI.Xaml.Media.Imaging.BitmapImage).UriSource);
					using (Windows.Storage.Streams.IRandomAccessStream stream = await reference.OpenReadAsync()) {
						bool dithering = true;
						if (ditheringType == 0)
							dithering = false;
						Windows.Graphics.Imaging.BitmapDecoder decoder = await Windows.Graphics.Imaging.BitmapDecoder.CreateAsync(stream);
						printData = await getPrintImageData(decoder, width, alignment, threshold, dithering, compressType);
					}
				}
			}
			catch (System.Exception ex) {
				// A conversion failure leaves printData null, so the write below is skipped and
				// the method returns MPOS_FAIL.
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : Exception = " + ex.ToString());
			}
			if (printData != null)
				writtenBytes = await _MPosConnection.writeAsync(DeviceID, printData, true, true, 3000u);
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : written bytes = " + writtenBytes.ToString());
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printBitmap : END");
			// A partial write counts as failure; for example, 900 bytes written out of a 1000-byte
			// buffer returns MPOS_FAIL.
			if (printData == null || writtenBytes != printData.Length) {
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			return 0;
		}

		/// <summary>
		/// Draws a line between (x1, y1) and (x2, y2) with the given thickness; this works only
		/// while the connection reports page mode.
		/// </summary>
		public async System.Threading.Tasks.Task<int> printLine(int x1, int y1, int x2, int y2, int thickness) {
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printLine : START", _DebugId);
			if (IsOpen == false || _MPosConnection == null) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printLine : MPOS_FAIL_NO_OPEN", _DebugId);
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printLine : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}
			// Outside page mode the command is never sent and the caller gets MPOS_FAIL rather
			// than MPOS_FAIL_NO_OPEN.
			if (_MPosConnection._PageModeInOut == false) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printLine : MPOS_FAIL");
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printLine : END");
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			int writtenBytes = 0;
			// Six fixed header bytes followed by nine parameter bytes, which are filled in below.
			System.Byte[] command = new System.Byte [] {
				28,
				68,
				76,
				73,
				78,
				69,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0
			};
			try {
				// Negative coordinates are raised to 0, and thickness is clamped to 0..16 before
				// encoding.
				if (x1 < 0)
					x1 = 0;
				if (y1 < 0)
					y1 = 0;
				if (x2 < 0)
					x2 = 0;
				if (y2 < 0)
					y2 = 0;
				if (thickness < 0)
					thickness = 0;
				if (thickness > 16)
					thickness = 16;
				// Each coordinate is split into a low byte followed by a high byte; for example,
				// x1 = 300 puts 44 at index 6 and 1 at index 7.
				command[6] = (System.Byte) (x1 % 256);
				command[7] = (System.Byte) (x1 / 256);
				command[8] = (System.Byte) (y1 % 256);
				command[9] = (System.Byte) (y1 / 256);
				command[10] = (System.Byte) (x2 % 256);
				command[11] = (System.Byte) (x2 / 256);
				command[12] = (System.Byte) (y2 % 256);
				command[13] = (System.Byte) (y2 / 256);
				command[14] = (System.Byte) thickness;
				writtenBytes = await _MPosConnection.writeAsync(DeviceID, command, true, true, 3000u);
			}
			catch (System.Exception ex) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printLine : Exception = " + ex.Message);
			}
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printLine : written bytes = " + writtenBytes.ToString());
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printLine : END");
			// Unlike printBitmap, any positive byte count is treated as success, even if fewer
			// than 15 bytes were written.
			if (writtenBytes <= 0) {
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			return 0;
		}

		/// <summary>
		/// Works like printLine, but the header is five bytes, so the parameter bytes start at
		/// index 5.
		/// </summary>
		public async System.Threading.Tasks.Task<int> printBox(int x1, int y1, int x2, int y2, int thickness) {
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printBox : START", _DebugId);
			if (IsOpen == false || _MPosConnection == null) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBox : MPOS_FAIL_NO_OPEN", _DebugId);
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBox : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}
			if (_MPosConnection._PageModeInOut == false) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBox : MPOS_FAIL");
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBox : END");
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			int writtenBytes = 0;
			System.Byte[] command = new System.Byte [] {
				28,
				68,
				66,
				79,
				88,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0
			};
			try {
				if (x1 < 0)
					x1 = 0;
				if (y1 < 0)
					y1 = 0;
				if (x2 < 0)
					x2 = 0;
				if (y2 < 0)
					y2 = 0;
				if (thickness < 0)
					thickness = 0;
				if (thickness > 16)
					thickness = 16;
				// Uses the same low-then-high layout as printLine, shifted one index earlier; for
				// example, y2 = 520 puts 8 at index 11 and 2 at index 12.
				command[5] = (System.Byte) (x1 % 256);
				command[6] = (System.Byte) (x1 / 256);
				command[7] = (System.Byte) (y1 % 256);
				command[8] = (System.Byte) (y1 / 256);
				command[9] = (System.Byte) (x2 % 256);
				command[10] = (System.Byte) (x2 / 256);
				command[11] = (System.Byte) (y2 % 256);
				command[12] = (System.Byte) (y2 / 256);
				command[13] = (System.Byte) thickness;
				writtenBytes = await _MPosConnection.writeAsync(DeviceID, command, true, true, 3000u);
			}
			catch (System.Exception ex) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation printBox : Exception = " + ex.Message);
			}
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printBox : written bytes = " + writtenBytes.ToString());
			Abstractions.MPosDebug.WriteLine("PrinterImplementation printBox : END");
			if (writtenBytes <= 0) {
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			return 0;
		}

		public async System.Threading.Tasks.Task<int> setCharacterset(int characterset) {
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setCharacterset : START", _DebugId);
			// A value passes if it is a member of MPosCodePage or lies in 0..100, so 50 is
			// accepted even when no enum member has that value.
			bool isValid = System.Linq.Enumerable.Any(System.Linq.Enumerable.Cast<int>(System.Enum.GetValues(typeof (Abstractions.MPosCodePage))), x => x == characterset);
			if (characterset >= 0 && characterset <= 100) {
				isValid = true;
			}
			// Validation runs before the open check, so an invalid value returns
			// MPOS_FAIL_INVALID_PARAMETER even on a closed device.
			if (isValid == false) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation setCharacterset : END", _DebugId);
				return Abstractions.MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}
			if (IsOpen == false || _MPosConnection == null) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation setCharacterset : MPOS_FAIL_NO_OPEN", _DebugId);
				Abstractions.MPosDebug.WriteLine("PrinterImplementation setCharacterset : END", _DebugId);
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}
			// If getCharactersetCmd returns null, nothing is written and writtenBytes stays 0,
			// which yields MPOS_FAIL.
			System.Byte[] command = getCharactersetCmd(characterset);
			int writtenBytes = 0;
			if (command != null)
				writtenBytes = await _MPosConnection.writeAsync(DeviceID, command, true, true, 3000u);
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setCharacterset : written bytes = " + writtenBytes.ToString(), _DebugId);
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setCharacterset : END", _DebugId);
			if (writtenBytes <= 0) {
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			return 0;
		}

		public async System.Threading.Tasks.Task<int> setInternationalCharacterset(int internationalCharacterset) {
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : START", _DebugId);
			// Only members of MPosICS are accepted; there is no numeric-range fallback as in
			// setCharacterset.
			bool isValid = System.Linq.Enumerable.Any(System.Linq.Enumerable.Cast<int>(System.Enum.GetValues(typeof (Abstractions.MPosICS))), x => x == internationalCharacterset);
			if (isValid == false) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : END", _DebugId);
				return Abstractions.MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}
			if (IsOpen == false || _MPosConnection == null) {
				Abstractions.MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : MPOS_FAIL_NO_OPEN", _DebugId);
				Abstractions.MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : END", _DebugId);
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}
			System.Byte[] command = new System.Byte [] {
				27,
				82,
				0
			};
			// The validated value is stored as a single byte in the last slot of the three-byte
			// command.
			command[2] = (System.Byte) internationalCharacterset;
			// This write is not wrapped in try/catch, so any exception it raises reaches the
			// caller instead of becoming MPOS_FAIL.
			int writtenBytes = await _MPosConnection.writeAsync(DeviceID, command, true, true, 3000u);
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : written bytes = " + writtenBytes.ToString(), _DebugId);
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : END", _DebugId);
			if (writtenBytes <= 0) {
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			return 0;
		}
	}
}
