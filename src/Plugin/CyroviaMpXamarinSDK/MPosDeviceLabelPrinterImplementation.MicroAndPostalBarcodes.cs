using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// Implementation for Printing
    /// </summary>
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        public async Task<int> drawBarcodeMicroPDF(string data, int xPos, int yPos, int moduleWidth, int moduleHeight, int mode, int rotation)
        {
            int ret = -1;

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMicroPDF : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMicroPDF : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMicroPDF : moduleWidth = " + moduleWidth + ", moduleHeight = " + moduleHeight);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMicroPDF : mode = " + mode + ", rotation = " + rotation);

            //Check Open
            if (false == this.IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMicroPDF : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMicroPDF : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            //Check Parameters
            //--------------------------------------------------
            bool paramCheck = Enumerable.Any(Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>(), x => x == rotation);
            if (!paramCheck)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMicroPDF : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMicroPDF : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            //--------------------------------------------------

            //Check Value Range
            //--------------------------------------------------
            if (xPos < 0) { xPos = 0; }
            if (yPos < 0) { yPos = 0; }

            if (moduleWidth < 2) { moduleWidth = 2; }
            if (moduleWidth > 8) { moduleWidth = 8; }
            if (moduleHeight < 1) { moduleHeight = 1; }
            if (moduleHeight > 99) { moduleHeight = 99; }
            if (mode < 0) { mode = 0; }
            if (mode > 33) { mode = 33; }
            //--------------------------------------------------

            string printCommand = "B2";
            printCommand += xPos.ToString() + "," + yPos.ToString() + ",";
            printCommand += "B,";
            printCommand += moduleWidth.ToString() + ",";
            printCommand += moduleHeight.ToString() + ",";
            printCommand += mode.ToString() + ",";
            printCommand += rotation.ToString() + ",";
            printCommand += "'" + data + "'\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMicroPDF : printCommand = " + printCommand);

            byte[] printData = Encoding.UTF8.GetBytes(printCommand);

            int written = await _MPosConnection.writeAsync(DeviceID, printData, true, true, 3000u);

            MPosDebug.WriteLine("PrinterImplementation drawBarcodeMicroPDF : written bytes = " + written);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeMicroPDF : END");

            if (written <= 0)
            {
                //SendFailed
                return MPosResult.MPOS_FAIL;
            }

            ret = 0;

            return ret;
        }

        public async Task<int> drawBarcodeIMB(string data, int xPos, int yPos, bool hri, int rotation)
        {
            int ret = -1;

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeIMB : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeIMB : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeIMB : hri = " + hri + ", rotation = " + rotation);

            //Check Open
            if (false == this.IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeIMB : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeIMB : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            //Check Parameters
            //--------------------------------------------------
            bool paramCheck = Enumerable.Any(Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>(), x => x == rotation);
            if (!paramCheck)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeIMB : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeIMB : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            //--------------------------------------------------

            if (xPos < 0) { xPos = 0; }
            if (yPos < 0) { yPos = 0; }

            string printCommand = "B3";
            printCommand += xPos.ToString() + "," + yPos.ToString() + ",";
            printCommand += "I,";
            printCommand += rotation.ToString() + ",";
            if (hri) { printCommand += "1,"; }
            else { printCommand += "0,"; }
            printCommand += "'" + data + "'\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeIMB : printCommand = " + printCommand);

            byte[] printData = Encoding.UTF8.GetBytes(printCommand);

            int written = await _MPosConnection.writeAsync(DeviceID, printData, true, true, 3000u);

            MPosDebug.WriteLine("PrinterImplementation drawBarcodeIMB : written bytes = " + written);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeIMB : END");

            if (written <= 0)
            {
                //SendFailed
                return MPosResult.MPOS_FAIL;
            }

            ret = 0;

            return ret;
        }

        public async Task<int> drawBarcodeMSI(string data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, int checkDigitSelection, bool printCheckDigit, int hri, int rotation)
        {
            int ret = -1;

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : narrowWidth = " + narrowWidth + ", wideWidth = " + wideWidth);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : height = " + height + ", checkDigitSelection = " + checkDigitSelection);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : hri = " + hri + ", rotation = " + rotation);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : printCheckDigit = " + printCheckDigit);

            //Check Open
            if (false == this.IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            //Check Parameters
            //--------------------------------------------------
            bool[] paramsCheck = { true, true, true };
            paramsCheck[0] = Enumerable.Any(Enum.GetValues(typeof(MPosLabelMSICheckDigit)).Cast<int>(), x => x == checkDigitSelection);
            paramsCheck[1] = Enumerable.Any(Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>(), x => x == rotation);
            paramsCheck[2] = Enumerable.Any(Enum.GetValues(typeof(MPosLabelHRI)).Cast<int>(), x => x == hri);

            if (false == paramsCheck.All(x => x))
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }
            //--------------------------------------------------

            if (xPos < 0) { xPos = 0; }
            if (yPos < 0) { yPos = 0; }

            if (narrowWidth < 1) { narrowWidth = 1; }
            if (wideWidth < 1) { wideWidth = 1; }
            if (height < 1) { height = 1; }

            string printCommand = "B3";
            printCommand += xPos.ToString() + "," + yPos.ToString() + ",";
            printCommand += "M,";
            printCommand += narrowWidth.ToString() + ",";
            printCommand += wideWidth.ToString() + ",";
            printCommand += height.ToString() + ",";
            printCommand += checkDigitSelection.ToString() + ",";
            if (printCheckDigit) { printCommand += "1,"; }
            else { printCommand += "0,"; }
            printCommand += rotation.ToString() + ",";
            switch((MPosLabelHRI)hri)
            {
                case MPosLabelHRI.MPOS_LABEL_HRI_NONE:
                default: // an unmatched hri (BOTH_PRINTING) is sent as none, so the field is not dropped
                    printCommand += "0,";
                    break;
                case MPosLabelHRI.MPOS_LABEL_HRI_BOTTOM_PRINTING:
#if UNBUILT_VARIANT
                case MPosLabelHRI.MPOS_BARCODE_TEXTBELOW_FONTSIZE2:
                case MPosLabelHRI.MPOS_BARCODE_TEXTBELOW_FONTSIZE3:
                case MPosLabelHRI.MPOS_BARCODE_TEXTBELOW_FONTSIZE4:
#endif
                    printCommand += "1,";
                    break;
                case MPosLabelHRI.MPOS_LABEL_HRI_TOP_PRINTING:
#if UNBUILT_VARIANT
                case MPosLabelHRI.MPOS_BARCODE_TEXTABOVE_FONTSIZE2:
                case MPosLabelHRI.MPOS_BARCODE_TEXTABOVE_FONTSIZE3:
                case MPosLabelHRI.MPOS_BARCODE_TEXTABOVE_FONTSIZE4:
#endif
                    printCommand += "2,";
                    break;
            }
            printCommand += "'" + data + "'\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMSI : printCommand = " + printCommand);

            byte[] printData = Encoding.UTF8.GetBytes(printCommand);

            int written = await _MPosConnection.writeAsync(DeviceID, printData, true, true, 3000u);

            MPosDebug.WriteLine("PrinterImplementation drawBarcodeMSI : written bytes = " + written);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeMSI : END");

            if (written <= 0)
            {
                //SendFailed
                return MPosResult.MPOS_FAIL;
            }

            ret = 0;

            return ret;
        }
    }
}
