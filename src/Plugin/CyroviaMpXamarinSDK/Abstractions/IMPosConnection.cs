using System;
using System.Threading.Tasks;

// For Xamarin
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /// <summary>
    /// Transport to one device connection: open and close, raw write and read by device id, a
    /// stored buffer, and add/remove pairs for status, data, connect, disconnect and device-list
    /// events.
    /// </summary>
    interface IMPosConnection
    {
        /** ConnectionType을 리턴합니다. */
        MPosInterfaceType _ConnectionType { get; }
        /** CommandMode을 리턴합니다. */
        MPosCommandMode _CommandMode { get; set; }
        /** ConnectionInfo을 리턴합니다. */
        String _ConnectionInfo { get; set; }
        /** PAGE Mode in/out 을 리턴합니다.*/
        Boolean _PageModeInOut { get; set; }
        /** Transaction Mode in/out 을 리턴합니다.*/
        Boolean _TransactionModeInOut { get; set; }

        /** 연결 인터페이스의 연결 상태를 리턴합니다.*/
        bool isConnected();

        /** 연결 인터페이스를 열고 연결합니다. Block형태로 동작함.<p>
         * @param timeout (in) <a href="BGate.POSConnection.html#open(int)">자세히보기</a>
         * @return (void) 연결 성공유무
         */
        Task<bool> openAsync(MPosDeviceType deviceType, UInt32 timeout = 3);

        /** 연결 인터페이스를 닫습니다.<p>
         * @return (void) 연결 종료 유무
         */
        Task<bool> closeAsync(UInt32 timeout = 3);

        /// <summary>
        /// Write and read timeouts are in milliseconds (default 3000). The open and close timeouts
        /// default to 3 and carry no unit in their names, so don't copy values between them.
        /// </summary>
        Task<int> writeAsync(int deviceId, byte[] data, bool storeData = true, bool  addBgtHeader = true, UInt32 timeoutInmilliseconds = 3000u);

        Task<byte[]> readAsync(UInt32 timeoutInmilliseconds = 3000u);
        /// <summary>
        /// Each add has a matching remove that takes the same delegate instance. Status and data
        /// handlers get an int together with the bytes.
        /// </summary>
        void addStatusUpdateEvent(Action<int, byte[]> statusDelegate);
        void removeStatusUpdateEvent(Action<int, byte[]> statusDelegate);
        void addDataReadEvent(Action<int, byte[]> dataDelegate);
        void removeDataReadEvent(Action<int, byte[]> dataDelegate);
        void addDisconnectedEvent(Action disconnectedDelegate);
        void removeDisconnectedEvent(Action disconnectedDelegate);
        void addConnectedEvent(Action connectedDelegate);
        void removeConnectedEvent(Action connectedDelegate);
        void addDeviceListUpdateEvent(Action<int[]> devListDelegate);
        void removeDeviceListUpdateEvent(Action<int[]> devListDelegate);
        /// <summary>
        /// deviceType is an Object here. The only place given a typed value is openAsync, with
        /// MPosDeviceType.
        /// </summary>
        Task<bool> isAvailableDeviceId(Object deviceType, UInt32 deviceId, UInt32 timeout = 1000u);
        Task<int> getLowestDeviceId(UInt32 timeout = 1000u, Object deviceType = null);
        void setBufferStored(byte[] data, bool addHeader= true);
        byte[] getBufferStored();
        int[] getAllDeviceId();
        /// <summary>
        /// Unlike setBufferStored and getBufferStored, clearing takes a device id and returns a
        /// result asynchronously.
        /// </summary>
        Task<int> clearBufferStored(int deviceId);
    }
}
