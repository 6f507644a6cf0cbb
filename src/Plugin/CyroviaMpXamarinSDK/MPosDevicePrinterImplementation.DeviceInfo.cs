using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
	internal partial class MPosDevicePrinterImplementation: MPosControllerPrinter, MPosControllerDevices
	{
		public async Task<int> getModelName(Action<String> modelDelegate)
		{
			MPosDebug.WriteLine("PrinterImplementation getModelName : START");
			if (IsOpen == false || _MPosConnection == null)
			{
				MPosDebug.WriteLine("PrinterImplementation getModelName : MPosResult.MPOS_FAIL_NO_OPEN");

				MPosDebug.WriteLine("PrinterImplementation getModelName : END");
				return MPosResult.MPOS_FAIL_NO_OPEN;
			}

			byte[] GET_PRINTER_MODEL_INFORMATION = new byte[] {(byte)0x1D, (byte)0x61, (byte)0xFF, (byte)0x1D, (byte)'I', (byte)'C', (byte)0x1D, (byte)'I', (byte)'B'};
			if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
			{
				byte[] readModeCommand = MPosBgateCmdBuilder.getReadModeCmd((uint)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);
				byte[] tempCommand = MPosBgateCmdBuilder.addMPosHeaderData((uint)DeviceID, GET_PRINTER_MODEL_INFORMATION);

				GET_PRINTER_MODEL_INFORMATION = MPosByteArrayHelper.concat(readModeCommand, tempCommand);
				readModeCommand = null;
				tempCommand = null;
			}

			_ModelName = null;
			int writeResult = await _MPosConnection.writeAsync(this.DeviceID, GET_PRINTER_MODEL_INFORMATION, false, false);
			if (writeResult == GET_PRINTER_MODEL_INFORMATION.Length)
			{
				byte[] buffer = await _DeviceDataProcessor.getDataFromMemoryStream(new byte[1], 2000);
				if (buffer != null)
				{
					_ModelName = System.Text.Encoding.ASCII.GetString(buffer);
					if (_ModelName != null) _ModelName = _ModelName.Trim();
				}
				buffer = null;
			}

			MPosDebug.WriteLine("PrinterImplementation getModelName : _ModelName = " + _ModelName, _DebugId);
			MPosDebug.WriteLine("PrinterImplementation getModelName : END");

			if (String.IsNullOrEmpty(_ModelName))
			{
				return MPosResult.MPOS_FAIL_RECEIVED_NO_DATA;
			}

			modelDelegate?.Invoke(_ModelName);

			return MPosResult.MPOS_SUCCESS;
		}

		public async Task<int> getFirmwareVersion(Action<String> versionDelegate)
		{
			MPosDebug.WriteLine("PrinterImplementation getFirmwareVersion : START");
			if (IsOpen == false || _MPosConnection == null)
			{
				MPosDebug.WriteLine("PrinterImplementation getFirmwareVersion : MPosResult.MPOS_FAIL_NO_OPEN");

				MPosDebug.WriteLine("PrinterImplementation getFirmwareVersion : END");
				return MPosResult.MPOS_FAIL_NO_OPEN;
			}

			byte[] GET_PRINTER_FIRMWARE_INFORMATION = new byte[] {(byte)0x1D, (byte)'I', (byte)'A', (byte)0x1D, (byte)'I', (byte)'B'};
			if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
			{
				byte[] readModeCommand = MPosBgateCmdBuilder.getReadModeCmd((uint)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);
				byte[] tempCommand = MPosBgateCmdBuilder.addMPosHeaderData((uint)DeviceID, GET_PRINTER_FIRMWARE_INFORMATION);

				GET_PRINTER_FIRMWARE_INFORMATION = MPosByteArrayHelper.concat(readModeCommand, tempCommand);
				readModeCommand = null;
				tempCommand = null;
			}

			_FirmwareVersion = null;
			int writeResult = await _MPosConnection.writeAsync(this.DeviceID, GET_PRINTER_FIRMWARE_INFORMATION, false, false);
			if (writeResult == GET_PRINTER_FIRMWARE_INFORMATION.Length)
			{
				byte[] buffer = await _DeviceDataProcessor.getDataFromMemoryStream(new byte[1], 2000);
				if (buffer != null)
				{
					_FirmwareVersion = System.Text.Encoding.ASCII.GetString(buffer);
					if (_FirmwareVersion != null)
					{
						_FirmwareVersion = _FirmwareVersion.Trim();
					}
				}
				buffer = null;
			}

			MPosDebug.WriteLine("PrinterImplementation getFirmwareVersion : _FirmwareVersion = " + _FirmwareVersion, _DebugId);
			MPosDebug.WriteLine("PrinterImplementation getFirmwareVersion : END");

			if (String.IsNullOrEmpty(_FirmwareVersion))
			{
				return MPosResult.MPOS_FAIL_RECEIVED_NO_DATA;
			}

			versionDelegate?.Invoke(_FirmwareVersion);

			return MPosResult.MPOS_SUCCESS;
		}

		public async Task<int> getCodePageName(Action<String> cpNameDelegate)
		{
			MPosDebug.WriteLine("PrinterImplementation getCodePageName : START");
			if (IsOpen == false || _MPosConnection == null)
			{
				MPosDebug.WriteLine("PrinterImplementation getCodePageName : MPosResult.MPOS_FAIL_NO_OPEN");

				MPosDebug.WriteLine("PrinterImplementation getCodePageName : END");
				return MPosResult.MPOS_FAIL_NO_OPEN;
			}

			byte[] GET_PRINTER_CONTROL_CODE_INFORMATION = new byte[] {(byte)0x1D, (byte)'I', (byte)'E', (byte)0x1D, (byte)'I', (byte)'B'};
			if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
			{
				byte[] readModeCommand = MPosBgateCmdBuilder.getReadModeCmd((uint)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);
				byte[] tempCommand = MPosBgateCmdBuilder.addMPosHeaderData((uint)DeviceID, GET_PRINTER_CONTROL_CODE_INFORMATION);

				GET_PRINTER_CONTROL_CODE_INFORMATION = MPosByteArrayHelper.concat(readModeCommand, tempCommand);
				readModeCommand = null;
				tempCommand = null;
			}

			_CodePageName = null;
			int writeResult = await _MPosConnection.writeAsync(this.DeviceID, GET_PRINTER_CONTROL_CODE_INFORMATION, false, false);
			if (writeResult == GET_PRINTER_CONTROL_CODE_INFORMATION.Length)
			{
				byte[] buffer = await _DeviceDataProcessor.getDataFromMemoryStream(new byte[1], 2000);
				if (buffer != null)
				{
					_CodePageName = System.Text.Encoding.ASCII.GetString(buffer);
					if (_CodePageName != null) _CodePageName = _CodePageName.Trim();
				}
				buffer = null;
			}

			MPosDebug.WriteLine("PrinterImplementation getCodePageName : _CodePageName = " + _CodePageName, _DebugId);
			MPosDebug.WriteLine("PrinterImplementation getCodePageName : END");

			if (String.IsNullOrEmpty(_CodePageName))
			{
				return MPosResult.MPOS_FAIL_RECEIVED_NO_DATA;
			}

			cpNameDelegate?.Invoke(_CodePageName);

			return MPosResult.MPOS_SUCCESS;
		}

		public async Task<int> printCompositeSymbology(String data1d, int symbol1d, String data2d, int symbol2d, int moduleSize, int alignment)
		{
			MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : START");
			MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : data1d = " + data1d + ", symbol1d = " + symbol1d);
			MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : data2d = " + data2d + ", symbol2d = " + symbol2d);
			MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : moduleSize = " + moduleSize + ", alignment = " + alignment);

			byte[] COMPOSITE_PRINT_PREFIX = new byte[] { (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x00, (byte)0x00, (byte)0x34, (byte)0x50, (byte)0x30, (byte)0x30, (byte)0x00 };
			byte[] COMPOSITE_PRINT_SUFFIX = new byte[] { (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x03, (byte)0x00, (byte)0x34, (byte)0x51, (byte)0x30 };
			byte[] COMPOSITE_PRINT_MODULE_SIZE = new byte[] { (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x03, (byte)0x00, (byte)0x34, (byte)0x43, (byte)0x02, (byte)0x1B, (byte)0x61, (byte)0x00 };

			COMPOSITE_PRINT_MODULE_SIZE[7] = (byte)moduleSize;
			if (COMPOSITE_PRINT_MODULE_SIZE[7] < 1) COMPOSITE_PRINT_MODULE_SIZE[7] = 1;
			else if (COMPOSITE_PRINT_MODULE_SIZE[7] > 8) COMPOSITE_PRINT_MODULE_SIZE[7] = 8;

			bool isContain1d = Enum.GetValues(typeof(MPosComposite1dSymbol)).Cast<int>().Any(x => x == symbol1d);
			if (isContain1d == false)
			{
				MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : END", _DebugId);
				return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}

			bool isContain2d = Enum.GetValues(typeof(MPosComposite2dSymbol)).Cast<int>().Any(x => x == symbol2d);
			if (isContain2d == false)
			{
				MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : END", _DebugId);
				return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}

			MPosAlignment temp_alignment = (MPosAlignment)alignment;
			switch (temp_alignment)
			{
				case MPosAlignment.MPOS_ALIGNMENT_LEFT:
					COMPOSITE_PRINT_MODULE_SIZE[COMPOSITE_PRINT_MODULE_SIZE.Length - 1] = 0;
					break;
				case MPosAlignment.MPOS_ALIGNMENT_CENTER:
					COMPOSITE_PRINT_MODULE_SIZE[COMPOSITE_PRINT_MODULE_SIZE.Length - 1] = 1;
					break;
				case MPosAlignment.MPOS_ALIGNMENT_RIGHT:
					COMPOSITE_PRINT_MODULE_SIZE[COMPOSITE_PRINT_MODULE_SIZE.Length - 1] = 2;
					break;
				default:
					COMPOSITE_PRINT_MODULE_SIZE[COMPOSITE_PRINT_MODULE_SIZE.Length - 2] = 0;
					COMPOSITE_PRINT_MODULE_SIZE[COMPOSITE_PRINT_MODULE_SIZE.Length - 3] = 0;
					break;
			}

			int writeResult = 0;
			try
			{
				int writeOffset = 0;
				byte[] data1d_bytes = System.Text.Encoding.UTF8.GetBytes(data1d);
				byte[] data2d_bytes = System.Text.Encoding.UTF8.GetBytes(data2d);

				byte[] COMPOSITE_PRINT_COMMAND = new byte[COMPOSITE_PRINT_PREFIX.Length * 2 + data1d_bytes.Length + data2d_bytes.Length + COMPOSITE_PRINT_SUFFIX.Length];

				COMPOSITE_PRINT_PREFIX[3] = (byte)((data1d_bytes.Length + 5) % 256);
				COMPOSITE_PRINT_PREFIX[4] = (byte)((data1d_bytes.Length + 5) / 256);
				COMPOSITE_PRINT_PREFIX[8] = 0x30;
				COMPOSITE_PRINT_PREFIX[9] = (byte)symbol1d;
				writeOffset = 0;
				Buffer.BlockCopy(COMPOSITE_PRINT_PREFIX, 0, COMPOSITE_PRINT_COMMAND, writeOffset, COMPOSITE_PRINT_PREFIX.Length);
				writeOffset += COMPOSITE_PRINT_PREFIX.Length;
				Buffer.BlockCopy(data1d_bytes, 0, COMPOSITE_PRINT_COMMAND, writeOffset, data1d_bytes.Length);
				writeOffset += data1d_bytes.Length;

				COMPOSITE_PRINT_PREFIX[3] = (byte)((data2d_bytes.Length + 5) % 256);
				COMPOSITE_PRINT_PREFIX[4] = (byte)((data2d_bytes.Length + 5) / 256);
				COMPOSITE_PRINT_PREFIX[8] = 0x31;
				COMPOSITE_PRINT_PREFIX[9] = (byte)symbol2d;
				Buffer.BlockCopy(COMPOSITE_PRINT_PREFIX, 0, COMPOSITE_PRINT_COMMAND, writeOffset, COMPOSITE_PRINT_PREFIX.Length);
				writeOffset += COMPOSITE_PRINT_PREFIX.Length;
				Buffer.BlockCopy(data2d_bytes, 0, COMPOSITE_PRINT_COMMAND, writeOffset, data2d_bytes.Length);
				writeOffset += data2d_bytes.Length;

				Buffer.BlockCopy(COMPOSITE_PRINT_SUFFIX, 0, COMPOSITE_PRINT_COMMAND, writeOffset, COMPOSITE_PRINT_SUFFIX.Length);

				byte[] COMPOSITE_PRINT_SEND = new byte[COMPOSITE_PRINT_COMMAND.Length + COMPOSITE_PRINT_MODULE_SIZE.Length];

				Buffer.BlockCopy(COMPOSITE_PRINT_MODULE_SIZE, 0, COMPOSITE_PRINT_SEND, 0, COMPOSITE_PRINT_MODULE_SIZE.Length);
				Buffer.BlockCopy(COMPOSITE_PRINT_COMMAND, 0, COMPOSITE_PRINT_SEND, COMPOSITE_PRINT_MODULE_SIZE.Length, COMPOSITE_PRINT_COMMAND.Length);
				writeResult = await _MPosConnection.writeAsync(this.DeviceID, COMPOSITE_PRINT_SEND, true, true);

				data1d_bytes = null;
				data2d_bytes = null;
				COMPOSITE_PRINT_COMMAND = null;
				COMPOSITE_PRINT_SEND = null;
			}
			catch (Exception x)
			{
				MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : Exception = " + x.Message);
			}

			MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : written bytes = " + writeResult);
			MPosDebug.WriteLine("PrinterImplementation printCompositeSymbology : END");

			if (writeResult <= 0)
			{
				return MPosResult.MPOS_FAIL_WRITE;
			}

			return MPosResult.MPOS_SUCCESS;
		}

#if UNBUILT_VARIANT
		async Task<int> MPosControllerPrinter.printPDF417Code(String data, int alignment, int moduleSize)
		{
			int result = MPosResult.MPOS_FAIL_NO_RESULT;

			MPosDebug.WriteLine("PrinterImplementation printPDF417Code : alignment = " + alignment + ", moduleSize = " + moduleSize);

			byte[] PDF417_PRINT_PREFIX_LEFT = new byte[] { (byte)0x1D, (byte)0x61, (byte)0x00, (byte)0x1B, (byte)0x61, (byte)0x00, (byte)0x1D, (byte)0x77, (byte)0x02, (byte)0x1D, (byte)0x68, (byte)0x60, (byte)0x1D, (byte)0x48, (byte)0x00, (byte)0x1D, (byte)0x6B, (byte)0x30 };
			byte[] PDF417_PRINT_PREFIX_CENTRE = new byte[] { (byte)0x1D, (byte)0x61, (byte)0x01, (byte)0x1B, (byte)0x61, (byte)0x01, (byte)0x1D, (byte)0x77, (byte)0x02, (byte)0x1D, (byte)0x68, (byte)0x60, (byte)0x1D, (byte)0x48, (byte)0x00, (byte)0x1D, (byte)0x6B, (byte)0x30 };
			byte[] PDF417_PRINT_PREFIX_RIGHT = new byte[] { (byte)0x1D, (byte)0x61, (byte)0x02, (byte)0x1B, (byte)0x61, (byte)0x02, (byte)0x1D, (byte)0x77, (byte)0x02, (byte)0x1D, (byte)0x68, (byte)0x60, (byte)0x1D, (byte)0x48, (byte)0x00, (byte)0x1D, (byte)0x6B, (byte)0x30 };
			byte[] PDF417_PRINT_SUFFIX = new byte[] { (byte)0x1D, (byte)0x40 };

			switch (moduleSize)
			{
				case 2:
					PDF417_PRINT_PREFIX_LEFT[11] = (byte)0x40;
					PDF417_PRINT_PREFIX_CENTRE[11] = (byte)0x40;
					PDF417_PRINT_PREFIX_RIGHT[11] = (byte)0x40;
					break;
				case 3:
					PDF417_PRINT_PREFIX_LEFT[11] = (byte)0x60;
					PDF417_PRINT_PREFIX_CENTRE[11] = (byte)0x60;
					PDF417_PRINT_PREFIX_RIGHT[11] = (byte)0x60;
					break;
				case 4:
					PDF417_PRINT_PREFIX_LEFT[11] = (byte)0x80;
					PDF417_PRINT_PREFIX_CENTRE[11] = (byte)0x80;
					PDF417_PRINT_PREFIX_RIGHT[11] = (byte)0x80;
					break;
				default:
					PDF417_PRINT_PREFIX_LEFT[11] = (byte)0x20;
					PDF417_PRINT_PREFIX_CENTRE[11] = (byte)0x20;
					PDF417_PRINT_PREFIX_RIGHT[11] = (byte)0x20;
					break;
			}

			int writeResult = 0;
			try
			{
				int writeOffset = 0;
				byte[] data_bytes = System.Text.Encoding.UTF8.GetBytes(data);
				byte[] PDF417_PRINT_COMMAND_LEFT = new byte[PDF417_PRINT_PREFIX_LEFT.Length + data_bytes.Length + PDF417_PRINT_SUFFIX.Length];
				byte[] PDF417_PRINT_COMMAND_CENTRE = new byte[PDF417_PRINT_PREFIX_CENTRE.Length + data_bytes.Length + PDF417_PRINT_SUFFIX.Length];
				byte[] PDF417_PRINT_COMMAND_RIGHT = new byte[PDF417_PRINT_PREFIX_RIGHT.Length + data_bytes.Length + PDF417_PRINT_SUFFIX.Length];
				Buffer.BlockCopy(PDF417_PRINT_PREFIX_LEFT, 0, PDF417_PRINT_COMMAND_LEFT, writeOffset, PDF417_PRINT_PREFIX_LEFT.Length);
				Buffer.BlockCopy(PDF417_PRINT_PREFIX_CENTRE, 0, PDF417_PRINT_COMMAND_CENTRE, writeOffset, PDF417_PRINT_PREFIX_CENTRE.Length);
				Buffer.BlockCopy(PDF417_PRINT_PREFIX_RIGHT, 0, PDF417_PRINT_COMMAND_RIGHT, writeOffset, PDF417_PRINT_PREFIX_RIGHT.Length);
				writeOffset = PDF417_PRINT_PREFIX_LEFT.Length;
				Buffer.BlockCopy(data_bytes, 0, PDF417_PRINT_COMMAND_LEFT, writeOffset, data_bytes.Length);
				Buffer.BlockCopy(data_bytes, 0, PDF417_PRINT_COMMAND_CENTRE, writeOffset, data_bytes.Length);
				Buffer.BlockCopy(data_bytes, 0, PDF417_PRINT_COMMAND_RIGHT, writeOffset, data_bytes.Length);
				writeOffset = PDF417_PRINT_PREFIX_LEFT.Length + data_bytes.Length;
				Buffer.BlockCopy(PDF417_PRINT_SUFFIX, 0, PDF417_PRINT_COMMAND_LEFT, writeOffset, PDF417_PRINT_SUFFIX.Length);
				Buffer.BlockCopy(PDF417_PRINT_SUFFIX, 0, PDF417_PRINT_COMMAND_CENTRE, writeOffset, PDF417_PRINT_SUFFIX.Length);
				Buffer.BlockCopy(PDF417_PRINT_SUFFIX, 0, PDF417_PRINT_COMMAND_RIGHT, writeOffset, PDF417_PRINT_SUFFIX.Length);

				MPosAlignment temp_alignment = (MPosAlignment)alignment;
				switch (temp_alignment)
				{
					case MPosAlignment.MPOS_ALIGNMENT_LEFT:
						writeResult = await _MPosConnection.writeAsync(this.DeviceID, PDF417_PRINT_COMMAND_LEFT);
						MPosDebug.WriteLine("PrinterImplementation printPDF417Code : written bytes = " + writeResult);
						break;
					case MPosAlignment.MPOS_ALIGNMENT_CENTER:
						writeResult = await _MPosConnection.writeAsync(this.DeviceID, PDF417_PRINT_COMMAND_CENTRE);
						MPosDebug.WriteLine("PrinterImplementation printPDF417Code : written bytes = " + writeResult);
						break;
					case MPosAlignment.MPOS_ALIGNMENT_RIGHT:
						writeResult = await _MPosConnection.writeAsync(this.DeviceID, PDF417_PRINT_COMMAND_RIGHT);
						MPosDebug.WriteLine("PrinterImplementation printPDF417Code : written bytes = " + writeResult);
						break;
				}
			}
			catch (Exception x)
			{
				Exception _Exception = x;
				MPosDebug.WriteLine("PrinterImplementation printPDF417Code : Exception = " + _Exception.Message);
			}

			MPosDebug.WriteLine("PrinterImplementation printPDF417Code : END");

			if (writeResult <= 0)
			{
				return result = MPosResult.MPOS_FAIL_WRITE_FAILED;
			}

			result = MPosResult.MPOS_SUCCESS;
			return result;
		}
#endif
	}
}
