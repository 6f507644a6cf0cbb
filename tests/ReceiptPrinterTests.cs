using System.Text;
using PrinterStandIn;
using WinRT.EltaTix.UwpWrapper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Its initializer runs once per test module, before any test class is built.
/// </summary>
static class TestSetup
{
    /// <summary>The test host blocks pool threads; on a 2-core machine the library's read loop (Task.Delay polling)
    /// would then starve past the 1 s it waits for the hub's device list.</summary>
    /// ApplicationData.Current reads WINRT_LOCAL_FOLDER once, at its first use in the process: a temp dir, set first.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Setup()
    {
        ThreadPool.SetMinThreads(16, 16);
        // A folder already set in the environment is kept; a temp folder is created only when the
        // variable is unset or empty.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WINRT_LOCAL_FOLDER")))
            Environment.SetEnvironmentVariable("WINRT_LOCAL_FOLDER", Directory.CreateTempSubdirectory("eltatix-local").FullName);
    }
}

/// <summary>The receipt printer through its public wrapper, against the device stand-in on loopback.</summary>
public class ReceiptPrinterTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own started device and an
    /// unopened printer.
    /// </summary>
    readonly DeviceStandIn device = new DeviceStandIn(0, 0, 0);
    readonly MPosDevicePrinterImplClass printer = new MPosDevicePrinterImplClass();
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

    public ReceiptPrinterTests() => device.Start();

    public void Dispose()
    {
        // Close is called only when the printer is open, so tests that never open or fail early
        // skip it; Dispose is synchronous, so it blocks on the task.
        if (printer.isOpen()) printer.closeService(0).AsTask().Wait();
        device.Dispose();
    }

    async Task Open(int mode)
    {
        Assert.Equal(0, printer.selectInterface(2, "127.0.0.1:" + device.Port));
        Assert.Equal(0, printer.selectCommandMode(mode));
        Assert.Equal(0, await printer.openService(10, 3));
    }

    [Fact]
    public async Task BgateOpenPrintsTextFramedForDevice10AndCloses()
    {
        await Open(0);
        Assert.Equal(10, printer.getDeviceId());
        Assert.Equal(device.PrinterModel, await printer.getModelName());
        Assert.Equal(device.PrinterFirmware, await printer.getFirmwareVersion());

        Assert.Equal(0, await printer.printText("Hello\n", null));
        Assert.True(device.WaitFor(10, Encoding.ASCII.GetBytes("Hello\n"), Wait));
        Assert.Equal(0, await printer.printText("Name\x1b|bCBold", null));   // UPOS escape: bold on
        // The UPOS bold-on sequence is translated to ESC E 1 before the text.
        Assert.True(device.WaitFor(10, Encoding.ASCII.GetBytes("Name\u001b\u0045\u0001Bold"), Wait));

        var attribute = new WinRT.EltaTix.UwpWrapper.Abstractions.MPosFontAttribute { Bold = true, Width = 0x10, Height = 1, Alignment = 1 };
        Assert.Equal(0, await printer.printText("Big", attribute));
        // Expected order: ESC a 1 for alignment, ESC M 0, ESC E 1 for bold, ESC - 0, GS B 0, then
        // GS ! 0x11, where Width 0x10 and Height 1 combine into one size byte.
        Assert.True(device.WaitFor(10, new byte[] { 0x1B, 0x61, 1, 0x1B, 0x4D, 0, 0x1B, 0x45, 1, 0x1B, 0x2D, 0, 0x1D, 0x42, 0, 0x1D, 0x21, 0x11, (byte)'B', (byte)'i', (byte)'g' }, Wait));

        Assert.Equal(0, await printer.closeService(0));
        Assert.False(printer.isOpen());
    }

    [Fact]
    public async Task BypassSendsRawBytes()
    {
        await Open(1);
        Assert.Equal(0, await printer.printText("Raw\n", null));
        Assert.True(device.WaitFor(DeviceStandIn.BypassId, Encoding.ASCII.GetBytes("Raw\n"), Wait));
        // Nothing also goes out framed for device 10.
        Assert.Empty(device.Received(10));
        Assert.Equal(0, await printer.closeService(0));
    }

    [Fact]
    public async Task DirectIOQueryRaisesDataEventWithTheReply()
    {
        await Open(0);
        var data = new TaskCompletionSource<string>();
        // TrySetResult lets later events arrive without throwing.
        printer.dataEvent += (s, json) => data.TrySetResult(json);
        Assert.Equal(0, await printer.directIO(new byte[] { 0x1D, 0x49, 0x41 }));
        Assert.True(data.Task.Wait(Wait));
        var expected = string.Join(",", Encoding.ASCII.GetBytes(device.PrinterFirmware).Select(b => b.ToString()));
        // The reply bytes appear as comma-separated decimals; StartsWith checks only this prefix.
        Assert.StartsWith("[{\"deviceid\": 10,\"data\": [" + expected, data.Task.Result);
    }

    [Fact]
    public async Task AsbStatusIsDecodedAndReported()
    {
        await Open(0);
        var status = new TaskCompletionSource<string>();
        // Status updates with other values are ignored.
        printer.statusUpdateEvent += (s, json) => { if (json.Contains("\"status\": 130")) status.TrySetResult(json); };
        Assert.Equal(0, await printer.asbEnable(true));
        device.SendStatus(new byte[] { 0x10, 0x00, 0x0C, 0x0F });   // paper empty, drawer low
        Assert.True(status.Task.Wait(Wait));
        Assert.Equal("[{\"deviceid\": 10,\"status\": 130}]", status.Task.Result);
        // 130 reported in the event equals the 0x82 returned here.
        Assert.Equal(0x82u, await printer.checkPrinterStatus());
    }

    [Fact]
    public async Task MistakesReturnTheirCodes()
    {
        Assert.Equal(1002, await printer.printText("x", null));
        Assert.Equal(1004, printer.selectInterface(3, "127.0.0.1"));
        device.Stop();
        printer.selectInterface(2, "127.0.0.1:" + device.Port);
        Assert.Equal(1000, await printer.openService(10, 1));
        Assert.False(printer.isOpen());
    }
}
