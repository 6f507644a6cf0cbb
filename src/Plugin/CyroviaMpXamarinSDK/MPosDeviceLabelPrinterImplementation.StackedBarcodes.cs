using System;
using System.Linq;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using System.Text;
using System.Threading.Tasks;


namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
	/// <summary>
	/// Implementation for local paired printer
    /// </summary>
	internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        /// <summary>
        /// Draw Barcode AZTEC
        /// </summary>
        /// <param name="data">barcode content</param>
        /// <param name="xPos">the x-position of the barcode</param>
        /// <param name="yPos">the y-position of the barcode</param>
        /// <param name="size">the size of the barcode</param>
        /// <param name="extendedChannel">true/false</param>
        /// <param name="errorCorrectionLevel">error correction level</param>
        /// <param name="menuSymbol">true/false</param>
        /// <param name="numberOfSymbols">number Of Symbols</param>
        /// <param name="optionalID">optional ID</param>
        /// <param name="rotation">MPosLabelRotation</param>
        /// <returns>error code(0:success, 1000:write function failed, 1002:no device open, 1004:invalid parameter)</returns>
        public async Task<int> drawBarcodeAztec(string data, int xPos, int yPos, int size, bool extendedChannel, int errorCorrectionLevel, bool menuSymbol, int numberOfSymbols, string optionalID, int rotation)
        {
            int ret;
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : START");

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : data = " + data + ", xPos = " + xPos
                    + ", yPos = " + yPos + ", size = " + size);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : extendedChannel = "
                    + extendedChannel + ",  " + "errorCorrectionLevel = " + errorCorrectionLevel);

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : menuSymbol = "
                    + menuSymbol + ",  " + "numberOfSymbols = " + numberOfSymbols);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : optionalID = "
                    + optionalID + ", rotation = " + rotation);

            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            var flag = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);
            if (!flag)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (xPos < 0)
                xPos = 0;
            if (yPos < 0)
                yPos = 0;
            if (size < 1)
                size = 1;
            if (size > 10)
                size = 10;
            if (errorCorrectionLevel < 0)
                errorCorrectionLevel = 0;
            if (errorCorrectionLevel > 300)
                errorCorrectionLevel = 300;
            if (numberOfSymbols < 1)
                numberOfSymbols = 1;
            if (numberOfSymbols > 26)
                numberOfSymbols = 26;

            string printCommand;
            byte[] dataCommand;

            printCommand = "B2";
            printCommand += xPos + "," + yPos + ",";
            printCommand += "A" + ",";
            printCommand += size + ",";
            if (extendedChannel == true)
                printCommand += "1" + ",";
            else
                printCommand += "0" + ",";
            printCommand += errorCorrectionLevel + ",";
            if (menuSymbol == true)
                printCommand += "1" + ",";
            else
                printCommand += "0" + ",";
            printCommand += numberOfSymbols + ",";
            printCommand += optionalID + ",";
            printCommand += rotation + ",";

            printCommand += "'" + data + "'" + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeAztec : printCommand = " + printCommand);
            dataCommand = Encoding.UTF8.GetBytes(printCommand);
            ret = await _MPosConnection.writeAsync(DeviceID, dataCommand, true, true, 3000);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeAztec : written bytes = " + ret);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeAztec : END");
            if (ret <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return MPosResult.MPOS_SUCCESS;
        }


        /// <summary>
        /// Draw Barcode CODE49
        /// </summary>
        /// <param name="data">barcode content</param>
        /// <param name="xPos">the x-position of the barcode</param>
        /// <param name="yPos">the y-position of the barcode</param>
        /// <param name="widthNarrow">width narrow</param>
        /// <param name="widthWide">width wide</param>
        /// <param name="height">barcode height</param>
        /// <param name="hri">MPosLabelHRI</param>
        /// <param name="startingMode">MPosLabelCode49Mode</param>
        /// <param name="rotation">MPosLabelRotation</param>
        /// <returns>error code(0:success, 1000:write function failed, 1002:no device open, 1004:invalid parameter)</returns>
        public async Task<int> drawBarcodeCode49(string data, int xPos, int yPos, int widthNarrow, int widthWide, int height, int hri, int startingMode, int rotation)
        {
            int ret;
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : START");

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : widthNarrow = " + widthNarrow + ", widthWide = " + widthWide);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : height = " + height + ", hri = " + hri);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : rotation = " + rotation);

            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            var checks = new bool[] { true, true, true };
            checks[0] = Enum.GetValues(typeof(MPosLabelCode49Mode)).Cast<int>().Any(x => x == startingMode);
            checks[1] = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);
            checks[2] = Enum.GetValues(typeof(MPosLabelHRI)).Cast<int>().Any(x => x == hri);

            if (!checks.All(x => x))
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (xPos < 0)
                xPos = 0;
            if (yPos < 0)
                yPos = 0;
            if (widthNarrow < 1)
                widthNarrow = 1;
            if (widthWide < 1)
                widthWide = 1;
            if (height < 1)
                height = 1;

            string printCommand;
            byte[] dataCommand;

            printCommand = "B2";
            printCommand += xPos + "," + yPos + ",";
            printCommand += "F" + ",";
            printCommand += widthNarrow + ",";
            printCommand += widthWide + ",";
            printCommand += height + ",";

            var hriType = (MPosLabelHRI)hri;
            switch (hriType)
            {
                case MPosLabelHRI.MPOS_LABEL_HRI_BOTTOM_PRINTING:
#if UNBUILT_VARIANT
                case MPosLabelHRI.MPOS_BARCODE_TEXTBELOW_FONTSIZE2:
                case MPosLabelHRI.MPOS_BARCODE_TEXTBELOW_FONTSIZE3:
                case MPosLabelHRI.MPOS_BARCODE_TEXTBELOW_FONTSIZE4:
#endif
                    printCommand += "1" + ",";
                    break;
                case MPosLabelHRI.MPOS_LABEL_HRI_TOP_PRINTING:
#if UNBUILT_VARIANT
                case MPosLabelHRI.MPOS_BARCODE_TEXTABOVE_FONTSIZE2:
                case MPosLabelHRI.MPOS_BARCODE_TEXTABOVE_FONTSIZE3:
                case MPosLabelHRI.MPOS_BARCODE_TEXTABOVE_FONTSIZE4:
#endif
                    printCommand += "2" + ",";
                    break;
                default:
                    printCommand += "0" + ",";
                    break;
            }

            printCommand += startingMode + ",";
            printCommand += rotation + ",";

            printCommand += "'" + data + "'" + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCode49 : printCommand = " + printCommand);
            dataCommand = Encoding.UTF8.GetBytes(printCommand);
            ret = await _MPosConnection.writeAsync(DeviceID, dataCommand, true, true, 3000);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeCode49 : written bytes = " + ret);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeCode49 : END");
            if (ret <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return MPosResult.MPOS_SUCCESS;
        }


        /// <summary>
        /// Draw Barcode CodaBlock Mode
        /// </summary>
        /// <param name="data">barcode content</param>
        /// <param name="xPos">the x-position of the barcode</param>
        /// <param name="yPos">the y-position of the barcode</param>
        /// <param name="widthNarrow">width narrow</param>
        /// <param name="widthWide">width wide</param>
        /// <param name="height">barcode height</param>
        /// <param name="securityLevel">true/false</param>
        /// <param name="numberOfCharactersPerRow">number of characters per row</param>
        /// <param name="mode">MPosLabelCodaBlockMode</param>
        /// <param name="numberOfRowToEncode">number of rows to encode</param>
        /// <returns>error code(0:success, 1000:write function failed, 1002:no device open, 1004:invalid parameter)</returns>
        public async Task<int> drawBarcodeCodaBlock(string data, int xPos, int yPos, int widthNarrow, int widthWide, int height, bool securityLevel, int numberOfCharactersPerRow, char mode, int numberOfRowToEncode)
        {
            int ret;
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCodaBlock : START");

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCodaBlock : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCodaBlock : widthNarrow = " + widthNarrow + ", widthWide = " + widthWide
                    + "height = " + height + ", securityLevel = " + securityLevel);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCodaBlock : numberOfCharactersPerRow = " + numberOfCharactersPerRow
                    + ", mode = " + mode + ", numberOfRowToEncode = " + numberOfRowToEncode);

            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCodaBlock : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCodaBlock : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            var checks = new bool[] { true, true };
            checks[0] = Enum.GetValues(typeof(MPosLabelCodaBlockMode)).Cast<int>().Any(x => x == mode);

            if (!checks.All(x => x))
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCodaBlock : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCodaBlock : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (xPos < 0)
                xPos = 0;
            if (yPos < 0)
                yPos = 0;
            if (widthNarrow < 1)
                widthNarrow = 1;
            if (widthWide < 1)
                widthWide = 1;
            if (height < 1)
                height = 1;
            if (numberOfCharactersPerRow < 2)
                numberOfCharactersPerRow = 2;
            if (numberOfCharactersPerRow > 62)
                numberOfCharactersPerRow = 62;

            var codaBlockMode = (MPosLabelCodaBlockMode)mode;
            if (codaBlockMode == MPosLabelCodaBlockMode.MPOS_LABEL_CODABLOCK_MODE_A)
            {
                if (numberOfRowToEncode < 1)
                    numberOfRowToEncode = 1;
                if (numberOfRowToEncode > 18)
                    numberOfRowToEncode = 18;
            }
            else
            {
                if (numberOfRowToEncode < 2)
                    numberOfRowToEncode = 2;
                if (numberOfRowToEncode > 4)
                    numberOfRowToEncode = 4;
            }



            string printCommand;
            byte[] dataCommand;

            printCommand = "B2";
            printCommand += xPos + "," + yPos + ",";
            printCommand += "C" + ",";

            printCommand += widthNarrow + ",";
            printCommand += widthWide + ",";
            printCommand += height + ",";

            if (securityLevel == true)
                printCommand += "1" + ",";
            else
                printCommand += "0" + ",";

            printCommand += numberOfCharactersPerRow + ",";

            printCommand += mode + ",";

            printCommand += numberOfRowToEncode + ",";


            printCommand += "0" + ",";

            printCommand += "'" + data + "'" + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeCodaBlock : printCommand = " + printCommand);
            dataCommand = Encoding.UTF8.GetBytes(printCommand);
            ret = await _MPosConnection.writeAsync(DeviceID, dataCommand, true, true, 3000);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeCodaBlock : written bytes = " + ret);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodeCodaBlock : END");
            if (ret <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return MPosResult.MPOS_SUCCESS;
        }


#if UNBUILT_VARIANT
        /// <summary>
        /// Draw Barcode PDF417
        /// </summary>
        /// <param name="data">barcode content</param>
        /// <param name="xPos">the x-position of the barcode</param>
        /// <param name="yPos">the y-position of the barcode</param>
        /// <param name="moduleWidth">module width</param>
        /// <param name="moduleHeight">module height</param>
        /// <param name="mode">PDF417 Encoding Mode</param>
        /// <param name="rotation">MPosLabelRotation</param>
        /// <returns>error code(0:success, 1000:write function failed, 1002:no device open, 1004:invalid parameter)</returns>
        public async Task<int> drawBarcodePDF417(string data, int xPos, int yPos, int moduleWidth, int moduleHeight, int mode, int rotation)
        {
            int ret;
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : START");

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : data = " + data + ", xPos = " + xPos
                    + ", yPos = " + yPos + ", moduleWidth = " + moduleWidth + ", moduleHeight = " + moduleHeight);
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : mode = " + mode + ", rotation = " + rotation);

            if (this.IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : END");
                return (int)MPosException.MPOS_FAIL_NO_OPEN;
            }

            var flag = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);
            if (!flag)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : END");
                return (int)MPosException.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (xPos < 0)
                xPos = 0;
            if (yPos < 0)
                yPos = 0;
            if (moduleWidth < 1)
                moduleWidth = 1;
            if (moduleWidth > 10)
                moduleWidth = 10;
            if (moduleHeight < 2)
                moduleHeight = 2;
            if (moduleHeight > 20)
                moduleHeight = 20;

            string printCommand;
            byte[] dataCommand;

            printCommand = "B2";
            printCommand += xPos + "," + yPos + ",";
            printCommand += "D" + ",";

            printCommand += moduleWidth + ",";
            printCommand += moduleHeight + ",";
            printCommand += mode + ",";

            printCommand += rotation + ",";


            printCommand += "'" + data + "'" + "\r\n";

            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : printCommand = " + printCommand);
            dataCommand = Encoding.UTF8.GetBytes(printCommand);
            ret = await _MPosConnection.writeAsync(DeviceID, dataCommand, true, true, 3000);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodePDF417 : written bytes = " + ret);
            MPosDebug.WriteLine("PrinterImplementation drawBarcodePDF417 : END");
            if (ret <= 0)
            {
                return (int)MPosException.MPOS_FAIL_WRITE_FUNCTION;
            }

            return (int)MPosException.MPOS_SUCCESS;
        }
#endif

    }
}
