/*
 * Declares the label printer's operations for a WinRT host: opening and closing the service,
 * choosing interface and command mode, media and print settings, drawing text, shapes, images and
 * barcodes, printBuffer with a copy count, status and information queries, and RFID setup.
 * Asynchronous calls return IAsyncOperation<int>, except the two information getters, which yield
 * strings. selectCommandMode, selectInterface, setTextEncoding, getDeviceId and isOpen return at
 * once. Two events hand string payloads to subscribers.
 */
using System;
using Windows.Foundation;

namespace WinRT.EltaTix.UwpWrapper
{
    /** The label printer as a host app sees it (the public methods of MPosDeviceLabelPrinterImpl). */
    public interface IMPosDeviceLabelPrinterImplClass
    {
        event EventHandler<string> statusUpdateEvent;
        event EventHandler<string> dataEvent;
        IAsyncOperation<int> openService(uint deviceId, uint timeout);
        IAsyncOperation<int> closeService(uint closeTimeout);
        /// <summary>
        /// This and selectInterface are synchronous: their int result needs no await.
        /// selectInterface takes the interface kind as an int and its address as a string.
        /// </summary>
        int selectCommandMode(int commandMode);
        int selectInterface(int interfaceType, string address);
        IAsyncOperation<int> directIO(byte[] data);
        IAsyncOperation<int> setTransaction(int transactionMode);
        bool isOpen();
        int getDeviceId();
        /// <summary>
        /// Text encoding is set synchronously, while setCharacterset is awaited and takes a charset
        /// and an international charset together.
        /// </summary>
        int setTextEncoding(int textEncoding);
        IAsyncOperation<int> setCharacterset(int charset, int internationalCharset);
        /// <summary>
        /// Printing type, media type, orientation, font selection, block option and CodaBlock mode
        /// are passed as char, not int.
        /// </summary>
        IAsyncOperation<int> setPrintingType(char printingType);
        IAsyncOperation<int> setMargin(int horizontalMargin, int verticalMargin);
        IAsyncOperation<int> setBackFeedOption(bool bEnable, int stepQuantity);
        IAsyncOperation<int> setLength(int labelLength, int gapLength, char mediaType, int offsetLength);
        IAsyncOperation<int> setWidth(int labelWidth);
        IAsyncOperation<int> setBufferMode(bool doubleBufferEnable);
        IAsyncOperation<int> setSpeed(int speed);
        IAsyncOperation<int> setDensity(int density);
        IAsyncOperation<int> setOrientation(char orientation);
        IAsyncOperation<int> setOffset(int offset);
        IAsyncOperation<int> setCuttingPosition(int cuttingPosition);
        IAsyncOperation<int> setAutoCutter(bool enable, int period);
        IAsyncOperation<int> setRewinder(bool enable);
        IAsyncOperation<int> printBuffer(int numberOfCopies);
        /// <summary>
        /// Returns int here, while the receipt printer interface returns uint from its
        /// checkPrinterStatus.
        /// </summary>
        IAsyncOperation<int> checkPrinterStatus();
        IAsyncOperation<string> getModelName();
        IAsyncOperation<string> getFirmwareVersion();
        /// <summary>
        /// drawTextVectorFont has the same parameters plus italic, inserted before rightToLeft, so
        /// positional arguments after bold shift by one between the two methods.
        /// </summary>
        IAsyncOperation<int> drawTextDeviceFont(string data, int xPos, int yPos, char fontSelection, int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse, bool bold, bool rightToLeft, int alignment);
        IAsyncOperation<int> drawTextVectorFont(string data, int xPos, int yPos, char fontSelection, int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse, bool bold, bool italic, bool rightToLeft, int alignment);
        IAsyncOperation<int> drawCircle(int xPos, int yPos, int sizeSelection, int multiplier);
        IAsyncOperation<int> drawBlock(int startPosX, int startPosY, int endPosX, int endPosY, char option, int thickness);
        /// <summary>
        /// drawImageWithBase64 takes the same parameters, with a Base64 string in place of the file
        /// path.
        /// </summary>
        IAsyncOperation<int> drawImageFile(string filePath, int xPos, int yPos, int width, int brightness, bool isDithering, bool isCompress);
        IAsyncOperation<int> drawImageWithBase64(string base64String, int xPos, int yPos, int width, int brightness, bool isDithering, bool isCompress);
        /// <summary>
        /// The LZMA variants take threshold and ditheringType instead of brightness, isDithering
        /// and isCompress, and name the position startPosX and startPosY.
        /// </summary>
        IAsyncOperation<int> drawImageFileLZMA(string filePath, int startPosX, int startPosY, int width, int threshold, int ditheringType);
        IAsyncOperation<int> drawImageWithBase64LZMA(string base64String, int startPosX, int startPosY, int width, int threshold, int ditheringType);
        /// <summary>
        /// hri is an int here and in Code49, MSI and Plessey, but a bool in PDF417 and IMB.
        /// </summary>
        IAsyncOperation<int> drawBarcode1D(string data, int xPos, int yPos, int barcodeType, int widthNarrow, int widthWide, int height, int hri, int quietZoneWidth, int rotation);
        IAsyncOperation<int> drawBarcodeMaxiCode(string data, int xPos, int yPos, int mode);
        IAsyncOperation<int> drawBarcodePDF417(string data, int xPos, int yPos, int maximumRowCount, int maximumColumnCount, int errorCorrectionLevel, int dataCompressionMethod, bool hri, int barcodeOriginPoint, int moduleWidth, int barHeight, int rotation);
        IAsyncOperation<int> drawBarcodeQRCode(string data, int xPos, int yPos, int size, int model, int errorCorrectionLevel, int rotation);
        IAsyncOperation<int> drawBarcodeDataMatrix(string data, int xPos, int yPos, int size, bool reverse, int rotation);
        /// <summary>
        /// Aztec is the only barcode call that takes a second string, optionalID, besides data.
        /// </summary>
        IAsyncOperation<int> drawBarcodeAztec(string data, int xPos, int yPos, int size, bool extendedChannel, int errorCorrectionLevel, bool menuSymbol, int numberOfSymbols, string optionalID, int rotation);
        IAsyncOperation<int> drawBarcodeCode49(string data, int xPos, int yPos, int widthNarrow, int widthWide, int height, int hri, int startingMode, int rotation);
        /// <summary>
        /// CodaBlock takes its security level as a bool and its mode as a char, unlike the int
        /// modes of MicroPDF and MaxiCode.
        /// </summary>
        IAsyncOperation<int> drawBarcodeCodaBlock(string data, int xPos, int yPos, int widthNarrow, int widthWide, int height, bool securityLevel, int numberOfCharactersPerRow, char mode, int numberOfRowToEncode);
        IAsyncOperation<int> drawBarcodeMicroPDF(string data, int xPos, int yPos, int moduleWidth, int moduleHeight, int mode, int rotation);
        IAsyncOperation<int> drawBarcodeIMB(string data, int xPos, int yPos, bool hri, int rotation);
        IAsyncOperation<int> drawBarcodeMSI(string data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, int checkDigitSelection, bool printCheckDigit, int hri, int rotation);
        IAsyncOperation<int> drawBarcodePlessey(string data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, bool printCheckDigit, int hri, int rotation);
        IAsyncOperation<int> drawBarcodeTLC39(string data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, int rowHeightOfMicroPDF417, int narrowWidthOfMicroPDF417, int rotation);
        IAsyncOperation<int> drawBarcodeRSS(string data, int xPos, int yPos, int barcodeType, int magnification, int separatorHeight, int barcodeHeight, int segmentWidth, int rotation);
        /// <summary>
        /// setupRFID is the only RFID call with type, retry, label-count and power settings;
        /// calibrateRFID and lockRFID take no arguments.
        /// </summary>
        IAsyncOperation<int> setupRFID(int rfidType, int numberOfRetries, int numberofLabel, int radioPower);
        IAsyncOperation<int> calibrateRFID();
        IAsyncOperation<int> setRFIDPosition(int transPosition);
        IAsyncOperation<int> writeRFID(int dataType, int startingBlockNumber, int dataLength, string data);
        /// <summary>
        /// The old access and kill passwords come before the new ones, all as strings.
        /// </summary>
        IAsyncOperation<int> setRFIDPassword(string oldAccessPwd, string oldKillPwd, string newAccessPwd, string newKillPwd);
        IAsyncOperation<int> lockRFID();
        IAsyncOperation<int> setEPCDataStructure(int totalSize, string fieldSizes);
    }
}
