using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        public async virtual Task<int> setTransaction(int transactionMode)
        {
            int ret;
            int temp;
            bool boolenResult;
            bool transMode;

            MPosDebug.WriteLine("LabelPrinterImplementation setTransaction : START");
            if (!IsOpen || _MPosConnection == null)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setTransaction : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setTransaction : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            MPosDebug.WriteLine("PrinterImplementation setTransaction : transactionMode = " + transactionMode.ToString());
            boolenResult = Enum.GetValues(typeof(MPosTransactionMode)).Cast<int>().Any(x => x == transactionMode);

            if (boolenResult == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setTransaction : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation setTransaction : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }


            transMode = Convert.ToBoolean(transactionMode);

            if (transMode && _MPosConnection._TransactionModeInOut == true)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation transactionMode : MPOS_TRANSACTION_ALREADY_IN");
                MPosDebug.WriteLine("LabelPrinterImplementation transactionMode : END");
                throw new Exception("TRANSACTION MODE ALREADY IN");
            }

            this.TransactionModeInOut = transMode;
            _MPosConnection._TransactionModeInOut = transMode;

            temp = 0;

            // 트랜젝션 종료는 중복 제거 버퍼를 비우도록 한다.
            if (_MPosConnection._TransactionModeInOut == false)
            {
                temp = await _MPosConnection.clearBufferStored(this.DeviceID);
            }

            ret = temp;

            MPosDebug.WriteLine("LabelPrinterImplementation setTransaction : END");
            return ret;
        }

#if UNBUILT_VARIANT
        public virtual async Task<int> setCharacterSet(int internationalCharset, int charset)
        {
            int ret;
            int writeResult;
            bool[] boolenResult1 = new bool[] { true, true, true };
            bool[] boolenResult2;
            bool boolenResult;
            string pszSendCommand = "";
            MPosLabelCodePage labelLablePage;

            MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : charset = " + charset.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : internationalCharset = " + internationalCharset.ToString());
            if (!IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : END");
                return (int)MPosReturnCode.MPOS_FAIL_NO_OPEN;
            }

            boolenResult1[0] = Enum.GetValues(typeof(MPosICS)).Cast<int>().Any(x => x == internationalCharset);
            boolenResult1[1] = Enum.GetValues(typeof(MPosLabelCodePage)).Cast<int>().Any(x => x == charset);

            boolenResult2 = boolenResult1;

            foreach (bool eachResult2 in boolenResult2)
            {
                boolenResult = eachResult2;

                if (boolenResult == false)
                {
                    MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : MPOS_FAIL_INVALID_PARAMETER");
                    MPosDebug.WriteLine("LabelPrinterImplementation setCharacterset : END");
                    return (int)MPosReturnCode.MPOS_FAIL_INVALID_PARAMETER;
                }
            }

            if ((charset != (int)MPosUnicode.MPOS_UNICODE_GB18030) &&
                (charset != (int)MPosUnicode.MPOS_UNICODE_BIG5) &&
                (charset != (int)MPosUnicode.MPOS_UNICODE_KSC5601) &&
                (charset != (int)MPosUnicode.MPOS_UNICODE_JIS2001))
            {
                CodePage = (MPosLabelCodePage)charset;
            }

            ICS = (MPosICS)internationalCharset;

            pszSendCommand = "CS";
            pszSendCommand = pszSendCommand + internationalCharset.ToString() + ",";
            labelLablePage = (MPosLabelCodePage)charset;
            switch (labelLablePage)
            {
                case MPosLabelCodePage.MPOS_CODEPAGE_CP437:
                    pszSendCommand = pszSendCommand + "0";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP850:
                    pszSendCommand = pszSendCommand + "1";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP852:
                    pszSendCommand = pszSendCommand + "2";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP860:
                    pszSendCommand = pszSendCommand + "3";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP863:
                    pszSendCommand = pszSendCommand + "4";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP865:
                    pszSendCommand = pszSendCommand + "5";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1252:
                    pszSendCommand = pszSendCommand + "6";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP857:
                    pszSendCommand = pszSendCommand + "8";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP737:
                    pszSendCommand = pszSendCommand + "9";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1250:
                    pszSendCommand = pszSendCommand + "10";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1253:
                    pszSendCommand = pszSendCommand + "11";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1254:
                    pszSendCommand = pszSendCommand + "12";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP855:
                    pszSendCommand = pszSendCommand + "13";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP862:
                    pszSendCommand = pszSendCommand + "14";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP866:
                    pszSendCommand = pszSendCommand + "15";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1251:
                    pszSendCommand = pszSendCommand + "16";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1255:
                    pszSendCommand = pszSendCommand + "17";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP928:
                    pszSendCommand = pszSendCommand + "18";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP864:
                    pszSendCommand = pszSendCommand + "19";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP775:
                    pszSendCommand = pszSendCommand + "20";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_WPC1257:
                    pszSendCommand = pszSendCommand + "21";
                    break;
                case MPosLabelCodePage.MPOS_CODEPAGE_CP858:
                    pszSendCommand = pszSendCommand + "22";
                    break;
                default:
                    pszSendCommand = pszSendCommand + "6";
                    break;
            }

            writeResult = await _MPosConnection.writeAsync(this.DeviceID, Encoding.ASCII.GetBytes(pszSendCommand + "\r\n"));
            MPosDebug.WriteLine("PrinterImplementation setCharacterset : written bytes = " + writeResult.ToString());
            MPosDebug.WriteLine("PrinterImplementation setCharacterset : END");

            if (writeResult <= 0)
            {
                return (int)MPosReturnCode.MPOS_ERROR_FAIL;
            }

            ret = (int)MPosReturnCode.MPOS_SUCCESS;

            return ret;
        }
#endif

        public virtual async Task<int> setPrintingType(char printingType)
        {
            int ret;
            int writeResult;
            bool boolenResult;
            string szData;

            MPosDebug.WriteLine("LabelPrinterImplementation setPrintingType : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setPrintingType : printingType = " + printingType.ToString());
            if (!IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setPrintingType : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setPrintingType : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }


            boolenResult = Enum.GetValues(typeof(MPosLabelPrintingType)).Cast<int>().Any(x => x == printingType);

            if (boolenResult == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setPrintingType : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation setPrintingType : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            szData = "ST" + printingType.ToString();

            writeResult = await _MPosConnection.writeAsync(this.DeviceID, Encoding.ASCII.GetBytes(szData + "\r\n"));
            MPosDebug.WriteLine("PrinterImplementation setPrintingType : written bytes = " + writeResult.ToString());
            MPosDebug.WriteLine("PrinterImplementation setPrintingType : END");

            if (writeResult <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            ret = MPosResult.MPOS_SUCCESS;

            return ret;
        }

        public virtual async Task<int> setMargin(int horizontalMargin, int verticalMargin)
        {
            int ret;
            int writeResult;
            string szData;

            MPosDebug.WriteLine("LabelPrinterImplementation setMargin : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setMargin : horizontalMargin = " + horizontalMargin.ToString() + ", verticalMargin = " + verticalMargin.ToString());
            if (!IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setMargin : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setMargin : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            if (horizontalMargin < 0)
                horizontalMargin = 0;
            if (verticalMargin < 0)
                verticalMargin = 0;

            szData = "SM";
            szData = szData + horizontalMargin.ToString() + ",";
            szData = szData + verticalMargin.ToString();

            writeResult = await _MPosConnection.writeAsync(this.DeviceID, Encoding.ASCII.GetBytes(szData + "\r\n"));
            MPosDebug.WriteLine("PrinterImplementation setMargin : written bytes = " + writeResult.ToString());
            MPosDebug.WriteLine("PrinterImplementation setMargin : END");

            if (writeResult <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            ret = MPosResult.MPOS_SUCCESS;

            return ret;
        }

        public virtual async Task<int> setBackFeedOption(bool bEnable, int stepQuantity)
        {
            int ret;
            int writeResult;
            string pszSendCommand;

            MPosDebug.WriteLine("LabelPrinterImplementation setBackFeedOption : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setBackFeedOption : bEnable = " + bEnable.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation setBackFeedOption : stepQuantity = " + stepQuantity.ToString());
            if (!IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setBackFeedOption : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setBackFeedOption : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            pszSendCommand = "SF";

            if (bEnable == true)
            {
                pszSendCommand += "1,";
                pszSendCommand += stepQuantity.ToString();
            }
            else
            {
                pszSendCommand += "0";
            }

            writeResult = await _MPosConnection.writeAsync(this.DeviceID, Encoding.ASCII.GetBytes(pszSendCommand + "\r\n"));
            MPosDebug.WriteLine("PrinterImplementation setBackFeedOption : written bytes = " + writeResult.ToString());
            MPosDebug.WriteLine("PrinterImplementation setBackFeedOption : END");

            if (writeResult <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            ret = MPosResult.MPOS_SUCCESS;

            return ret;
        }

#if UNBUILT_VARIANT
        public virtual async Task<int> setMediaType(char mediaType, int offsetLength, int labelLength, int gapLength)
        {
            int ret;
            int nBarHeight;
            int writeResult;
            bool boolenResult;
            string pszSendCommand = "";
            MPosDebug.WriteLine("LabelPrinterImplementation setMediaType : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setMediaType : mediaType = " + mediaType.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation setMediaType : offsetLength = " + offsetLength.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation setMediaType : labelLength = " + labelLength.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation setMediaType : gapLength = " + gapLength.ToString());
            if (!IsOpen)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setMediaType : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setMediaType : END");
                return (int)MPosReturnCode.MPOS_FAIL_NO_OPEN;
            }

            boolenResult = Enum.GetValues(typeof(MPosLabelMediaType)).Cast<int>().Any(x => x == mediaType);

            if (boolenResult == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation setMediaType : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation setMediaType : END");
                return (int)MPosReturnCode.MPOS_FAIL_INVALID_PARAMETER;
            }

            if (mediaType == 1)
            {
                pszSendCommand = "SM0\r\nSL";
                pszSendCommand = pszSendCommand + offsetLength.ToString() + ",";
                pszSendCommand = pszSendCommand + labelLength.ToString();
            }
            else if (mediaType == 2)
            {
                pszSendCommand = "SM0\r\nSB";
                nBarHeight = labelLength + gapLength;
                pszSendCommand = pszSendCommand + offsetLength.ToString() + ",";
                pszSendCommand = pszSendCommand + nBarHeight.ToString() + ",";
                pszSendCommand = pszSendCommand + labelLength.ToString();

            }
            else if (mediaType == 3)
            {
                pszSendCommand = "SM0\r\nSN";
                nBarHeight = labelLength + gapLength;
                pszSendCommand = pszSendCommand + offsetLength.ToString() + ",";
                pszSendCommand = pszSendCommand + nBarHeight.ToString() + ",";
                pszSendCommand = pszSendCommand + labelLength.ToString() + ",";
                pszSendCommand = pszSendCommand + gapLength.ToString();

            }

            writeResult = await _MPosConnection.writeAsync(this.DeviceID, Encoding.ASCII.GetBytes(pszSendCommand + "\r\n"));
            MPosDebug.WriteLine("PrinterImplementation setMediaType : written bytes = " + writeResult.ToString());
            MPosDebug.WriteLine("PrinterImplementation setMediaType : END");

            if (writeResult <= 0)
            {
                return (int)MPosReturnCode.MPOS_ERROR_FAIL;
            }

            ret = (int)MPosReturnCode.MPOS_SUCCESS;

            return ret;
        }
#endif
    }


}
