using System;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using Windows.Storage;
#if UNBUILT_VARIANT
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions;
#endif

using Windows.Storage.Streams;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// MPOS label printer instance class. Implemented by <see cref="MPosDevice" /> class.
    /// </summary>
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {

        /// <summary>
        /// Send data to the label printer, and acquire the written data length
        /// </summary>
        /// <returns>Written data length</returns>
        /// <exception cref="MPosIllegalDeviceStateException">MPosIllegalDeviceStateException</exception>
        /// <exception cref="MPosWriteFailedException">MPosWriteFailedException</exception>
        public async Task<int> directIO(byte[] data)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation directIO : START");

            if (!IsOpen || _MPosConnection == null)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation directIO : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation directIO : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            int writedLength = 0;

            if (data != null)
            {
                MPosDebug.WriteLine($"LabelPrinterImplementation directIO : data.Length = {data.Length}");

                writedLength = await _MPosConnection.writeAsync(DeviceID, data, true, true, 3000);
                MPosDebug.WriteLine($"LabelPrinterImplementation directIO : written bytes = {writedLength}");

                int rawDataLength = 0;
                rawDataLength += MPosByteArrayHelper.searchBytePattern(Encoding.ASCII.GetBytes("^cp"), data).Count;
                rawDataLength += MPosByteArrayHelper.searchBytePattern(Encoding.ASCII.GetBytes("^cu"), data).Count;
                if (rawDataLength > 0)
                {
                    byte[] prnData = await _DeviceDataProcessor
                        .getDataFromMemoryStream(0, (byte[] dataArray) =>
                        {
                            onDataEvent(dataArray);
                        }, 1500);
                }
            }
            MPosDebug.WriteLine("LabelPrinterImplementation directIO : END");
            if (writedLength > 0) return MPosResult.MPOS_SUCCESS;
            else return MPosResult.MPOS_FAIL;
        }

#if UNBUILT_VARIANT
        /// <summary>
        /// Send raw print data to the printer.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal async Task<int> printRawData(byte[] data)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation printRawData : START");
            int rc = await directIO(data);
            MPosDebug.WriteLine("LabelPrinterImplementation printRawData : END");
            return rc;
        }
#endif
        /// <summary>
        /// Print the buffered data.
        /// </summary>
        /// <param name="numberOfCopies">Number of receipts.</param>
        /// <returns>If the printing function finished successfully, 0 is returned.</returns>
        /// <exception cref="MPosIllegalDeviceStateException">MPosIllegalDeviceStateException</exception>
        /// <exception cref="MPosWriteFailedException">MPosWriteFailedException</exception>
		public async Task<int> printBuffer(int numberOfCopies = 1)
		{
			MPosDebug.WriteLine("LabelPrinterImplementation printBuffer : START");
			MPosDebug.WriteLine($"LabelPrinterImplementation printBuffer : numberOfCopies = {numberOfCopies}");

			if (!IsOpen)
			{
				MPosDebug.WriteLine("LabelPrinterImplementation printBuffer : MPOS_FAIL_NO_OPEN");
				MPosDebug.WriteLine("LabelPrinterImplementation printBuffer : END");
				return MPosResult.MPOS_FAIL_NO_OPEN;
			}

            if (numberOfCopies < 1) numberOfCopies = 1;
            if (numberOfCopies > 65535) numberOfCopies = 65535;
			string sendString = "P" + numberOfCopies.ToString();
			byte[] sendData = Encoding.ASCII.GetBytes(sendString + "\r\n");

			int writedLength = await _MPosConnection.writeAsync(DeviceID, sendData, true, true, 3000);
			MPosDebug.WriteLine($"PrinterImplementation printBuffer : written bytes = {writedLength}");


			MPosDebug.WriteLine("PrinterImplementation printBuffer : END");
			if (writedLength > 0) return MPosResult.MPOS_SUCCESS;
			else return MPosResult.MPOS_FAIL;
		}
        /// <summary>
        /// Check the status of the printer.
        /// </summary>
        /// <returns>MPOS_BIT_LABELPRINTER_STATUS_* value.</returns>
        /// <exception cref="MPosIllegalDeviceStateException">MPosIllegalDeviceStateException</exception>
        /// <exception cref="MPosWriteFailedException">MPosWriteFailedException</exception>
        /// <exception cref="MPosReadFailedException">MPosReadFailedException</exception>
        public async Task<UInt32> checkPrinterStatus()
        {
            UInt32 rcStatus;
            byte[] readData = null;
            MPosDebug.WriteLine("LabelPrinterImplementation checkPrinterStatus : START");

            if (!IsOpen || _MPosConnection == null)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation checkPrinterStatus : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation checkPrinterStatus : END");
                return (uint)(MPosResult.MPOS_FAIL_NO_OPEN);
            }

            byte[] cmdData = Encoding.ASCII.GetBytes("^cp\r\n");
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                byte[] readModeCmdData = MPosBgateCmdBuilder.getReadModeCmd((uint)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);
                byte[] addedHeaderCmdData = MPosBgateCmdBuilder.addMPosHeaderData((uint)DeviceID, cmdData);
                cmdData = MPosByteArrayHelper.concat(new byte[][] { readModeCmdData, addedHeaderCmdData });
                readModeCmdData = null;
                addedHeaderCmdData = null;
            }

            int writedLength = await _MPosConnection.writeAsync(DeviceID, cmdData, false, false, 3000);
            readData = await _DeviceDataProcessor.getDataFromMemoryStream(2, null, 1500);
            if (readData == null)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation checkPrinterStatus : NO DATA READ");
                MPosDebug.WriteLine("LabelPrinterImplementation checkPrinterStatus : END");
                return (uint)(MPosResult.MPOS_FAIL);
            }
            else if (readData.Length < 2)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation checkPrinterStatus : NOT EXPECTED DATA");
                MPosDebug.WriteLine("LabelPrinterImplementation checkPrinterStatus : END");
                return (uint)(MPosResult.MPOS_FAIL);
            }

            MPosDebug.WriteLine($"LabelPrinterImplementation checkPrinterStatus : readData[{readData.Length - 2}] = {readData[readData.Length - 2]}");
            MPosDebug.WriteLine($"LabelPrinterImplementation checkPrinterStatus : readData[{readData.Length - 1}] = {readData[readData.Length - 1]}");

            rcStatus = 0;
            if ((readData[readData.Length - 2] & 4) != 0) rcStatus |= 32;
            if ((readData[readData.Length - 2] & 8) != 0) rcStatus |= 16;
            if ((readData[readData.Length - 2] & 16) != 0) rcStatus |= 8;
            if ((readData[readData.Length - 2] & 32) != 0) rcStatus |= 4;
            if ((readData[readData.Length - 2] & 64) != 0) rcStatus |= 2;
            if ((readData[readData.Length - 2] & 128) != 0) rcStatus |= 1;
            if ((readData[readData.Length - 1] & 128) != 0) rcStatus |= 64;
            if ((readData[readData.Length - 1] & 64) != 0) rcStatus |= 128;
            if ((readData[readData.Length - 1] & 32) != 0) rcStatus |= 256;

			statusUpdateEvent?.Invoke(rcStatus);
            MPosDebug.WriteLine($"LabelPrinterImplementation checkPrinterStatus : END");
            return rcStatus;
        }

        /// <summary>
        /// Get the type of this printer (model name).
        /// </summary>
        /// <param name="modelDelegate">Delegate to call when finished.</param>
        /// <returns>If the printing function finished successfully, 0 is returned.</returns>
        /// <exception cref="MPosIllegalDeviceStateException">MPosIllegalDeviceStateException</exception>
        /// <exception cref="MPosWriteFailedException">MPosWriteFailedException</exception>
        public async Task<int> getModelName(Action<string> modelDelegate)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation getModelName : START");

            if (!IsOpen || _MPosConnection == null)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation getModelName : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation getModelName : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // Get name at the first only time.
            if (!string.IsNullOrWhiteSpace(_ModelName))
            {
                MPosDebug.WriteLine($"LabelPrinterImplementation getModelName : not Null Or Empty, _ModelName = {_ModelName}");
                MPosDebug.WriteLine($"LabelPrinterImplementation getModelName : _ModelName = {_ModelName}");
                MPosDebug.WriteLine("LabelPrinterImplementation getModelName : END");
                modelDelegate?.Invoke(_ModelName);
                return MPosResult.MPOS_SUCCESS;
            }

            byte[] cmdData = Encoding.ASCII.GetBytes("CB@" + "^PI0" + "\r\n"
                + "^PI02" + "\r\n");
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                byte[] readModeCmdData = MPosBgateCmdBuilder.getReadModeCmd((uint)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);
                byte[] addedHeaderCmdData = MPosBgateCmdBuilder.addMPosHeaderData((uint)DeviceID, cmdData);
                cmdData = MPosByteArrayHelper.concat(new byte[][] { readModeCmdData, addedHeaderCmdData });
                readModeCmdData = null;
                addedHeaderCmdData = null;
            }

            int writedLength = await _MPosConnection.writeAsync(DeviceID, cmdData, false, false, 3000);
            if (writedLength == cmdData.Length)
            {
                byte[] delimiter = new byte[] { 13, 10 };
                byte[] data = await _DeviceDataProcessor.getDataFromMemoryStream(delimiter, 2000);
                if (data != null)
                {
                    _ModelName = Encoding.ASCII.GetString(data);
                }
            }
            MPosDebug.WriteLine($"LabelPrinterImplementation getModelName : _ModelName = {_ModelName}");
            MPosDebug.WriteLine($"LabelPrinterImplementation getModelName : END");

            if (string.IsNullOrEmpty(_ModelName))
            {
                return MPosResult.MPOS_FAIL;
            }
            else
            {
                modelDelegate?.Invoke(_ModelName);
                return MPosResult.MPOS_SUCCESS;
            }

        }
        /// <summary>
        /// Get the version of this printer.
        /// </summary>
        /// <param name="versionDelegate">Delegate to call when finished.</param>
        /// <returns>If the printing function finished successfully, 0 is returned.</returns>
        /// <exception cref="MPosIllegalDeviceStateException">MPosIllegalDeviceStateException</exception>
        /// <exception cref="MPosWriteFailedException">MPosWriteFailedException</exception>
        public async Task<int> getFirmwareVersion(Action<string> versionDelegate)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation getFirmwareVersion : START");

            if (!IsOpen || _MPosConnection == null)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation getFirmwareVersion : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation getFirmwareVersion : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // Get version at the first only time.
            if (!string.IsNullOrWhiteSpace(_FirmwareVersion))
            {
                versionDelegate?.Invoke(_FirmwareVersion);
                MPosDebug.WriteLine($"LabelPrinterImplementation getFirmwareVersion : _FirmwareVersion = {_FirmwareVersion}");
                MPosDebug.WriteLine("LabelPrinterImplementation getFirmwareVersion : END");
                return MPosResult.MPOS_SUCCESS;
            }

            byte[] cmdData = Encoding.ASCII.GetBytes("CB@" + "^PI2" + "\r\n"
                + "^PI0" + "\r\n");
            if (CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                byte[] readModeCmdData = MPosBgateCmdBuilder.getReadModeCmd((uint)DeviceID, BgateDeviceReadMode.AUTO_ENABLE);
                byte[] addedHeaderCmdData = MPosBgateCmdBuilder.addMPosHeaderData((uint)DeviceID, cmdData);
                cmdData = MPosByteArrayHelper.concat(new byte[][] { readModeCmdData, addedHeaderCmdData });
                readModeCmdData = null;
                addedHeaderCmdData = null;
            }

            int writedLength = await _MPosConnection.writeAsync(DeviceID, cmdData, false, false, 3000);
            if (writedLength == cmdData.Length)
            {
                byte[] delimiter = new byte[] { 13, 10 };
                byte[] data = await _DeviceDataProcessor.getDataFromMemoryStream(delimiter, 2000);
                if (data != null)
                {
                    _FirmwareVersion = Encoding.ASCII.GetString(data);
                }
            }
            MPosDebug.WriteLine($"LabelPrinterImplementation getFirmwareVersion : _FirmwareVersion = {_FirmwareVersion}");
            MPosDebug.WriteLine($"LabelPrinterImplementation getFirmwareVersion : END");

            if (string.IsNullOrEmpty(_FirmwareVersion))
            {
                return MPosResult.MPOS_FAIL;
            }
            else
            {
                versionDelegate?.Invoke(_FirmwareVersion);
                return MPosResult.MPOS_SUCCESS;
            }
        }
    }
}
