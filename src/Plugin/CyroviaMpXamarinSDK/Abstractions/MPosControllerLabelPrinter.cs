using System;
using System.Threading.Tasks;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /// <summary>
    /// Label printer commands on top of the device calls in MPosControllerDevices. Every call
    /// returns a Task except setTextEncoding, which returns its int result directly. The int
    /// results are success or error codes such as MPOS_FAIL.
    /// </summary>
    interface MPosControllerLabelPrinter : MPosControllerDevices
    {
        /**
       * Label Printer (BSG-W1) printing type 설정을 수행 합니다.<p>
       * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원됩니다.
       * @param printingType (in) <a href="MPosController.LabelPrinterDevice.html#setPrintingType(char)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setPrintingType(char printingType);

        /**
       * Label Printer(BSG-W1)의 출력 가능 영역 설정을 Printer에 전달 합니다.<p>
    	 * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원됩니다.
       * @param horizontalMargin (in) <a href="MPosController.LabelPrinterDevice.html#setMargin(int, int)">자세히보기</a>
       * @param verticalMargin (in) <a href="MPosController.LabelPrinterDevice.html#setMargin(int, int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setMargin(int horizontalMargin, int verticalMargin);

        /**
       * Label Printer(BSG-W1)의 back feed option 을 설정합니다. <p>
     	 * 참고: 이 명령은 RFID가 장착된 Thermal Transfer Printer(Model: BSG-W1)에서만 지원됩니다.
     	 * @param bEnable (in) <a href="MPosController.LabelPrinterDevice.html#setBackFeedOption(boolean, int)">자세히보기</a>
     	 * @param stepQuantity (in) <a href="MPosController.LabelPrinterDevice.html#setBackFeedOption(boolean, int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setBackFeedOption(bool bEnable, int stepQuantity = 0);

        /**
       * Label Printer(BSG-W1)의 용지 길이와 갭의 길이, 인쇄 매체 유형, 갭의 역치값을 설정합니다.<p>
    	 *  참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
       * @param labelLength (in) <a href="MPosController.LabelPrinterDevice.html#setLength(int, int, char, int)">자세히보기</a>
       * @param gapLength (in) <a href="MPosController.LabelPrinterDevice.html#setLength(int, int, char, int)">자세히보기</a>
       * @param mediaType (in) <a href="MPosController.LabelPrinterDevice.html#setLength(int, int, char, int)">자세히보기</a>
       * @param offsetLength (in) <a href="MPosController.LabelPrinterDocie.html#setLength(int, int, char, int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setLength(int labelLength, int gapLength, char mediaType, int offsetLength);

        /**
       * Label Printer(BSG-W1)의 print width, 인쇄가능한 labels 사이즈를 설정합니다.<p>
    	 *  참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
       * @param labelWidth (in) <a href="MPosController.LabelPrinterDevice.html#setWidth(int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setWidth(int labelWidth);

        /**
     * Label Printer(BSG-W1)의 버퍼링 모드를 Enable 혹은 Disable로 설정합니다. <p>
  	 * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
     * @param doubleBufferEnable (in) <a href="MPosController.LabelPrinterDevice.html#setBufferMode(boolean)">자세히보기</a>
     * @return (void) Completed. Success or error code
     * <ul>Type of Return Code
     * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
     * </ul>
     */
        Task<int> setBufferMode(bool doubleBufferEnable);

        /**
       * Label Printer(BSG-W1)의 인쇄 밀도를 설정합니다. <p>
  	 * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
       * @param density (in) <a href="MPosController.LabelPrinterDevice.html#setDensity(int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setDensity(int density);

        /**
       * Label Printer(BSG-W1)의 인쇄 속도를 설정합니다.<p>
  	 * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
       * @param speed (in) <a href="MPosController.LabelPrinterDevice.html#setSpeed(int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setSpeed(int speed);

        /**
       * Label Printer(BSG-W1)의 인쇄 방향을 설정합니다.<p>
  	 * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
       * @param orientation (in) <a href="MPosController.LabelPrinterDevice.html#setOrientation(char)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setOrientation(char orientation);

        /**
     * Label Printer(BSG-W1)의 gap을 설정합니다. <p>
  	 * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
     * @param offset (in) <a href="MPosController.LabelPrinterDevice.html#setOffset(int)">자세히보기</a>
     * @return (void) Completed. Success or error code
     * <ul>Type of Return Code
     * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
     * </ul>
     */
        Task<int> setOffset(int offset);

        /**
       * Label Printer(BSG-W1)의 Black Mark, Reflective Gap 또는 Continuous media 용 커팅 위치를 설정합니다.<p>
  	 * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
       * @param cuttingPosition (in) <a href="MPosController.LabelPrinterDevice.html#setCuttingPosition(int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setCuttingPosition(int cuttingPosition);

        /**
       * Label Printer(BSG-W1)의 Cutter enable을 설정합니다.<p>
       * period 인자에 특정 페이지만큼 출력 후 커팅하도록 설정할 수 있습니다.<p>
  	 * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
       * @param enable (in) <a href="MPosController.LabelPrinterDevice.html#setAutoCutter(boolean, int)">자세히보기</a>
       * @param period (in) <a href="MPosController.LabelPrinterDevice.html#setAutoCutter(boolean, int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setAutoCutter(bool enable, int period = 1);

        /**
       * Label Printer(BSG-W1)의 Codepage를 설정합니다.<p>
       * @param textEncoding (in) <a href="MPosController.LabelPrinterDevice.html#setTextEncoding(int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        int setTextEncoding(int textEncoding);

        /**
       * Label Printer(BSG-W1)의 Characterset와 International Character Set을 설정합니다. <p>
  	 * 참고: 이 명령은 Thermal Transfer Printer(Model: BSG-W1)에서만 지원 됩니다.
       * @param charset (in) <a href="MPosController.LabelPrinterDevice.html#setCharacterset(int, int)">자세히보기</a>
       * @param internationalCharset (in) <a href="MPosController.LabelPrinterDevice.html#setCharacterset(int, int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> setCharacterset(int charset, int internationalCharset);

        /// <summary>
        /// Returns a uint, unlike the int result codes of the other calls. Keep the two apart when
        /// handling results.
        /// </summary>
        Task<uint> checkPrinterStatus();
        Task<int> printRawData(byte[] data);
        /// <summary>
        /// None of the draw calls below take a copy count; the number of copies is given here.
        /// </summary>
        Task<int> printBuffer(int numberOfCopies);
        /// <summary>
        /// Many adjacent ints and bools of the same type mean a swapped argument still compiles.
        /// Named arguments keep positions, sizes, rotation and alignment straight.
        /// </summary>
        Task<int> drawTextDeviceFont(String data, int xPos, int yPos, char fontSelection, int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse, bool bold, bool rightToLeft, int alignment);
        /// <summary>
        /// This has the same list as drawTextDeviceFont with italic inserted between bold and
        /// rightToLeft. A positional call copied from one to the other shifts the last booleans by
        /// one.
        /// </summary>
        Task<int> drawTextVectorFont(String data, int xPos, int yPos, char fontSelection, int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse, bool bold, bool italic, bool rightToLeft, int alignment);
        /// <summary>
        /// hri is an int here and in Code49, MSI and Plessey, but a bool in PDF417 and IMB. Check
        /// the type before carrying a value across.
        /// </summary>
        Task<int> drawBarcode1D(String data, int xPos, int yPos, int barcodeType, int widthNarrow, int widthWide, int height, int hri, int quietZoneWidth, int rotation);
        Task<int> drawBarcodeMaxiCode(String data, int xPos, int yPos, int mode);
        /// <summary>
        /// Row and column limits, error correction level and compression all come before hri.
        /// Because they are all ints, argument order is not checked by the compiler.
        /// </summary>
        Task<int> drawBarcodePDF417(String data, int xPos, int yPos, int maximumRowCount, int maximumColumnCount, int errorCorrectionLevel, int dataCompressionMethod, bool hri, int barcodeOriginPoint, int moduleWidth, int barHeight, int rotation);
        Task<int> drawBarcodeQRCode(String data, int xPos, int yPos, int size, int model, int errorCorrectionLevel, int rotation);
        Task<int> drawBarcodeDataMatrix(String data, int xPos, int yPos, int size, bool reverse, int rotation);
        /// <summary>
        /// optionalID is a String, sitting between numberOfSymbols and rotation.
        /// </summary>
        Task<int> drawBarcodeAztec(String data, int xPos, int yPos, int size, bool extendedChannel, int errorCorrectionLevel, bool menuSymbol, int numberOfSymbols, String optionalID, int rotation);
        Task<int> drawBarcodeCode49(String data, int xPos, int yPos, int widthNarrow, int widthWide, int height, int hri, int startingMode, int rotation);
        /// <summary>
        /// Like MaxiCode, this takes no rotation. mode is a char and securityLevel is a bool.
        /// </summary>
        Task<int> drawBarcodeCodaBlock(String data, int xPos, int yPos, int widthNarrow, int widthWide, int height, bool securityLevel, int numberOfCharactersPerRow, char mode, int numberOfRowToEncode);
        Task<int> drawBarcodeMicroPDF(String data, int xPos, int yPos, int moduleWidth, int moduleHeight, int mode, int rotation);
        Task<int> drawBarcodeIMB(String data, int xPos, int yPos, bool hri, int rotation);
        /// <summary>
        /// MSI and Plessey call the bar widths narrowWidth and wideWidth, where the 1D and Code49
        /// calls use widthNarrow and widthWide. The order is the same in both, narrow first.
        /// </summary>
        Task<int> drawBarcodeMSI(String data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, int checkDigitSelection, bool printCheckDigit, int hri, int rotation);
        Task<int> drawBarcodePlessey(String data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, bool printCheckDigit, int hri, int rotation);
        Task<int> drawBarcodeTLC39(String data, int xPos, int yPos, int narrowWidth, int wideWidth, int height, int rowHeightOfMicroPDF417, int narrowWidthOfMicroPDF417, int rotation);
        Task<int> drawBarcodeRSS(String data, int xPos, int yPos, int barcodeType, int magnification, int separatorHeight, int barcodeHeight, int segmentWidth, int rotation);
        /// <summary>
        /// option defaults to 'b' and thickness to 2, so a call giving only the two corners uses
        /// both defaults.
        /// </summary>
        Task<int> drawBlock(int startPosX, int startPosY, int endPosX, int endPosY, char option = 'b', int thickness = 2);
        Task<int> drawCircle(int startPosX, int startPosY, int sizeSelection, int multiplier);
        /// <summary>
        /// Parameters and defaults match drawImage: brightness 50, with dithering and compression
        /// on.
        /// </summary>
        Task<int> drawImageFile(String filePath, int startPosX, int startPosY, int width, int brightness = 50, bool isDithering = true, bool isCompress = true);
        /// <summary>
        /// bitmapSrc is typed Object, so passing the wrong image type is not caught at compile
        /// time.
        /// </summary>
        Task<int> drawImage(Object bitmapSrc, int startPosX, int startPosY, int width, int brightness = 50, bool isDithering = true, bool isCompress = true);
        /// <summary>
        /// The version arrives through versionDelegate, and getModelName works the same way with
        /// its delegate. The returned int is the call's result code, not the value.
        /// </summary>
        Task<int> getFirmwareVersion(Action<String> versionDelegate);
        Task<int> getModelName(Action<String> modelDelegate);
        Task<int> setupRFID(int rfidType, int numberOfRetries, int numberofLabel, int radioPower);
        Task<int> calibrateRFID();
        Task<int> setRFIDPosition(int transPosition);
        Task<int> writeRFID(int dataType, int startingBlockNumber, int dataLength, String data);
        /// <summary>
        /// Takes the current access and kill passwords along with the new ones, all as strings.
        /// </summary>
        Task<int> setRFIDPassword(String oldAccessPwd, String oldKillPwd, String newAccessPwd, String newKillPwd);
        Task<int> lockRFID();
        /// <summary>
        /// totalSize is an int, but fieldSizes is a String.
        /// </summary>
        Task<int> setEPCDataStructure(int totalSize, String fieldSizes);
        Task<int> setRewinder(bool enable);
    }
}
