using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
#if UNBUILT_VARIANT
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Utilities;
#endif

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
	/// <summary>
	/// Implementation for LabelPrinter
	/// </summary>
	internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
	{
#if UNBUILT_VARIANT
		#region LabelPrinter SDK API
		/// <summary>
		/// This method draws a TLC39 bar code.
		/// </summary>
		/// <param name="data">TLC39 bar code</param>
		/// <param name="xPos">X-position offset (dot)</param>
		/// <param name="yPos">Y-position offset (dot)</param>
		/// <param name="narrowWidth">Narrow width (50 - 450)</param>
		/// <param name="wideWidth">Thick width (100 - 500)</param>
		/// <param name="height">Height (dot)</param>
		/// <param name="rowHeightOfMicroPDF417">Row height of micro PDF417 (dot)</param>
		/// <param name="narrowWidthOfMicroPDF417">Narrow width (50 - 450)</param>
		/// <param name="rotation"></param>
		/// <returns></returns>
		public async Task<int> drawBarcodeTLC39(string data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, int rowHeightOfMicroPDF417, int narrowWidthOfMicroPDF417, int rotation)
		{
			return await sendLabelBytes(Generate_BcTLC39_CmdBytes(data, xPos, yPos, narrowWidth, wideWidth, height, rowHeightOfMicroPDF417, narrowWidthOfMicroPDF417, rotation));
		}
		/// <summary>
		/// This method draws an RSS bar code.
		/// </summary>
		/// <param name="data">RSS bar code</param>
		/// <param name="xPos">X-position offset (dot)</param>
		/// <param name="yPos">Y-position offset (dot)</param>
		/// <param name="barcodeType">Barcode type of RSS (0 - 0x0f)</param>
		/// <param name="magnification"></param>
		/// <param name="separatorHeight">Segment height (dot)</param>
		/// <param name="barcodeHeight">Height (dot)</param>
		/// <param name="segmentWidth">Segment width (dot)</param>
		/// <param name="rotation"></param>
		/// <returns></returns>
		public async Task<int> drawBarcodeRSS(string data, int xPos, int yPos, int barcodeType, int magnification, int separatorHeight, int barcodeHeight, int segmentWidth, int rotation)
		{
			return await sendLabelBytes(Generate_BcRSS_CmdBytes(data, xPos, yPos, barcodeType, magnification, separatorHeight, barcodeHeight, segmentWidth, rotation));
		}
		/// <summary>
		/// This method draws a text data using a vector font.
		/// </summary>
		/// <param name="data">Character string</param>
		/// <param name="xPos">X-position offset (dot)</param>
		/// <param name="yPos">Y-position offset (dot)</param>
		/// <param name="fontSelection">Font type A, B, C, or D</param>
		/// <param name="fontWidth">Width (0 - 32)</param>
		/// <param name="fontHeight">Height (0 - 32)</param>
		/// <param name="rightSpace">Space pixels to the right (0 - 1024)</param>
		/// <param name="rotation"></param>
		/// <param name="reverse">Reverse printing</param>
		/// <param name="bold">Bold printing</param>
		/// <param name="italic">Italic printing</param>
		/// <param name="rightToLeft">Right to left printing (data direction)</param>
		/// <param name="alignment">Locating position within the area (left, center, or right)</param>
		/// <returns></returns>
		public async Task<int> drawTextVectorFont(string data, int xPos, int yPos, char fontSelection, int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse, bool bold, bool italic, bool rightToLeft, int alignment)
		{
			return await sendLabelBytes(Generate_TextVectorFont_CmdBytes(data, xPos, yPos, fontSelection, fontWidth, fontHeight, rightSpace, rotation, reverse, bold, italic, rightToLeft, alignment));
		}
		/// <summary>
		/// This method draws a text data using a device font.
		/// </summary>
		/// <param name="data">Character string</param>
		/// <param name="xPos">X-position offset (dot)</param>
		/// <param name="yPos">Y-position offset (dot)</param>
		/// <param name="fontSelection">Font type A, B, or C</param>
		/// <param name="fontWidth">Width (0 - 32)</param>
		/// <param name="fontHeight">Height (0 - 32)</param>
		/// <param name="rightSpace">Space pixels to the right (0 - 1024)</param>
		/// <param name="rotation"></param>
		/// <param name="reverse">Reverse printing</param>
		/// <param name="bold">Bold printing</param>
		/// <param name="rightToLeft">Right to left printing (data direction)</param>
		/// <param name="alignment">Locating position within the area (left, center, or right)</param>
		/// <returns></returns>
		public async Task<int> drawTextDeviceFont(string data, int xPos, int yPos, char fontSelection, int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse, bool bold, bool rightToLeft, int alignment)
		{
			return await sendLabelBytes(Generate_TextDeviceFont_CmdBytes(data, xPos, yPos, fontSelection, fontWidth, fontHeight, rightSpace, rotation, reverse, bold, rightToLeft, alignment));
		}
		/// <summary>
		/// This method sets RFID.
		/// </summary>
		/// <param name="rfidType">Label type, first half: 0 = automatic detect, 1 = EPC class 1 gen 2, 2 = ICODE SLI emulation mode.
		/// Label type, second half: 0 = normal tag, 1 = UHF (upper band), 2 = UHF (lower band), 3 = HF(upper band)</param>
		/// <param name="numberOfRetries">Retry count when RFID processing causes an error (0 - 10)</param>
		/// <param name="numberOfLabel">Number of preceding label that passes without writing (0 - 5)</param>
		/// <param name="radioPower">Tag Antenna Power</param>
		/// <returns></returns>
		public async Task<int> setupRFID(int rfidType, int numberOfRetries, int numberOfLabel, int radioPower)
		{
			return await sendLabelBytes(Generate_SetupRFID_CmdBytes(rfidType, numberOfRetries, numberOfLabel, radioPower));
		}
		/// <summary>
		/// This method moves RFID transmission antenna along the print travel direction.
		/// </summary>
		/// <param name="transPosition">0 - 15 ... The larger the value becomes, the longer it moves (1/20 inch/count).</param>
		/// <returns></returns>
		public async Task<int> setRFIDPosition(int transPosition)
		{
			return await sendLabelBytes(Generate_RFIDPosition_CmdBytes(transPosition));
		}
		/// <summary>
		/// This method calibrates RFID.
		/// </summary>
		/// <returns></returns>
		public async Task<int> calibrateRFID()
		{
			return await sendLabelBytes(Generate_CalibrateRFID_CmdBytes());
		}
		/// <summary>
		/// This method writes data to EPC class 1 gen 2 labels.
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="startingBlockNumber">Writing start address (0 - 65535)</param>
		/// <param name="dataLength">Data length including starting block number (0 - 65535)</param>
		/// <param name="data">Write data in hex (16 - 255 bytes)</param>
		/// <returns></returns>
		public async Task<int> writeRFID(int dataType, int startingBlockNumber, int dataLength, string data)
		{
			return await sendLabelBytes(Generate_WriteRFID_CmdBytes(dataType, startingBlockNumber, dataLength, data));
		}
		/// <summary>
		/// This method changes EPC class 1 gen 2 password.
		/// </summary>
		/// <param name="oldAccessPwd">Access password before changing in hex (0 - FFFFFFFF)</param>
		/// <param name="oldKillPwd">Kill password before changing in hex (0 - FFFFFFFF)</param>
		/// <param name="newAccessPwd">New access password in hex (0 - FFFFFFFF)</param>
		/// <param name="newKillPwd">New kill password in hex (0 - FFFFFFFF)</param>
		/// <returns></returns>
		public async Task<int> setRFIDPassword(string oldAccessPwd, string oldKillPwd, string newAccessPwd, string newKillPwd)
		{
			return await sendLabelBytes(Generate_RFIDPassword_CmdBytes(oldAccessPwd, oldKillPwd, newAccessPwd, newKillPwd));
		}
		/// <summary>
		/// This method locks reading and writing control (access password) of EPC class 1 gen 2 label.
		/// </summary>
		/// <returns></returns>
		public async Task<int> lockRFID()
		{
			return await sendLabelBytes(Generate_LockRFID_CmdBytes());
		}
		/// <summary>
		/// This method sets EPC class 1 gen 2 data structure
		/// </summary>
		/// <param name="totalSize">Size of all fields (0 - 255)</param>
		/// <param name="fieldSizes">Size of first field, second field, and third field (fixed data) each in hex</param>
		/// <returns></returns>
		public async Task<int> setEPCDataStructure(int totalSize, string fieldSizes)
		{
			return await sendLabelBytes(Generate_EPCDataStructure_CmdBytes(totalSize, fieldSizes));
		}
		/// <summary>
		/// This method sets the ejection operations setting (Prints or issues a ribbon ejection command).
		/// </summary>
		/// <param name="enable">Set true to allow ribbon rewinding.<br/>
		/// Set false to disable ribbon rewinding.</param>
		/// <returns></returns>
		public async Task<int> setRewinder(bool enable)
		{
			return await sendLabelBytes(Generate_Rewinder_CmdBytes(enable));
		}
		#endregion
#endif

		#region MPosControllerDevices メソッド

		/// <summary>
		/// Opens communication with the device and initializes service function.<br/>
		/// If you are using Wi-Fi, this method is called after connect with the device and confirm connection. 
		/// </summary>
		/// <param name="deviceId">Identifiers to identify the device. Specify in the range of 1-254.<br/>
		/// In case of IP connection, specify 1-9.<br/>
		/// In case of connection other than IP, specify 1-254.<br/>
		/// If you specify a device ID that does not exist in a range of 1-255, the SDK internally rearranged from 1.<br/>
		/// Accordingly, the device ID returned when calling MPosConnectionBuilder.Build () is different.<br/>
		/// Therefore, please carefully consider the range of device IDs to be specified so that it does not overlap even if multiple connections are made at the same time.</param>
		/// <param name="timeout">Timeout time (millisecond). Please specify 1000 or more.</param>
		/// <returns></returns>
		public async Task<int> openService(uint deviceId, uint timeout)
		{
			WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : START");
			WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : ConnectionString = " + _ConnectionString);
			WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : CommandMode = " + CommandMode.ToString());

			_MPosConnection = MPosConnectionBuilderImplementation.Build(InterfaceType, _ConnectionString, (int)CommandMode);
			if (_MPosConnection == null)
			{
				WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : MPosConnectionBuilder.Current.Build failed.");
				WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : END");
				return MPosResult.MPOS_FAIL;
			}
			int ret = MPosResult.MPOS_SUCCESS;
			try
			{
				_DeviceDataProcessor.initDataStream();
				_MPosConnection.addDataReadEvent(onDataReadEvent);
				_MPosConnection.addDisconnectedEvent(onDisconnectedEvent);
				_MPosConnection.addConnectedEvent(onConnectedEvent);

				// Device Open

				if (await _MPosConnection.openAsync(DeviceType, timeout))
				{
					IsOpen = true;

					if (CommandMode != MPosCommandMode.MPOS_COMMAND_MODE_BYPASS)
					{
						// Acquisition of device ID is assigned

						if (deviceId <= 0 || deviceId >= 255)
						{
							deviceId = (uint)await _MPosConnection.getLowestDeviceId(1500, this);
						}
						if (await _MPosConnection.isAvailableDeviceId(this, deviceId, 1000))
						{
							DeviceID = (int)deviceId;
						}
						else
						{
							IsOpen = false;
						}
					}
					if (IsOpen)
					{
						_ModelName = "";
						ret = await getModelName(null);
						if (ret == MPosResult.MPOS_SUCCESS)
						{
							WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : _ModelName = " + _ModelName);
							if (_ModelName.Contains("SLP") || _ModelName.Contains("SRP") || _ModelName.Contains("SPP") || _ModelName.Contains("XL5-") || _ModelName.Contains("XT5-") ||
								_ModelName.Contains("XD3-") || _ModelName.Contains("XD5-") || _ModelName.Contains("XQ-") || _ModelName.Contains("XM7-") || _ModelName.Contains("XT3-"))
							{
								IsOpen = true;
							}
							else
							{
								IsOpen = false;
							}
						}
						else IsOpen = false; // a silent device (no model name) is not taken as opened
					}
				}
			}
			catch (Exception ex)
			{
				WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : ex.Message = " + ex.Message);
				IsOpen = false;
			}
			if (!IsOpen)
			{
				await _MPosConnection.closeAsync(MPos.DEFAULT_TIMEOUT);

				_MPosConnection = null;
				ret = MPosResult.MPOS_FAIL;
			}
			else
			{
				ret = MPosResult.MPOS_SUCCESS;
			}
			if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT && ret == MPosResult.MPOS_SUCCESS)
			{
				// Save object

				MPosConnectionBuilderImplementation.AddDevice(DeviceID);
			}
			WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : END");
			return ret;
		}

		/// <summary>
		/// Open communication with the device and initialize service function.
		/// </summary>
		/// <param name="timeout">Timeout time (millisecond). Please specify 1000 or more.</param>
		/// <returns></returns>
		public async Task<int> openService(uint timeout)
		{
			if (IsOpen)
			{
				WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : MPOS_ALREADY_OPEN");
				WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation openService : END");
				return MPosResult.MPOS_ALREADY_OPEN;
			}
			return await openService((uint)DeviceID, timeout);
		}

		/// <summary>
		/// Close communication with the device and terminate service function.
		/// </summary>
		/// <param name="closeTimeout">Execution time (millisecond) of close</param>
		/// <returns></returns>
		public async Task<int> closeService(uint closeTimeout)
		{
			WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation closeService : START");
#if UNBUILT_VARIANT
			var ret = await getModelName();
			if (ret == 0)
#endif
			{
				if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
				{
					// Delete object

					MPosConnectionBuilderImplementation.RemoveDevice(DeviceID);
				}
				IsOpen = false;
				statusUpdateEvent = null;
				dataEvent = null;
				_DeviceDataProcessor.clearDataStream();
				if (_MPosConnection != null)
				{
					_MPosConnection.removeDataReadEvent(onDataReadEvent);
					_MPosConnection.removeDisconnectedEvent(onDisconnectedEvent);
					_MPosConnection.removeConnectedEvent(onConnectedEvent);
					await _MPosConnection.closeAsync(closeTimeout);

					_MPosConnection = null;
				}
				WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation closeService : END");
				return MPosResult.MPOS_SUCCESS;
			}
#if UNBUILT_VARIANT
			return (int)MPosErr.PRINT_VALID_STATUS_ERROR;
#endif
		}

		/// <summary>
		/// Close communication with the device and terminate service function.
		/// </summary>
		/// <returns></returns>
		public async Task<int> close()
		{
			return await closeService(MPos.DEFAULT_TIMEOUT);
		}
		#endregion

		private void onDataEvent(byte[] dataArray)
		{
			dataEvent?.Invoke(dataArray);
		}
	}
}
