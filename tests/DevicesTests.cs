// Issue 6: barcode scanner, USB-to-serial port and configuration channel over the Bgate hub, through the
// public wrappers, against the device stand-in started in-process on a free loopback port.
using System.Threading.Channels;
using PrinterStandIn;
using WinRT.EltaTix.UwpWrapper;
using Xunit;

namespace Tests;

/// <summary>One stand-in hub for these tests. In Bgate mode the library keeps one hub connection per process,
/// so every test that opens a Bgate device must run in this collection, one at a time, and close what it opened.</summary>
public sealed class HubFixture : IDisposable
{
    public DeviceStandIn Device { get; } = new DeviceStandIn(0, 0, 0);
    public HubFixture()
    {
        Device.Start();
    }
    public string Address => "127.0.0.1:" + Device.Port;
    /// <summary>
    /// Runs once, after the last test of the collection, because xUnit shares one fixture instance
    /// across the collection.
    /// </summary>
    public void Dispose() => Device.Stop();
}

/// <summary>
/// The name must match the Collection attribute below exactly; xUnit runs the tests of one
/// collection one after another, which keeps them from sharing the hub concurrently.
/// </summary>
[CollectionDefinition("Bgate hub")]
public sealed class BgateHubCollection : ICollectionFixture<HubFixture> { }

[Collection("Bgate hub")]
public sealed class DevicesTests
{
    /// <summary>
    /// Codes passed to selectInterface and selectCommandMode; Ethernet is paired with a "host:port"
    /// address, and Bypass is refused with 1004 by every wrapper tested below.
    /// </summary>
    const int Ethernet = 2, Bgate = 0, Bypass = 1;
    /// <summary>
    /// Bounds every wait for an event, a received frame or a connection count, so a missing reply
    /// fails the test instead of hanging it.
    /// </summary>
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);
    readonly DeviceStandIn _device;
    readonly string _address;

    public DevicesTests(HubFixture hub)
    {
        _device = hub.Device;
        _address = hub.Address;
        _device.ClearReceived();
        _device.SetAttachedDevices(10, 1, 40, 120);
    }

    /// <summary>
    /// For example, DataJson(40, "A1\r") gives [{"deviceid": 40,"data": [65,49,13]}], matching the
    /// dataEvent JSON character for character, spacing included.
    /// </summary>
    static string DataJson(int id, string ascii) =>
        "[{\"deviceid\": " + id + ",\"data\": [" + string.Join(",", ascii.Select(c => (int)c)) + "]}]";

    /// <summary>The JSON strings a wrapper event raised, in order.</summary>
    sealed class Events
    {
        /// <summary>
        /// Unbounded, so TryWrite from an event handler never blocks or drops, and events raised
        /// before Next is awaited queue up in order.
        /// </summary>
        readonly Channel<string> _channel = Channel.CreateUnbounded<string>();
        public void Add(object sender, string json) => _channel.Writer.TryWrite(json);
        /// <summary>
        /// Throws OperationCanceledException once Wait elapses without an event, which fails the
        /// calling test.
        /// </summary>
        public async Task<string> Next()
        {
            using var cts = new CancellationTokenSource(Wait);
            return await _channel.Reader.ReadAsync(cts.Token);
        }
    }

    /// <summary>
    /// For example, Bytes(0x41, 0x54, 0x0D) gives the three bytes of "AT\r".
    /// </summary>
    static byte[] Bytes(params int[] b) => b.Select(x => (byte)x).ToArray();

    async Task<int> ReadMode(int id)
    {
        for (int i = 0; i < 50 && _device.ReadMode(id) < 0; i++) await Task.Delay(100);
        return _device.ReadMode(id);
    }

    /// <summary>
    /// Opens the configuration channel as id 0 in Bgate mode, asserting 0 at each step; the caller
    /// must call closeService so the hub connection is released for the next test.
    /// </summary>
    async Task<MposConfigImplClass> OpenConfig()
    {
        var config = new MposConfigImplClass();
        Assert.Equal(0, config.selectInterface(Ethernet, _address));
        Assert.Equal(0, config.selectCommandMode(Bgate));
        Assert.Equal(0, await config.openService(0, 3));
        return config;
    }

    [Fact]
    public async Task Scanner_OpenScanStatusClose()
    {
        var scanner = new MPosControllerScannerImpl();
        Assert.Equal(0, scanner.selectInterface(Ethernet, _address));
        Assert.Equal(0, scanner.selectCommandMode(Bgate));
        Assert.Equal(0, await scanner.openService(40, 3));
        Assert.True(scanner.isOpen());
        Assert.Equal(40, scanner.getDeviceId());
        Assert.Equal(1, await ReadMode(40));                    // 42 58 4C 00 00 03 72 28 01: auto-read enabled
        var data = new Events();
        var status = new Events();
        scanner.dataEvent += data.Add;
        scanner.statusUpdateEvent += status.Add;

        _device.SendScannerData("4901234567894\r");
        Assert.Equal(DataJson(40, "4901234567894\r"), await data.Next());
        _device.SendScannerData("BXL-7\r");                     // data holding the bytes of a frame header
        Assert.Equal(DataJson(40, "BXL-7\r"), await data.Next());

        _device.SetAttachedDevices(10, 1, 120);                  // scanner unplugged
        Assert.Equal("[{\"deviceid\": 40,\"status\": 8}]", await status.Next());
        _device.SetAttachedDevices(10, 1, 40, 120);              // and back
        Assert.Equal("[{\"deviceid\": 40,\"status\": 0}]", await status.Next());

        // While open, the scanner answers both raw commands and transactions with 1003.
        Assert.Equal(1003, await scanner.directIO(Bytes(0x41)));
        Assert.Equal(1003, await scanner.setTransaction(1));
        Assert.Equal(0, await scanner.closeService(0));
        Assert.False(scanner.isOpen());
    }

    [Fact]
    public async Task UsbSerial_DirectIOReachesPort_EchoArrivesAsDataEvent()
    {
        var tty = new IMPosControllerTTYUSBImplClass();
        Assert.Equal(0, tty.selectInterface(Ethernet, _address));
        Assert.Equal(0, await tty.openService(0, 3));            // auto id: the lowest USB-serial id
        Assert.Equal(120, tty.getDeviceId());
        Assert.Equal(1, await ReadMode(120));
        var data = new Events();
        tty.dataEvent += data.Add;

        Assert.Equal(0, await tty.directIO(Bytes(0x41, 0x54, 0x0D)));
        Assert.True(await _device.WaitForAsync(120, Bytes(0x41, 0x54, 0x0D), Wait));
        Assert.Equal(DataJson(120, "AT\r"), await data.Next());        // the port echoes
        Assert.Equal(1003, await tty.setTransaction(1));
        Assert.Equal(0, await tty.closeService(0));
        // After closing, directIO gives 1002, unlike the 1003 returned earlier for an unsupported
        // call on an open port.
        Assert.Equal(1002, await tty.directIO(Bytes(0x41)));
    }

    [Fact]
    public async Task Config_SearchDevices_SerialNumber_UsbDevice()
    {
        var config = await OpenConfig();
        // Returned in ascending order, although the constructor attached the ids as 10, 1, 40,
        // 120.
        Assert.Equal(new[] { 1, 10, 40, 120 }, await config.searchDevices());
        Assert.Equal(_device.SerialNumber, await config.getBgateSerialNumber());
        Assert.Equal("USB-SERIAL", await config.getUSBDevice(120));
        Assert.Equal(Bytes(0x18, 0x45, 0x78), _device.Received(0)); // channel 0, addressed to the hub
        Assert.Equal(0, await config.closeService(0));
    }

    [Fact]
    public async Task Config_SetThenGetSerialConfig()
    {
        var config = await OpenConfig();
        Assert.Equal(0, await config.setSerialConfig(120, 5, 0, 1, 2));
        Assert.Equal(new[] { 5, 0, 1, 2 }, await config.getSerialConfig(120));
        Assert.Equal(0, await config.setSerialConfiguration(120, 7, 1, 0, 1, 1));
        Assert.Equal(new[] { 7, 1, 0, 1, 1 }, await config.getSerialConfiguration(120));
        // Worked trace: setSerialConfig sends 0x0C, the id 120 and its four values;
        // getSerialConfig sends 0x03, 120; setSerialConfiguration also uses 0x0C with five values;
        // getSerialConfiguration sends 0x0D, 120.
        Assert.Equal(Bytes(0x0C, 120, 5, 0, 1, 2, 0x03, 120, 0x0C, 120, 7, 1, 0, 1, 1, 0x0D, 120), _device.Received(0));
        Assert.Equal(0, await config.closeService(0));
    }

    [Fact]
    public async Task Config_CustomDevices_AddGetDelReInit()
    {
        var config = await OpenConfig();
        Assert.Equal("0", await config.addCustomDevice(40, "1208", "3586"));   // vid 0x04B8, pid 0x0E02
        // The decimal vid and pid strings travel as two big-endian bytes each after opcode 0x41
        // and the id: 1208 becomes 04 B8 and 3586 becomes 0E 02.
        Assert.True(await _device.WaitForAsync(0, Bytes(0x41, 40, 0x04, 0xB8, 0x0E, 0x02), Wait));
        Assert.Equal("1208:3586", await config.getCustomDevices(40));
        Assert.Equal("0", await config.delCustomDevice(40, "1208", "3586"));
        Assert.True(await _device.WaitForAsync(0, Bytes(0x42, 40, 0x04, 0xB8, 0x0E, 0x02), Wait));
        // After the delete, the list for id 40 is the empty string rather than an error.
        Assert.Equal("", await config.getCustomDevices(40));
        Assert.Equal("0", await config.reInitCustomDeviceType(40));
        Assert.True(await _device.WaitForAsync(0, Bytes(0x43, 40), Wait));
        Assert.Equal(0, await config.closeService(0));
    }

    [Fact]
    public async Task ScannerAndPrinter_ShareOneHubConnection()
    {
        var printer = new MPosDevicePrinterImplClass();
        Assert.Equal(0, printer.selectInterface(Ethernet, _address));
        Assert.Equal(0, printer.selectCommandMode(Bgate));
        Assert.Equal(0, await printer.openService(10, 3));
        var scanner = new MPosControllerScannerImpl();
        Assert.Equal(0, scanner.selectInterface(Ethernet, _address));
        // Id 0 picks the scanner's id automatically; opening it must reuse the printer's hub
        // connection.
        Assert.Equal(0, await scanner.openService(0, 3));        // auto id while the printer is open
        Assert.Equal(40, scanner.getDeviceId());
        var data = new Events();
        scanner.dataEvent += data.Add;
        for (int i = 0; i < 50 && _device.ConnectionCount != 1; i++) await Task.Delay(100);
        Assert.Equal(1, _device.ConnectionCount);                // one socket for both

        Assert.Equal(0, await printer.closeService(0));          // closing the printer leaves the scanner working
        _device.SendScannerData("A1\r");
        Assert.Equal(DataJson(40, "A1\r"), await data.Next());

        Assert.Equal(0, await printer.openService(10, 3));
        Assert.Equal(0, await scanner.closeService(0));          // and closing the scanner leaves the printer working
        Assert.Equal(0, await printer.printText("Hello\n", null));
        // The printer's text reaches id 10 as the unchanged UTF-8 bytes of "Hello\n".
        Assert.True(await _device.WaitForAsync(10, "Hello\n"u8.ToArray(), Wait));
        Assert.Equal(0, await printer.closeService(0));
    }

    [Fact]
    public async Task BypassModeRefused()
    {
        // Refused at selectCommandMode itself, before any service is opened.
        Assert.Equal(1004, new MPosControllerScannerImpl().selectCommandMode(Bypass));
        Assert.Equal(1004, new IMPosControllerTTYUSBImplClass().selectCommandMode(Bypass));
        var config = new MposConfigImplClass();
        Assert.Equal(1004, config.selectCommandMode(Bypass));
        Assert.Equal(0, config.selectCommandMode(Bgate));
        Assert.Equal(0, await config.closeService(0));           // closing what was never opened is harmless
    }

    [Fact]
    public async Task OutOfRangeSerialSetting_Refused1004()
    {
        // Each call leaves all but one argument in range, so each 1004 comes from the single field
        // named in its comment.
        var config = await OpenConfig();
        Assert.Equal(1004, await config.setSerialConfig(120, 8, 1, 0, 0));          // baud index 0-7
        Assert.Equal(1004, await config.setSerialConfiguration(120, 3, 1, 0, 3, 0)); // parity 0-2
        Assert.Equal(1004, await config.setSerialConfiguration(120, 3, 1, 0, 0, 2)); // flow 0-1
        Assert.Empty(_device.Received(0));                                          // nothing was sent
        Assert.Equal(0, await config.closeService(0));
    }
}
