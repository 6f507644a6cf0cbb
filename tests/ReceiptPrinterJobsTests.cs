using System.Text;
using PrinterStandIn;
using SkiaSharp;
using WinRT.EltaTix.UwpWrapper;
using Xunit;

/// <summary>Barcodes, images, page and transaction mode, drawer, cut, battery and character sets of the receipt printer.</summary>
public class ReceiptPrinterJobsTests : IDisposable
{
    readonly DeviceStandIn device = new DeviceStandIn(0, 0, 0);
    readonly MPosDevicePrinterImplClass printer = new MPosDevicePrinterImplClass();
    readonly string folder = Directory.CreateTempSubdirectory("eltatix").FullName;
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

    public ReceiptPrinterJobsTests()
    {
        device.Start();
        printer.selectInterface(2, "127.0.0.1:" + device.Port);
        printer.selectCommandMode(0);
        // Every test starts with the service already open on device 10, so none of them repeats
        // the open sequence.
        Assert.Equal(0, printer.openService(10, 3).AsTask().Result);
        // Bytes sent while opening are dropped here so that they cannot satisfy a later Got.
        device.ClearReceived();
    }

    public void Dispose()
    {
        printer.closeService(0).AsTask().Wait();
        device.Dispose();
        Directory.Delete(folder, true);
    }

    static byte[] B(params int[] bytes) => bytes.Select(b => (byte)b).ToArray();
    /// <summary>
    /// Passes when device 10 has received this exact byte run within Wait.
    /// </summary>
    bool Got(params int[] bytes) => device.WaitFor(10, B(bytes), Wait);

    /// <summary>
    /// A 16x8 image whose left 8 columns are black and right 8 white, so every raster row is the
    /// two bytes 0xFF, 0x00.
    /// </summary>
    string Image(string name, SKEncodedImageFormat format)
    {
        using var bitmap = new SKBitmap(16, 8);
        using (var canvas = new SKCanvas(bitmap)) { canvas.Clear(SKColors.White); canvas.DrawRect(0, 0, 8, 8, new SKPaint { Color = SKColors.Black }); }
        var path = Path.Combine(folder, name);
        File.WriteAllBytes(path, bitmap.Encode(format, 100).ToArray());
        return path;
    }

    [Fact]
    public async Task BarcodesReachThePrinter()
    {
        Assert.Equal(0, await printer.print1DBarcode("{C1234", 110, 2, 50, 1, 2));
        // With the "{C" prefix the digits go as pairs, so "1234" becomes 12, 34 and the length is
        // 4: '{', 'C', 12, 34.
        Assert.True(Got(0x1D, 0x77, 2, 0x1D, 0x68, 50, 0x1D, 0x48, 2, 0x1B, 0x61, 1, 0x1D, 0x66, 0, 0x1D, 0x6B, 73, 4, '{', 'C', 12, 34));
        Assert.Equal(0, await printer.print1DBarcode("4901234567894", 104, 2, 50, 0, 0));
        // Here the 13 digits go as plain ASCII with length 13.
        Assert.True(Got(0x1D, 0x6B, 67, 13, '4', '9'));
        Assert.Equal(0, await printer.printQRCode("hi", 205, 1, 4, '1'));
        Assert.True(Got(0x1D, 0x28, 0x6B, 5, 0, 0x31, 0x50, 0x30, 'h', 'i'));
        Assert.Equal(0, await printer.printPDF417("pdf", 201, 0, 0, 0, 3, 3, '0'));
        Assert.True(Got(0x1D, 0x28, 0x6B, 6, 0, 0x30, 0x50, 0x30, 'p', 'd', 'f'));
        Assert.Equal(0, await printer.printDataMatrix("dm", 0, 3));
        Assert.True(Got(0x1D, 0x28, 0x6B, 5, 0, 0x3D, 0x50, 0x30, 'd', 'm'));   // SRP model
        Assert.Equal(0, await printer.printGS1Databar("0123", 133, 0, 2));
        Assert.True(Got(0x33, 0x50, 0x30, 0x49, '0', '1', '2', '3'));
        Assert.Equal(1004, await printer.print1DBarcode("1", 105, 2, 50, 0, 0));
    }

    [Fact]
    public async Task ImagesArriveAsRasterCommands()
    {
        var png = Image("a.png", SKEncodedImageFormat.Png);
        Assert.Equal(0, await printer.printBitmapFile(png, 16, 0, 50, false, false));
        // A width of 16 dots is 2 bytes per row (2, 0 little-endian), with a height of 8 rows,
        // followed by the first row 0xFF, 0.
        Assert.True(Got(0x1D, 0x76, 0x30, 0, 2, 0, 8, 0, 0xFF, 0));
        Assert.Equal(0, await printer.printBitmapFile(Image("a.jpg", SKEncodedImageFormat.Jpeg), 16, 0, 50, false, true));
        Assert.True(Got(0x08, 0x43, 0x52, 0, 0, 0, 0, 0, 16, 0, 8, 0));
        Assert.Equal(0, await printer.printBitmapFileLZMA(png, 16, 0, 128, 0));
        Assert.True(Got(0x08, 0x43, 0x4C, 0, 0));
        var base64 = Convert.ToBase64String(File.ReadAllBytes(png));
        // The PNG raster sent earlier is still in the received bytes and would match the next
        // check without this.
        device.ClearReceived();
        Assert.Equal(0, await printer.printBitmapWithBase64(base64, 16, 0, 50, false, false));
        Assert.True(Got(0x1D, 0x76, 0x30, 0, 2, 0, 8, 0));
        Assert.Equal(0, await printer.printBitmapWithBase64LZMA(base64, 16, 0, 128, 0));
        Assert.True(Got(0x08, 0x43, 0x4C, 0xFF));
        device.ClearReceived();
        Assert.Equal(0, await printer.printBitmap(new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(png)), 16, 0, 50, false, false));
        Assert.True(Got(0x1D, 0x76, 0x30, 0, 2, 0, 8, 0));
        device.ClearReceived();
        Assert.Equal(0, await printer.printBitmap(new Windows.UI.Xaml.Media.Imaging.WriteableBitmap(24, 4), 24, 0, 50, false, false));
        // A width of 24 dots is 3 bytes per row, with 4 rows.
        Assert.True(Got(0x1D, 0x76, 0x30, 0, 3, 0, 4, 0));

        // A missing file and invalid base64 must both fail with a nonzero code rather than throw.
        Assert.NotEqual(0, await printer.printBitmapFile(Path.Combine(folder, "missing.png"), 16, 0, 50, false, false));
        Assert.NotEqual(0, await printer.printBitmapWithBase64("not base64!", 16, 0, 50, false, false));

        // ESC * bands are 8 dots high: rows below a 1-dot image stay white
        Assert.Equal(B(0x1B, 0x61, 0, 0x1B, 0x72, 0, 0x1B, 0x2A, 1, 1, 0, 0x80, 0x1B, 0x4A, 8),
            WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.MPosImagePrintCommand.getEscStarCmd(B(0, 0, 0, 255), 1, 1, 50, 0, false));
    }

    [Fact]
    public async Task PdfPagesArriveAsRasterCommands()
    {
        var pdf = Path.Combine(folder, "a.pdf");
        using (var stream = File.Create(pdf))
        using (var document = SKDocument.CreatePdf(stream))
        {
            // The page is 72x36 points with its left half black; at the requested 64 dots the
            // raster row is 8 bytes wide.
            var canvas = document.BeginPage(72, 36);
            canvas.DrawRect(0, 0, 36, 36, new SKPaint { Color = SKColors.Black });
            document.EndPage();
        }
        Assert.Equal(0, await printer.printPDFfile(pdf, 1, 1, 64, 0, 50, false, false));
        Assert.True(Got(0x1D, 0x76, 0x30, 0, 8, 0));
    }

    [Fact]
    public async Task PageModeBuffersThePageUntilItEnds()
    {
        // Drawing a line before page mode is on is refused with 1000.
        Assert.Equal(1000, await printer.printLine(0, 0, 10, 10, 1));
        Assert.Equal(0, await printer.setPagemode(1));
        Assert.Equal(0, printer.setPagemodePrintArea(0, 0, 400, 300));
        Assert.Equal(0, printer.setPagemodeDirection(1));
        Assert.Equal(0, printer.setPagemodePosition(8, 16));
        Assert.Equal(0, await printer.printLine(0, 0, 100, 0, 2));
        Assert.Equal(0, await printer.printBox(0, 0, 100, 50, 1));
        Assert.Equal(0, await printer.printText("Page", null));
        // The pause gives buffered commands time to leak; none may reach device 10 before page
        // mode ends.
        await Task.Delay(300);
        Assert.Empty(device.Received(10));
        Assert.Equal(0, await printer.setPagemode(0));
        // The print area 400x300 goes as little-endian 0x90,1 and 0x2C,1, and the position 8,16 as
        // 8,0 and 16,0.
        Assert.True(Got(0x1B, 0x4C, 0x1B, 0x57, 0, 0, 0, 0, 0x90, 1, 0x2C, 1, 0x1B, 0x54, 1, 0x1B, 0x24, 8, 0, 0x1D, 0x24, 16, 0,
            0x1C, 0x44, 0x4C, 0x49, 0x4E, 0x45, 0, 0, 0, 0, 100, 0, 0, 0, 2, 0x1C, 0x44, 0x42, 0x4F, 0x58, 0, 0, 0, 0, 100, 0, 50, 0, 1, 'P', 'a', 'g', 'e', 0x0C));
    }

    [Fact]
    public async Task TransactionSendsEverythingAtTheEnd()
    {
        Assert.Equal(0, await printer.setTransaction(1));
        Assert.Equal(0, await printer.printText("one ", null));
        Assert.Equal(0, await printer.printText("two", null));
        // Nothing may arrive while the transaction is open; both texts arrive together once it
        // closes.
        await Task.Delay(300);
        Assert.Empty(device.Received(10));
        Assert.Equal(0, await printer.setTransaction(0));
        Assert.True(Got('o', 'n', 'e', ' ', 't', 'w', 'o'));
    }

    [Fact]
    public async Task DrawerCutAndBattery()
    {
        Assert.Equal(0, await printer.openDrawer(0));
        Assert.True(Got(0x1B, 0x70, 0, 0x19, 0xFF));
        Assert.Equal(0, await printer.cutPaper(0));
        Assert.True(Got(0x1D, 0x56, 0x42, 0));
        Assert.Equal(0u, await printer.checkBattStatus());
        Assert.True(Got(0x1D, 0x49, 0x62));
    }

    [Fact]
    public async Task CharacterSetsEncodeTheText()
    {
        Assert.Equal(0, await printer.setCharacterset(1252));
        Assert.True(Got(0x1B, 0x74, 0x10));
        Assert.Equal(0, await printer.setInternationalCharacterset(2));
        Assert.True(Got(0x1B, 0x52, 2));
        // A value outside the international set range is refused with 1004.
        Assert.Equal(1004, await printer.setInternationalCharacterset(99));

        Assert.Equal(0, printer.setTextEncoding(949));
        Assert.Equal(0, await printer.printText("한", null));
        Assert.True(Got(0xC7, 0xD1));
        Assert.Equal(0, printer.setTextEncoding(49));
        Assert.Equal(0, await printer.printText("ĂăÊ", null));
        Assert.True(Got(0xA1, 0xA8, 0xA3));
        Assert.Equal(0, printer.setTextEncoding(51));
        Assert.Equal(0, await printer.printText("Ạ", null));
        Assert.True(Got(0x80));
        Assert.Equal(0, printer.setTextEncoding(28));
        Assert.Equal(0, await printer.printText("سلام", null));
        Assert.Contains(device.Received(10), b => b >= 0x80);
        Assert.Equal(0, await printer.printText("a\nb", null));
        Assert.True(Got('a', '\n', 'b'));
        Assert.Equal(0, printer.setTextEncoding(27));
        // The 256 characters before "ab" check that text longer than 256 characters is still sent
        // through to its end.
        Assert.Equal(0, await printer.printText(new string('ب', 256) + "ab", null));
        Assert.True(Got('a', 'b', 0x93));
        Assert.Equal(0, printer.setTextEncoding(34));   // Thai
        Assert.Equal(0, await printer.printText("ขก", null));
        Assert.True(Got(0xA2, 0xA1));
        foreach (var page in Enum.GetValues<WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions.MPosCodePage>())
            Assert.Equal((page, 0), (page, printer.setTextEncoding((int)page) == 0 ? await printer.printText("A", null) : 0));
        // An unknown encoding number is refused with 1012.
        Assert.Equal(1012, printer.setTextEncoding(12345));
    }
}
