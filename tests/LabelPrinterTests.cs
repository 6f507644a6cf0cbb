using System.Text;
using PrinterStandIn;
using Windows.Foundation;
using WinRT.EltaTix.UwpWrapper;
using Xunit;

/// <summary>The label printer through its public wrapper, against the device stand-in on loopback (label id 1 in Bgate mode).</summary>
public class LabelPrinterTests : IDisposable
{
    // 16 x 8 PNG: left half black, right half white.
    const string Png = "iVBORw0KGgoAAAANSUhEUgAAABAAAAAICAIAAAB/FOjAAAAAFElEQVR42mNgwAH+4wAMoxpooQEAf4+/Qa/MOHUAAAAASUVORK5CYII=";
    const int Id = 1;
    readonly DeviceStandIn device = new DeviceStandIn(0, 0, 0);
    readonly MPosDeviceLabelPrinterImpl label = new MPosDeviceLabelPrinterImpl();
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

    public LabelPrinterTests() => device.Start();

    public void Dispose()
    {
        if (label.isOpen()) label.closeService(0).AsTask().Wait();
        device.Dispose();
    }

    async Task Open(int mode = 0)
    {
        Assert.Equal(0, label.selectInterface(2, "127.0.0.1:" + device.Port));
        Assert.Equal(0, label.selectCommandMode(mode));
        Assert.Equal(0, await label.openService(Id, 3));
    }

    /// <summary>Runs one call, expects success and the command line (plus CRLF) at the label printer.</summary>
    async Task Sends(string expected, Func<IAsyncOperation<int>> call, int id = Id)
    {
        Assert.Equal(0, await call());
        Assert.True(await device.WaitForAsync(id, Encoding.Latin1.GetBytes(expected + "\r\n"), Wait), "not received: " + expected);   // Latin-1 = code page 1252 here
    }

    [Fact]
    public async Task BgateOpenQueriesStatusDirectIOAndClose()
    {
        await Open();
        Assert.Equal(Id, label.getDeviceId());
        Assert.True(await device.WaitForAsync(Id, Encoding.ASCII.GetBytes("CB@^PI0\r\n"), Wait));
        Assert.Equal(device.LabelModel, await label.getModelName());
        Assert.Equal(device.LabelFirmware, await label.getFirmwareVersion());

        var status = new TaskCompletionSource<string>();
        label.statusUpdateEvent += (s, json) => status.TrySetResult(json);
        device.LabelStatus = new byte[] { 0x80, 0x20 };   // b0 0x80 (1) and b1 0x20 (256): both bits reported
        Assert.Equal(257, await label.checkPrinterStatus());
        Assert.Equal("[{\"deviceid\": 1,\"status\": 257}]", await status.Task.WaitAsync(Wait));

        var data = new TaskCompletionSource<string>();
        label.dataEvent += (s, json) => data.TrySetResult(json);
        Assert.Equal(0, await label.directIO(Encoding.ASCII.GetBytes("^cp\r\n")));
        Assert.StartsWith("[{\"deviceid\": 1,\"data\": [128,32", await data.Task.WaitAsync(Wait));

        Assert.Equal(0, await label.closeService(0));
        Assert.False(label.isOpen());
        Assert.Equal(1002, await label.printBuffer(1));
    }

    [Fact]
    public async Task BypassSendsRawCommandsAndMistakesReturnTheirCodes()
    {
        Assert.Equal(1002, await label.setWidth(100));
        await Open(1);
        Assert.Equal(device.LabelModel, await label.getModelName());
        await Sends("P2", () => label.printBuffer(2), DeviceStandIn.BypassId);
        Assert.Empty(device.Received(Id));
        Assert.Equal(0, await label.closeService(0));

        device.Stop();
        Assert.Equal(1000, await label.openService(Id, 1));
        Assert.False(label.isOpen());
    }

    [Fact]
    public async Task TransactionHoldsCommandsUntilItEnds()
    {
        await Open();
        Assert.Equal(0, await label.setTransaction(1));
        Assert.Equal(0, await label.setWidth(800));
        Assert.Equal(0, await label.printBuffer(1));
        await Task.Delay(300);
        Assert.DoesNotContain("SW800", Encoding.ASCII.GetString(device.Received(Id)));
        await Sends("SW800\r\nP1", () => label.setTransaction(0));
        Assert.Equal(1004, await label.setTransaction(5));
    }

    [Fact]
    public async Task SetupCommands()
    {
        await Open();
        await Sends("SL1200,24,G,0", () => label.setLength(1200, 24, 'G', -3));
        await Sends("SL11820,0,C,0", () => label.setLength(20000, 0, 'C', 0));   // capped for the SLP-DX420
        await Sends("SW832", () => label.setWidth(832));
        await Sends("SB1", () => label.setBufferMode(true));
        await Sends("SS5", () => label.setSpeed(5));
        await Sends("SD20", () => label.setDensity(25));
        await Sends("SOT", () => label.setOrientation('T'));
        await Sends("SA-5", () => label.setOffset(-5));
        await Sends("TA100", () => label.setCuttingPosition(150));
        await Sends("CUTy,1", () => label.setAutoCutter(true, 0));
        await Sends("CUTn", () => label.setAutoCutter(false, 3));
        await Sends("STd", () => label.setPrintingType('d'));
        await Sends("SM0,10", () => label.setMargin(-1, 10));
        await Sends("SF1,3", () => label.setBackFeedOption(true, 3));
        await Sends("RWDn", () => label.setRewinder(false));
        await Sends("CS0,0", () => label.setCharacterset(437, 0));
        Assert.Equal(0, label.setTextEncoding(1252));

        Assert.Equal(1004, await label.setLength(100, 10, 'X', 0));
        Assert.Equal(1004, await label.setOrientation('x'));
        Assert.Equal(1004, label.setTextEncoding(12345));
        Assert.Equal(1004, await label.setCharacterset(928, 0));
    }

    [Fact]
    public async Task TextBlocksAndCircles()
    {
        await Open();
        await Sends("CS0,6\r\nT10,20,A,1,4,+2,0,N,B,F,'Hi'", () => label.drawTextDeviceFont("Hi", 10, 20, 'A', 0, 9, 2, 0, false, true, false, 0));
        await Sends("CS0,6\r\nV5,5,U,30,30,-1,N,R,N,1,C,1,'Ol\u00e9'", () => label.drawTextVectorFont("Ol\u00e9", 5, 5, 'U', 30, 30, -1, 1, true, false, false, true, 1));
        await Sends("BD0,0,100,100,b,3", () => label.drawBlock(0, 0, 100, 100, 'b', 3));
        await Sends("BD0,0,100,0,o", () => label.drawBlock(0, 0, 100, 0, 'o', 3));
        await Sends("CD10,10,2,4", () => label.drawCircle(10, 10, 2, 7));

        Assert.Equal(1004, await label.drawBlock(0, 0, 1, 1, 'B', 2));
        Assert.Equal(1004, await label.drawTextDeviceFont("x", 0, 0, 'Z', 1, 1, 0, 0, false, false, false, 0));
        Assert.Equal(1004, await label.drawTextVectorFont("", 0, 0, 'U', 1, 1, 0, 0, false, false, false, false, 0));
        Assert.Equal(1004, await label.drawCircle(0, 0, 99, 1));
    }

    [Fact]
    public async Task Barcodes()
    {
        await Open();
        await Sends("B110,10,8,2,4,50,0,2,20,'12345678'", () => label.drawBarcode1D("12345678", 10, 10, 8, 2, 4, 50, 2, 30, 0));
        await Sends("B210,10,M,4,'MAXI'", () => label.drawBarcodeMaxiCode("MAXI", 10, 10, 4));
        await Sends("B20,0,P,3,30,2,0,1,0,2,99,0,'PDF'", () => label.drawBarcodePDF417("PDF", -1, 0, 1, 40, 2, 0, true, 0, 1, 120, 0));
        await Sends("B210,10,Q,2,M,9,1,'QR'", () => label.drawBarcodeQRCode("QR", 10, 10, 12, 2, 'M', 1));
        await Sends("B20,0,D,4,R,0,'DM'", () => label.drawBarcodeDataMatrix("DM", 0, 0, 5, true, 0));
        await Sends("B20,0,A,10,1,300,0,26,ID,0,'AZ'", () => label.drawBarcodeAztec("AZ", 0, 0, 11, true, 400, false, 30, "ID", 0));
        await Sends("B20,0,F,2,4,40,1,0,0,'C49'", () => label.drawBarcodeCode49("C49", 0, 0, 2, 4, 40, 2, 0, 0));
        await Sends("B20,0,C,2,4,40,1,62,A,18,0,'CB'", () => label.drawBarcodeCodaBlock("CB", 0, 0, 2, 4, 40, true, 70, 'A', 30));
        await Sends("B20,0,C,2,4,40,0,2,F,4,0,'CB'", () => label.drawBarcodeCodaBlock("CB", 0, 0, 2, 4, 40, false, 1, 'F', 30));
        await Sends("B20,0,B,8,1,33,0,'MP'", () => label.drawBarcodeMicroPDF("MP", 0, 0, 9, 0, 40, 0));
        await Sends("B30,0,I,0,1,'IMB'", () => label.drawBarcodeIMB("IMB", 0, 0, true, 0));
        await Sends("B30,0,M,2,4,40,1,1,0,0,'123'", () => label.drawBarcodeMSI("123", 0, 0, 2, 4, 40, 1, true, 3, 0));
        await Sends("B30,0,P,2,4,40,0,0,2,'123'", () => label.drawBarcodePlessey("123", 0, 0, 2, 4, 40, false, 1, 0));
        await Sends("B30,0,T,2,4,40,255,10,0,'TLC'", () => label.drawBarcodeTLC39("TLC", 0, 0, 2, 4, 40, 300, 20, 0));
        await Sends("B30,0,R,3,10,1,0,22,0,'RSS'", () => label.drawBarcodeRSS("RSS", 0, 0, 3, 12, 0, -4, 30, 0));

        Assert.Equal(1004, await label.drawBarcode1D("1", 0, 0, 99, 2, 4, 50, 0, 0, 0));
        Assert.Equal(1004, await label.drawBarcodeQRCode("QR", 0, 0, 4, 2, 'M', 7));
        Assert.Equal(1004, await label.drawBarcodeMaxiCode("M", 0, 0, 1));
        Assert.Equal(1004, await label.drawBarcodeRSS("R", 0, 0, 16, 1, 1, 1, 1, 0));
    }

    [Fact]
    public async Task ImagesAsRawRleAndLzma()
    {
        await Open();
        var path = Path.Combine(Path.GetTempPath(), "label-" + Guid.NewGuid() + ".png");
        File.WriteAllBytes(path, Convert.FromBase64String(Png));
        var rows = Enumerable.Repeat(new byte[] { 0xFF, 0x00 }, 8).SelectMany(r => r).ToArray();
        var rle = Enumerable.Repeat(new byte[] { 0xFF, 1, 0x00, 1 }, 8).SelectMany(r => r).ToArray();
        byte[] Header(string tag, int x, int y) => Encoding.ASCII.GetBytes(tag).Concat(new byte[] { (byte)x, 0, (byte)y, 0, 2, 0, 8, 0 }).ToArray();
        try
        {
            Assert.Equal(0, await label.drawImageFile(path, 3, 4, 16, 50, false, false));
            Assert.True(await device.WaitForAsync(Id, Header("LD", 3, 4).Concat(rows).Concat(new byte[] { 13, 10 }).ToArray(), Wait));
            Assert.Equal(0, await label.drawImageWithBase64(Png, 5, 6, 16, 50, false, true));
            Assert.True(await device.WaitForAsync(Id, Header("LCR\0", 5, 6).Concat(rle).Concat(new byte[] { 13, 10 }).ToArray(), Wait));
            Assert.Equal(0, await label.drawImageFileLZMA(path, 7, 8, 16, 128, 0));
            Assert.True(await device.WaitForAsync(Id, Header("LCL\0", 7, 8), Wait));
            Assert.Equal(0, await label.drawImageWithBase64LZMA(Png, 9, 9, 16, 128, 0));
            Assert.True(await device.WaitForAsync(Id, Header("LCL\0", 9, 9), Wait));
            var sent = device.Received(Id);
            int at = IndexOf(sent, Header("LCL\0", 9, 9)) + 12, length = sent[at] | sent[at + 1] << 8 | sent[at + 2] << 16;
            Assert.Equal(new byte[] { 13, 10 }, sent.Skip(at + 3 + length).Take(2));   // the compressed length leads to the CRLF
            await Sends("P1", () => label.printBuffer(0));

            device.ClearReceived();
            var missing = await Assert.ThrowsAnyAsync<Exception>(() => label.drawImageFile(path + ".none.png", 0, 0, 16, 50, false, false).AsTask());
            Assert.Equal(unchecked((int)0x80070002), missing.HResult);   // file not found, raised as the WinRT error
            Assert.Equal(1004, await label.drawImageFile(path, 0, 0, 0, 50, false, false));
            Assert.Equal(1000, await label.drawImageWithBase64("not base64!", 0, 0, 16, 50, false, false));
            Assert.Empty(device.Received(Id));
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public async Task Rfid()
    {
        await Open();
        await Sends(">RFS,E,10,1,30", () => label.setupRFID('E', 12, 0, 31));
        await Sends(">RFTP,-1", () => label.setRFIDPosition(-1));
        await Sends(">RFCP,", () => label.calibrateRFID());
        await Sends(">RFW,E,'3034'", () => label.writeRFID('E', 0, 0, "3034"));
        await Sends(">RFW,H,4,2,'0A0B'", () => label.writeRFID('H', 1, 9, "0A0B"));
        await Sends(">RFZ,'0,0,1234,5678'", () => label.setRFIDPassword("0", "0", "1234", "5678"));
        await Sends(">RFLK,", () => label.lockRFID());
        await Sends(">RFES,96,'32,32,32'", () => label.setEPCDataStructure(96, "32,32,32"));

        Assert.Equal(1004, await label.setupRFID(0, 1, 1, 1));
        Assert.Equal(1004, await label.writeRFID('Z', 4, 0, "x"));
        Assert.Equal(1004, await label.setEPCDataStructure(10, "1,2"));
        Assert.Equal(1004, await label.setEPCDataStructure(3, "1,A"));
    }

    static int IndexOf(byte[] data, byte[] pattern)
    {
        for (int i = 0; i + pattern.Length <= data.Length; i++)
            if (data.AsSpan(i, pattern.Length).SequenceEqual(pattern)) return i;
        return -1;
    }
}
