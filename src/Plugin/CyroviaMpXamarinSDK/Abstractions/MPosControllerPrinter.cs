using System;
using System.Threading.Tasks;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{

    /* xamarin */
    interface MPosControllerPrinter : MPosControllerDevices
    {
        /**
       * 문자인쇄 명령을 MPosDevice에 전달합니다<p>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> printText(String data, MPosFontAttribute attribute = null);

        /**
       * 1D Symbology 바코드 인쇄를 수행합니다.<p>
       * 바코드 명령에는 다음 1차원 바코드가 있습니다. UPC - A, UPC - E, JAN / EAN - 8, JAN / EAN - 13, Interleaved 2 of 5,<br />
    	 * Codabar(NW - 7), Code 39, Extended Code 39, Code 93, Extended Code 93, Code128<br />
    	 * 프린터가 지원하는 바코드는 <a href="WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.html#Symbology">Barcode Symbology</a>를 참조해 주세요.
       * ASB가 설정되어있으면 명령 수행 결과를 전달합니다.<p>
       * @param data (in) <a href="MPosController.PrinterDevice.html#print1DBarcode(String, int, int, int, int, int)">자세히보기</a>
       * @param symbology (in) <a href="MPosController.PrinterDevcie.html#print1DBarcode(String, int, int, int, int, int)">자세히보기</a>
       * @param height (in) <a href="MPosController.PrinterDevcie.html#print1DBarcode(String, int, int, int, int, int)">자세히보기</a>
       * @param width (in) <a href="MPosController.PrinterDevcie.html#print1DBarcode(String, int, int, int, int, int)">자세히보기</a>
       * @param alignment (in) <a href="MPosController.PrinterDevcie.html#print1DBarcode(String, int, int, int, int, int)">자세히보기</a>
       * @param textPosition (in) <a href="MPosController.PrinterDevcie.html#print1DBarcode(String, int, int, int, int, int)">자세히보기</a>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_SUCCESS}</li>
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> print1DBarcode(String data, int symbology, int width, int height, int alignment, int textPosition);

        /**
     * QR 바코드 인쇄명령을 MPosDevice에 전달합니다.<p>
     * @param data (in) <a href="MPosController.PrinterDevice.html#printQRCode(String, int, int, int, int)">자세히보기</a>
     * @param model (in) <a href="MPosController.PrinterDevcie.html#printQRCode(String, int, int, int, int)">자세히보기</a>
     * @param alignment (in) <a href="MPosController.PrinterDevcie.html#printQRCode(String, int, int, int, int)">자세히보기</a>
     * @param moduleSize (in) <a href="MPosController.PrinterDevcie.html#printQRCode(String, int, int, int, int)">자세히보기</a>
     * @param eccLevel (in) <a href="MPosController.PrinterDevcie.html#printQRCode(String, int, int, int, int)">자세히보기</a>
     * @return (void) Completed. Success or error code
     * <ul>Type of Return Code
     * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
     * </ul>
     */
        Task<int> printQRCode(String data, int model, int alignment, int moduleSize, int eccLevel);

        /**
   * PDF417 바코드 인쇄명령을 MPosDevice에 전달합니다.<p>
   * @param data (in) <a href="MPosController.PrinterDevice.html#printPDF417(String, int, int, int, int, int, int, int)">자세히보기</a>
   * @param symbology (in) <a href="MPosController.PrinterDevcie.html#printPDF417(String, int, int, int, int, int, int, int)">자세히보기</a>
   * @param alignment (in) <a href="MPosController.PrinterDevcie.html#printPDF417(String, int, int, int, int, int, int, int)">자세히보기</a>
   * @param columnNumber (in) <a href="MPosController.PrinterDevcie.html#printPDF417(String, int, int, int, int, int, int, int)">자세히보기</a>
   * @param rowNumber (in) <a href="MPosController.PrinterDevcie.html#printPDF417(String, int, int, int, int, int, int, int)">자세히보기</a>
   * @param moduleWidth (in) <a href="MPosController.PrinterDevcie.html#printPDF417(String, int, int, int, int, int, int, int)">자세히보기</a>
   * @param moduleHeight (in) <a href="MPosController.PrinterDevcie.html#printPDF417(String, int, int, int, int, int, int, int)">자세히보기</a>
   * @param eccLevel (in) <a href="MPosController.PrinterDevcie.html#printPDF417(String, int, int, int, int, int, int, int)">자세히보기</a>
   * @return (void) Completed. Success or error code
   * <ul>Type of Return Code
   * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
   * </ul>
   */
        Task<int> printPDF417(String data, int symbology, int alignment, int columnNumber, int rowNumber, int moduleWidth, int moduleHeight, int eccLevel);

        /// <summary>
        /// Returns a uint status rather than the int result code the other calls return.
        /// </summary>
        Task<uint> checkPrinterStatus();
        Task<uint> checkBattStatus();
        Task<int> setInternationalCharacterset(int internationalCharacterset);
        /// <summary>
        /// Unlike the character set calls beside it, this returns its result code directly instead
        /// of through a Task.
        /// </summary>
        int setTextEncoding(int textEncoding);
        Task<int> setCharacterset(int characterset);
        /// <summary>
        /// The print1DBarcode notes above say command results are returned when ASB is set, and
        /// this switches that on or off.
        /// </summary>
        Task<int> asbEnable(bool enable);
        /// <summary>
        /// Takes a file path instead of an image object, and the other parameters match
        /// printBitmap.
        /// </summary>
        Task<int> printBitmapFile(String path, int width, int alignment, int brightness, bool isDithering, bool isCompress);
        /// <summary>
        /// Typed as Object so the shared interface names no platform image class. The compiler
        /// accepts any argument, so a wrong type shows up only at run time inside the
        /// implementation.
        /// </summary>
        Task<int> printBitmap(Object platformImage, int width, int alignment, int brightness, bool isDithering, bool isCompress);
        /// <summary>
        /// Only the page-mode switch is awaitable. The area, direction and position setters below
        /// return their codes synchronously.
        /// </summary>
        Task<int> setPagemode(int pageMode);
        int setPagemodePrintArea(int x, int y, int width, int height);
        int setPagemodeDirection(int direction);
        int setPagemodePosition(int x, int y);
        /// <summary>
        /// The version string arrives through the delegate, and the task's value is only the result
        /// code.
        /// </summary>
        Task<int> getFirmwareVersion(Action<String> versionDelegate);
        /// <summary>
        /// Same pattern as getFirmwareVersion: the name comes back through the delegate, not the
        /// return value.
        /// </summary>
        Task<int> getModelName(Action<String> modelDelegate);
        /// <summary>
        /// The code page name is likewise delivered through the delegate.
        /// </summary>
        Task<int> getCodePageName(Action<String> cpNameDelegate);

    }
}
