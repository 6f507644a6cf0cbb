// Stand-in for the Windows Runtime API: Windows.Data.Pdf, rendering pages with PDFium through PDFtoImage.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Windows.Data.Pdf
{
    public sealed class PdfDocument
    {
        readonly byte[] pdf;
        PdfDocument(byte[] pdf) { this.pdf = pdf; PageCount = (uint)PDFtoImage.Conversion.GetPageCount(pdf); }

        public static IAsyncOperation<PdfDocument> LoadFromFileAsync(StorageFile file) => TaskAsyncOperation<PdfDocument>.Start(async ct =>
            new PdfDocument(await File.ReadAllBytesAsync(file.Path, ct)));

        public uint PageCount { get; }

        public PdfPage GetPage(uint pageIndex)
        {
            if (pageIndex >= PageCount) throw new ArgumentOutOfRangeException(nameof(pageIndex));
            return new PdfPage(pdf, pageIndex);
        }
    }

    /// <summary>A page; Size is in device-independent pixels (1/96 inch), as in Windows.</summary>
    public sealed class PdfPage
    {
        readonly byte[] pdf;
        readonly uint index;

        internal PdfPage(byte[] pdf, uint index)
        {
            this.pdf = pdf;
            this.index = index;
            var points = PDFtoImage.Conversion.GetPageSize(pdf, (int)index);
            Size = new Size(points.Width * 96 / 72, points.Height * 96 / 72);
        }

        public Size Size { get; }

        /// <summary>Renders the page at 96 DPI on white and writes it into the stream as PNG.</summary>
        public IAsyncAction RenderToStreamAsync(IRandomAccessStream outputStream) => TaskAsyncAction.Start(ct =>
        {
            using (var image = PDFtoImage.Conversion.ToImage(pdf, (int)index, options: new PDFtoImage.RenderOptions(Dpi: 96, BackgroundColor: SkiaSharp.SKColors.White)))
                Pixels.Encode(image, BitmapEncoder.PngEncoderId, System.IO.WindowsRuntimeStreamExtensions.AsStreamForWrite(outputStream));
            return Task.CompletedTask;
        });
    }
}
