using System;
using System.Threading.Tasks;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /* window phone */
    interface MPosControllerDevices
    {
        /**
       * Device ID 로 식별되는 device를 엽니다.<p>
       * 명령어를 전달하거나 데이터를 수신하기 위해서는 특정 device를 Open해야 합니다. Open시 2개의 파라미터를 디바이스에 전달합니다.<br />
    	 * 		 - Device ID - 이 devcie에 대한 식별자를 설정합니다.<br />
    	 * 		 - Device Type - mPOS는 3가지 다른 형태의 device를 정의하고 있습니다.<br />
    	 * 		 ◇ DEVICE - 특정 device를 오픈합니다.<br />
    	 * 		 ◇ KNOWN - 컨트롤러에 이미 등록되어 있고 알려진 device를 오픈합니다.<br />
    	 * 		 ◇ AUTO - Peripheral Device를 연결했을 때 동적인 방식으로 인식한 device를 오픈합니다.<p>
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_SUCCESS}</li>
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       * @see isOpen()
       */
        Task<int> openService(uint timeout = 3);

        /**
    * device를 닫습니다.<p>
    * @return (void) Completed. Success or error code
    * <ul>Type of Return Code
    * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_SUCCESS}</li>
    * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
    * </ul>
    * @see isOpen()
    */
        Task<int> closeService(uint closeTimeout = 0);

        /**
	 * device가 오픈되었는지 확인합니다.<p>
	 * @return (void) Completed. Success or error code
	 * <ul>Type of Return Code
	 * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_SUCCESS}</li>
	 * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
	 * </ul>
	 */
        bool isOpen();

        /**
      * command mode를 선택합니다.<p>
      * device 명령을 다른 프린터 언어로 변경합니다.<br />
      * @param mode (in) <a href="MPosController.Interface.html#selectCommandMode(POSConstant.MPosCommandMode)">자세히보기</a>
      * @return (void) Completed. Success or error code
      * <ul>Type of Return Code
      * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_SUCCESS}</li>
      * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
      * </ul>
      */
        int selectCommandMode(int mode);

        /**
     * 현재 device가 연결된 interface를 변경합니다.<p>
     * @param interfaceType (in) <a href="MPosController.Interface.html#selectInterface(POSConstant.MPosInterfaceType, String)">자세히보기</a>
     * @param address (in) <a href="MPosController.Interface.html#selectInterface(POSConstant.MPosInterfaceType, String)">자세히보기</a>
     * @return (void) Completed. Success or error code
     * <ul>Type of Return Code
     * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_SUCCESS}</li>
     * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
     * </ul>
     */
        int selectInterface(int interfaceType, String address);

        /**
    * Transaction 시작/종료를 device에 전달합니다.<p>
    * <b>Mode Value를 ON(1)으로 설정시 runtime flag를 전달하므로 pos software의 Device 닫기나 비정상 종료시에도 비휘발성 메모리에 보관되어 있는 Data를 출력합니다.</b>
    * @param transactionMode (in) <a href="MPosController.PrinterDevice.html#setTransaction(POSConstant.MPosDeviceTransaction)">자세히보기</a>
    * @return (void) Completed. Success or error code
    * <ul>Type of Return Code
    * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_SUCCESS}</li>
    * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
    * </ul>
    */
        Task<int> setTransaction(int transactionMode);

        /**
       * 임의의 명령을 승인 없이 Device에 보냅니다.<p>
       * @param data (in) 프린터로 전송하고자 하는 buffer
       * @return (void) Completed. Success or error code
       * <ul>Type of Return Code
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_SUCCESS}</li>
       * <li>{@link WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Exceptions.MPosException#MPOS_FAIL}</li>
       * </ul>
       */
        Task<int> directIO(byte[] data);

        /// <summary>
        /// Only read access is declared, and no member here sets the ID or the device type.
        /// </summary>
        int DeviceID { get; }
        MPosDeviceType DeviceType { get; }
        /// <summary>
        /// selectInterface takes this setting as an int, but it is read back here as
        /// MPosInterfaceType, so callers convert between the two.
        /// </summary>
        MPosInterfaceType InterfaceType { get; }

        /// <summary>
        /// C# treats IsOpen and isOpen() as distinct members, so every implementation must supply
        /// both.
        /// </summary>
        bool IsOpen { get; }
        /// <summary>
        /// selectCommandMode takes the mode as an int, while it is read here as MPosCommandMode.
        /// </summary>
        MPosCommandMode CommandMode { get; }

        /// <summary>
        /// Raw bytes received from the device. Action delegates pass no sender, so a handler shared
        /// by several devices cannot tell which one raised it.
        /// </summary>
        event Action<byte[]> dataEvent;
        /// <summary>
        /// Carries the status as a uint, the same type checkPrinterStatus and checkBattStatus
        /// return.
        /// </summary>
        event Action<uint> statusUpdateEvent;
    }
}
