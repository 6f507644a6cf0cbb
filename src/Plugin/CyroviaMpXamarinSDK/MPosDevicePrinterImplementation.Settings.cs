using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices
    {
#if UNBUILT_VARIANT
        public async Task<int> printText(byte[] data, MPosFontAttribute attribute)
        {
            MPosDebug.WriteLine("PrinterImplementation printText : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation printText : data = " + data, _DebugId);
            MPosDebug.WriteLine("PrinterImplementation printText : attribute = " + attribute, _DebugId);

            int returnStatus = MPosData.MPOS_OK;
            int returnStatus1;

            try
            {
                if (attribute != null)
                {
                    returnStatus1 = await setPrintStyle((int)attribute.Font, attribute.Bold, attribute.DoubleHeight, attribute.DoubleWidth, attribute.Invert, attribute.Underlined);
                    if (returnStatus1 != MPosData.MPOS_OK)
                    {
                        MPosDebug.WriteLine("PrinterImplementation printText : MPOS_FAIL = " + returnStatus1, _DebugId);
                        MPosDebug.WriteLine("PrinterImplementation printText : END", _DebugId);
                        return returnStatus1;
                    }

                    returnStatus1 = setPrintOrientation((int)attribute.Orientation);
                    if (returnStatus1 != MPosData.MPOS_OK)
                    {
                        MPosDebug.WriteLine("PrinterImplementation printText : MPOS_FAIL = " + returnStatus1, _DebugId);
                        MPosDebug.WriteLine("PrinterImplementation printText : END", _DebugId);
                        return returnStatus1;
                    }

                    returnStatus1 = setCaractorCode((int)attribute.CharactorCode);
                    if (returnStatus1 != MPosData.MPOS_OK)
                    {
                        MPosDebug.WriteLine("PrinterImplementation printText : MPOS_FAIL = " + returnStatus1, _DebugId);
                        MPosDebug.WriteLine("PrinterImplementation printText : END", _DebugId);
                        return returnStatus1;
                    }
                }
                
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printText : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printText : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintData(data);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printText : sendPrintData MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printText : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printText : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation printText : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printPDFfile(string filePath, int startPage, int endPage, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            MPosDebug.WriteLine("PrinterImplementation printPDFfile : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation printPDFfile : filePath = " + filePath + ", startPage = " + startPage + ", endPage = " + endPage + ", width = " + width + ", alignment = " + alignment + ", brightness = " + brightness + ", isDithering = " + isDithering + ", isCompress = " + isCompress, _DebugId);

            int returnStatus = MPosData.MPOS_OK;
            int returnStatus1;

            if (width < 72 || width > 832)
            {
                MPosDebug.WriteLine("PrinterImplementation printPDFfile : MPOS_FAIL = " + MPosData.MPOS_E_INVALID, _DebugId);
                MPosDebug.WriteLine("PrinterImplementation printPDFfile : END", _DebugId);
                return MPosData.MPOS_E_INVALID;
            }

            try
            {
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printPDFfile : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printPDFfile : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintPDF(filePath, startPage, endPage, width, alignment, brightness, isDithering, isCompress);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printPDFfile : MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printPDFfile : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printPDFfile : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation printPDFfile : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printBitmapFile(string filePath, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : filePath = " + filePath + ", width = " + width + ", alignment = " + alignment + ", brightness = " + brightness + ", isDithering = " + isDithering + ", isCompress = " + isCompress, _DebugId);

            int returnStatus;
            int returnStatus1;

            try
            {
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintBitmapFile(filePath, width, alignment, brightness, isDithering, isCompress);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printBitmapFile(string filePath, int width, int alignment, int threshold, int ditheringType, int compressType)
        {
            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : filePath = " + filePath + ", width = " + width + ", alignment = " + alignment + ", threshold = " + threshold + ", ditheringType = " + ditheringType + ", compressType = " + compressType, _DebugId);

            int returnStatus;
            int returnStatus1;

            try
            {
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintBitmapFile(filePath, width, alignment, threshold, ditheringType, compressType);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapFile : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation printBitmapFile : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> PrintBitmapWithBase64(string base64String, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : width = " + width + ", alignment = " + alignment + ", brightness = " + brightness + ", isDithering = " + isDithering + ", isCompress = " + isCompress, _DebugId);

            int returnStatus;
            int returnStatus1;

            try
            {
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintBitmap(base64String, width, alignment, brightness, isDithering, isCompress);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> PrintBitmapWithBase64(string base64String, int width, int alignment, int threshold, int ditheringType, int compressType)
        {
            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : width = " + width + ", alignment = " + alignment + ", threshold = " + threshold + ", ditheringType = " + ditheringType + ", compressType = " + compressType, _DebugId);

            int returnStatus;
            int returnStatus1;

            try
            {
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintBitmap(base64String, width, alignment, threshold, ditheringType, compressType);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapWithBase64 : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithBase64 : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printBitmap(Object platformImage, int width, int alignment, int brightness, bool isDithering, bool isCompress)
        {
            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : width = " + width + ", alignment = " + alignment + ", brightness = " + brightness + ", isDithering = " + isDithering + ", isCompress = " + isCompress, _DebugId);

            int returnStatus;
            int returnStatus1;

            try
            {
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintBitmap(platformImage, width, alignment, brightness, isDithering, isCompress);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapWithPlatformImage : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printBitmap(Object platformImage, int width, int alignment, int threshold, int ditheringType, int compressType)
        {
            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : width = " + width + ", alignment = " + alignment + ", threshold = " + threshold + ", ditheringType = " + ditheringType + ", compressType = " + compressType, _DebugId);

            int returnStatus;
            int returnStatus1;

            try
            {
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintBitmap(platformImage, width, alignment, threshold, ditheringType, compressType);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBitmapWithPlatformImage : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation PrintBitmapWithPlatformImage : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printLine(int x1, int y1, int x2, int y2, int thickness)
        {
            MPosDebug.WriteLine("PrinterImplementation printLine : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation printLine : x1 = " + x1 + ", y1 = " + y1 + ", x2 = " + x2 + ", y2 = " + y2 + ", thickness = " + thickness, _DebugId);

            int returnStatus = MPosData.MPOS_OK;
            int returnStatus1;

            try
            {
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printLine : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printLine : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintLine(x1, y1, x2, y2, thickness);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printLine : MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printLine : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printLine : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation printLine : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> printBox(int x1, int y1, int x2, int y2, int thickness)
        {
            MPosDebug.WriteLine("PrinterImplementation printBox : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation printBox : x1 = " + x1 + ", y1 = " + y1 + ", x2 = " + x2 + ", y2 = " + y2 + ", thickness = " + thickness, _DebugId);

            int returnStatus = MPosData.MPOS_OK;
            int returnStatus1;

            try
            {
                returnStatus = await openPrintJob();
                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBox : openPrintJob MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printBox : END", _DebugId);
                    return returnStatus;
                }

                returnStatus = await sendPrintBox(x1, y1, x2, y2, thickness);

                if (returnStatus != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBox : MPOS_FAIL = " + returnStatus, _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation printBox : END", _DebugId);
                    return returnStatus;
                }
            }
            finally
            {
                returnStatus1 = await closePrintJob();
                if (returnStatus1 != MPosData.MPOS_OK)
                {
                    MPosDebug.WriteLine("PrinterImplementation printBox : closePrintJob MPOS_FAIL = " + returnStatus1, _DebugId);
                }
            }

            MPosDebug.WriteLine("PrinterImplementation printBox : END", _DebugId);

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        private void raiseReceiveData(byte[] dataArray)
        {
            ReceiveData?.Invoke(dataArray);
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> setCharacterset(int characterset)
        {
            MPosDebug.WriteLine("PrinterImplementation setCharacterset : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation setCharacterset : characterset = " + characterset, _DebugId);

            if (!(MPosCharacterset.MPOS_CHARACTERSET_USA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_FRANCE == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_GERMANY == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_UK == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_DENMARK1 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_SWEDEN == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_ITALY == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_SPAIN1 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_JAPAN == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_NORWAY == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_DENMARK2 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_SPAIN2 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_LATIN == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_KOREA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_SLOVENIA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CROATIA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_BRASIL == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_TURKEY == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_AROB == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_THAILAND3 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_POLAND2 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_TAIWAN == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_GREECE == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_BELARUS == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_BULGARIA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CATALONIA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CZECH == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_ESTONIA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_HEBREW == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_HUNGARY == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_LATVIA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_LITHUANY == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_POLAND1 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_ROMANIA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_RUSSIA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_SERBIAN == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_SLOVAKIA == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_THAILAND1 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_UKRAINE == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_VIETNAM == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHINESE == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET1252 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET866 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET1251 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET1253 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET1254 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET1255 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET1256 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET1257 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET1258 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET775 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET858 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET852 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET860 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET861 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET855 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET857 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET862 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET864 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET737 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET708 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET850 == characterset
                || MPosCharacterset.MPOS_CHARACTERSET_CHARACTERSET437 == characterset))
            {
                MPosDebug.WriteLine("PrinterImplementation setCharacterset : END", _DebugId);
                return MPosData.MPOS_ERROR_PARAM;
            }

            int returnStatus = MPosData.MPOS_OK;

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation setCharacterset : MPOS_FAIL_NO_OPEN", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation setCharacterset : END", _DebugId);
                returnStatus = MPosData.MPOS_ERROR_NO_OPEN;
            }
            else
            {
                byte[] setCommand = getCharactersetCmd(characterset);
                MPosData _MPosData = await _MPosConnection.getBidiResponse(setCommand);

                if (_MPosData == null)
                {
                    MPosDebug.WriteLine("PrinterImplementation setCharacterset : _MPosData.getResult() = ", _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation setCharacterset : END", _DebugId);
                }
                else
                {
                    MPosDebug.WriteLine("PrinterImplementation setCharacterset : _MPosData.getResult() = " + _MPosData.getResult(), _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation setCharacterset : END", _DebugId);

                    return _MPosData.getResult();
                }
            }

            return returnStatus;
        }
#endif

        public int setTextEncoding(int textEncoding)
        {
            MPosDebug.WriteLine("PrinterImplementation setTextEncoding : START", _DebugId);

            bool isValid = Enum.GetValues(typeof(MPosCodePage)).Cast<int>().Any(x => x == textEncoding);
            isValid |= Enum.GetValues(typeof(MPosEastAsiaCodePage)).Cast<int>().Any(x => x == textEncoding);
            isValid |= Enum.GetValues(typeof(MPosUnicodeCodePage)).Cast<int>().Any(x => x == textEncoding);

            if (isValid == false)
            {
                MPosDebug.WriteLine("PrinterImplementation setTextEncoding : END", _DebugId);
                return 1012;
            }

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation setTextEncoding : MPOS_FAIL_NO_OPEN", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation setTextEncoding : END", _DebugId);
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            else
            {
                _TextEncoding = textEncoding;

                MPosDebug.WriteLine("PrinterImplementation setTextEncoding : TextEncoding = " + _TextEncoding, _DebugId);
                MPosDebug.WriteLine("PrinterImplementation setTextEncoding : END", _DebugId);
            }

            return 0;
        }

#if UNBUILT_VARIANT
        public async Task<int> setInternationalCharacterset(int internationalCharacterset)
        {
            MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : internationalCharacterset = " + internationalCharacterset, _DebugId);

            if (!(MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_USA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_FRANCE == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_GERMANY == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_UK == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_DENMARK1 == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_SWEDEN == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_ITALY == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_SPAIN1 == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_JAPAN == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_NORWAY == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_DENMARK2 == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_SPAIN2 == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_LATIN == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_KOREA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_SLOVENIA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_CROATIA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_BRASIL == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_TURKEY == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_AROB == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_THAILAND3 == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_POLAND2 == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_TAIWAN == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_GREECE == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_BELARUS == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_BULGARIA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_CATALONIA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_CZECH == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_ESTONIA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_HEBREW == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_HUNGARY == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_LATVIA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_LITHUANY == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_POLAND1 == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_ROMANIA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_RUSSIA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_SERBIAN == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_SLOVAKIA == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_THAILAND1 == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_UKRAINE == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_VIETNAM == internationalCharacterset
                  || MPosInternationalCharacterset.MPOS_INT_CHARACTERSET_CHINESE == internationalCharacterset))
            {
                MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : END", _DebugId);
                return MPosData.MPOS_ERROR_PARAM;
            }

            int returnStatus = MPosData.MPOS_OK;

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : MPOS_FAIL_NO_OPEN", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : END", _DebugId);
                returnStatus = MPosData.MPOS_ERROR_NO_OPEN;
            }
            else
            {
                byte[] setCommand = { 27, 82, 0 };
                setCommand[2] = (byte)(internationalCharacterset);
                MPosData _MPosData = await _MPosConnection.getBidiResponse(setCommand);

                if (_MPosData == null)
                {
                    MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : _MPosData.getResult() = ", _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : END", _DebugId);
                }
                else
                {
                    MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : _MPosData.getResult() = " + _MPosData.getResult(), _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation setInternationalCharacterset : END", _DebugId);

                    return _MPosData.getResult();
                }
            }

            return returnStatus;
        }
#endif

#if UNBUILT_VARIANT
        public async Task<int> setPagemode(int pageMode)
        {
            MPosDebug.WriteLine("PrinterImplementation setPagemode : START", _DebugId);
            MPosDebug.WriteLine("PrinterImplementation setPagemode : pageMode = " + pageMode, _DebugId);

            int returnStatus = MPosData.MPOS_OK;

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation setPagemode : MPOS_FAIL_NO_OPEN", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation setPagemode : END", _DebugId);
                returnStatus = MPosData.MPOS_ERROR_NO_OPEN;
            }
            else
            {
                byte[] setCommand = { 27, 76, 0 };

                if (pageMode == MPosPageMode.MPOS_PAGEMODE_PAGE)
                {
                    setCommand[2] = 1;
                }

                await _MPosConnection.setBufferStored(setCommand, false);
                _MPosConnection._PageModeInOut = (pageMode == MPosPageMode.MPOS_PAGEMODE_PAGE);

                MPosDebug.WriteLine("PrinterImplementation setPagemode : END", _DebugId);
            }

            return returnStatus;
        }
#endif

        public int setPagemodePrintArea(int x, int y, int width, int height)
        {
            MPosDebug.WriteLine("PrinterImplementation setPagemodePrintArea : START");

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation setPagemodePrintArea : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation setPagemodePrintArea : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            if (!_MPosConnection._PageModeInOut)
            {
                MPosDebug.WriteLine("PrinterImplementation setPagemodePrintArea : MPOS_FAIL");
                MPosDebug.WriteLine("PrinterImplementation setPagemodePrintArea : END");
                throw new Exception("NOT IN PAGE MODE");
            }

            byte[] setCommand = { 27, 87, 0, 0, 0, 0, 0, 0, 0, 0 };
            setCommand[2] = (byte)(x % 256);
            setCommand[3] = (byte)(x / 256);
            setCommand[4] = (byte)(y % 256);
            setCommand[5] = (byte)(y / 256);
            setCommand[6] = (byte)(width % 256);
            setCommand[7] = (byte)(width / 256);
            setCommand[8] = (byte)(height % 256);
            setCommand[9] = (byte)(height / 256);
            _MPosConnection.setBufferStored(setCommand, true);

            MPosDebug.WriteLine("PrinterImplementation setPagemodePrintArea : END");

            return 0;
        }

        public int setPagemodeDirection(int direction)
        {
            MPosDebug.WriteLine("PrinterImplementation setPagemodeDirection : START");

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation setPagemodeDirection : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation setPagemodeDirection : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            if (!_MPosConnection._PageModeInOut)
            {
                MPosDebug.WriteLine("PrinterImplementation setPagemodeDirection : MPOS_FAIL");
                MPosDebug.WriteLine("PrinterImplementation setPagemodeDirection : END");
                throw new Exception("NOT IN PAGE MODE");
            }

            byte[] setCommand = { 27, 84, 0 };

            switch ((MPosPageModeDirection)direction)
            {
                case MPosPageModeDirection.MPOS_DIRECTION_LEFT_RIGHT:
                case MPosPageModeDirection.MPOS_DIRECTION_BOTTOM_TOP:
                case MPosPageModeDirection.MPOS_DIRECTION_RIGHT_LEFT:
                case MPosPageModeDirection.MPOS_DIRECTION_TOP_BOTTOM:
                    setCommand[2] = (byte)(direction);
                    _MPosConnection.setBufferStored(setCommand, true);
                    break;

                default:
                    MPosDebug.WriteLine("PrinterImplementation setPagemodeDirection : END");
                    return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            MPosDebug.WriteLine("PrinterImplementation setPagemodeDirection : END");

            return 0;
        }

        public int setPagemodePosition(int x, int y)
        {
            MPosDebug.WriteLine("PrinterImplementation setPagemodePosition : START");

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation setPagemodePosition : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation setPagemodePosition : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            if (!_MPosConnection._PageModeInOut)
            {
                MPosDebug.WriteLine("PrinterImplementation setPagemodePosition : MPOS_FAIL");
                MPosDebug.WriteLine("PrinterImplementation setPagemodePosition : END");
                throw new Exception("NOT IN PAGE MODE");
            }

            if (x >= 0)
            {
                byte[] setCommand = { 27, 36, 0, 0 };
                setCommand[2] = (byte)(x % 256);
                setCommand[3] = (byte)(x / 256);
                _MPosConnection.setBufferStored(setCommand, true);
            }

            if (y >= 0)
            {
                byte[] setCommand = { 29, 36, 0, 0 };
                setCommand[2] = (byte)(y % 256);
                setCommand[3] = (byte)(y / 256);
                _MPosConnection.setBufferStored(setCommand, true);
            }

            MPosDebug.WriteLine("PrinterImplementation setPagemodePosition : END");

            return 0;
        }

#if UNBUILT_VARIANT
        public async Task<int> setTransaction(int transactionMode)
        {
            MPosDebug.WriteLine("PrinterImplementation setTransaction : START");
            MPosDebug.WriteLine("PrinterImplementation setTransaction : " + transactionMode + ", Env.TICKET = " + Env.TICKET);

            int returnStatus = MPosData.MPOS_OK;

            if (IsOpen == false || _MPosConnection == null)
            {
                MPosDebug.WriteLine("PrinterImplementation setTransaction : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation setTransaction : END");
                returnStatus = MPosData.MPOS_ERROR_NO_OPEN;
            }
            else
            {
                switch (transactionMode)
                {
                    case MPosTransactionMode.MPOS_TRANSACTION_START:
                        returnStatus = await openPrintJob(Env.TICKET);
                        break;

                    case MPosTransactionMode.MPOS_TRANSACTION_END:
                        returnStatus = await closePrintJob(Env.TICKET);
                        if (returnStatus == MPosData.MPOS_OK)
                        {
                            MPosDebug.WriteLine("PrinterImplementation setTransaction : PrintJobManager.Current.processing");
                            returnStatus = (int)await PrintJobManager.Current.processing(_MPosConnection, Env.TICKET);
                            PrintJobManager.Current.closeJob(Env.TICKET);
                        }
                        break;

                    default:
                        returnStatus = MPosData.MPOS_ERROR_PARAM;
                        break;
                }
            }

            MPosDebug.WriteLine("PrinterImplementation setTransaction : END");

            return returnStatus;
        }
#endif
    }
}
