// Stand-in for the device hardware. It plays, on loopback TCP and UDP, what a real receipt printer,
// label printer, barcode scanner, USB-to-serial port and Bgate multi-device hub would do, written
// from what the code in src/ sends and parses. It is not part of the product.
//
// Recording (for tests): every payload byte a device receives is kept per device id, page frames,
// read-mode frames and PnP frames stripped. Bgate data frames record under their frame id, config
// commands (channel 0) under 0, and everything received on a bypass (raw, unframed) connection
// under BypassId (-1).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PrinterStandIn;

public sealed class DeviceStandIn : IDisposable
{
    /// <summary>Device id under which bytes of bypass (raw) connections are recorded.</summary>
    public const int BypassId = -1;

    static readonly byte[] Bxl = { 0x42, 0x58, 0x4C };

    readonly int _requestedPort;
    readonly int _findPort;
    readonly int _wifiFindPort;
    readonly object _lock = new object();           // connections and device state
    readonly object _recLock = new object();        // the record
    readonly List<Conn> _conns = new List<Conn>();
    readonly Dictionary<int, MemoryStream> _received = new Dictionary<int, MemoryStream>();
    readonly Dictionary<int, int> _readModes = new Dictionary<int, int>();
    readonly Dictionary<int, byte[]> _serial = new Dictionary<int, byte[]>();
    readonly Dictionary<int, List<string>> _custom = new Dictionary<int, List<string>>();
    byte[] _attached = { 10, 1, 40, 120 };
    byte[] _status = { 0x10, 0x00, 0x00, 0x0F };
    TcpListener _listener;
    UdpClient _findUdp;
    UdpClient _wifiUdp;
    CancellationTokenSource _cts;
    int _connCounter;

    /// <param name="port">TCP port on 127.0.0.1; 0 picks a free one (see <see cref="Port"/>).</param>
    /// <param name="findPort">UDP port answering "FIND" (Ethernet discovery); 0 or less: off.</param>
    /// <param name="wifiFindPort">UDP port answering "__[I_F]__[PRT_REG]" (Wi-Fi discovery); 0 or less: off.</param>
    public DeviceStandIn(int port = 0, int findPort = 48781, int wifiFindPort = 3337)
    {
        _requestedPort = port;
        _findPort = findPort;
        _wifiFindPort = wifiFindPort;
    }

    /// <summary>The TCP port listened on (known after Start).</summary>
    public int Port { get; private set; }
    /// <summary>The UDP ports actually answering discovery (0 when off or not bound).</summary>
    public int FindPort { get; private set; }
    public int WifiFindPort { get; private set; }
    /// <summary>Where every frame received and every reply sent is written; null: nowhere.</summary>
    public TextWriter Log { get; set; }

    // What the devices answer.
    public string PrinterModel { get; set; } = "SRP-350III";      // GS I C and GS I B
    public string PrinterFirmware { get; set; } = "V1.01a";       // GS I A
    public string CodePageName { get; set; } = "WPC1252";         // GS I E
    public byte BatteryState { get; set; } = 0x30;                // GS I b -> 37 45 s 00
    public byte PrinterStatusByte { get; set; } = 0x12;           // DLE EOT n
    public string LabelModel { get; set; } = "SLP-DX420";         // CB@^PI0
    public string LabelFirmware { get; set; } = "V1.00a";         // CB@^PI2
    public byte[] LabelStatus { get; set; } = { 0x00, 0x00 };     // ^cp
    public string SerialNumber { get; set; } = "BGT0000001";      // config 0x18

    /// <summary>The ASB status sent on ASB enable and by SendStatus.</summary>
    public byte[] Status { get { lock (_lock) return (byte[])_status.Clone(); } }
    /// <summary>The device ids the hub reports on PnP enable.</summary>
    public byte[] AttachedDevices { get { lock (_lock) return (byte[])_attached.Clone(); } }
    public int ConnectionCount { get { lock (_lock) return _conns.Count; } }

    public void Start()
    {
        if (_cts != null) throw new InvalidOperationException("already started");
        _cts = new CancellationTokenSource();
        _listener = new TcpListener(IPAddress.Loopback, _requestedPort);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        _ = Task.Run(() => AcceptLoop(_cts.Token));
        _findUdp = OpenUdp(_findPort);
        FindPort = _findUdp != null ? _findPort : 0;
        _wifiUdp = OpenUdp(_wifiFindPort);
        WifiFindPort = _wifiUdp != null ? _wifiFindPort : 0;
    }

    public void Stop()
    {
        var cts = _cts;
        if (cts == null) return;
        cts.Cancel();
        try { _listener?.Stop(); } catch { }
        _findUdp?.Dispose();
        _wifiUdp?.Dispose();
        Conn[] conns;
        lock (_lock) { conns = _conns.ToArray(); _conns.Clear(); }
        foreach (var c in conns) c.Client.Dispose();
        _findUdp = _wifiUdp = null;
        _listener = null;
        _cts = null;
    }

    public void Dispose() => Stop();

    // ---------------------------------------------------------------- record

    /// <summary>All payload bytes device <paramref name="deviceId"/> received so far.</summary>
    public byte[] Received(int deviceId)
    {
        lock (_recLock) return _received.TryGetValue(deviceId, out var ms) ? ms.ToArray() : Array.Empty<byte>();
    }

    public void ClearReceived()
    {
        lock (_recLock) _received.Clear();
    }

    /// <summary>Waits until device <paramref name="deviceId"/> has received <paramref name="pattern"/>.</summary>
    public bool WaitFor(int deviceId, byte[] pattern, TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        lock (_recLock)
        {
            while (true)
            {
                if (IndexOf(Received(deviceId), pattern, 0) >= 0) return true;
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return false;
                Monitor.Wait(_recLock, left);
            }
        }
    }

    public Task<bool> WaitForAsync(int deviceId, byte[] pattern, TimeSpan timeout)
        => Task.Factory.StartNew(() => WaitFor(deviceId, pattern, timeout), TaskCreationOptions.LongRunning);

    /// <summary>Last read mode set for a device (0 once, 1 auto-enable, 2 auto-disable), -1 if none.</summary>
    public int ReadMode(int deviceId)
    {
        lock (_lock) return _readModes.TryGetValue(deviceId, out var m) ? m : -1;
    }

    // ---------------------------------------------------------------- pushes

    /// <summary>Sends <paramref name="data"/> (ASCII) as scanner data, framed for <paramref name="deviceId"/>,
    /// to every Bgate connection. Returns the number of connections it went to.</summary>
    public int SendScannerData(string data, int deviceId = 40)
    {
        if (string.IsNullOrEmpty(data)) return 0;
        var bytes = Encoding.ASCII.GetBytes(data);
        int n = 0;
        foreach (var c in Snapshot())
            if (c.Mode == Mode.Bgate) { SendFrame(c, deviceId, bytes); n++; }
        return n;
    }

    /// <summary>Sets the ASB status and sends it to every connection that enabled ASB
    /// (framed for <paramref name="deviceId"/> in Bgate mode, raw in bypass). Returns the number of connections.</summary>
    public int SendStatus(byte[] asb, int deviceId = 10)
    {
        if (asb == null || asb.Length != 4) throw new ArgumentException("an ASB status is 4 bytes", nameof(asb));
        lock (_lock) _status = (byte[])asb.Clone();
        int n = 0;
        foreach (var c in Snapshot())
        {
            if (c.Mode == Mode.Bypass && c.AsbOn.Contains(BypassId)) { SendRaw(c, asb); n++; }
            else if (c.Mode == Mode.Bgate && c.AsbOn.Contains(deviceId)) { SendFrame(c, deviceId, asb); n++; }
        }
        return n;
    }

    /// <summary>Changes the attached device ids and sends the new list to every Bgate connection that
    /// enabled PnP (an empty list is kept but not sent: the host cannot take a zero-length frame).</summary>
    public int SetAttachedDevices(params byte[] ids)
    {
        lock (_lock) _attached = (byte[])(ids ?? Array.Empty<byte>()).Clone();
        int n = 0;
        foreach (var c in Snapshot())
            if (c.Mode == Mode.Bgate && c.Pnp) { SendFrame(c, 255, AttachedDevices); n++; }
        return n;
    }

    // ---------------------------------------------------------------- TCP

    enum Mode { Unknown, Bgate, Bypass }

    sealed class Conn
    {
        public TcpClient Client;
        public NetworkStream Stream;
        public int Number;
        public Mode Mode;
        public bool Pnp;
        public readonly object WriteLock = new object();
        public readonly List<byte> Buf = new List<byte>();
        public readonly Dictionary<int, byte[]> Tails = new Dictionary<int, byte[]>();
        public readonly HashSet<int> AsbOn = new HashSet<int>();
    }

    Conn[] Snapshot() { lock (_lock) return _conns.ToArray(); }

    async Task AcceptLoop(CancellationToken ct)
    {
        var listener = _listener;
        while (!ct.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(ct); }
            catch { return; }
            client.NoDelay = true;
            var c = new Conn { Client = client, Stream = client.GetStream(), Number = Interlocked.Increment(ref _connCounter) };
            lock (_lock) _conns.Add(c);
            Write($"[conn {c.Number}] connected from {client.Client.RemoteEndPoint}");
            _ = Task.Run(() => ReadLoop(c, ct));
        }
    }

    async Task ReadLoop(Conn c, CancellationToken ct)
    {
        var buffer = new byte[8192];
        try
        {
            while (true)
            {
                int n = await c.Stream.ReadAsync(buffer, ct);
                if (n <= 0) break;
                c.Buf.AddRange(new ArraySegment<byte>(buffer, 0, n));
                Process(c);
            }
        }
        catch (Exception ex) when (ex is IOException || ex is OperationCanceledException || ex is ObjectDisposedException || ex is SocketException) { }
        catch (Exception ex) { Write($"[conn {c.Number}] error: {ex}"); }
        lock (_lock) _conns.Remove(c);
        c.Client.Dispose();
        Write($"[conn {c.Number}] closed");
    }

    void Process(Conn c)
    {
        var buf = c.Buf;
        if (c.Mode == Mode.Unknown)
        {
            int n = Math.Min(3, buf.Count);
            for (int i = 0; i < n; i++)
                if (buf[i] != Bxl[i]) { c.Mode = Mode.Bypass; break; }
            if (c.Mode == Mode.Unknown)
            {
                if (n < 3) return;
                c.Mode = Mode.Bgate;
            }
            Write($"[conn {c.Number}] mode: {(c.Mode == Mode.Bgate ? "Bgate (framed)" : "bypass (raw)")}");
        }

        if (c.Mode == Mode.Bypass)
        {
            var data = buf.ToArray();
            buf.Clear();
            Write($"[conn {c.Number}] raw {Dump(data)}");
            Record(BypassId, data);
            HandleDeviceData(c, BypassId, data);
            return;
        }

        while (buf.Count >= 3)
        {
            if (buf[0] != Bxl[0] || buf[1] != Bxl[1] || buf[2] != Bxl[2])
            {
                var all = buf.ToArray();
                int next = IndexOf(all, Bxl, 1);
                int skip = next >= 0 ? next : all.Length - 2;
                Write($"[conn {c.Number}] unframed bytes skipped {Dump(all.AsSpan(0, skip).ToArray())}");
                buf.RemoveRange(0, skip);
                continue;
            }
            if (buf.Count < 6) return;
            int len = buf[4] * 256 + buf[5];
            if (buf.Count < 6 + len) return;
            int id = buf[3];
            var payload = buf.GetRange(6, len).ToArray();
            buf.RemoveRange(0, 6 + len);
            HandleFrame(c, id, payload, 0);
        }
    }

    // Splits data into whole frames; false unless the frames cover it exactly.
    static bool TrySplit(byte[] data, out List<(int id, byte[] payload)> frames)
    {
        frames = new List<(int, byte[])>();
        int p = 0;
        while (p < data.Length)
        {
            if (data.Length - p < 6 || data[p] != Bxl[0] || data[p + 1] != Bxl[1] || data[p + 2] != Bxl[2]) return false;
            int len = data[p + 4] * 256 + data[p + 5];
            if (data.Length - p - 6 < len) return false;
            frames.Add((data[p + 3], data.AsSpan(p + 6, len).ToArray()));
            p += 6 + len;
        }
        return frames.Count > 0;
    }

    void HandleFrame(Conn c, int id, byte[] payload, int depth)
    {
        string pre = $"[conn {c.Number}]{new string(' ', depth * 2)}";
        if (payload.Length >= 6 && payload[0] == Bxl[0] && payload[1] == Bxl[1] && payload[2] == Bxl[2]
            && TrySplit(payload, out var inner))
        {
            Write($"{pre} id {id} len {payload.Length}: nested frames");
            foreach (var (fid, fp) in inner) HandleFrame(c, fid, fp, depth + 1);
            return;
        }

        if (id == 255)
        {
            Write($"{pre} id 255 (PnP) {Dump(payload)}");
            if (payload.Length == 1 && payload[0] == 1)
            {
                c.Pnp = true;
                var ids = AttachedDevices;
                if (ids.Length > 0) SendFrame(c, 255, ids);
            }
            else if (payload.Length == 1 && payload[0] == 0) c.Pnp = false;
            return;
        }

        if (id == 0)
        {
            if (payload.Length == 2 && (payload[0] == 0x70 || payload[0] == 0x71))
            {
                Write($"{pre} id 0 page {(payload[0] == 0x70 ? "start" : "end")} for id {payload[1]}");
                return;
            }
            if (payload.Length == 3 && payload[0] == 0x72)
            {
                lock (_lock) _readModes[payload[1]] = payload[2];
                Write($"{pre} id 0 read mode {payload[2]} for id {payload[1]}");
                return;
            }
            Write($"{pre} id 0 (config) {Dump(payload)}");
            Record(0, payload);
            if (payload.Length > 0) HandleConfig(c, payload);
            return;
        }

        Write($"{pre} id {id} ({Kind(id)}) {Dump(payload)}");
        Record(id, payload);
        HandleDeviceData(c, id, payload);
    }

    static string Kind(int id) =>
        id >= 1 && id <= 9 ? "label" : id >= 10 && id <= 19 ? "printer" : id >= 40 && id <= 49 ? "scanner"
        : id >= 120 && id <= 129 ? "usb-serial" : "other";

    // ---------------------------------------------------------------- devices

    void HandleDeviceData(Conn c, int id, byte[] data)
    {
        if (id >= 120 && id <= 129)
        {
            if (data.Length > 0) SendFrame(c, id, data);   // serial loopback: echo
            return;
        }
        bool printer = id == BypassId || (id >= 10 && id <= 19);
        bool label = id == BypassId || (id >= 1 && id <= 9);
        if (!printer && !label) return;

        // Scan for queries; a few trailing bytes are kept so a query split over reads is still seen.
        c.Tails.TryGetValue(id, out var tail);
        var buf = tail == null ? data : tail.Concat(data).ToArray();
        var reply = new MemoryStream();
        bool asb = false;
        int i = 0, consumed = 0;
        while (i < buf.Length)
        {
            int m = 0;
            if (printer) m = MatchPrinter(c, id, buf, i, reply, ref asb);
            if (m == 0 && label) m = MatchLabel(buf, i, reply);
            if (m > 0) { i += m; consumed = i; } else i++;
        }
        int keep = Math.Max(consumed, buf.Length - 6);
        c.Tails[id] = buf.AsSpan(keep).ToArray();

        if (asb) SendTo(c, id, Status);
        if (reply.Length > 0) SendTo(c, id, reply.ToArray());
    }

    int MatchPrinter(Conn c, int id, byte[] b, int i, MemoryStream reply, ref bool asb)
    {
        if (i + 2 >= b.Length) return 0;
        byte n = b[i + 2];
        if (b[i] == 0x1D && b[i + 1] == 0x61)                       // GS a n: ASB enable/disable
        {
            if (n != 0) { c.AsbOn.Add(id); asb = true; } else c.AsbOn.Remove(id);
            return 3;
        }
        if (b[i] == 0x1D && b[i + 1] == 0x49)                       // GS I n: printer information
        {
            switch (n)
            {
                case 0x42: case 0x43: Put(reply, PrinterModel, 0x00); return 3;
                case 0x41: Put(reply, PrinterFirmware, 0x00); return 3;
                case 0x45: Put(reply, CodePageName, 0x00); return 3;
                case 0x62:
                    // 37 45 s 00, then 0A: without a byte after it, "30 00" would be held by the host's
                    // ASB recogniser (30 and 00 are ASB-looking) and the 4-byte read would fail.
                    reply.Write(new byte[] { 0x37, 0x45, BatteryState, 0x00, 0x0A });
                    return 3;
                default: return 0;
            }
        }
        if (b[i] == 0x10 && b[i + 1] == 0x04 && n >= 1 && n <= 4)  // DLE EOT n: real-time status
        {
            // Real ESC/POS printers answer DLE EOT with a different status byte for each n from 1
            // to 4. This stub sends the same PrinterStatusByte for all four.
            reply.WriteByte(PrinterStatusByte);
            return 3;
        }
        return 0;
    }

    int MatchLabel(byte[] b, int i, MemoryStream reply)
    {
        // Only the CB@-prefixed query is answered; the trailing ^PI02 / ^PI0 of the same write is not.
        if (StartsAt(b, i, "CB@^PI0")) { Put(reply, LabelModel, 0x0D, 0x0A); return 7; }
        if (StartsAt(b, i, "CB@^PI2")) { Put(reply, LabelFirmware, 0x0D, 0x0A); return 7; }
        if (StartsAt(b, i, "^cp")) { reply.Write(LabelStatus); return 3; }
        return 0;
    }

    void HandleConfig(Conn c, byte[] p)
    {
        int dev = p.Length > 1 ? p[1] : 0;
        switch (p[0])
        {
            case 0x44: // 'D' usb id list
                SendFrame(c, 0, Concat(new byte[] { 0x44 }, AttachedDevices));
                break;
            case 0x0C: // serial config write: dev baud data stop parity [flow]
                if (p.Length >= 6)
                    lock (_lock)
                    {
                        var s = SerialOf(dev);
                        Array.Copy(p, 2, s, 0, Math.Min(5, p.Length - 2));
                    }
                break;
            case 0x03: // serial config read
            {
                byte[] s; lock (_lock) s = (byte[])SerialOf(dev).Clone();
                SendFrame(c, 0, new byte[] { 0x03, (byte)dev, s[0], s[1], s[2], s[3] });
                break;
            }
            case 0x0D: // serial configuration read (with flow control)
            {
                byte[] s; lock (_lock) s = (byte[])SerialOf(dev).Clone();
                SendFrame(c, 0, new byte[] { 0x0D, (byte)dev, s[0], s[1], s[2], s[3], s[4] });
                break;
            }
            case 0x18: // Bgate serial number
                SendFrame(c, 0, Concat(new byte[] { 0x18 }, Encoding.ASCII.GetBytes(SerialNumber)));
                break;
            case 0x45: // 'E' usb device
                SendFrame(c, 0, Concat(new byte[] { 0x45 }, Encoding.ASCII.GetBytes(UsbDeviceName(dev))));
                break;
            case 0x40: // '@' custom devices of a type
            {
                string list; lock (_lock) list = string.Join(",", CustomOf(dev));
                SendFrame(c, 0, Concat(new byte[] { 0x40 }, Encoding.ASCII.GetBytes(list)));
                break;
            }
            case 0x41: // 'A' add custom device: type vidHi vidLo pidHi pidLo
            case 0x42: // 'B' delete custom device
                if (p.Length >= 6)
                {
                    string entry = $"{p[2] * 256 + p[3]}:{p[4] * 256 + p[5]}";
                    lock (_lock)
                    {
                        var list = CustomOf(dev);
                        if (p[0] == 0x41) { if (!list.Contains(entry)) list.Add(entry); }
                        else list.Remove(entry);
                    }
                }
                break;
            case 0x43: // 'C' re-init a custom device type
                lock (_lock) CustomOf(dev).Clear();
                break;
        }
    }

    // baud, data, stop, parity, flow; default 3 (9600), 1 (8 bits), 0, 0, 0
    byte[] SerialOf(int dev)
    {
        if (!_serial.TryGetValue(dev, out var s)) _serial[dev] = s = new byte[] { 3, 1, 0, 0, 0 };
        return s;
    }

    List<string> CustomOf(int type)
    {
        if (!_custom.TryGetValue(type, out var l)) _custom[type] = l = new List<string>();
        return l;
    }

    static string UsbDeviceName(int dev) =>
        dev >= 1 && dev <= 9 ? "LABEL PRINTER" : dev >= 10 && dev <= 19 ? "PRINTER"
        : dev >= 40 && dev <= 49 ? "SCANNER" : dev >= 120 && dev <= 129 ? "USB-SERIAL" : "NONE";

    // ---------------------------------------------------------------- sending

    void SendTo(Conn c, int id, byte[] data)
    {
        if (id == BypassId) SendRaw(c, data); else SendFrame(c, id, data);
    }

    // One frame per write (the host's parser needs it).
    void SendFrame(Conn c, int id, byte[] payload)
    {
        if (payload.Length == 0) return;
        var frame = new byte[6 + payload.Length];
        frame[0] = Bxl[0]; frame[1] = Bxl[1]; frame[2] = Bxl[2];
        frame[3] = (byte)id;
        frame[4] = (byte)(payload.Length >> 8);
        frame[5] = (byte)payload.Length;
        payload.CopyTo(frame, 6);
        Write($"[conn {c.Number}] -> id {id} {Dump(payload)}");
        WriteBytes(c, frame);
    }

    void SendRaw(Conn c, byte[] data)
    {
        if (data.Length == 0) return;
        Write($"[conn {c.Number}] -> raw {Dump(data)}");
        WriteBytes(c, data);
    }

    static void WriteBytes(Conn c, byte[] bytes)
    {
        try { lock (c.WriteLock) c.Stream.Write(bytes, 0, bytes.Length); }
        catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException) { }
    }

    // ---------------------------------------------------------------- UDP discovery

    UdpClient OpenUdp(int port)
    {
        if (port <= 0) return null;
        try
        {
            var udp = new UdpClient(new IPEndPoint(IPAddress.Any, port)) { EnableBroadcast = true };
            _ = Task.Run(() => UdpLoop(udp, _cts.Token));
            return udp;
        }
        catch (SocketException ex)
        {
            (Log ?? Console.Error).WriteLine($"device stand-in: UDP port {port} not bound ({ex.SocketErrorCode}); discovery on it is off");
            return null;
        }
    }

    async Task UdpLoop(UdpClient udp, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            UdpReceiveResult r;
            try { r = await udp.ReceiveAsync(ct); }
            catch { return; }
            string text = Encoding.ASCII.GetString(r.Buffer);
            byte[] reply = text == "FIND" ? EthernetInfo() : text == "__[I_F]__[PRT_REG]" ? WifiInfo() : null;
            Write($"[udp {((IPEndPoint)udp.Client.LocalEndPoint).Port}] from {r.RemoteEndPoint}: {Dump(r.Buffer)}");
            if (reply == null) continue;
            try { await udp.SendAsync(reply, reply.Length, r.RemoteEndPoint); } catch { }
            Write($"[udp] -> {r.RemoteEndPoint} {Dump(reply)}");
        }
    }

    // MAC 02:00:00:00:<port>, IP 127.0.0.1, mask 255.0.0.0, gateway 127.0.0.1, TCP port big-endian.
    byte[] NetFields() => new byte[]
    {
        0x02, 0x00, 0x00, 0x00, (byte)(Port >> 8), (byte)Port,
        127, 0, 0, 1, 255, 0, 0, 0, 127, 0, 0, 1,
        (byte)(Port >> 8), (byte)Port,
        0x05, 0x01, 0x00, 0x00, 0x00, 0x3C,              // baud, firmware (2), DHCP, active time (2)
    };

    // "IMIN" + fields + Http: 31 bytes (MPosEthernetInfo).
    byte[] EthernetInfo() => Concat(Encoding.ASCII.GetBytes("IMIN"), NetFields(), new byte[] { 0x01 });

    // "__[I_F]__[REG_RSP]" + fields + Http + Mask (0x80: name present) + 64-byte name: 111 bytes (MPosWifiInfo).
    byte[] WifiInfo()
    {
        var name = new byte[64];
        var n = Encoding.ASCII.GetBytes(PrinterModel);
        Array.Copy(n, name, Math.Min(63, n.Length));
        return Concat(Encoding.ASCII.GetBytes("__[I_F]__[REG_RSP]"), NetFields(), new byte[] { 0x01, 0x80, 0x00 }, name);
    }

    // ---------------------------------------------------------------- helpers

    void Record(int id, byte[] data)
    {
        if (data.Length == 0) return;
        lock (_recLock)
        {
            if (!_received.TryGetValue(id, out var ms)) _received[id] = ms = new MemoryStream();
            ms.Write(data, 0, data.Length);
            Monitor.PulseAll(_recLock);
        }
    }

    void Write(string line)
    {
        var log = Log;
        if (log == null) return;
        lock (log) { log.WriteLine(line); log.Flush(); }
    }

    static string Dump(byte[] data)
    {
        const int max = 256;
        var shown = data.Length > max ? data.AsSpan(0, max).ToArray() : data;
        var hex = BitConverter.ToString(shown).Replace('-', ' ');
        var text = new string(shown.Select(x => x >= 0x20 && x < 0x7F ? (char)x : '.').ToArray());
        var more = data.Length > max ? $" ... ({data.Length - max} more)" : "";
        return $"len {data.Length}: {hex}{more} | {text}";
    }

    static void Put(MemoryStream ms, string s, params byte[] end)
    {
        var b = Encoding.ASCII.GetBytes(s ?? "");
        ms.Write(b, 0, b.Length);
        ms.Write(end, 0, end.Length);
    }

    static bool StartsAt(byte[] b, int i, string s)
    {
        if (i + s.Length > b.Length) return false;
        for (int k = 0; k < s.Length; k++) if (b[i + k] != (byte)s[k]) return false;
        return true;
    }

    static int IndexOf(byte[] data, byte[] pattern, int from)
    {
        if (pattern == null || pattern.Length == 0) return from <= data.Length ? from : -1;
        for (int i = from; i + pattern.Length <= data.Length; i++)
        {
            int k = 0;
            while (k < pattern.Length && data[i + k] == pattern[k]) k++;
            if (k == pattern.Length) return i;
        }
        return -1;
    }

    static byte[] Concat(params byte[][] parts)
    {
        var r = new byte[parts.Sum(p => p.Length)];
        int o = 0;
        foreach (var p in parts) { p.CopyTo(r, o); o += p.Length; }
        return r;
    }
}
