/*
 * Declares the receipt printer's operations for a WinRT host: service and interface setup, drawer,
 * cutter and ASB control, status checks, barcodes, text, bitmaps, PDF pages, character sets, page
 * mode and transactions. Most calls return IAsyncOperation<int>; the battery and printer status
 * checks yield uint and the two information getters strings. The page-mode area, direction and
 * position setters, setTextEncoding, selectCommandMode, selectInterface, isOpen and getDeviceId
 * return at once.
 */
using System;
using Windows.Foundation;

namespace WinRT.EltaTix.UwpWrapper
{
    /** The receipt printer as a host app sees it (the public methods of MPosDevicePrinterImplClass). */
    public interface IMPosDevicePrinterImplClass
    {
        event EventHandler<string> statusUpdateEvent;
        event EventHandler<string> dataEvent;
        IAsyncOperation<int> openService(uint deviceId, uint timeout);
        IAsyncOperation<int> closeService(uint closeTimeout);
        int selectCommandMode(int commandMode);
        int selectInterface(int interfaceType, string address);
        bool isOpen();
        IAsyncOperation<int> directIO(byte[] data);
        IAsyncOperation<int> openDrawer(int pinNumber);
        IAsyncOperation<int> cutPaper(int cutType);
        IAsyncOperation<int> asbEnable(bool enable);
        IAsyncOperation<uint> checkBattStatus();
        IAsyncOperation<uint> checkPrinterStatus();
        IAsyncOperation<int> printDataMatrix(string data, int alignment, int moduleSize);
        IAsyncOperation<int> printQRCode(string data, int model, int alignment, int moduleSize, int eccLevel);
        IAsyncOperation<int> printPDF417(string data, int symbology, int alignment, int columnNumber, int rowNumber, int moduleWidth, int moduleHeight, int eccLevel);
        IAsyncOperation<int> printGS1Databar(string data, int symbology, int alignment, int moduleSize);
        IAsyncOperation<int> print1DBarcode(string data, int symbology, int width, int height, int alignment, int textPosition);
        /// <summary>
        /// Font, size, alignment, color and code page arrive in one MPosFontAttribute instead of
        /// separate parameters.
        /// </summary>
        IAsyncOperation<int> printText(string data, Abstractions.MPosFontAttribute attribute);
        /// <summary>
        /// The three bitmap sources (a Base64 string, a file path and a platform image passed as
        /// object) share width, alignment, brightness, isDithering and isCompress.
        /// </summary>
        IAsyncOperation<int> printBitmapWithBase64(string base64String, int width, int alignment, int brightness, bool isDithering, bool isCompress);
        IAsyncOperation<int> printBitmapFile(string filePath, int width, int alignment, int brightness, bool isDithering, bool isCompress);
        IAsyncOperation<int> printBitmap(object platformImage, int width, int alignment, int brightness, bool isDithering, bool isCompress);
        /// <summary>
        /// A PDF file adds a start and end page before the same image parameters.
        /// </summary>
        IAsyncOperation<int> printPDFfile(string filePath, int startPage, int endPage, int width, int alignment, int brightness, bool isDithering, bool isCompress);
        IAsyncOperation<int> setCharacterset(int characterset);
        int setTextEncoding(int textEncoding);
        IAsyncOperation<int> setInternationalCharacterset(int internationalCharacterset);
        /// <summary>
        /// setPagemode is awaited, but the area, direction and position setters that follow return
        /// an int immediately.
        /// </summary>
        IAsyncOperation<int> setPagemode(int pageMode);
        int setPagemodePrintArea(int x, int y, int width, int height);
        int setPagemodeDirection(int direction);
        int setPagemodePosition(int x, int y);
        IAsyncOperation<int> setTransaction(int transactionMode);
        int getDeviceId();
        /// <summary>
        /// Like the label printer's LZMA calls, these swap brightness, isDithering and isCompress
        /// for threshold and ditheringType.
        /// </summary>
        IAsyncOperation<int> printBitmapFileLZMA(string filePath, int width, int alignment, int threshold, int ditheringType);
        IAsyncOperation<int> printBitmapWithBase64LZMA(string base64String, int width, int alignment, int threshold, int ditheringType);
        /// <summary>
        /// printBox takes left, top, right and bottom edges, while printLine takes two end points;
        /// both take a thickness.
        /// </summary>
        IAsyncOperation<int> printBox(int left, int top, int right, int bottom, int thickness);
        IAsyncOperation<int> printLine(int x1, int y1, int x2, int y2, int thickness);
        IAsyncOperation<string> getModelName();
        IAsyncOperation<string> getFirmwareVersion();
    }
}
