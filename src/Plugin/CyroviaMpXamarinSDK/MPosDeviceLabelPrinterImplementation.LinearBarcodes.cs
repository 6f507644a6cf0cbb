using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Text;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// Implementation for LabelPrinter
    /// </summary>
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
    #region LabelPrinter

        public async Task<int> drawBarcodePlessey(string data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, bool printCheckDigit, int hri, int rotation)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : narrowWidth = " + narrowWidth + ", wideWidth = " + wideWidth);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : height = " + height + ", printCheckDigit = " + printCheckDigit);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : hri = " + hri + ", rotation = " + rotation);

            if (false == this.IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            bool[] checkedParameter =
            {
                true, true
            };

            checkedParameter[0] = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);
            checkedParameter[1] = Enum.GetValues(typeof(MPosLabelHRI)).Cast<int>().Any(x => x == hri);
            if (checkedParameter.All(x => true == x) == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (xPos < 0)    xPos = 0;
            if (yPos < 0)    yPos = 0;
            if (narrowWidth < 1)    narrowWidth = 1;
            if (wideWidth < 1)    wideWidth = 1;
            if (height < 1)    height = 1;

            string printCommand = "B3";
            printCommand += xPos + "," + yPos + ",";
            printCommand += "P,";
            printCommand += narrowWidth + ",";
            printCommand += wideWidth + ",";
            printCommand += height + ",";
            if (true == printCheckDigit)   printCommand += "1,";
            else   printCommand += "0,";
            printCommand += rotation + ",";

            switch ((MPosLabelHRI)hri)
            {
                case MPosLabelHRI.MPOS_LABEL_HRI_BOTTOM_PRINTING:
                    printCommand += "1,";
                    break;
                case MPosLabelHRI.MPOS_LABEL_HRI_TOP_PRINTING:
                    printCommand += "2,";
                    break;
#if UNBUILT_VARIANT
                case MPosLabelHRI.MPOS_BARCODE_TEXTBELOW_FONTSIZE2:
                    printCommand += "1,";
                    break;
                case MPosLabelHRI.MPOS_BARCODE_TEXTABOVE_FONTSIZE2:
                    printCommand += "2,";
                    break;
                case MPosLabelHRI.MPOS_BARCODE_TEXTBELOW_FONTSIZE3:
                    printCommand += "1,";
                    break;
                case MPosLabelHRI.MPOS_BARCODE_TEXTABOVE_FONTSIZE3:
                    printCommand += "2,";
                    break;
                case MPosLabelHRI.MPOS_BARCODE_TEXTBELOW_FONTSIZE4:
                    printCommand += "1,";
                    break;
                case MPosLabelHRI.MPOS_BARCODE_TEXTABOVE_FONTSIZE4:
                    printCommand += "2,";
                    break;
#endif
                default:
                    printCommand += "0,";
                    break;
            }

            printCommand += "'" + data + "'" + "\r\n";
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePlessey : printCommand = " + printCommand);
            byte[] writeBytes = Encoding.UTF8.GetBytes(printCommand);
            var writtenBytes = await _MPosConnection.writeAsync(DeviceID, writeBytes, true, true, 3000);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodePlessey : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodePlessey : END");

            if (writtenBytes <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return 0;
        }

        public async Task<int> drawBarcodeTLC39(string data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, int rowHeightOfMicroPDF417 , int narrowWidthOfMicroPDF417 , int rotation)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : narrowWidth = " + narrowWidth + ", wideWidth = " + wideWidth);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : height = " + height + ", narrowWidthOfMicroPDF417 = " + narrowWidthOfMicroPDF417);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : rowHeightOfMicroPDF417 = " + rowHeightOfMicroPDF417 + ", rotation = " + rotation);
            if (false == this.IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            bool checkedParameter;
            checkedParameter = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);
            if (checkedParameter == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (xPos < 0)    xPos = 0;
            if (yPos < 0)    yPos = 0;
            if (narrowWidth < 1)    narrowWidth = 1;
            if (wideWidth < 1)    wideWidth = 1;
            if (height < 1)    height = 1;
            if (rowHeightOfMicroPDF417 < 1)    rowHeightOfMicroPDF417 = 1;
            if (rowHeightOfMicroPDF417 > 255)    rowHeightOfMicroPDF417 = 255;
            if (narrowWidthOfMicroPDF417 < 1)    narrowWidthOfMicroPDF417 = 1;
            if (narrowWidthOfMicroPDF417 > 10)    narrowWidthOfMicroPDF417 = 10;

            string printCommand = "B3";
            printCommand += xPos + "," + yPos + ",";
            printCommand += "T,";
            printCommand += narrowWidth + ",";
            printCommand += wideWidth + ",";
            printCommand += height + ",";
            printCommand += rowHeightOfMicroPDF417 + ",";
            printCommand += narrowWidthOfMicroPDF417 + ",";
            printCommand += rotation + ",";
            printCommand += "'" + data + "'" + "\r\n";
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeTLC39 : printCommand = " + printCommand);
            byte[] writeBytes = Encoding.UTF8.GetBytes(printCommand);
            var writtenBytes = await _MPosConnection.writeAsync(DeviceID, writeBytes, true, true, 3000);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeTLC39 : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeTLC39 : END");

            if (writtenBytes <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return 0;
        }

        public async Task<int> drawBarcodeRSS(string data, int xPos, int yPos, int barcodeType , int magnification, int separatorHeight, int barcodeHeight, int segmentWidth, int rotation)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : magnification = " + magnification + ", separatorHeight = " + separatorHeight);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : barcodeHeight = " + barcodeHeight + ", segmentWidth = " + segmentWidth);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : rotation = " + rotation);
            if (false == this.IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            bool[] checkedParameter =
            {
                true, true
            };

            checkedParameter[0] = Enum.GetValues(typeof(MPosLabelRSSType)).Cast<int>().Any(x => x == barcodeType);
            checkedParameter[1] = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);

            if (checkedParameter.All(x => true == x) == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (xPos < 0)    xPos = 0;
            if (yPos < 0)    yPos = 0;
            if (barcodeHeight < 0)    barcodeHeight = 0;
            if (segmentWidth < 1)    segmentWidth = 1;
            if (segmentWidth > 22)    segmentWidth = 22;
            if (separatorHeight < 1)    separatorHeight = 1;
            if (separatorHeight > 2)    separatorHeight = 2;
            if (magnification < 1)    magnification = 1;
            if (magnification > 10)    magnification = 10;
            
            string printCommand = "B3";
            printCommand += xPos + "," + yPos + ",";
            printCommand += "R,";
            printCommand += barcodeType + ",";
            printCommand += magnification + ",";
            printCommand += separatorHeight + ",";
            printCommand += barcodeHeight + ",";
            printCommand += segmentWidth + ",";
            printCommand += rotation + ",";
            printCommand += "'" + data + "'" + "\r\n";
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeRSS : printCommand = " + printCommand);
            byte[] writeBytes = Encoding.UTF8.GetBytes(printCommand);
            var writtenBytes = await _MPosConnection.writeAsync(DeviceID, writeBytes, true, true, 3000);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeRSS : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeRSS : END");

            if (writtenBytes <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return 0;
        }

#if UNBUILT_VARIANT
        async Task<int> drawTextVectorFont(string data, int xPos, int yPos, char fontSelection , int fontWidth , int fontHeight , int rightSpace , int rotation, bool reverse , bool bold , bool italic , bool rightToLeft , int alignment)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
            MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : fontSelection = " + fontSelection + ", fontWidth = " + fontWidth + ", fontHeight = " + fontHeight);
            MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : rightSpace = " + rightSpace + ", rotation = " + rotation + ", reverse = " + reverse);
            MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : bold = " + bold + ", italic = " + italic + ", rightToLeft = " + rightToLeft);
            MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : alignment = " + alignment);

            if (false == this.IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : END");
                return 1002;
            }

            bool[] checkedParameter =
            {
                true, true, true
            };

            checkedParameter[0] = Enum.GetValues(typeof(MPosLabelVectorFont)).Cast<int>().Any(x => x == fontSelection);
            checkedParameter[1] = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);
            checkedParameter[2] = Enum.GetValues(typeof(MPosLabelAlignment)).Cast<int>().Any(x => x == alignment);

            if (checkedParameter.All(x => true == x) == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : END");
                return 1004;
            }

            if (xPos < 0)    xPos = 0;
            if (yPos < 0)    yPos = 0;
            if (fontWidth < 1)    fontWidth = 1;
            if (fontWidth > 200)    fontWidth = 200;
            if (fontHeight < 1)    fontHeight = 1;
            if (fontHeight > 200)    fontHeight = 200;

            string printCommand = "A4";
            printCommand += xPos + "," + yPos + ",";
            printCommand += fontSelection + ",";
            printCommand += fontWidth + ",";
            printCommand += fontHeight + ",";
            printCommand += rightSpace + ",";
            printCommand += rotation + ",";

            if (true == reverse)
            {
                printCommand += reverse ? "1," : "0,";
            }
            else
            {
                printCommand += "0,";
            }

            printCommand += bold ? "1," : "0,";
            printCommand += italic ? "1," : "0,";

            if (true == rightToLeft)
            {
                printCommand += rightToLeft ? "1," : "0,";
            }
            else
            {
                printCommand += "0,";
            }

            switch ((MPosLabelAlignment)alignment)
            {
                case MPosLabelAlignment.MPOS_ALIGNMENT_LEFT:
                    printCommand += "0,";
                    break;

                case MPosLabelAlignment.MPOS_ALIGNMENT_CENTER:
                    printCommand += "1,";
                    break;

                case MPosLabelAlignment.MPOS_ALIGNMENT_RIGHT:
                    printCommand += "2,";
                    break;

                default:
                    printCommand += "0,";
                    break;
            }

            printCommand += "'" + data + "'" + "\r\n";
            MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : printCommand = " + printCommand);
            byte[] writeBytes = Encoding.UTF8.GetBytes(printCommand);

            string printCommand2 = "A5 0\r\n";
            byte[] writeBytes2 = Encoding.UTF8.GetBytes(printCommand2);

            byte[] writeAllBytes = new byte[writeBytes.Length + writeBytes2.Length];
            Array.Copy(writeBytes, 0, writeAllBytes, 0, writeBytes.Length);
            Array.Copy(writeBytes2, 0, writeAllBytes, writeBytes.Length, writeBytes2.Length);

            var result = await _MPosConnection.writeAsync(DeviceID, writeAllBytes, true, true, 3000);
            var writtenBytes = result;
            MPosDebug.WriteLine("PrinterImplementation drawTextVectorFont : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation drawTextVectorFont : END");

            if (writtenBytes <= 0)
            {
                return 1000;
            }

            return 0;
        }
#endif
    #endregion
    }
}
