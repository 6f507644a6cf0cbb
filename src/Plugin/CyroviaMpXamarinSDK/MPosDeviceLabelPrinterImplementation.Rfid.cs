using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        /// <summary>This method is to set RFID tag setting.
        ///     This must be issued after issuing Open or Open Option method and connection should be established.
        ///     By default if parameters are valid, response message will be received after the settings are stored permanently.
        /// </summary>
        /// <param name="rfidType"> This value indicates the RFID setting value(E, T, Y, c).</param>
        /// <param name="numberOfRetries">This value indicates half of the number of required RFID reader. The value can be set between 1 and 10(default = 6).</param>
        /// <param name="numberOfLabel">This value indicates the number of label to bind longitudinally in case of continuous labels. This value can be set between 1 and 5(default = 2).</param>
        /// <param name="radioPower">This value indicates the power range(W) to be used in RFID reader. This value can be set between 0 and 30(default = 20)</param>
        /// <returns>Result code</returns>
        public async Task<int> setupRFID(int rfidType, int numberOfRetries, int numberOfLabel, int radioPower)
        {
            // rc stays MPOS_FAIL unless the write reports bytes written. Success is returned as 0,
            // the same convention the other RFID methods use.
            int rc = MPosResult.MPOS_FAIL;
            int writtenBytes = 0;

            string printCommand = "";

            MPosDebug.WriteLine("LabelPrinterImplementation setupRFID : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setupRFID : rfidType = " + rfidType + ", numberOfRetries = " + numberOfRetries + ", numberOfLabel = " + numberOfLabel + ", radioPower = " + radioPower);


            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setupRFID : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setupRFID : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // rfidType must be a defined MPosLabelRfidTransponderType value. It is later sent as a
            // character, so the enum values are character codes.
            bool containValue = Enum.GetValues(typeof(MPosLabelRfidTransponderType)).Cast<int>().Any(x => x == rfidType);
            if (containValue == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setupRFID : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation setupRFID : END");

                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            // Out-of-range settings are clamped, not rejected. For example, 0 retries becomes 1
            // and 15 becomes 10.
            if (numberOfRetries < 1)
            {
                numberOfRetries = 1;
            }
            else if(numberOfRetries > 10)
            {
                numberOfRetries = 10;
            }

            if (numberOfLabel < 1)
            {
                numberOfLabel = 1;
            }
            else if (numberOfLabel > 5)
            {
                numberOfLabel = 5;
            }


            // radioPower is clamped to 0..30, so -5 is sent as 0 and 40 as 30.
            if (radioPower < 0)
            {
                radioPower = 0;
            }
            else if (radioPower > 30)
            {
                radioPower = 30;
            }


            printCommand = ">RFS,";
            // The (char) cast writes the character, not its number. With the documented defaults,
            // 'E', 6, 2, 20 gives ">RFS,E,6,2,20\r\n".
            printCommand = printCommand + (char)rfidType + "," + numberOfRetries + ",";
            printCommand = printCommand + numberOfLabel + "," + radioPower + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation setupRFID : printCommand = " + printCommand);

            
            // The command already ends in CRLF here, unlike the setting methods that append CRLF
            // at the write call.
            writtenBytes = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(printCommand), true, true, 3000);
            

            MPosDebug.WriteLine("PrinterImplementation setupRFID : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation setupRFID : END");

            if (writtenBytes > 0)
            {
                rc = 0;
            }

            return rc;
        }


        /// <summary>This method is to set the location of the information recorded in Tag.
        /// </summary>
        /// <param name="transPosition">This value sets the position of the information recorded in Tag. (Value: 1, 0, -1)</param>
        /// <returns>Result code</returns>
        public async Task<int> setRFIDPosition(int transPosition)
        {
            int rc = MPosResult.MPOS_FAIL;
            int writtenBytes = 0;
            string printCommand = "";

            MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPosition : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPosition : transPosition = " + transPosition);


            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPosition : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPosition : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            printCommand = ">RFTP,";

            // transPosition has no range check. A negative value is written as '-' plus its
            // magnitude, so -1 gives ">RFTP,-1\r\n".
            if (transPosition >= 0)
            {
                printCommand = printCommand + transPosition;
            }
            else
            {
                transPosition = transPosition * -1;
                printCommand = printCommand + "-" + transPosition;
            }

            printCommand = printCommand + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPosition : printCommand = " + printCommand);

            writtenBytes = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(printCommand), true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation setRFIDPosition : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation setRFIDPosition : END");

            if (writtenBytes > 0)
            {
                rc = 0;
            }


            return rc;
        }


        /// <summary>This method is to adjust the RFID power.
        /// </summary>
        /// <returns>Result code</returns>
        public async Task<int> calibrateRFID()
        {
            int rc = MPosResult.MPOS_FAIL;
            int writtenBytes = 0;
            string printCommand = "";

            MPosDebug.WriteLine("LabelPrinterImplementation calibrateRFID : START");


            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation calibrateRFID : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation calibrateRFID : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // The calibrate command takes no arguments. The trailing comma is part of the text
            // sent, giving ">RFCP,\r\n".
            printCommand = ">RFCP,";

            printCommand = printCommand + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation calibrateRFID : printCommand = " + printCommand);

            writtenBytes = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(printCommand), true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation calibrateRFID : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation calibrateRFID : END");

            if (writtenBytes > 0)
            {
                rc = 0;
            }


            return rc;
        }


        /// <summary>
        /// This method is to write the information on RFID tag.
        /// </summary>
        /// <param name="dataType">This value indicates the data type recorded on tag.</param>
        /// <param name="startingBlockNumber">This value indicates the starting block number to write(Value: 4~10). Not sent when dataType is 'E'</param>
        /// <param name="dataLength">This parameter defines the length of the data to be written on tag. Not sent when dataType is 'E'</param>
        /// <param name="data">This parameter contains the information to write.</param>
        /// <returns>Result code</returns>
        public async Task<int> writeRFID(int dataType, int startingBlockNumber, int dataLength, string data)
        {
            int rc = MPosResult.MPOS_FAIL;
            int writtenBytes = 0;
            string printCommand = "";

            MPosDebug.WriteLine("LabelPrinterImplementation writeRFID : START");
            MPosDebug.WriteLine("LabelPrinterImplementation writeRFID : dataType = " + dataType + 
                                ", startingBlockNumber = " + startingBlockNumber + ", dataLength = " + dataLength + ", data = " + data);


            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation writeRFID : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation writeRFID : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            bool containValue = Enum.GetValues(typeof(MPosLabelRfidDataType)).Cast<int>().Any(x => x == dataType);
            if (containValue == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation writeRFID : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation writeRFID : END");

                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }


            // dataLength is recomputed for ASCII and hex types, so the caller's value matters only
            // for other types.
            MPosLabelRfidDataType printerRfidDataType = (MPosLabelRfidDataType)dataType;

            switch (printerRfidDataType)
            {
                case MPosLabelRfidDataType.MPOS_LABEL_RFID_DATA_TYPE_ASCII:
                    // ASCII counts characters. A null data throws here for ASCII and hex types.
                    dataLength = data.Length;
                    break;
                case MPosLabelRfidDataType.MPOS_LABEL_RFID_DATA_TYPE_HEX:
                case MPosLabelRfidDataType.MPOS_LABEL_RFID_DATA_TYPE_USER_HEX:
                    // Two hex digits make one byte, so "A1B2C3" gives 3. An odd length rounds
                    // down, so "ABC" gives 1.
                    dataLength = data.Length / 2;
                    break;
                default:
                    break;
            }


            // The block number is clamped to 4..10, so 2 is sent as 4 and 12 as 10.
            if (startingBlockNumber < 4)
            {
                startingBlockNumber = 4;
            }
            else if (startingBlockNumber > 10)
            {
                startingBlockNumber = 10;
            }


            printCommand = ">RFW,";
            printCommand = printCommand + ((char)dataType) + ",";

            // For type 'E' only the type and the quoted data are sent. For example, data "X" gives
            // ">RFW,E,'X'\r\n". Any other type inserts the block number and length before the
            // data.
            if(dataType != 'E')
            {
                printCommand = printCommand + startingBlockNumber + "," + dataLength + ",";
            }

            // data is wrapped in single quotes as given, with no conversion or length check.
            printCommand = printCommand + "'" + data + "'" + "\r\n";


            MPosDebug.WriteLine("LabelPrinterImplementation writeRFID : printCommand = " + printCommand);

            writtenBytes = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(printCommand), true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation writeRFID : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation writeRFID : END");

            if (writtenBytes > 0)
            {
                rc = 0;
            }


            return rc;
        }


        /// <summary>
        /// This method is to set the Tag password.
        /// </summary>
        /// <param name="oldAccessPwd"> This parameter is to define the used Access Password. Default value is 0000 0000.</param>
        /// <param name="oldKillPwd">This parameter is to define the used Kill Password. Default value is 0000 0000</param>
        /// <param name="newAccessPwd">This parameter is to define the new Access Password.</param>
        /// <param name="newKillPwd">This parameter is to define the new Kill Password.</param>
        /// <returns>Result code</returns>
        public async Task<int> setRFIDPassword(string oldAccessPwd, string oldKillPwd, string newAccessPwd, string newKillPwd)
        {
            int rc = MPosResult.MPOS_FAIL;
            int writtenBytes = 0;
            string printCommand = "";

            MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPassword : START");
            // Passwords are masked in both log lines. The command actually sent is never logged.
            MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPassword : oldAccessPwd = ****, oldKillPwd = ****, newAccessPwd = ****, newKillPwd = ****");


            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPassword : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPassword : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // All four passwords go inside one quoted field, comma-separated:
            // ">RFZ,'oldAccess,oldKill,newAccess,newKill'\r\n". Their format is not checked.
            printCommand = ">RFZ,";
            printCommand = printCommand + "'" + oldAccessPwd + ",";
            printCommand = printCommand + oldKillPwd + ",";
            printCommand = printCommand + newAccessPwd + ",";
            printCommand = printCommand + newKillPwd + "'" + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation setRFIDPassword : printCommand = >RFZ,'****'");

            writtenBytes = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(printCommand), true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation setRFIDPassword : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation setRFIDPassword : END");

            if (writtenBytes > 0)
            {
                rc = 0;
            }


            return rc;
        }


        /// <summary>
        /// This method is to lock the both ends of the tag not to recover information on the same.
        /// </summary>
        /// <returns>Result code</returns>
        public async Task<int> lockRFID()
        {
            int rc = MPosResult.MPOS_FAIL;
            int writtenBytes = 0;
            string printCommand = "";

            MPosDebug.WriteLine("LabelPrinterImplementation lockRFID : START");


            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation lockRFID : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation lockRFID : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // The lock command takes no arguments and is sent as ">RFLK,\r\n".
            printCommand = ">RFLK,";

            printCommand = printCommand + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation lockRFID : printCommand = " + printCommand);

            writtenBytes = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(printCommand), true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation lockRFID : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation lockRFID : END");

            if (writtenBytes > 0)
            {
                rc = 0;
            }


            return rc;
        }


        /// <summary>This method is to set the data structure of tag(EPC data).
        /// </summary>
        /// <param name="totalSize">This parameter defines the actual data area length of RFID tag. It must equal the sum of the field sizes.</param>
        /// <param name="fieldSizes">This parameter defines the comma separated field sizes of the RFID tag.</param>
        /// <returns>Result code</returns>
        public async Task<int> setEPCDataStructure(int totalSize, string fieldSizes)
        {
            int rc = MPosResult.MPOS_FAIL;
            int writtenBytes = 0;
            string printCommand = "";
            int fieldSizeSum = 0;

            MPosDebug.WriteLine("LabelPrinterImplementation setEPCDataStructure : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setEPCDataStructure : dataType = " + totalSize + 
                                ", fieldSizes = " + fieldSizes);


            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setEPCDataStructure : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setEPCDataStructure : END");

                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // Every comma-separated part must parse as an int, and whitespace around a number is
            // accepted. An empty fieldSizes gives one empty part and fails as invalid. A null
            // fieldSizes throws.
            string[] fieldSizeArray = fieldSizes.Split(',');

            fieldSizeSum = 0;
            foreach (string s in fieldSizeArray)
            {
                // This early return skips the END log line.
                if (!int.TryParse(s, out int fieldSize)) return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
                fieldSizeSum = fieldSizeSum + fieldSize;
            }

            // totalSize must equal the sum of the fields. For example, "8,16,24" requires
            // totalSize 48.
            if (totalSize != fieldSizeSum)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setEPCDataStructure : fieldSizeSum = " + fieldSizeSum);
                MPosDebug.WriteLine("LabelPrinterImplementation setEPCDataStructure : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation setEPCDataStructure : END");

                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }


            printCommand = ">RFES,";
            printCommand = printCommand + totalSize + ",";
            // fieldSizes is sent exactly as the caller gave it, inside single quotes.
            printCommand = printCommand + "'" + fieldSizes + "'" + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation setEPCDataStructure : printCommand = " + printCommand);

            writtenBytes = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(printCommand), true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation setEPCDataStructure : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation setEPCDataStructure : END");

            if (writtenBytes > 0)
            {
                rc = 0;
            }


            return rc;
        }
    }
}
