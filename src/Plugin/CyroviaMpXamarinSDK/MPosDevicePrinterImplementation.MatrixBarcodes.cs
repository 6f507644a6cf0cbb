using System;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices
    {

        /// <summary>
        /// printDataMatrix
        /// </summary>
        /// <param name="data">string</param>
        /// <param name="alignment">int</param>
        /// <param name="moduleSize">int</param>
        /// <returns>statusCode</returns>
        public async Task<int> printDataMatrix(String data, int alignment,
                                               int moduleSize)
        {
            MPosDebug.WriteLine("PrinterImplementation printDataMatrix : START");
            MPosDebug.WriteLine("PrinterImplementation printDataMatrix : data = " + data + ", moduleSize = " + moduleSize);

            //check Validate MPosConnection?
            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation printDataMatrix : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation printDataMatrix : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            //Set print.
            byte[] commandFront = { 0x1D, 0x28, 0x6B, 0x00, 0x00, 0x33, 0x50, 0x30 };
            byte[] commandEnd = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x33, 0x51, 0x30 };
            byte[] setData = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x33, 0x43, 0x03, 0x1B, 0x61, 0x00 };

            //debug
            MPosDebug.WriteLine("PrinterImplementation printDataMatrix : _ModelName = " + _ModelName);

            if ((_ModelName ?? "").Contains("SRP") || (_ModelName ?? "").Contains("STP") || (_ModelName ?? "").Contains("BGT"))
            {
                commandFront[5] = 0x3D;
                commandEnd[5] = 0x3D;
                setData[5] = 0x3D;
            }

            //Set ModuleSize
            setData[7] = (byte)moduleSize;
            if (setData[7] < 2)
            {
                setData[7] = 0x02;
            }
            else if (setData[7] > 3)
            {
                setData[7] = 0x03;
            }

            //Set Alignment
            MPosAlignment alignmentResult = (MPosAlignment)alignment;
            switch (alignmentResult)
            {
                case (MPosAlignment.MPOS_ALIGNMENT_LEFT):

                    setData[(setData.Length - 1)] = 0x00;
                    break;
                case (MPosAlignment.MPOS_ALIGNMENT_CENTER):

                    setData[(setData.Length - 1)] = 0x01;
                    break;
                case (MPosAlignment.MPOS_ALIGNMENT_RIGHT):

                    setData[(setData.Length - 1)] = 0x02;
                    break;
                default:
                    setData[(setData.Length - 2)] = 0x00;
                    setData[(setData.Length - 3)] = 0x00;
                    break;
            }


            //Set Barcode dataBytes to byte[]
            byte[] barcodeData = System.Text.Encoding.UTF8.GetBytes(data);
            commandFront[3] = (byte)((barcodeData.Length + 3) % 256);
            commandFront[4] = (byte)((barcodeData.Length + 3) / 256);

            int writtenBytes = 0;
            try
            {
                byte[] twoBytes = new byte[commandFront.Length + barcodeData.Length + commandEnd.Length];
                Buffer.BlockCopy(commandFront, 0, twoBytes, 0, commandFront.Length);
                Buffer.BlockCopy(barcodeData, 0, twoBytes, commandFront.Length, barcodeData.Length);
                Buffer.BlockCopy(commandEnd, 0, twoBytes, commandFront.Length + barcodeData.Length, commandEnd.Length);

                byte[] threeBytes = new byte[twoBytes.Length + setData.Length];
                Buffer.BlockCopy(setData, 0, threeBytes, 0, setData.Length);
                Buffer.BlockCopy(twoBytes, 0, threeBytes, setData.Length, twoBytes.Length);
                writtenBytes = await _MPosConnection.writeAsync(DeviceID, threeBytes, true, true, 3000);
                twoBytes = null;
                threeBytes = null;
            }
            catch (Exception e)
            {
                MPosDebug.WriteLine("PrinterImplementation printDataMatrix : Exception = " + e);
            }

            MPosDebug.WriteLine("PrinterImplementation printDataMatrix : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation printDataMatrix : END");

            if (writtenBytes <= 0)
            {
                return MPosResult.MPOS_FAIL_WRITE;
            }

            return MPosResult.MPOS_SUCCESS;
        }

        /// <summary>
        /// printGS1Databar
        /// </summary>
        /// <param name="data">string</param>
        /// <param name="symbology">int</param>
        /// <param name="alignment">int</param>
        /// <param name="moduleSize">int</param>
        /// <returns>statusCode</returns>
        public async Task<int> printGS1Databar(String data, int symbology,
                                                int alignment, int moduleSize)
        {
            MPosDebug.WriteLine("PrinterImplementation printGS1Databar : START");
            MPosDebug.WriteLine("PrinterImplementation printGS1Databar : symbology = " + symbology + ", alignment = " + alignment);
            MPosDebug.WriteLine("PrinterImplementation printGS1Databar : moduleSize = " + moduleSize);

            //check Validate MPosConnection?
            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation printGS1Databar : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation printGS1Databar : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            //Set print.
            byte[] commandFront = { 0x1D, 0x28, 0x6B, 0x00, 0x00, 0x33, 0x50, 0x30, 0x48 };
            byte[] commandEnd = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x33, 0x51, 0x30 };
            byte[] setData = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x33, 0x43, 0x02, 0x1B, 0x61, 0x00 };

            //Set ModuleSize
            setData[7] = (byte)moduleSize;
            if (setData[7] < 1)
            {
                setData[7] = 0x01;
            }
            else if (setData[7] > 8)
            {
                setData[7] = 0x08;
            }

            //Set type
            MPosGS1DatabarSymbol symbologyResult = (MPosGS1DatabarSymbol)symbology;
            switch (symbologyResult)
            {
                case (MPosGS1DatabarSymbol.MPOS_BARCODE_GS1_RSS14STACKEDOMNIDIRECTIONAL):
                    commandFront[8] = 0x48;
                    break;
                case (MPosGS1DatabarSymbol.MPOS_BARCODE_GS1_RSS14STACKED):
                    commandFront[8] = 0x49;
                    break;
                default:
                    MPosDebug.WriteLine("PrinterImplementation printGS1Databar : MPOS_FAIL_INVALID_PARAMETER");
                    MPosDebug.WriteLine("PrinterImplementation printGS1Databar : END");
                    return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            //Set Alignment
            MPosAlignment alignmentResult = (MPosAlignment)alignment;
            switch (alignmentResult)
            {
                case (MPosAlignment.MPOS_ALIGNMENT_LEFT):

                    setData[(setData.Length - 1)] = 0x00;
                    break;
                case (MPosAlignment.MPOS_ALIGNMENT_CENTER):

                    setData[(setData.Length - 1)] = 0x01;
                    break;
                case (MPosAlignment.MPOS_ALIGNMENT_RIGHT):

                    setData[(setData.Length - 1)] = 0x02;
                    break;
                default:
                    setData[(setData.Length - 2)] = 0x00;
                    setData[(setData.Length - 3)] = 0x00;
                    break;
            }

            //Set Barcode dataBytes to byte[]
            byte[] barcodeData = System.Text.Encoding.UTF8.GetBytes(data);
            commandFront[3] = (byte)((barcodeData.Length + 4) % 256);
            commandFront[4] = (byte)((barcodeData.Length + 4) / 256);

            int writtenBytes = 0;
            try
            {
                byte[] twoBytes = new byte[commandFront.Length + barcodeData.Length + commandEnd.Length];
                Buffer.BlockCopy(commandFront, 0, twoBytes, 0, commandFront.Length);
                Buffer.BlockCopy(barcodeData, 0, twoBytes, commandFront.Length, barcodeData.Length);
                Buffer.BlockCopy(commandEnd, 0, twoBytes, commandFront.Length + barcodeData.Length, commandEnd.Length);

                byte[] threeBytes = new byte[twoBytes.Length + setData.Length];
                Buffer.BlockCopy(setData, 0, threeBytes, 0, setData.Length);
                Buffer.BlockCopy(twoBytes, 0, threeBytes, setData.Length, twoBytes.Length);
                writtenBytes = await _MPosConnection.writeAsync(DeviceID, threeBytes, true, true, 3000);
                twoBytes = null;
                threeBytes = null;
            }
            catch (Exception e)
            {
                MPosDebug.WriteLine("PrinterImplementation printGS1Databar : Exception = " + e.Message);
            }

            MPosDebug.WriteLine("PrinterImplementation printGS1Databar : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation printGS1Databar : END");

            if (writtenBytes <= 0)
            {
                return MPosResult.MPOS_FAIL_WRITE;
            }

            return MPosResult.MPOS_SUCCESS;

        }

        /// <summary>
        /// printQRCode
        /// </summary>
        /// <param name="data">string</param>
        /// <param name="model">int</param>
        /// <param name="alignment">int</param>
        /// <param name="moduleSize">int</param>
        /// <param name="eccLevel">int</param>
        /// <returns>statusCode</returns>
        public async Task<int> printQRCode(String data, int model, int alignment,
                                            int moduleSize, int eccLevel)
        {
            MPosDebug.WriteLine("PrinterImplementation printQRCode : START");
            MPosDebug.WriteLine("PrinterImplementation printQRCode : model = " + model + ", alignment = " + alignment);
            MPosDebug.WriteLine("PrinterImplementation printQRCode : moduleSize = " + moduleSize + ", eccLevel = " + eccLevel);

            //check Validate MPosConnection?
            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation printQRCode : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation printQRCode : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            //Set print.
            byte[] commandFront = { 0x1D, 0x28, 0x6B, 0x00, 0x00, 0x31, 0x50, 0x30 };
            byte[] commandEnd = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 0x30 };
            byte[] setData = { 0x1D, 0x28, 0x6B, 0x04, 0x00, 0x31, 0x41, 0x31, 0x00, 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, 0x03, 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x45, 0x30, 0x1B, 0x61, 0x00 };

            //Set type
            MPos2dCodeType modelResult = (MPos2dCodeType)model;
            switch (modelResult)
            {
                case (MPos2dCodeType.MPOS_BARCODE_QRCODE_MODEL1):
                    setData[7] = 0x31;
                    break;
                case (MPos2dCodeType.MPOS_BARCODE_QRCODE_MODEL2):
                    setData[7] = 0x32;
                    break;
                default:
                    MPosDebug.WriteLine("PrinterImplementation printQRCode : MPOS_FAIL_INVALID_PARAMETER");
                    MPosDebug.WriteLine("PrinterImplementation printQRCode : END");
                    return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            //Set ModuleSize
            setData[16] = (byte)moduleSize;
            if (setData[16] < 1)
            {
                setData[16] = 0x01;
            }
            else if (setData[16] > 8)
            {
                setData[16] = 0x08;
            }

            //Set EccLevel
            MPosQRCodeECCLevel eccResult = (MPosQRCodeECCLevel)eccLevel;
            switch (eccResult)
            {
                case (MPosQRCodeECCLevel.MPOS_QRCODE_ECC_LEVEL_L):
                    setData[24] = 0x30;
                    break;
                case (MPosQRCodeECCLevel.MPOS_QRCODE_ECC_LEVEL_M):
                    setData[24] = 0x31;
                    break;
                case (MPosQRCodeECCLevel.MPOS_QRCODE_ECC_LEVEL_Q):
                    setData[24] = 0x32;
                    break;
                case (MPosQRCodeECCLevel.MPOS_QRCODE_ECC_LEVEL_H):
                    setData[24] = 0x33;
                    break;
            }

            //Set Alignment
            MPosAlignment alignmentResult = (MPosAlignment)alignment;
            switch (alignmentResult)
            {
                case (MPosAlignment.MPOS_ALIGNMENT_LEFT):

                    setData[(setData.Length - 1)] = 0x00;
                    break;
                case (MPosAlignment.MPOS_ALIGNMENT_CENTER):

                    setData[(setData.Length - 1)] = 0x01;
                    break;
                case (MPosAlignment.MPOS_ALIGNMENT_RIGHT):

                    setData[(setData.Length - 1)] = 0x02;
                    break;
                default:
                    setData[(setData.Length - 2)] = 0x00;
                    setData[(setData.Length - 3)] = 0x00;
                    break;
            }

            //Set Barcode dataBytes to byte[]
            byte[] barcodeData = System.Text.Encoding.UTF8.GetBytes(data);
            commandFront[3] = (byte)((barcodeData.Length + 3) % 256);
            commandFront[4] = (byte)((barcodeData.Length + 3) / 256);

            int writtenBytes = 0;
            try
            {
                byte[] twoBytes = new byte[commandFront.Length + barcodeData.Length + commandEnd.Length];
                Buffer.BlockCopy(commandFront, 0, twoBytes, 0, commandFront.Length);
                Buffer.BlockCopy(barcodeData, 0, twoBytes, commandFront.Length, barcodeData.Length);
                Buffer.BlockCopy(commandEnd, 0, twoBytes, commandFront.Length + barcodeData.Length, commandEnd.Length);

                byte[] threeBytes = new byte[twoBytes.Length + setData.Length];
                Buffer.BlockCopy(setData, 0, threeBytes, 0, setData.Length);
                Buffer.BlockCopy(twoBytes, 0, threeBytes, setData.Length, twoBytes.Length);
                writtenBytes = await _MPosConnection.writeAsync(DeviceID, threeBytes, true, true, 3000);
                twoBytes = null;
                threeBytes = null;
            }
            catch (Exception e)
            {
                MPosDebug.WriteLine("PrinterImplementation printQRCode : Exception = " + e.Message);
            }

            MPosDebug.WriteLine("PrinterImplementation printQRCode : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation printQRCode : END");

            if (writtenBytes <= 0)
            {
                return MPosResult.MPOS_FAIL_WRITE;
            }

            return MPosResult.MPOS_SUCCESS;
        }

#if UNBUILT_VARIANT
        public /* BufferReference d37b7002-a3b2-461f-b8c3-b230ba7624b9 */
       async Task<int> printPdfBarcode(String data, int symbology,
                                              int alignment, int columnNumber,
                                              int rowNumber, int moduleWidth,
                                              int moduleHeight, int eccLevel)
        {
            MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : START");
            MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : symbology = " + symbology + ", alignment = " + alignment);
            MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : columnNumber = " + columnNumber + ", rowNumber = " + rowNumber);
            MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : moduleWidth = " + moduleWidth);
            MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : moduleHeight = " + moduleHeight + ", eccLevel = " + eccLevel);

            //check Validate MPosConnection?
            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            //Set print.
            byte[] commmandFront = { 0x1D, 0x28, 0x6B, 0x00, 0x00, 0x32, 0x50, 0x30 };
            byte[] commmandEnd = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x32, 0x51, 0x30 };
            byte[] setData = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x32, 0x43, 0x00, 0x1B, 0x61, 0x00 };

            //debug
            MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : _ModelName = " + _ModelName);

            //Set type
            if (eccLevel > 0)
            {
                setData[7] = 0x00;
                setData[8] = (byte)moduleWidth;
            }
            else if (eccLevel == 0 && columnNumber == 3 && rowNumber == 9)
            {
                setData[7] = 0x01;
                setData[8] = (byte)moduleWidth;
            }
            else if (eccLevel == 0 && columnNumber == 3 && rowNumber > 3)
            {
                setData[7] = 0x02;
                setData[8] = (byte)moduleWidth;
            }
            else
            {
                MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (moduleHeight < 2)
            {
                moduleHeight = 2;
            }
            else if (moduleHeight > 8)
            {
                moduleHeight = 8;
            }

            commmandFront[8] = (byte)moduleHeight;

            //Set Alignment
            MPosAlignment alignmentResult = (MPosAlignment)alignment;
            switch (alignmentResult)
            {
                case (MPosAlignment.MPOS_ALIGNMENT_LEFT):

                    setData[(setData.Length - 1)] = 0x00;
                    break;
                case (MPosAlignment.MPOS_ALIGNMENT_CENTER):

                    setData[(setData.Length - 1)] = 0x01;
                    break;
                case (MPosAlignment.MPOS_ALIGNMENT_RIGHT):

                    setData[(setData.Length - 1)] = 0x02;
                    break;
                default:
                    setData[(setData.Length - 2)] = 0x00;
                    setData[(setData.Length - 3)] = 0x00;
                    break;
            }

            //Set Barcode dataBytes to byte[]
            byte[] barcodeData = System.Text.Encoding.UTF8.GetBytes(data);
            commmandFront[3] = (byte)((commmandEnd.Length + barcodeData.Length) % 256);
            commmandFront[4] = (byte)((commmandEnd.Length + barcodeData.Length) / 256);

            int writtenBytes = 0;
            try
            {
                byte[] twoBytes = new byte[commmandFront.Length + barcodeData.Length + commmandEnd.Length];
                Buffer.BlockCopy(commmandFront, 0, twoBytes, 0, commmandFront.Length);
                Buffer.BlockCopy(barcodeData, 0, twoBytes, commmandFront.Length, barcodeData.Length);
                Buffer.BlockCopy(commmandEnd, 0, twoBytes, commmandFront.Length + barcodeData.Length, commmandEnd.Length);

                byte[] threeBytes = new byte[twoBytes.Length + setData.Length];
                Buffer.BlockCopy(setData, 0, threeBytes, 0, setData.Length);
                Buffer.BlockCopy(twoBytes, 0, threeBytes, setData.Length, twoBytes.Length);
                writtenBytes = await _MPosConnection.writeAsync(DeviceID, threeBytes, true, true, 3000);
                twoBytes = null;
                threeBytes = null;
            }
            catch (Exception e)
            {
                MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : Exception = " + e.Message);
            }

            MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : written bytes = " + writtenBytes);
            MPosDebug.WriteLine("PrinterImplementation printPdfBarcode : END");

            if (writtenBytes <= 0)
            {
                return MPosResult.MPOS_FAIL_WRITE;
            }

            return MPosResult.MPOS_SUCCESS;
        }
#endif

    }

}
