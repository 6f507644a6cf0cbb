/*
 * Manages one printer or peripheral link over a WinRT StreamSocket, reached either by TCP host and
 * port or by a Bluetooth RFCOMM serial-port service. openAsync resolves the address and connects
 * under a semaphore shared by every instance. It then sends an initial command through writeAsync
 * and starts a long-running loop that keeps reading into an MPosDataParser, or reconnects once
 * _IsConnected drops. The parser calls back onNormalDataQueueUpdateEvent and
 * onStatusDataQueueUpdateEvent, which pass data, 4-byte status blocks and device id lists to
 * subscribers. Writes go out in chunks of up to 1024 bytes, optionally framed per device, or wait
 * in _DataStored while page or transaction mode is on until clearBufferStored sends them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;
using Windows.Networking.Sockets;
using Windows.Networking;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.Foundation;
using Windows.Devices.Bluetooth.Rfcomm;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
	/// <summary>
	/// Holds one socket, one background read loop and the device id list for a single connection;
	/// reads and writes return null or 0 until openAsync has created the socket.
	/// </summary>
	internal class MPosConnectionImplementation : IMPosConnection
	{
        /// <summary>
        /// Tag from DebugHelper added to this instance's log lines, so output from several
        /// connections can be told apart.
        /// </summary>
        private string _DebugId;
		/// <summary>
		/// Receives every chunk read from the socket. The constructor picks its concrete type from
		/// the command mode and hands it this class's two queue callbacks, so parsed bytes come
		/// back through onNormalDataQueueUpdateEvent and onStatusDataQueueUpdateEvent.
		/// </summary>
		public MPosDataParser _DataParser { get; private set; }

        public MPosInterfaceType _ConnectionType { get; private set; }
        /// <summary>
        /// Decides whether writes get the Bgate start, header and end framing, whether closeAsync
        /// may leave the socket open while devices are counted, and which initial command
        /// startReadTask sends.
        /// </summary>
        public MPosCommandMode _CommandMode { get; set; }
        /// <summary>
        /// Set by openAsync from _ConnectionInfo and reused unchanged by dataReadTask for every
        /// reconnect attempt.
        /// </summary>
        private string _HostAddress { get; set; }
        private string _ServiceName { get; set; }
        public string _ConnectionInfo { get; set; }
        /// <summary>
        /// The live socket: null before the first connect and after a failed connect or a close.
        /// Each read and write path checks it and returns early when it is null.
        /// </summary>
        private StreamSocket _Streamsocket { get; set; }

        /// <summary>
        /// Static, so one semaphore serialises socket setup and teardown across every connection
        /// instance in the process, not just this one. openAsync holds it around connect and
        /// startup, and closeSocket holds it around disposal.
        /// </summary>
        private static SemaphoreSlim _SocketSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// When either flag is true, writeAsync calls with storeData set append to _DataStored
        /// instead of reaching the socket.
        /// </summary>
        public bool _PageModeInOut { get; set; } = false;
        public bool _TransactionModeInOut { get; set; } = false;
        private bool _IsConnected { get; set; } = false;
        private bool _WritingInProgress { get; set; } = false;
        // Device Id
        private List<int> _DeviceIdList = new List<int>();
        /// <summary>
        /// Bytes held back in page or transaction mode. writeAsync and setBufferStored grow it,
        /// clearBufferStored sends and resets it, and closeSocket drops it.
        /// </summary>
        private byte[] _DataStored { get; set; } = null;

        /// <summary>
        /// commandMode is cast straight to MPosCommandMode, and only the bypass and default values
        /// get a parser; any other value leaves _DataParser null. A null or empty connectionInfo
        /// leaves _ConnectionInfo unset, so openAsync later returns false.
        /// </summary>
        public MPosConnectionImplementation(MPosInterfaceType connectionType, string connectionInfo, int commandMode)
        {
            _DebugId = DebugHelper.GetId(this);
            _ConnectionType = connectionType;
            _CommandMode = (MPosCommandMode)commandMode;
            if (!string.IsNullOrEmpty(connectionInfo)) _ConnectionInfo = connectionInfo;


            switch ((MPosCommandMode)commandMode)
            {
                case MPosCommandMode.MPOS_COMMAND_MODE_BYPASS:
                    _DataParser = new MPosDataParser(onStatusDataQueueUpdateEvent, onNormalDataQueueUpdateEvent);
                    break;

                case MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT:
                    _DataParser = new MPosBgateDataParser(onStatusDataQueueUpdateEvent, onNormalDataQueueUpdateEvent);
                    break;
            }
        }

        /// <summary>
        /// Reports the flag that fireConnectedEvent and openAsync set, and that
        /// fireDisconnectedEvent, closeSocket or a failed open clear; it does not probe the socket
        /// itself.
        /// </summary>
        public bool isConnected()
        {
            return _IsConnected;
        }

        /// <summary>
        /// Tcp会话打开
        /// </summary>
        public async Task<bool> openAsync(MPosDeviceType deviceType, uint timeout = 3)
        {
            int ret = 1000;

            MPosDebug.WriteLine("ConnectionImplementation openAsync : START");
            MPosDebug.WriteLine("ConnectionImplementation openAsync : _IsConnected = " + _IsConnected);
            // A second call on an open connection returns true at once, without touching the
            // socket or the read loop.
            if (_IsConnected)
            {
                MPosDebug.WriteLine("ConnectionImplementation openAsync : END", _DebugId);
                return _IsConnected;
            }

            // Without connection info there is nothing to resolve, so the open fails before taking
            // the semaphore.
            if (String.IsNullOrEmpty(_ConnectionInfo))
            {
                MPosDebug.WriteLine("ConnectionImplementation openAsync : _ConnectionInfo is empty or null");
                MPosDebug.WriteLine("ConnectionImplementation openAsync : END");
                return false;
            }

            // Network links accept "host" or "host:port" and default to service 9100. For example
            // "myhost:6001" gives host myhost and service 6001, while "myhost" alone gives 9100.
            // Bluetooth keeps the whole string as the host and uses service "1";
            // connectSocketAsync falls back to that pair only when no RFCOMM serial-port service
            // is resolved.
            switch (_ConnectionType)
            {
                case MPosInterfaceType.MPOS_INTERFACE_WIFI:
                case MPosInterfaceType.MPOS_INTERFACE_ETHERNET:
                    _HostAddress = _ConnectionInfo;
                    _ServiceName = "9100";
                    if (_ConnectionInfo.Contains(":"))
                    {
                        var convertArr = _ConnectionInfo.Split(':');
                        _HostAddress = convertArr[0];
                        _ServiceName = convertArr[1];
                    }
                    break;

                case MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH:
                    _HostAddress = _ConnectionInfo;
                    _ServiceName = "1";
                    break;
            }

            MPosDebug.WriteLine("ConnectionImplementation openAsync : _HostAddress = " + _HostAddress, _DebugId);
            MPosDebug.WriteLine("ConnectionImplementation openAsync : _ServiceName = " + _ServiceName, _DebugId);

            try
            {
                // The semaphore covers both the connect and startReadTask. The initial write
                // inside startReadTask goes through writeSocketAsync, which does not take the
                // semaphore, so it cannot wait on itself here.
                await _SocketSemaphore.WaitAsync();

                ret = await connectSocketAsync(_HostAddress, _ServiceName, timeout);
                if (ret == 0)
                {
                    // connectSocketAsync has already set _IsConnected through fireConnectedEvent.
                    // This assignment replaces that with whether the initial command was fully
                    // written and the read loop started.
                    _IsConnected = await startReadTask(deviceType);
                } else
                {
                    MPosDebug.WriteLine("ConnectionImplementation openAsync : connectSocketAsync failed. result = " + ret, _DebugId);
                }
            }
            finally
            {
                _SocketSemaphore.Release();
            }

            // Cleanup runs after the semaphore is released because closeSocket takes it itself. A
            // failed open therefore cancels any loop and disposes the socket before returning
            // false.
            if (!_IsConnected)
            {
                cancelAllTasks();
                await closeSocket();
            }

            MPosDebug.WriteLine("ConnectionImplementation openAsync : _IsConnected = " + _IsConnected.ToString(), _DebugId);
            MPosDebug.WriteLine("ConnectionImplementation openAsync : END", _DebugId);
            return _IsConnected;
        }

        /// <summary>
        /// Returns 0 on success, 5001 when a Bluetooth device lacks permission, and 1000 on any
        /// connect failure, including the timer running out. timeout is in seconds, so the default
        /// 3 becomes a 3000 ms cancellation. On success it leaves a new socket in _Streamsocket and
        /// fires the connected event; on failure the socket is disposed and set to null.
        /// </summary>
        private async Task<int> connectSocketAsync(string hostName, string serviceName, uint timeout)
        {
            int ret = 1000;

            MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : START");
            MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : hostName = " + hostName + ", serviceName = " + serviceName);

            try
            {
                bool isCapabilityDeviceEnable = false;
                MPosInterfaceType mPosInterfaceType = _ConnectionType;

                // Only Bluetooth needs a permission check. If the check throws, the exception is
                // logged by the catch below and the method still goes on to connect.
                if (mPosInterfaceType == MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH)
                {
                    isCapabilityDeviceEnable = await MPosRfcommBluetoothHelper.checkBluetoothPermission(hostName);
                }
                else
                    isCapabilityDeviceEnable = true;

                if (!isCapabilityDeviceEnable)
                {
                    MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : NO PERMISSION", _DebugId);
                    MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : END", _DebugId);
                    ret = 5001; // Denied by Device Capability
                    return ret;
                }
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : ex = " + ex.Message, _DebugId);
            }

            try
            {
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : SocketSemaphore BEFORE ENTER", _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : SocketSemaphore ENTERED", _DebugId);
                // Any earlier socket is disposed before the new one is made, so reconnects from
                // dataReadTask replace the old socket rather than adding a second one.
                if (_Streamsocket != null) _Streamsocket.Dispose();
                _Streamsocket = new StreamSocket();
                // 1024 bytes is the same size writeSocketAsync uses for each chunk it stores.
                _Streamsocket.Control.OutboundBufferSizeInBytes = 1024;
                RfcommDeviceService rfcommDeviceService = null;

                if (_ConnectionType == MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH)
                {
                    // When the helper resolves a device id, the socket connects to that device's
                    // serial-port RFCOMM service, queried uncached. If the query returns no
                    // service, indexing Services[0] throws and the catch below returns 1000. With
                    // no id, the raw host string and service "1" are used.
                    var rfcommId = await MPosRfcommBluetoothHelper.getRfcommId(hostName);
                    if (rfcommId != null)
                    {
                        var rfcommDevice = await Windows.Devices.Bluetooth.BluetoothDevice.FromIdAsync(rfcommId);
                        var rfcommServiceresult = await rfcommDevice.GetRfcommServicesForIdAsync(Windows.Devices.Bluetooth.Rfcomm.RfcommServiceId.FromUuid(Windows.Devices.Bluetooth.Rfcomm.RfcommServiceId.SerialPort.Uuid), Windows.Devices.Bluetooth.BluetoothCacheMode.Uncached);
                        rfcommDeviceService = rfcommServiceresult.Services[0];
                        rfcommDevice = null;
                        rfcommServiceresult = null;
                    }
                    rfcommId = null;
                }

                using (var cts = new CancellationTokenSource())
                {
                    cts.CancelAfter((int)timeout * 1000);
                    MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : ConnectAsync-1", _DebugId);
                    if (_ConnectionType == MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH)
                    {
                        if (rfcommDeviceService == null)
                            await _Streamsocket.ConnectAsync(new HostName(hostName), serviceName).AsTask(cts.Token);
                        else
                            await _Streamsocket.ConnectAsync(rfcommDeviceService.ConnectionHostName, rfcommDeviceService.ConnectionServiceName).AsTask(cts.Token);
                    }
                    else
                        await _Streamsocket.ConnectAsync(new HostName(hostName), serviceName).AsTask(cts.Token);
                    MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : ConnectAsync-2", _DebugId);
                }

                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : Information.LocalAddress = " + _Streamsocket.Information.LocalAddress, _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : Information.LocalPort = " + _Streamsocket.Information.LocalPort, _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : Information.RemoteHostName = " + _Streamsocket.Information.RemoteHostName, _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : Information.RemoteAddress = " + _Streamsocket.Information.RemoteAddress, _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : Information.RemotePort = " + _Streamsocket.Information.RemotePort, _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : Information.RemoteServiceName = " + _Streamsocket.Information.RemoteServiceName, _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : OutboundBufferSizeInBytes = " + _Streamsocket.Control.OutboundBufferSizeInBytes, _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : NoDelay = " + _Streamsocket.Control.NoDelay, _DebugId);

                // Subscribers are notified only after this 100 ms pause that follows a completed
                // connect.
                await Task.Delay(100);

                fireConnectedEvent();

                ret = 0;
                rfcommDeviceService = null;
            }
            catch (Exception ex)
            {
                // Every failure ends here, the timer's cancellation included. The half-made socket
                // is disposed and cleared so later reads and writes see null and return early.
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : ex = " + ex.Message + ", ex.HResult = " + ex.HResult, _DebugId);
                ret = 1000; // Connect to Host failed
                if (_Streamsocket != null) _Streamsocket.Dispose();
                _Streamsocket = null;
            }
            finally
            {
                MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : SocketSemaphore LEAVE");
            }

            MPosDebug.WriteLine("ConnectionImplementation connectSocketAsync : END", _DebugId);
            return ret;
        }

        /// <summary>
        /// Tcp会话关闭
        /// </summary>
        public async Task<bool> closeAsync(uint timeout = 3)
        {
            bool ret = true;

            MPosDebug.WriteLine("ConnectionImplementation closeAsync : START");

            if (_CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
            {
                if (MPosConnectionBuilderImplementation.GetDeviceCount() > 0)
                {
                    MPosDebug.WriteLine("ConnectionImplementation closeAsync : END");
                    return true;
                }

                MPosDebug.WriteLine("ConnectionImplementation closeAsync : other device is using: count = " + MPosConnectionBuilderImplementation.GetDeviceCount());
            }

            cancelAllTasks();
            var closeTask = closeSocket();

            MPosDebug.WriteLine("ConnectionImplementation closeAsync : END");
            ret = await closeTask;
            return ret;
        }

        /// <summary>
        /// Waits 250 ms, takes the shared semaphore, clears the stored buffer and the connected
        /// flag, and disposes the socket. It then waits another 250 ms before releasing, so each
        /// close takes at least 500 ms and holds off other opens and closes for part of that time.
        /// With no socket, only the buffer and flag are reset.
        /// </summary>
        private async Task<bool> closeSocket()
        {
            bool ret = true;

            MPosDebug.WriteLine("ConnectionImplementation closeSocket : START");

            try
            {
                await Task.Delay(250);

                await _SocketSemaphore.WaitAsync();

                _DataStored = null;
                _IsConnected = false;

                MPosDebug.WriteLine("ConnectionImplementation closeSocket : Semaphore ENTER", _DebugId);
                if (_Streamsocket != null)
                {
                    MPosDebug.WriteLine("ConnectionImplementation closeSocket : _streamsocket Dispose", _DebugId);
                    _Streamsocket.Dispose();
                    _Streamsocket = null;
                }
            }
            finally
            {
                MPosDebug.WriteLine("ConnectionImplementation closeSocket : Semaphore LEAVE", _DebugId);

                await Task.Delay(250);

                _SocketSemaphore.Release();
            }

            MPosDebug.WriteLine("ConnectionImplementation closeSocket : END", _DebugId);
            return ret;
        }

        /// <summary>
        /// Tcp会话读操作
        /// </summary>
        public async Task<byte[]> readAsync(uint timeoutInmilliseconds = 3000)
        {
            byte[] readResult = null;
            MPosDebug.WriteLine("ConnectionImplementation readAsync : START", _DebugId);

            if (_Streamsocket == null)
            {
                MPosDebug.WriteLine("ConnectionImplementation readAsync : Socket is null", _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation readAsync : END", _DebugId);
                return null;
            }

            await readSocketAsync((readData) =>
            {
                readResult = new byte[readData.Length];
                Buffer.BlockCopy(readData, 0, readResult, 0, readData.Length);
                _DataParser.dataEnqueue(readResult, false);
            }, timeoutInmilliseconds);

            MPosDebug.WriteLine("ConnectionImplementation readAsync : END", _DebugId);
            return readResult;
        }

        /// <summary>
        /// Loads at most 4096 bytes in partial mode, so it completes as soon as any bytes are
        /// available instead of waiting for all 4096. resultAction runs only when bytes arrived,
        /// and the return value is their count, or 0 otherwise. For example, a 6-byte reply
        /// produces one 6-byte buffer and returns 6.
        /// </summary>
        private async Task<int> readSocketAsync(Action<byte[]> resultAction, uint timeoutInmilliseconds = 3000)
        {
            int ret = 0;

            MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : START", _DebugId);
            MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : timeoutInmilliseconds = " + timeoutInmilliseconds, _DebugId);

            if (_Streamsocket == null)
            {
                MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : _streamsocket is null", _DebugId);
                MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : END", _DebugId);
                return 0;
            }

            await Task.Delay(100);

            // A new DataReader is made for each call and detached from the stream before disposal.
            // Disposing a reader still attached to InputStream would close the socket's input
            // stream, and detaching keeps the socket usable for the next read.
            using (var reader = new DataReader(_Streamsocket.InputStream))
            {
                reader.InputStreamOptions = InputStreamOptions.Partial;
                CancellationTokenSource cts = new CancellationTokenSource();

                // A timeout of 0 sets no cancellation at all, so the load waits for data or for
                // the stream to close.
                if (timeoutInmilliseconds > 0) cts.CancelAfter((int)timeoutInmilliseconds);

                try
                {
                    uint inBufferCnt = 0;
                    MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : LoadAsync-1", _DebugId);
                    if (timeoutInmilliseconds > 0)
                        inBufferCnt = await reader.LoadAsync(4096).AsTask(cts.Token);
                    else
                        inBufferCnt = await reader.LoadAsync(4096);
                    MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : LoadAsync-2", _DebugId);
                    MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : inBufferCnt = " + inBufferCnt, _DebugId);

                    if (inBufferCnt != 0)
                    {
                        byte[] readBuff = new byte[inBufferCnt];
                        MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : ReadBytes-1", _DebugId);
                        reader.ReadBytes(readBuff);
                        MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : ReadBytes-2", _DebugId);
                        MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : hexaString = " + MPosByteArrayHelper.hexaString(readBuff), _DebugId);

                        resultAction(readBuff);
                        ret = readBuff.Length;
                        readBuff = null;
                    }
                    else fireDisconnectedEvent(); // nothing loaded: the remote end closed the connection
                }
                catch (Exception ex)
                {
                    MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : onReadWriteErrorEvent");
                    onReadWriteErrorEvent((uint)ex.HResult, ex.Message);
                    reader.DetachStream();
                    if (ex is System.Threading.Tasks.TaskCanceledException) MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : System.Threading.Tasks.TaskCanceledException");
                }
                finally
                {
                    if (cts != null) cts.Dispose();
                }
                cts = null;

                reader.DetachStream();
            }

            MPosDebug.WriteLine("ConnectionImplementation readSocketAsync : END", _DebugId);
            return ret;
        }

        /// <summary>
        /// Tcp会话写操作
        /// </summary>
        public async Task<int> writeAsync(int deviceId, byte[] data, bool storeData = true, bool addBgtHeader = true, uint timeoutInmilliseconds = 3000)
        {
            int ret = 0;
            MPosDebug.WriteLine("ConnectionImplementation writeAsync : START");

            if (_Streamsocket == null || data == null)
            {
                MPosDebug.WriteLine("ConnectionImplementation writeAsync : Socket is null or data is null");
                MPosDebug.WriteLine("ConnectionImplementation writeAsync : END");
                return 0;
            }

            MPosDebug.WriteLine("ConnectionImplementation writeAsync : data.length =  " + data.Length + ", _CommandMode = " + _CommandMode);
            MPosDebug.WriteLine("ConnectionImplementation writeAsync : _PageModeInOut = " + _PageModeInOut + " _TransactionModeInOut = " + _TransactionModeInOut);
            if (data.Length > 0) MPosDebug.WriteLine("ConnectionImplementation writeAsync : hexa data = " + MPosByteArrayHelper.hexaString(data));

            // For example, with transaction mode on, writing 10 bytes and then 5 leaves a 15-byte
            // _DataStored and returns 10 and then 5, with nothing sent until clearBufferStored.
            if ((_TransactionModeInOut && storeData) || (_PageModeInOut && storeData))  // Trnasaction Mode start
            {
                if (_DataStored != null)
                {
                    byte[] dataToStore = new byte[_DataStored.Length + data.Length];
                    Buffer.BlockCopy(_DataStored, 0, dataToStore, 0, _DataStored.Length);
                    Buffer.BlockCopy(data, 0, dataToStore, _DataStored.Length, data.Length);
                    _DataStored = dataToStore;
                    dataToStore = null;
                }
                else
                {
                    // The caller's own array is kept here, not a copy, until a later append
                    // replaces it with a new combined array.
                    _DataStored = data;
                }
                MPosDebug.WriteLine("ConnectionImplementation writeAsync : Data size to add  (" + data.Length + ") bytes");
                MPosDebug.WriteLine("ConnectionImplementation writeAsync : stored data size to add  (" + _DataStored.Length + ") bytes");
                MPosDebug.WriteLine("ConnectionImplementation writeAsync : END", _DebugId);
                return data.Length;
            }

            try
            {
                // Each sent buffer is also written to the app's local folder as HexaDump_ plus the
                // hour and minute, such as HexaDump_1405.bin. Later writes in the same minute
                // therefore replace earlier ones. File errors are only logged and do not stop the
                // send.
                if (storeData)  // Hex-Dump
                {
                    string hexadumpFileName = "HexaDump_";

                    var tempStr = DateTime.Now.ToString("HHmm");

                    hexadumpFileName += tempStr;
                    hexadumpFileName += ".bin";

                    StorageFolder localFolder = ApplicationData.Current.LocalFolder;

                    MPosDebug.WriteLine("ConnectionImplementation writeAsync : Path = " + localFolder.Path + ", hexadumpFileName = " + hexadumpFileName);

                    StorageFile sampleFile = await localFolder.CreateFileAsync(hexadumpFileName, CreationCollisionOption.ReplaceExisting);
                    if (sampleFile != null)
                    {
                        await FileIO.WriteBytesAsync(sampleFile, data);
                    }
                }
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("ConnectionImplementation writeAsync : ex = " + ex.Message);
            }

            ret = await writeSocketAsync(deviceId, data, addBgtHeader, timeoutInmilliseconds);

            MPosDebug.WriteLine("ConnectionImplementation writeAsync : bytesWritten = " + ret);
            MPosDebug.WriteLine("ConnectionImplementation writeAsync : END", _DebugId);
            return ret;
        }

        /// <summary>
        /// Splits data into chunks of at most 1024 bytes and writes each through its own
        /// DataWriter, stopping after the first error. The result is the sum of the per-chunk
        /// counts as adjusted below. For example, 2500 bytes without framing go out as 1024, 1024
        /// and 452 and return 2500. An empty array skips the loop and returns 0.
        /// </summary>
        private async Task<int> writeSocketAsync(int deviceId, byte[] data, bool addBgtHeader, uint timeoutInmilliseconds)
        {
            MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : START");
            MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : timeoutInmilliseconds = " + timeoutInmilliseconds);

            if (_Streamsocket == null || data == null)
            {
                MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : _Streamsocket is null or data is null");
                MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : END");
                return 0;
            }

            int writtenBytes = 0;
            int bytesWrittenTotalCount = 0;
            int bytesPositionCount = 0;
            int nRestCount = data.Length;
            int mPosHeaderLength = 0;

            _WritingInProgress = true;
            while (nRestCount > 0)
            {
                byte[] partialBuffer = null;
                int partialBufferLength = 0;

                MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : nRestCount = " + nRestCount);

                if (nRestCount > 1024) partialBufferLength = 1024;
                else partialBufferLength = nRestCount;

                // bytesPositionCount advances by the adjusted written count, so the next chunk
                // starts right after the bytes counted as sent so far.
                partialBuffer = data.Skip(bytesPositionCount).Take(partialBufferLength).ToArray();

                // mpos add to header
                if (addBgtHeader && _CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
                {
                    partialBuffer = MPosByteArrayHelper.concat
                    (
                        MPosBgateCmdBuilder.getPageStartEndCmd((uint)deviceId, BgateMultiConnectionPage.START),
                        MPosBgateCmdBuilder.addMPosHeaderData((uint)deviceId, partialBuffer),
                        MPosBgateCmdBuilder.getPageStartEndCmd((uint)deviceId, BgateMultiConnectionPage.END)
                    );
                }

                if (partialBuffer != null)
                {
                    MPosDebug.WriteLine("ConnectionImplementation writeAsync : partialBuffer = " + MPosByteArrayHelper.hexaString(partialBuffer));
                }

                // The writer is detached before disposal for the same reason as the reader in
                // readSocketAsync: disposing it attached would close the socket's output stream.
                using (var writer = new DataWriter(_Streamsocket.OutputStream))
                {
                    CancellationTokenSource cts = new CancellationTokenSource();

                    cts.CancelAfter((int)timeoutInmilliseconds);

                    try
                    {
                        writer.WriteBytes(partialBuffer);
                        // StoreAsync is cancelled after timeoutInmilliseconds, and the
                        // cancellation surfaces as an exception handled by the catch below.
                        writtenBytes = (int)await writer.StoreAsync().AsTask(cts.Token);
                        await writer.FlushAsync();

                        MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : writtenBytes = " + writtenBytes);

                        // When framing was added and the whole framed chunk was stored, 22 is
                        // taken off the count before it moves the position and the total. A framed
                        // chunk that was only partly stored is counted as reported.
                        if (addBgtHeader && _CommandMode == MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT)
                        {
                            if (writtenBytes == partialBuffer.Length)
                                writtenBytes = writtenBytes - 22;
                        }
                    }
                    catch (Exception ex)
                    {
                        MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : onReadWriteErrorEvent");
                        onReadWriteErrorEvent((uint)ex.HResult, ex.Message);

                        writer.DetachStream();
                        MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : ex = " + ex.Message + ", ex.HResult = " + ex.HResult.ToString("X2"));
                        nRestCount = 0;
                        writtenBytes = 0;
                    }
                    finally
                    {
                        if (cts != null) cts.Dispose();
                    }
                    cts = null;

                    writer.DetachStream();
                }

                bytesWrittenTotalCount += writtenBytes;

                bytesPositionCount += writtenBytes;
                nRestCount -= writtenBytes;
                partialBuffer = null;
            }

            _WritingInProgress = false;

            MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : total writtenBytes = " + bytesWrittenTotalCount + ", mPosHeaderLength = " + mPosHeaderLength);

            MPosDebug.WriteLine("ConnectionImplementation writeSocketAsync : END");
            return bytesWrittenTotalCount;
        }

        /// <summary>
        /// 无通道Id情况下的等待领域
        /// </summary>
        private async Task<int> waitForDeviceIdToBeAdded(uint timeout = 1000)
        {
            if (_DeviceIdList.Count == 0)
            {
                var watch = new System.Diagnostics.Stopwatch();
                watch.Start();

                while (_DeviceIdList.Count == 0)
                {
                    await Task.Delay(10);

                    watch.Stop();
                    if (watch.ElapsedMilliseconds > timeout)
                    {
                        MPosDebug.WriteLine("ConnectionImplementation waitForDeviceIdToBeAdded : TIME-OUT", _DebugId);
                        return 0;
                    }
                    watch.Start();
                }

                watch = null;
            }

            MPosDebug.WriteLine("ConnectionImplementation waitForDeviceIdToBeAdded : Count = " + _DeviceIdList.Count, _DebugId);
            return _DeviceIdList.Count;
        }

        public int[] getAllDeviceId()
        {
            return _DeviceIdList.ToArray();
        }

        /// <summary>
        /// The list is sorted ascending when built, so First() is the lowest id. With no
        /// deviceType, the lowest id of any kind is returned. With one, only ids in that class's
        /// range count: label printer 1 to 9, printer 10 to 19, scanner 40 to 49, USB to serial 120
        /// to 129. For the list [3, 12, 41] this gives 3 with no type, 12 for a printer and -1 for
        /// USB to serial. An unlisted type or an empty list gives -1.
        /// </summary>
        public async Task<int> getLowestDeviceId(uint timeout = 1500, object deviceType = null)
        {
            MPosDebug.WriteLine("ConnectionImplementation getLowestDeviceId : START");

            if (deviceType == null)
            {
                int cnt = await waitForDeviceIdToBeAdded(timeout);
                if (cnt > 0)
                {
                    var id = _DeviceIdList.First();
                    MPosDebug.WriteLine("ConnectionImplementation getLowestDeviceId : id = " + id);
                    MPosDebug.WriteLine("ConnectionImplementation getLowestDeviceId : END");
                    return id;
                }
            }

            int devId = -1;
            int startIndex = 0;
            int endIndex = 0;
            int cnt2 = await waitForDeviceIdToBeAdded(timeout);
            if (cnt2 > 0)
            {
                if (deviceType is MPosDeviceLabelPrinterImplementation)
                {
                    startIndex = 1; endIndex = 10;
                }
                else if (deviceType is MPosDevicePrinterImplementation)
                {
                    startIndex = 10; endIndex = 20;
                }
                else if (deviceType is MPosControllerScannerImplementation)
                {
                    startIndex = 40; endIndex = 50;
                }
                else if (deviceType is MPosControllerTTYUSBImplementation)
                {
                    startIndex = 120; endIndex = 130;
                }

                var devIdList = _DeviceIdList.Where(x => x >= startIndex && x < endIndex);

                devId = devIdList.Count() > 0 ? devIdList.First() : -1;
            }
            MPosDebug.WriteLine("ConnectionImplementation getLowestDeviceId : devId = " + devId);
            MPosDebug.WriteLine("ConnectionImplementation getLowestDeviceId : END");
            return devId;
        }

        /// <summary>
        /// True only when deviceId lies within 1 to 254, a list arrives within timeout, deviceType
        /// is an instance of the class tied to that id's range, and the id is in the list. For
        /// example, id 12 with a printer object and the list [3, 12] gives true, while id 12 with a
        /// scanner object gives false.
        /// </summary>
        public async Task<bool> isAvailableDeviceId(object deviceType, uint deviceId, uint timeout = 1000)
        {
            bool ret = false;

            MPosDebug.WriteLine("ConnectionImplementation isAvailableDeviceId : START", _DebugId);
            MPosDebug.WriteLine("ConnectionImplementation isAvailableDeviceId : deviceId = " + deviceId, _DebugId);

            if (deviceId == 0 || deviceId >= 0xff)
            {
                MPosDebug.WriteLine("ConnectionImplementation isAvailableDeviceId : END", _DebugId);
                return ret;
            }

            var cnt = await waitForDeviceIdToBeAdded(timeout);
            if (cnt > 0)
            {
                if (deviceId >= 1 && deviceId <= 9)
                {
                    MPosDebug.WriteLine("ConnectionImplementation isAvailableDeviceId : Label Printer, deviceId = " + deviceId, _DebugId);
                    MPosDeviceLabelPrinterImplementation x = deviceType as MPosDeviceLabelPrinterImplementation;
                    ret = x != null && _DeviceIdList.Any(id => id == deviceId);
                    x = null;
                }
                else if (deviceId >= 10 && deviceId <= 19)
                {
                    MPosDebug.WriteLine("ConnectionImplementation isAvailableDeviceId : POS Printer, deviceId = " + deviceId, _DebugId);
                    MPosDevicePrinterImplementation x = deviceType as MPosDevicePrinterImplementation;
                    ret = x != null && _DeviceIdList.Any(id => id == deviceId);
                    x = null;
                }
                else if (deviceId >= 20 && deviceId <= 29)
                {
                }
                else if (deviceId >= 30 && deviceId <= 39)
                {
                }
                else if (deviceId >= 40 && deviceId <= 49)
                {
                    MPosDebug.WriteLine("ConnectionImplementation isAvailableDeviceId : Barcode Scanner, deviceId = " + deviceId, _DebugId);
                    MPosControllerScannerImplementation x = deviceType as MPosControllerScannerImplementation;
                    ret = x != null && _DeviceIdList.Any(id => id == deviceId);
                    x = null;
                }
                else if (deviceId >= 50 && deviceId <= 59)
                {
                }
                else if (deviceId >= 60 && deviceId <= 69)
                {
                }
                else if (deviceId >= 70 && deviceId <= 79)
                {
                }
                else if (deviceId >= 80 && deviceId <= 89)
                {
                }
                else if (deviceId >= 90 && deviceId <= 99)
                {
                }
                else if (deviceId >= 100 && deviceId <= 109)
                {
                }
                else if (deviceId >= 110 && deviceId <= 119)
                {
                }
                else if (deviceId >= 120 && deviceId <= 129)
                {
                    MPosDebug.WriteLine("ConnectionImplementation isAvailableDeviceId : USB to Serial, deviceId = " + deviceId, _DebugId);
                    MPosControllerTTYUSBImplementation x = deviceType as MPosControllerTTYUSBImplementation;
                    ret = x != null && _DeviceIdList.Any(id => id == deviceId);
                    x = null;
                }
                else if (deviceId >= 130 && deviceId <= 139)
                {
                }
            }

            MPosDebug.WriteLine("ConnectionImplementation isAvailableDeviceId : result = " + ret, _DebugId);
            MPosDebug.WriteLine("ConnectionImplementation isAvailableDeviceId : END", _DebugId);

            return ret;
        }      
        /// <summary>
        /// Plain delegate fields behind the add and remove methods below. The connected and
        /// disconnected events are raised from the connect, read and write paths, including the
        /// background read loop, so handlers run on whichever thread reaches them.
        /// </summary>
        event Action<int[]> _DevListUpdateEvent = null;

        event Action<int, byte[]> _StatusUpdateEvent = null;

        event Action<int, byte[]> _DataEvent = null;
        event Action _DisconnectedEvent = null;
        event Action _ConnectedEvent = null;

        /// <summary>
        /// 添加一排事件
        /// </summary>
        /// <param name="dataDelegate"></param>
        public void addDataReadEvent(Action<int, byte[]> dataDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation addDataReadEvent", _DebugId);
            removeDataReadEvent(dataDelegate);
            _DataEvent += dataDelegate;

            if (_DataEvent == null) MPosDebug.WriteLine("ConnectionImplementation addDataReadEvent : _DataEvent is null");
        }

        /// <summary>
        /// Removing a delegate that was never added leaves the event unchanged.
        /// </summary>
        public void removeDataReadEvent(Action<int, byte[]> dataDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation removeDataReadEvent", _DebugId);
            if (_DataEvent != null)
            {
                _DataEvent -= dataDelegate;
            }
        }

        public void removeDisconnectedEvent(Action disconnectedDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation removeDisconnectedEvent", _DebugId);
            if (_DisconnectedEvent != null) _DisconnectedEvent -= disconnectedDelegate;
        }
        public void addDisconnectedEvent(Action disconnectedDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation addDisconnectedEvent", _DebugId);
            removeDisconnectedEvent(disconnectedDelegate);
            _DisconnectedEvent += disconnectedDelegate;
        }

        /// <summary>
        /// 添加状态事件
        /// </summary>
        /// <param name="statusDelegate"></param>
        public void addStatusUpdateEvent(Action<int, byte[]> statusDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation addStatusUpdateEvent", _DebugId);
            removeStatusUpdateEvent(statusDelegate);
            _StatusUpdateEvent += statusDelegate;
        }

        /// <summary>
        /// 添加连接事件
        /// </summary>
        /// <param name="connectedDelegate"></param>
        public void addConnectedEvent(Action connectedDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation addConnectedEvent", _DebugId);
            removeConnectedEvent(connectedDelegate);
            _ConnectedEvent += connectedDelegate;
        }
        public void removeConnectedEvent(Action connectedDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation removeStatusUpdateEvent", _DebugId);
            if (_ConnectedEvent != null) _ConnectedEvent -= connectedDelegate;
        }

        public void removeStatusUpdateEvent(Action<int, byte[]> statusDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation removeStatusUpdateEvent", _DebugId);
            if (_StatusUpdateEvent != null) _StatusUpdateEvent -= statusDelegate;
        }

        public void addDeviceListUpdateEvent(Action<int[]> devListDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation addDeviceListUpdateEvent");
            removeDeviceListUpdateEvent(devListDelegate);
            _DevListUpdateEvent += devListDelegate;
        }
        public void removeDeviceListUpdateEvent(Action<int[]> devListDelegate)
        {
            MPosDebug.WriteLine("ConnectionImplementation removeDeviceListUpdateEvent");
            if (_DevListUpdateEvent != null) _DevListUpdateEvent -= devListDelegate;
        }

        /// <summary>
        /// The flag is set before handlers run, so a handler that calls isConnected already sees
        /// true.
        /// </summary>
        private void fireConnectedEvent()
        {
            _IsConnected = true;
            MPosDebug.WriteLine("ConnectionImplementation fireConnectedEvent : _IsConnected = " + _IsConnected, _DebugId);
            _ConnectedEvent?.Invoke();
        }
        /// <summary>
        /// The flag is cleared before handlers run, and dataReadTask acts on it at its next pass by
        /// closing and reconnecting.
        /// </summary>
        private void fireDisconnectedEvent()
        {
            _IsConnected = false;
            MPosDebug.WriteLine("ConnectionImplementation fireDisconnectedEvent : _IsConnected = " + _IsConnected, _DebugId);
            _DisconnectedEvent?.Invoke();
        }

        /// <summary>
        /// 处理错误
        /// </summary>
        /// <param name="exceptionResult"></param>
        /// <param name="message"></param>
        private void onReadWriteErrorEvent(uint exceptionResult, string message)
        {
            MPosDebug.WriteLine("ConnectionImplementation onReadWriteErrorEvent : message = " + message + " (0x" + exceptionResult.ToString("x2") + ")", _DebugId);
            switch (exceptionResult)
            {
                case 0x80000013:
                case 0x800703E3:
                case 0x80072745:
                    fireDisconnectedEvent();
                    break;
            }
        }
        /// <summary>
        /// Drains every byte now queued into one buffer, then routes it by the device id the parser
        /// reports. COMMAND and all other ids go to _DataEvent subscribers, while PNP_COMMAND is
        /// read as a list of device ids, one per byte. For example, a PNP payload of bytes 12, 3,
        /// 41 becomes [3, 12, 41], with duplicates kept. It replaces the whole list, which also
        /// ends any waitForDeviceIdToBeAdded poll.
        /// </summary>
        private void onNormalDataQueueUpdateEvent(int deviceId)
        {
            MPosDebug.WriteLine("ConnectionImplementation onNormalDataQueueUpdateEvent : _dataQueue.Count =" + _DataParser._dataQueue.Count, _DebugId);
            if (_DataParser._dataQueue.Count == 0) return;

            byte[] buffer = new byte[_DataParser._dataQueue.Count];
            for (var i = 0; i < buffer.Length; i++) buffer[i] = _DataParser._dataQueue.Dequeue();

            switch (deviceId)
            {
                case (int)BgateDeviceId.COMMAND:
                    MPosDebug.WriteLine("ConnectionImplementation onNormalDataQueueUpdateEvent : BgateDeviceId.COMMAND");
                    if (_DataEvent == null) MPosDebug.WriteLine("ConnectionImplementation onNormalDataQueueUpdateEvent : _DataEvent is null");
                    _DataEvent?.Invoke(deviceId, buffer);
                    break;

                case (int)BgateDeviceId.PNP_COMMAND:
                    MPosDebug.WriteLine("ConnectionImplementation onNormalDataQueueUpdateEvent : BgateDeviceId.PNP_COMMAND");
                    var deviceIdList = new List<int>();
                    foreach (var i in buffer.OrderBy(x => x).ToArray()) deviceIdList.Add(i);
                    _DeviceIdList = deviceIdList;
                    _DevListUpdateEvent?.Invoke(getAllDeviceId());
                    break;

                default:
                    MPosDebug.WriteLine("ConnectionImplementation onNormalDataQueueUpdateEvent : deviceId = " + deviceId);
                    _DataEvent?.Invoke(deviceId, buffer);
                    break;
            }
        }

        /// <summary>
        /// Delivers status in blocks of exactly 4 bytes, at most one block per call. With 6 bytes
        /// queued, subscribers get the first 4 and the other 2 stay for a later call. Fewer than 4
        /// bytes produce no event.
        /// </summary>
        private void onStatusDataQueueUpdateEvent(int deviceId)
        {
            MPosDebug.WriteLine("ConnectionImplementation onStatusDataQueueUpdateEvent : deviceId = " + deviceId + ", _statusQueue.Count =" + _DataParser._statusQueue.Count, _DebugId);
            if (_DataParser._statusQueue.Count >= 4)
            {
                byte[] buffer = new byte[4];
                for (var i = 0; i < 4; i++) buffer[i] = _DataParser._statusQueue.Dequeue();
                _StatusUpdateEvent?.Invoke(deviceId, buffer);
            }
        }

        /// <summary>
        /// 读方法
        /// </summary>
        private async Task<bool> startReadTask(MPosDeviceType deviceType)
        {
            bool isSuccess = true;

			MPosDebug.WriteLine("ConnectionImplementation startReadTask : START");
			// Any earlier loop has its token cancelled before a new loop and token are created.
			cancelAllTasks();

            byte[] pnpCmd = null;
            MPosCommandMode curCommandMode = _CommandMode;
            switch (curCommandMode)
            {
                case MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT:
                {
                        pnpCmd = MPosBgateCmdBuilder.getPnpEnableDisableCmd(true);
                        break;
                }
                default:
                {
                        switch (deviceType)
                        {
                            case MPosDeviceType.MPOS_DEVICE_PRINTER:
                            {
                                pnpCmd = MPosEscPosCmdBuilder.getSecurityCode();
                                break;
                            }
                            case MPosDeviceType.MPOS_DEVICE_LABEL_PRINTER:
                            {
                                pnpCmd = Encoding.ASCII.GetBytes("CB@\r\n");
                                break;
                            }
                            case MPosDeviceType.MPOS_DEVICE_SCANNER:
                            {
                                break;
                            }
                            case MPosDeviceType.MPOS_DEVICE_USB_TO_SERIAL:
                            {
                                break;
                            }
                        }
                    break;
                }
            }

            if (pnpCmd == null) pnpCmd = new byte[0]; // scanner, USB-serial: nothing to send, the read task still starts
            int bytesWritten = await writeAsync((int)BgateDeviceId.PNP_COMMAND, pnpCmd, false, false);

            // The check compares against the command's own length, so a partial or failed write of
            // a non-empty command makes openAsync report false.
            if (bytesWritten == pnpCmd.Length)
            {
                _StatusEventCts = new CancellationTokenSource();
                // LongRunning hints to the default scheduler that the loop should get its own
                // thread instead of a pool worker.
                _StatusEventTask = Task.Factory.StartNew(() => { dataReadTask(_StatusEventCts.Token); }, _StatusEventCts.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            } else
            {
                MPosDebug.WriteLine("ConnectionImplementation startReadTask : failed to start read-task");
                isSuccess = false;
            }

            MPosDebug.WriteLine("ConnectionImplementation startReadTask : END");
            return isSuccess;
        }

#region Read/Connectable-State Background Tasks
        private Task _StatusEventTask = null;
        private CancellationTokenSource _StatusEventCts = null;

        /// <summary>
        /// 关闭所有任务
        /// </summary>
        private void cancelAllTasks()
        {
            MPosDebug.WriteLine("ConnectionImplementation cancelAllTasks : START");
            try
            {
                if (_StatusEventCts != null) _StatusEventCts.Cancel();
                if (_StatusEventTask != null) _StatusEventTask.Wait();
            }
            catch (Exception)
            {
            }
            finally
            {
                _StatusEventCts = null;
                _StatusEventTask = null;
            }

            MPosDebug.WriteLine("ConnectionImplementation cancelAllTasks : END");
        }

        /// <summary>
        /// Runs until its token is cancelled, pausing 20 ms each pass. While connected, it performs
        /// one unbounded read whose bytes reach the parser and, through its callbacks, the
        /// subscribers. Once _IsConnected is false, it closes the socket and tries a 3-second
        /// reconnect; a failed attempt just leads to another try on the next pass. Cancellation is
        /// checked only at the top of each pass, so a read already waiting ends the loop only after
        /// it returns.
        /// </summary>
        private async void dataReadTask(CancellationToken token)
        {
			MPosDebug.WriteLine("ConnectionImplementation dataReadTask : START");

            byte[] data = null;

            Exception exception = null;

			while (true)
			{
				if (token.IsCancellationRequested)
				{
					MPosDebug.WriteLine("ConnectionImplementation dataReadTask : token.IsCancellationRequested");
					MPosDebug.WriteLine("ConnectionImplementation dataReadTask : END");
					break;
				}

				await Task.Delay(20);

				try
				{
					MPosDebug.WriteLine("ConnectionImplementation dataReadTask : _IsConnected = " + _IsConnected, _DebugId);
					if (!_IsConnected)
					{  //SOCKET CLOSED
						// closeSocket also clears _DataStored, so bytes held for page or
						// transaction mode are dropped on every reconnect.
						await closeSocket();
						int result = await connectSocketAsync(_HostAddress, _ServiceName,3);
						if (result == 0)
						{
							await Task.Delay(100);
							_ConnectedEvent?.Invoke();
						}
					} else
					{
						MPosDebug.WriteLine("ConnectionImplementation dataReadTask : readAsync-1");
						data = await this.readAsync(0);
						if (data == null)
						{
							data = null;

							MPosDebug.WriteLine("ConnectionImplementation dataReadTask : no data read");
						}
						MPosDebug.WriteLine("ConnectionImplementation dataReadTask : readAsync-2");
					}
				}
				catch (Exception ex)
				{
					// Exceptions are only logged, and the loop continues with the next pass
					// instead of ending.
					exception = ex;
					MPosDebug.WriteLine("ConnectionImplementation dataReadTask : " + exception.Message);
				}
			}

			MPosDebug.WriteLine("ConnectionImplementation dataReadTask : END");
        }

        private async void connectableStateTask(CancellationToken token)
        {
            MPosDebug.WriteLine("ConnectionImplementation connectableStateTask : START");

            while (true)
            {
                if (token.IsCancellationRequested)
                {
                    MPosDebug.WriteLine("ConnectionImplementation connectableStateTask : token.IsCancellationRequested");
                    MPosDebug.WriteLine("ConnectionImplementation connectableStateTask : END");
                    break;
                }

                switch (_ConnectionType)
                {
                    case MPosInterfaceType.MPOS_INTERFACE_WIFI:
                    case MPosInterfaceType.MPOS_INTERFACE_ETHERNET:
                        break;

                    default:
                        MPosDebug.WriteLine("ConnectionImplementation connectableStateTask : END");
                        return;
                }

                if (!_IsConnected)
                    continue;

                if (_WritingInProgress) continue;

                await Task.Delay(500);

                try
                {
                    using (var streamsocket = new StreamSocket())
                    {
                        using (var cts = new CancellationTokenSource())
                        {
                            cts.CancelAfter(2500);

                            MPosDebug.WriteLine("ConnectionImplementation connectableStateTask : ConnectAsync-1, _HostAddress = " + _HostAddress);
                            await streamsocket.ConnectAsync(new HostName(_HostAddress), "80", SocketProtectionLevel.PlainSocket).AsTask(cts.Token);
                            MPosDebug.WriteLine("ConnectionImplementation connectableStateTask : ConnectAsync-2");

                            streamsocket.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MPosDebug.WriteLine("ConnectionImplementation connectableStateTask : message = " + ex.Message + " (0x" + ex.HResult.ToString("x2") + ")", _DebugId);
                    if (_Streamsocket != null)
                    {
                        uint hResult = (uint)ex.HResult;
                        if (hResult != 0x8007274D) {
                            MPosDebug.WriteLine("ConnectionImplementation connectableStateTask : _streamsocket Dispose", _DebugId);
                            _Streamsocket.Dispose();
                        }
                    }
                }
            }
        }

#endregion

#region Transaction Mode 
        /// <summary>
        /// Appends data to _DataStored when both exist, and otherwise replaces the buffer with data
        /// as given. Unlike writeAsync, it does not check page or transaction mode before storing.
        /// </summary>
        public void setBufferStored(byte[] data, bool addHeader = true)
        {
            if (_DataStored != null)
            {
                MPosDebug.WriteLine("setBufferStored : old buffer size = " + _DataStored.Length, _DebugId);
            }

            if (data != null)
            {
                MPosDebug.WriteLine("setBufferStored : buffer size to add= " + data.Length, _DebugId);
            }

            if (_DataStored != null && data != null)
            {
                var temp = new byte[_DataStored.Length + data.Length];
                System.Buffer.BlockCopy(_DataStored, 0, temp, 0, _DataStored.Length);
                System.Buffer.BlockCopy(data, 0, temp, _DataStored.Length, data.Length);

                _DataStored = temp;
            }
            else
            {
                _DataStored = data;
            }

            MPosDebug.WriteLine("setBufferStored : current buffer size = " + _DataStored.Length, _DebugId);
        }

        /// <summary>
        /// Returns the held array itself, so changes the caller makes to it change what
        /// clearBufferStored later sends.
        /// </summary>
        public byte[] getBufferStored()
        {
            return _DataStored;
        }

        /// <summary>
        /// Sends the held bytes through writeAsync with storeData and framing on. It returns 0 when
        /// writeAsync reports the full length and 0x3E8 (1000) otherwise, and returns 0 when
        /// nothing was held. The buffer is emptied in every case, including a failed send. Page and
        /// transaction mode must be off before this call; while either is on, writeAsync appends
        /// the buffer to itself instead of sending it.
        /// </summary>
        public async Task<int> clearBufferStored(int deviceId)
        {
            int ret = 0;
            MPosDebug.WriteLine("MPosConnectionImplementation clearBufferStored : START", _DebugId);

            if (_DataStored != null)
            {
                int writtenBytes = await writeAsync(deviceId, _DataStored, true, true);
                ret = (writtenBytes == _DataStored.Length) ? 0 : 0x3E8;

                MPosDebug.WriteLine("MPosConnectionImplementation clearBufferStored : _DataStored = " + _DataStored.Length + ", writtenBytes = " + writtenBytes, _DebugId);
            }

            _DataStored = null;

            MPosDebug.WriteLine("MPosConnectionImplementation clearBufferStored : END", _DebugId);

            return ret;
        }
#endregion

    }
}
