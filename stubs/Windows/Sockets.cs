// Stand-in for the Windows Runtime API: Windows.Networking.Sockets (StreamSocket, DatagramSocket) over System.Net.Sockets.
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Networking.Connectivity;
using Windows.Storage.Streams;

namespace Windows.Networking.Sockets
{
    /// <summary>
    /// Only PlainSocket exists here; Windows also has Ssl and several TLS and Bluetooth levels.
    /// </summary>
    public enum SocketProtectionLevel { PlainSocket = 0 }

    /// <summary>Turns .NET socket failures into exceptions carrying the Windows HResults.</summary>
    internal static class SocketErrors
    {
        public const int Closed = unchecked((int)0x80000013); // RO_E_CLOSED

        public static async Task<T> Run<T>(Func<Task<T>> op, CancellationToken token)
        {
            try { return await op(); }
            catch (OperationCanceledException) when (token.IsCancellationRequested) { throw new TaskCanceledException("The operation was canceled.", null, token); }
            catch (SocketException ex) when (ex.SocketErrorCode == SocketError.OperationAborted && token.IsCancellationRequested) { throw new TaskCanceledException("The operation was canceled.", ex, token); }
            catch (SocketException ex) { throw new COMException(ex.Message, HResultOf(ex.SocketErrorCode)); }
            catch (ObjectDisposedException ex) { throw new COMException(ex.Message, Closed); }
        }

        static int HResultOf(SocketError error) => error switch
        {
            SocketError.ConnectionAborted => unchecked((int)0x80072745),
            SocketError.ConnectionReset => unchecked((int)0x80072746),
            SocketError.ConnectionRefused => unchecked((int)0x8007274D),
            SocketError.OperationAborted => unchecked((int)0x800703E3),
            SocketError.HostUnreachable => unchecked((int)0x80072751),
            SocketError.NetworkUnreachable => unchecked((int)0x80072743),
            SocketError.TimedOut => unchecked((int)0x8007274C),
            SocketError.HostNotFound => unchecked((int)0x80072AF9),
            _ => unchecked((int)0x80070000) | ((int)error & 0xFFFF),
        };

        public static COMException ClosedError() => new COMException("The object has been closed.", Closed);
    }

    public sealed class StreamSocketControl
    {
        internal Socket Socket;
        uint outbound;

        public uint OutboundBufferSizeInBytes
        {
            get => outbound;
            set { outbound = value; if (Socket != null) Socket.SendBufferSize = (int)value; }
        }

        /// <summary>
        /// This property is read-only here and reports the .NET socket's flag, which is false
        /// before a connect and false by default. Windows lets NoDelay be set and defaults it to
        /// true.
        /// </summary>
        public bool NoDelay => Socket?.NoDelay ?? false;

        internal void Apply(Socket socket)
        {
            Socket = socket;
            if (outbound > 0) socket.SendBufferSize = (int)outbound;
        }
    }

    public sealed class StreamSocketInformation
    {
        readonly StreamSocket owner;
        internal HostName Remote;
        internal string RemoteService = "";
        internal StreamSocketInformation(StreamSocket owner) { this.owner = owner; }
        IPEndPoint LocalEnd => owner.Socket?.LocalEndPoint as IPEndPoint;
        IPEndPoint RemoteEnd => owner.Socket?.RemoteEndPoint as IPEndPoint;

        public HostName LocalAddress => LocalEnd == null ? null : new HostName(LocalEnd.Address.ToString());
        public string LocalPort => LocalEnd?.Port.ToString() ?? "";
        public HostName RemoteHostName => Remote;
        public HostName RemoteAddress => RemoteEnd == null ? null : new HostName(RemoteEnd.Address.ToString());
        public string RemotePort => RemoteEnd?.Port.ToString() ?? "";
        public string RemoteServiceName => RemoteService;
    }

    /// <summary>A TCP client socket. A Bluetooth address (of a paired device in WINRT_BLUETOOTH_DEVICES) connects over TCP to the address the setting gives.</summary>
    public sealed class StreamSocket : IDisposable
    {
        volatile bool disposed;
        internal Socket Socket;

        public StreamSocket()
        {
            Control = new StreamSocketControl();
            Information = new StreamSocketInformation(this);
            InputStream = new SocketInput(this);
            OutputStream = new SocketOutput(this);
        }

        public StreamSocketControl Control { get; }
        public StreamSocketInformation Information { get; }
        public IInputStream InputStream { get; }
        public IOutputStream OutputStream { get; }

        /// <summary>
        /// protectionLevel is ignored, so the connection is plain TCP even for Ssl, which Windows
        /// would secure with TLS.
        /// </summary>
        public IAsyncAction ConnectAsync(HostName remoteHostName, string remoteServiceName, SocketProtectionLevel protectionLevel) => ConnectAsync(remoteHostName, remoteServiceName);

        public IAsyncAction ConnectAsync(HostName remoteHostName, string remoteServiceName) => TaskAsyncAction.Start(ct => SocketErrors.Run(async () =>
        {
            if (disposed) throw SocketErrors.ClosedError();
            string host = remoteHostName.RawName, port = remoteServiceName;
            if (remoteHostName.Type == HostNameType.Bluetooth)
            {
                var device = BluetoothSettings.FindByMac(host) ?? throw new SocketException((int)SocketError.HostUnreachable);
                host = device.TcpHost;
                port = device.TcpPort;
            }
            IPAddress[] addresses = IPAddress.TryParse(host, out var ip) ? new[] { ip } : await Dns.GetHostAddressesAsync(host, ct);
            Exception last = new SocketException((int)SocketError.HostNotFound);
            foreach (var address in addresses)
            {
                var socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    Control.Apply(socket);
                    await socket.ConnectAsync(new IPEndPoint(address, int.Parse(port)), ct);
                    Socket = socket;
                    Information.Remote = remoteHostName;
                    Information.RemoteService = remoteServiceName;
                    if (disposed) { socket.Dispose(); throw SocketErrors.ClosedError(); }
                    return true;
                }
                catch (SocketException ex) { socket.Dispose(); last = ex; }
                catch { socket.Dispose(); throw; }
            }
            throw last;
        }, ct));

        internal Socket Connected => disposed ? throw SocketErrors.ClosedError() : Socket ?? throw new COMException("The socket is not connected.", unchecked((int)0x80072749));

        public void Dispose()
        {
            disposed = true;
            Socket?.Dispose();
        }

        sealed class SocketInput : IInputStream, IByteSource
        {
            readonly StreamSocket owner;
            public SocketInput(StreamSocket owner) { this.owner = owner; }
            public Task<int> ReadAsync(Memory<byte> buffer, CancellationToken token)
                => SocketErrors.Run(async () => await owner.Connected.ReceiveAsync(buffer, SocketFlags.None, token), token);
            public void Dispose() => owner.Dispose();
        }

        sealed class SocketOutput : IOutputStream, IByteSink
        {
            readonly StreamSocket owner;
            public SocketOutput(StreamSocket owner) { this.owner = owner; }
            public Task<int> WriteAsync(ReadOnlyMemory<byte> data, CancellationToken token) => SocketErrors.Run(async () =>
            {
                var socket = owner.Connected;
                int sent = 0;
                while (sent < data.Length) sent += await socket.SendAsync(data.Slice(sent), SocketFlags.None, token);
                return sent;
            }, token);
            public IAsyncOperation<bool> FlushAsync() => TaskAsyncOperation<bool>.FromResult(true);
            public void Dispose() => owner.Dispose();
        }
    }

    /// <summary>
    /// Only GetDataReader is offered; Windows' event args also give RemoteAddress, RemotePort,
    /// LocalAddress and GetDataStream.
    /// </summary>
    public sealed class DatagramSocketMessageReceivedEventArgs
    {
        readonly DataReader reader;
        internal DatagramSocketMessageReceivedEventArgs(byte[] datagram) { reader = new DataReader(datagram); }
        /// <summary>The same reader, preloaded with the datagram, on every call.</summary>
        public DataReader GetDataReader() => reader;
    }

    /// <summary>A UDP socket (SO_REUSEADDR, SO_BROADCAST). A datagram for 255.255.255.255 goes to setting WINRT_BROADCAST_ADDRESS (default 127.0.0.1).</summary>
    public sealed class DatagramSocket : IDisposable
    {
        readonly Socket socket;
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        volatile bool disposed;

        public DatagramSocket()
        {
            // The socket is IPv4 only, while Windows' DatagramSocket also works over IPv6.
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
        }

        public event TypedEventHandler<DatagramSocket, DatagramSocketMessageReceivedEventArgs> MessageReceived;

        public IAsyncAction BindServiceNameAsync(string localServiceName) => BindServiceNameAsync(localServiceName, null);

        /// <summary>
        /// adapter is ignored, and the socket binds to every local IPv4 address. localServiceName
        /// must parse as a number, so the empty name that makes Windows pick a free port fails with
        /// FormatException here.
        /// </summary>
        public IAsyncAction BindServiceNameAsync(string localServiceName, NetworkAdapter adapter) => TaskAsyncAction.Start(ct => SocketErrors.Run(() =>
        {
            if (disposed) throw SocketErrors.ClosedError();
            socket.Bind(new IPEndPoint(IPAddress.Any, int.Parse(localServiceName)));
            _ = Task.Run(ReceiveLoop);
            return Task.FromResult(true);
        }, ct));

        async Task ReceiveLoop()
        {
            var buffer = new byte[65536];
            while (!disposed)
            {
                int n;
                try
                {
                    var result = await socket.ReceiveFromAsync(buffer, SocketFlags.None, new IPEndPoint(IPAddress.Any, 0), stop.Token);
                    n = result.ReceivedBytes;
                }
                catch (Exception) when (disposed) { return; }
                catch (SocketException) { continue; }
                try { MessageReceived?.Invoke(this, new DatagramSocketMessageReceivedEventArgs(buffer.AsSpan(0, n).ToArray())); }
                catch (Exception) { }
            }
        }

        public IAsyncOperation<IOutputStream> GetOutputStreamAsync(HostName remoteHostName, string remoteServiceName) => TaskAsyncOperation<IOutputStream>.Start(async ct =>
        {
            string host = remoteHostName.RawName;
            if (host == "255.255.255.255")
            {
                host = Environment.GetEnvironmentVariable("WINRT_BROADCAST_ADDRESS");
                if (string.IsNullOrEmpty(host)) host = "127.0.0.1";
            }
            IPAddress address = IPAddress.TryParse(host, out var ip) ? ip : Array.Find(await Dns.GetHostAddressesAsync(host, ct), a => a.AddressFamily == AddressFamily.InterNetwork);
            return new DatagramOutput(this, new IPEndPoint(address, int.Parse(remoteServiceName)));
        });

        public void Dispose()
        {
            disposed = true;
            stop.Cancel();
            socket.Dispose();
        }

        /// <summary>Each write is one datagram sent from the bound socket, so replies come back to MessageReceived.</summary>
        sealed class DatagramOutput : IOutputStream, IByteSink
        {
            readonly DatagramSocket owner;
            readonly IPEndPoint remote;
            public DatagramOutput(DatagramSocket owner, IPEndPoint remote) { this.owner = owner; this.remote = remote; }
            public Task<int> WriteAsync(ReadOnlyMemory<byte> data, CancellationToken token)
                => SocketErrors.Run(async () => owner.disposed ? throw SocketErrors.ClosedError() : await owner.socket.SendToAsync(data, SocketFlags.None, remote, token), token);
            public IAsyncOperation<bool> FlushAsync() => TaskAsyncOperation<bool>.FromResult(true);
            public void Dispose() { }
        }
    }
}
