/*
 * Sends print jobs for a 1D barcode, text (as a string or as raw bytes) and a PDF417 code to an
 * open mPOS printer connection, as one part of a partial printer class. Each method first checks
 * IsOpen and _MPosConnection, then builds a single byte array of printer commands and payload, and
 * sends it with one _MPosConnection.writeAsync call for DeviceID. A do/while(false) block lets any
 * failed check break to the one return. Results are MPosResult codes: MPOS_FAIL_NO_OPEN before any
 * work, MPOS_FAIL_INVALID_PARAMETER for a rejected symbology, and MPOS_FAIL_WRITE when a write
 * throws or reports zero or fewer bytes. Exceptions thrown inside each try block are logged and
 * turned into MPOS_FAIL_WRITE rather than rethrown.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Linq;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

using Windows.Data.Pdf;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;
using Windows.Storage;
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices
    {
        /// <summary>
        /// Checks the symbology code, has MPosEscPosCmdBuilder.getPrint1DBarcodeCmd build the whole
        /// command from the raw arguments, and writes it. Width, height, alignment and textPosition
        /// are passed through here without any check.
        /// </summary>
        public async Task<int> print1DBarcode(string data, int symbology, int width, int height, int alignment, int textPosition)
        {
            int retValue = MPosResult.MPOS_SUCCESS;
            int writtenBytes = 0;
            Exception error = null;

            MPosDebug.WriteLine("PrinterImplementation print1DBarcode : START");

            // The loop body runs exactly once; each break jumps straight to the single return with
            // retValue already set.
            do
            {
                // Nothing is built or sent unless the printer is open and has a connection object;
                // otherwise the result is MPOS_FAIL_NO_OPEN.
                if (this.IsOpen == false || this._MPosConnection == null)
                {
                    MPosDebug.WriteLine("PrinterImplementation print1DBarcode : MPOS_FAIL_NO_OPEN");
                    MPosDebug.WriteLine("PrinterImplementation print1DBarcode : END");
                    retValue = MPosResult.MPOS_FAIL_NO_OPEN;
                    break;
                }

                MPosDebug.WriteLine("PrinterImplementation print1DBarcode : data = " + data + " symbology = " + symbology);
                MPosDebug.WriteLine("PrinterImplementation print1DBarcode : width = " + width + " height = " + height);
                MPosDebug.WriteLine("PrinterImplementation print1DBarcode : alignment = " + alignment + " textPosition = " + textPosition);

                MPos1dCodeType codeType = (MPos1dCodeType)symbology;
                int codeValue = (int)codeType;
                // Only codes 101 to 104 and 106 to 110 pass. For example, 105 or 111 returns
                // MPOS_FAIL_INVALID_PARAMETER without writing anything. The cast to MPos1dCodeType
                // and back leaves the integer unchanged, so the test is on symbology itself.
                if (((codeValue < 101) || (codeValue > 104)) && ((codeValue < 106) || (codeValue > 110)))
                {
                    MPosDebug.WriteLine("PrinterImplementation print1DBarcode : END");
                    retValue = MPosResult.MPOS_FAIL_INVALID_PARAMETER;
                    break;
                }

                writtenBytes = 0;

                // The command is built outside the try, so an exception from the builder is not
                // caught here and faults the returned task.
                byte[] eachData = MPosEscPosCmdBuilder.getPrint1DBarcodeCmd(data, symbology, width, height, alignment, textPosition);
                
                try
                {
                    // A null command leaves writtenBytes at 0, which the check below turns into
                    // MPOS_FAIL_WRITE.
                    if (eachData != null)
                    {
                        writtenBytes = await this._MPosConnection.writeAsync(this.DeviceID, eachData, true, true, 3000u);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is only logged. writtenBytes stays 0, so the method reports
                    // MPOS_FAIL_WRITE instead of throwing.
                    error = exception;
                    MPosDebug.WriteLine("PrinterImplementation print1DBarcode : Exception = " + error);
                }

                MPosDebug.WriteLine("PrinterImplementation print1DBarcode : written bytes = " + writtenBytes);
                MPosDebug.WriteLine("PrinterImplementation print1DBarcode : END");

                // A zero or negative byte count from writeAsync counts as a failed write.
                if (writtenBytes <= 0)
                {
                    retValue = MPosResult.MPOS_FAIL_WRITE;
                    break;
                }

                retValue = MPosResult.MPOS_SUCCESS;
                
            }
            while (false);

            return retValue;
        }

        /// <summary>
        /// Takes one of two paths. With no attribute, the text is split on ESC (0x1B) characters,
        /// and each part's escape command bytes and encoded text are joined into one buffer. With
        /// an attribute, the font-attribute command is put in front of the encoded text. Either
        /// way, a single writeAsync call sends the result.
        /// </summary>
        public async Task<int> printText(string data, MPosFontAttribute attribute)
        {
            int retValue = MPosResult.MPOS_SUCCESS;
            int writtenBytes = 0;
            Exception error = null;

            MPosDebug.WriteLine("PrinterImplementation printText : START", this._DebugId);
            MPosDebug.WriteLine("PrinterImplementation printText : data = " + data, this._DebugId);

            do
            {
                if (this.IsOpen == false || this._MPosConnection == null)
                {
                    MPosDebug.WriteLine("PrinterImplementation printText : MPOS_FAIL_NO_OPEN", this._DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printText : END", this._DebugId);
                    retValue = MPosResult.MPOS_FAIL_NO_OPEN;
                    break;
                }

                writtenBytes = 0;

                // All building happens inside this try. So with a null attribute, a null data
                // string makes ToCharArray throw; that exception is caught, logged and returned as
                // MPOS_FAIL_WRITE.
                try
                {
                byte[] eachData = null;
                byte[] eachBytes = null;
                byte[] fontAttributeCommand = null;
                byte[] outData = null;

                if(attribute == null)
                {
                    //When there is an escape sequence "\x1b" in the text
                    if (data.ToCharArray().Any(c=> c == '\x1B'))
                    {
                        // Split removes the ESC characters themselves. For "AB\x1B|1CD" the parts
                        // are "AB" and "|1CD".
                        string[] txtList = data.Split('\x1B');

                        foreach(string eachTxt in txtList)
                        {
                            // Each part has a leading '|' stripped. Then, unless it is the first
                            // part of text that did not start with ESC, getEscapeCharCmd returns
                            // command bytes and may rewrite encString through ref before the rest
                            // is encoded. In "AB\x1B|1CD", "AB" is sent as plain text with no
                            // command, while "1CD" goes through getEscapeCharCmd.
                            MPosDebug.WriteLine("PrinterImplementation printText : part = " + eachTxt + " , length = " + eachTxt.Length, this._DebugId);
                            // Empty parts come from a leading ESC or from two ESCs in a row.
                            // Skipping them also keeps the Substring(0, 1) call below from running
                            // on an empty string.
                            if( eachTxt.Length == 0)
                            {   //Delete the part (" ") of '\x1B' character from the text. 
                                continue;
                            }
                            
                            //Remove the leading '|' character
                            String encString = (eachTxt.Substring(0, 1).CompareTo("|") == 0) ? eachTxt.Substring(1, eachTxt.Length - 1) : eachTxt;

                            //Get Escape Char Command
                            eachBytes = (ReferenceEquals(eachTxt, txtList[0]) && data[0] != '\x1B') ? null : this.getEscapeCharCmd(ref encString);

                            //Get text data
                            eachData = this.getEncodedTextData(encString, null);

                            // The first non-empty part sizes the buffer to exactly its command
                            // bytes plus its text bytes, counting a null array as length 0.
                            if (outData == null)
                            {   //For first Esc character or  not Esc character
                                int bytearrayLength = eachBytes == null ? 0 : eachBytes.Length;
                                bytearrayLength += eachData == null ? 0 : eachData.Length;
                                outData = new byte[bytearrayLength];

                                if (eachBytes != null)  Buffer.BlockCopy(eachBytes, 0, outData, 0, eachBytes.Length);
                                if (eachData != null)   Buffer.BlockCopy(eachData, 0, outData, (eachBytes == null ? 0 : eachBytes.Length), eachData.Length);
                            }
                            else
                            {
                                
                                // Each later part grows the buffer by allocating a new array and
                                // copying in the old content, then this part's command bytes, then
                                // its text. For example, with 5 bytes so far, 3 command bytes and
                                // 4 text bytes, the new array is 12 long, with the command at
                                // offset 5 and the text at offset 8.
                                int bytearrayLength = outData == null ? 0 : outData.Length;
                                bytearrayLength += eachBytes == null ? 0 : eachBytes.Length;
                                bytearrayLength += eachData == null ? 0 : eachData.Length;

                                byte[] tmpBytes = new byte[bytearrayLength];

                                Buffer.BlockCopy(outData, 0, tmpBytes, 0, outData.Length);
                                if (eachBytes != null)  Buffer.BlockCopy(eachBytes, 0, tmpBytes, outData.Length, eachBytes.Length);
                                if (eachData != null)   Buffer.BlockCopy(eachData, 0, tmpBytes, outData.Length + (eachBytes == null ? 0 : eachBytes.Length), eachData.Length);

                                outData = tmpBytes;
                                tmpBytes = null;
                            }
                        }

                        // One write sends the whole joined buffer, so command bytes and text reach
                        // the printer in the order they had in data.
                        writtenBytes = await this._MPosConnection.writeAsync(this.DeviceID, outData, true, true, 3000u);

                        txtList = null;
                    }
                    else
                    {
                        //Get text data
                        eachData = this.getEncodedTextData(data, null);
                        // Text without any ESC is encoded with no attribute and sent as it is.
                        writtenBytes = await this._MPosConnection.writeAsync(this.DeviceID, eachData, true, true, 3000u);
                    }
                    
                }
                else
                {
                    //Get text data
                    eachData = this.getEncodedTextData(data, attribute);
                    // The font-attribute command bytes come first in the combined array. For
                    // example, a 4-byte command and 10 text bytes give a 14-byte array with the
                    // text starting at offset 4.
                    fontAttributeCommand = getFontAttributeCommand(attribute);
                    outData = new byte[fontAttributeCommand.Length + eachData.Length];
                    Buffer.BlockCopy(fontAttributeCommand, 0, outData, 0, fontAttributeCommand.Length);
                    Buffer.BlockCopy(eachData, 0, outData, fontAttributeCommand.Length, eachData.Length);

                    writtenBytes = await this._MPosConnection.writeAsync(this.DeviceID, outData, true, true, 3000u);
                }
                
                //Array Clear!
                eachData = null;
                fontAttributeCommand = null;
                eachBytes = null;
                outData = null;
            }
            catch (Exception exception)
            {
                error = exception;
                MPosDebug.WriteLine("PrinterImplementation printText : Exception = " + error, this._DebugId);
            }

            MPosDebug.WriteLine("PrinterImplementation printText : written bytes = " + writtenBytes, this._DebugId);
            MPosDebug.WriteLine("PrinterImplementation printText : END", this._DebugId);

            if (writtenBytes <= 0)
            {
                retValue = MPosResult.MPOS_FAIL_WRITE;
                break;
            }

            retValue = MPosResult.MPOS_SUCCESS;

            } while (false);

            return retValue;
        }
        /// <summary>
        /// Byte-array overload: MPosEscPosCmdBuilder.getPrintTextCmd builds the whole command from
        /// the raw bytes and the attribute. Unlike the string overload, no ESC splitting is done
        /// here.
        /// </summary>
        public async Task<int> printText(byte[] data, MPosFontAttribute attribute)
        {
            int retValue = MPosResult.MPOS_SUCCESS;
            int writtenBytes = 0;
            Exception error = null;

            MPosDebug.WriteLine("PrinterImplementation printText : START", this._DebugId);

            do
            {
                if (this.IsOpen == false || this._MPosConnection == null)
                {
                    MPosDebug.WriteLine("PrinterImplementation printText : MPOS_FAIL_NO_OPEN", this._DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printText : END");
                    retValue = MPosResult.MPOS_FAIL_NO_OPEN;
                    break;
                }

                writtenBytes = 0;

                try
                {
                    byte[] sendData = MPosEscPosCmdBuilder.getPrintTextCmd(data, attribute);
                    // A null command means nothing is written, and MPOS_FAIL_WRITE is returned.
                    if (sendData != null)
                    {
                        writtenBytes = await this._MPosConnection.writeAsync(this.DeviceID, sendData, true, true, 3000u);
                    }
                }
                catch (Exception exception)
                {
                    error = exception;
                    MPosDebug.WriteLine("PrinterImplementation printText : Exception = " + error, this._DebugId);
                }

                MPosDebug.WriteLine("PrinterImplementation printText : written bytes = " + writtenBytes, this._DebugId);
                MPosDebug.WriteLine("PrinterImplementation printText : END", this._DebugId);

                if (writtenBytes <= 0)
                {
                    retValue = MPosResult.MPOS_FAIL_WRITE;
                    break;
                }

                retValue = MPosResult.MPOS_SUCCESS;

            }
            while (false);

            return retValue;
        }
        /// <summary>
        /// Builds a fixed settings block (barDataCmd) and patches parameter bytes into it. It then
        /// appends a header carrying the data length, the UTF-8 data and a trailing block, and
        /// sends everything in one write.
        /// </summary>
        public async Task<int> printPDF417(string data, int symbology, int alignment, int columnNumber, int rowNumber, int moduleWidth, int moduleHeight, int eccLevel)
        {
            int retValue = MPosResult.MPOS_SUCCESS;
            int writtenBytes = 0;
            Exception error = null;

            MPosDebug.WriteLine("PrinterImplementation printPDF417 : START");
            MPosDebug.WriteLine("PrinterImplementation printPDF417 : symbology = " + symbology + ", alignment = " + eccLevel);
            MPosDebug.WriteLine("PrinterImplementation printPDF417 : columnNumber = " + columnNumber + ", rowNumber = " + rowNumber);
            MPosDebug.WriteLine("PrinterImplementation printPDF417 : moduleWidth = " + moduleWidth + ", moduleHeight = " + moduleHeight);
            MPosDebug.WriteLine("PrinterImplementation printPDF417 : eccLevel = " + eccLevel);

            do
            {
                if (this.IsOpen == false || this._MPosConnection == null)
                {
                    MPosDebug.WriteLine("PrinterImplementation printPDF417 : MPOS_FAIL_NO_OPEN");
                    MPosDebug.WriteLine("PrinterImplementation printPDF417 : END");
                    retValue = MPosResult.MPOS_FAIL_NO_OPEN;
                    break;
                }

                // Bytes 3 and 4 of this header are placeholders, filled below from the encoded
                // data length.
                byte[] barDataHeader = { (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x00, (byte)0x00, (byte)0x30, (byte)0x50, (byte)0x30 };
                byte[] barDataTail = { (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x03, (byte)0x00, (byte)0x30, (byte)0x51, (byte)0x30 };
                // This block is 52 bytes long. Positions patched below: 7 for columns, 15 for
                // rows, 23 for module width, 31 for module height, 40 for the error-correction
                // level, 48 for symbology, and 49 to 51 for alignment.
                byte[] barDataCmd = { (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x03, (byte)0x00, (byte)0x30, (byte)0x41, (byte)0x00,
                                    (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x03, (byte)0x00, (byte)0x30, (byte)0x42, (byte)0x00,
                                    (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x03, (byte)0x00, (byte)0x30, (byte)0x43, (byte)0x03,
                                    (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x03, (byte)0x00, (byte)0x30, (byte)0x44, (byte)0x03,
                                    (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x04, (byte)0x00, (byte)0x30, (byte)0x45, (byte)0x30, (byte)0x30,
                                    (byte)0x1D, (byte)0x28, (byte)0x6B, (byte)0x03, (byte)0x00, (byte)0x30, (byte)0x46, (byte)0x00,
                                    (byte)0x1B, (byte)0x61, (byte)0x00 };

                MPos2dCodeType codeType = (MPos2dCodeType)symbology;
                // Only the two PDF417 variants are accepted. Any other symbology returns
                // MPOS_FAIL_INVALID_PARAMETER at once, before anything is sent.
                switch (codeType)
                {
                    case MPos2dCodeType.MPOS_BARCODE_PDF417:
                        barDataCmd[48] = 0x00;
                        break;
                    case MPos2dCodeType.MPOS_BARCODE_PDF417_SIMPLIFIED:
                        barDataCmd[48] = 0x01;
                        break;
                    default:
                        MPosDebug.WriteLine("PrinterImplementation printPDF417 : MPOS_FAIL_INVALID_PARAMETER");
                        MPosDebug.WriteLine("PrinterImplementation printPDF417 : END");
                        retValue = MPosResult.MPOS_FAIL_INVALID_PARAMETER;
                        return retValue;
                }

                // The column count is capped at 30. For example, 35 is sent as 30 and 12 is sent
                // as 12.
                barDataCmd[7] = (byte)columnNumber;
                if (barDataCmd[7] < 0)
                {
                    barDataCmd[7] = 0;
                }
                else if (barDataCmd[7] > 30)
                {
                    barDataCmd[7] = 30;
                }

                // Row counts below 3 are sent as 0, and counts above 90 as 90. For example, 2
                // becomes 0, while 40 stays 40.
                barDataCmd[15] = (byte)rowNumber;
                if (barDataCmd[15] < 3)
                {
                    barDataCmd[15] = 0;
                }
                else if (barDataCmd[15] > 90)
                {
                    barDataCmd[15] = 90;
                }

                // Module width is clamped to the range 1 to 4: 0 becomes 1 and 6 becomes 4.
                barDataCmd[23] = (byte)moduleWidth;
                if (barDataCmd[23] < 1)
                {
                    barDataCmd[23] = 1;
                }
                else if (barDataCmd[23] > 4)
                {
                    barDataCmd[23] = 4;
                }

                // Module height is clamped to the range 2 to 8: 1 becomes 2 and 9 becomes 8.
                barDataCmd[31] = (byte)moduleHeight;
                if (barDataCmd[31] < 2)
                {
                    barDataCmd[31] = 2;
                }
                else if (barDataCmd[31] > 8)
                {
                    barDataCmd[31] = 8;
                }

                MPosPDF417ECCLevel localEccLevel = (MPosPDF417ECCLevel)eccLevel;
                // Level n writes the character code 0x30 + n, that is '0' to '8'. An unknown level
                // leaves the preset 0x30, which is the same byte as level 0.
                switch (localEccLevel)
                {
                    case MPosPDF417ECCLevel.MPOS_PDF417_ECC_LEVEL_0:
                        barDataCmd[40] = 0x30;
                        break;
                    case MPosPDF417ECCLevel.MPOS_PDF417_ECC_LEVEL_1:
                        barDataCmd[40] = 0x31;
                        break;
                    case MPosPDF417ECCLevel.MPOS_PDF417_ECC_LEVEL_2:
                        barDataCmd[40] = 0x32;
                        break;
                    case MPosPDF417ECCLevel.MPOS_PDF417_ECC_LEVEL_3:
                        barDataCmd[40] = 0x33;
                        break;
                    case MPosPDF417ECCLevel.MPOS_PDF417_ECC_LEVEL_4:
                        barDataCmd[40] = 0x34;
                        break;
                    case MPosPDF417ECCLevel.MPOS_PDF417_ECC_LEVEL_5:
                        barDataCmd[40] = 0x35;
                        break;
                    case MPosPDF417ECCLevel.MPOS_PDF417_ECC_LEVEL_6:
                        barDataCmd[40] = 0x36;
                        break;
                    case MPosPDF417ECCLevel.MPOS_PDF417_ECC_LEVEL_7:
                        barDataCmd[40] = 0x37;
                        break;
                    case MPosPDF417ECCLevel.MPOS_PDF417_ECC_LEVEL_8:
                        barDataCmd[40] = 0x38;
                        break;
                    default:
                        break;
                }

                MPosAlignment localAlignment = (MPosAlignment)alignment;
                // Left, center and right put 0, 1 or 2 into the last byte. Any other value also
                // zeroes bytes 49 and 50, so the block ends with three zero bytes.
                switch (localAlignment)
                {
                    case MPosAlignment.MPOS_ALIGNMENT_LEFT:
                        barDataCmd[barDataCmd.Length - 1] = 0x00;
                        break;
                    case MPosAlignment.MPOS_ALIGNMENT_CENTER:
                        barDataCmd[barDataCmd.Length - 1] = 0x01;
                        break;
                    case MPosAlignment.MPOS_ALIGNMENT_RIGHT:
                        barDataCmd[barDataCmd.Length - 1] = 0x02;
                        break;
                    default:
                        barDataCmd[barDataCmd.Length - 2] = 0x00;
                        barDataCmd[barDataCmd.Length - 3] = 0x00;
                        break;
                }

                // The data is encoded outside the try, so a null data string makes
                // Encoding.UTF8.GetBytes throw ArgumentNullException, which faults the returned
                // task instead of producing a result code.
                byte[] msg = Encoding.UTF8.GetBytes(data);

                // The length is stored low byte first as msg.Length + 3. For example, 300 data
                // bytes give 303, so byte 3 is 47 and byte 4 is 1.
                barDataHeader[3] = (byte)((msg.Length + 3) % 256);
                barDataHeader[4] = (byte)((msg.Length + 3) / 256);

                writtenBytes = 0;

                try
                {
                    byte[] eachData = new byte[barDataHeader.Length + msg.Length + barDataTail.Length];
                    
                    Buffer.BlockCopy(barDataHeader, 0, eachData, 0, barDataHeader.Length);
                    Buffer.BlockCopy(msg, 0, eachData, barDataHeader.Length, msg.Length);
                    Buffer.BlockCopy(barDataTail, 0, eachData, barDataHeader.Length + msg.Length, barDataTail.Length);
                    
                    // Final byte order is the settings block, then the header, the data and the
                    // tail.
                    byte[] outData = new byte[eachData.Length + barDataCmd.Length];
                    
                    Buffer.BlockCopy(barDataCmd, 0, outData, 0, barDataCmd.Length);
                    Buffer.BlockCopy(eachData, 0, outData, barDataCmd.Length, eachData.Length);
                    
                    writtenBytes = await this._MPosConnection.writeAsync(this.DeviceID, outData, true, true, 3000u);

                    eachData = null;
                    outData = null;
                }
                catch (Exception exception)
                {
                    error = exception;
                    MPosDebug.WriteLine("PrinterImplementation printPDF417 : Exception = " + error );
                }

                MPosDebug.WriteLine("PrinterImplementation printPDF417 : written bytes = " + writtenBytes);
                MPosDebug.WriteLine("PrinterImplementation printPDF417 : END");

                if (writtenBytes <= 0)
                {
                    retValue = MPosResult.MPOS_FAIL_WRITE;
                    break;
                }

                retValue = MPosResult.MPOS_SUCCESS;
            }
            while (false);

            return retValue;
        }
    }
}
