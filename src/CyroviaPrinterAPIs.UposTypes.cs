using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix
{
    /// <summary>
    /// Status Code 
    /// This enum class indicates status codes which are returned by CyroviaWinrtPrinterAPI.
    /// </summary>
    enum cordovaResult
    {
        MPOS_FAIL_DEVICE_DISABLE = 6000,

        MPOS_FAIL_NOT_CLAIMED = 6001,

        MPOS_FAIL_IMAGE_DECODE = 6002,

        MPOS_FAIL_IMAGE_CREATION = 6003,

    }

    /** ---------- Alignment---------- */
    enum UposAlignment
    {
        ALIGNMENT_LEFT = 0,
        ALIGNMENT_CENTER = 1,
        ALIGNMENT_RIGHT = 2
    }

    /** ---------- Bar Code Type---------- */
    enum UposCodeType
    {
        PTR_BCS_UPCA = 101,
        PTR_BCS_UPCE = 102,
        PTR_BCS_JAN8 = 103,
        PTR_BCS_EAN8 = 103,
        PTR_BCS_JAN13 = 104,
        PTR_BCS_EAN13 = 104,
        PTR_BCS_ITF = 106,
        PTR_BCS_CODABAR = 107,
        PTR_BCS_CODE39 = 108,
        PTR_BCS_CODE93 = 109,
        PTR_BCS_CODE128 = 110,
        PTR_BCS_CODE128_PARSED = 123,
        PTR_BCS_GS1DATABAR = 131,
        PTR_BCS_GS1DATABAR_E = 132,
        PTR_BCS_GS1DATABAR_S = 133,
        PTR_BCS_GS1DATABAR_E_S = 134,
        PTR_BCS_PDF417 = 201,
        PTR_BCS_MAXICODE = 202,
        PTR_BCS_DATAMATRIX = 203,
        PTR_BCS_QRCODE = 204,
        PTR_BCS_UQRCODE = 205,
        PTR_BCS_AZTEC = 206,
        PTR_BCS_UPDF417 = 207,
    }

    enum UposCodeAlignment
    {
        PTR_BC_LEFT = -1,
        PTR_BC_CENTER = -2,
        PTR_BC_RIGHT = -3
    }

    enum UposHriPosition
    {
        PTR_BC_TEXT_NONE = -11,
        PTR_BC_TEXT_ABOVE = -12,
        PTR_BC_TEXT_BELOW = -13,
        PTR_BC_TEXT_BOTH = -14
    }

    /** ---------- Image Alignment ---------- */
    enum UposImageAlignment
    {
        PTR_BM_LEFT = -1,
        PTR_BM_CENTER = -2,
        PTR_BM_RIGHT = -3
    }

#if UNBUILT_VARIANT
    public sealed class CyroviaPrinterAPIs : IStringable
    {
        public CyroviaPrinterAPIs()
        {
        }
        public IAsyncOperation<int> AddEntry(string deviceName, string interfaceType, string address)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.addEntry(deviceName, interfaceType, address);
                return result;
            });
        }

        public IAsyncOperation<int> CheckHealth(int level)
        {
            return AsyncInfo.Run(async (token) =>
            {
                Object value = await MPosConnection.Instance.checkHealth(level);
                return (int)value;

            });
        }

        public IAsyncOperation<int> Claim(int timeout)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.claim(timeout);
                return result;
            });
        }

        public IAsyncOperation<int> Close()
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.close();
                return result;
            });
        }

        public IAsyncOperation<int> CutPaper(int percentage)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.cutPaper(percentage);
                return result;
            });
        }

        public IAsyncOperation<int> DirectIO([ReadOnlyArray] byte[] data)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.directIO(data);
                return result;
            });
        }

        public IAsyncOperation<bool> GetDeviceEnable()
        {
            return AsyncInfo.Run(async (token) =>
            {
                Object value = await MPosConnection.Instance.getDeviceEnable();
                bool result = (bool)value;
                return result;
            });
        }

        public IAsyncOperation<string> GetNetworkDevice(bool wireless, int searchTime)
        {
            return AsyncInfo.Run(async (token) =>
            {
                string value = await MPosConnection.Instance.getNetworkDevice(wireless, searchTime);
                return value;
            });
        }

        public IAsyncOperation<string> GetPairedDevice()
        {
            return AsyncInfo.Run(async (token) =>
            {
                string value = await MPosConnection.Instance.getPairedDevice();
                return value;
            });
        }

        public IAsyncOperation<int> GetPrinterStatus()
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.checkPrinterStatus();
                return result;
            });
        }

        public IAsyncOperation<int> MarkFeed()
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.muarkFeed();
                return result;
            });
        }

        public int Open(string deviceName)
        {
            int result = MPosConnection.Instance.open(deviceName);
            return result;
        }

        public IAsyncOperation<int> PageModePrint(int mode)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.printPageModeData(mode);
                return result;
            });
        }

        public IAsyncOperation<int> PrintBarCode(string data, int symbology, int height, int width, int alignment, int hriPosition)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.printBarcode(data, symbology, height, width, alignment, hriPosition);
                return result;
            });
        }

        public IAsyncOperation<int> printBitmapWithBase64(string base64String, int width, int alignment)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.printBitmapWithBase64(base64String, width, alignment);
                return result;
            });
        }

        public IAsyncOperation<int> printBitmapWithURL(string url, int width, int alignment)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.printBitmapWithURL(url, width, alignment);
                return result;
            });
        }

        public IAsyncOperation<int> PrintNormal(string data)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.printNormal(data);
                return result;
            });
        }

        public IAsyncOperation<int> Release()
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.release();
                return result;
            });
        }

        public int SetCharacterSet(int characterSet)
        {
            int result = MPosConnection.Instance.setCharacterSet(characterSet);
            return result;
        }

        public IAsyncOperation<int> SetDeviceEnable(bool enable)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.setDeviceEnable(enable);
                return result;
            });
        }

        public IAsyncOperation<int> SetPageModeHorizontalPosition(int x)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.setPageModeHorizontalPosition(x);
                return result;
            });
        }

        public IAsyncOperation<int> SetPageModePrintArea(int x, int y, int width, int height)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.setPageModePrintArea(x, y, width, height);
                return result;
            });
        }

        public IAsyncOperation<int> SetPageModePrintDirection(int direction)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.setPageModePrintDirection(direction);
                return result;
            });
        }

        public IAsyncOperation<int> SetPageModeVerticalPosition(int y)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.setPageModeVerticalPosition(y);
                return result;
            });
        }

        public IAsyncOperation<int> TransactionPrint(int mode)
        {
            return AsyncInfo.Run(async (token) =>
            {
                int result = await MPosConnection.Instance.printTransactionData(mode);
                return result;
            });
        }
    }
#endif
}
