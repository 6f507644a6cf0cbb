// Stand-in for the Windows Runtime API: Windows.Graphics.Imaging (decode, scale, encode) and the XAML bitmaps, over SkiaSharp.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;

namespace Windows.Graphics.Imaging
{
    /// <summary>
    /// Only Rgba8 and Bgra8 exist here; Windows' BitmapPixelFormat also has Unknown, Gray8, Gray16,
    /// Rgba16, Nv12, Yuy2 and P010.
    /// </summary>
    public enum BitmapPixelFormat { Rgba8 = 30, Bgra8 = 87 }
    public enum BitmapAlphaMode { Premultiplied = 0, Straight = 1, Ignore = 2 }
    /// <summary>
    /// Each of these two enums has a single member here; Windows also defines
    /// RespectExifOrientation and ColorManageToSRgb.
    /// </summary>
    public enum ExifOrientationMode { IgnoreExifOrientation = 0 }
    public enum ColorManagementMode { DoNotColorManage = 0 }

    /// <summary>Pixel helpers: images are kept as SKBitmaps of straight (unpremultiplied) BGRA8.</summary>
    internal static class Pixels
    {
        public static byte[] ReadAll(IRandomAccessStream stream)
        {
            var source = ((IHasStream)stream).Stream;
            source.Position = 0;
            var memory = new MemoryStream();
            source.CopyTo(memory);
            return memory.ToArray();
        }

        public static SKBitmap Decode(byte[] encoded)
        {
            using (var codec = SKCodec.Create(new SKMemoryStream(encoded)))
            {
                if (codec == null) throw new System.Runtime.InteropServices.COMException("The image cannot be decoded.", unchecked((int)0x88982F50)); // WINCODEC_ERR_COMPONENTNOTFOUND
                return SKBitmap.Decode(codec, new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Bgra8888, SKAlphaType.Unpremul));
            }
        }

        public static SKBitmap FromBytes(byte[] pixels, int width, int height, BitmapPixelFormat format, BitmapAlphaMode alpha)
        {
            var info = new SKImageInfo(width, height, format == BitmapPixelFormat.Rgba8 ? SKColorType.Rgba8888 : SKColorType.Bgra8888,
                alpha == BitmapAlphaMode.Premultiplied ? SKAlphaType.Premul : alpha == BitmapAlphaMode.Ignore ? SKAlphaType.Opaque : SKAlphaType.Unpremul);
            var given = new SKBitmap();
            var handle = System.Runtime.InteropServices.GCHandle.Alloc(pixels, System.Runtime.InteropServices.GCHandleType.Pinned);
            given.InstallPixels(info, handle.AddrOfPinnedObject(), width * 4, (addr, ctx) => handle.Free());
            var result = Convert(given, width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
            given.Dispose();
            return result;
        }

        /// <summary>The image scaled to width x height (0 keeps the size) in the given layout, as a new bitmap.</summary>
        public static SKBitmap Convert(SKBitmap source, int width, int height, SKColorType colorType, SKAlphaType alphaType)
        {
            var info = new SKImageInfo(width > 0 ? width : source.Width, height > 0 ? height : source.Height, colorType, alphaType);
            if (info.Width == source.Width && info.Height == source.Height)
            {
                var copy = new SKBitmap(info);
                using (var from = source.PeekPixels()) using (var to = copy.PeekPixels()) from.ReadPixels(to);
                return copy;
            }
            return source.Resize(info, new SKSamplingOptions(SKFilterMode.Linear));
        }

        public static byte[] ToBytes(SKBitmap source, int width, int height, BitmapPixelFormat format, BitmapAlphaMode alpha)
        {
            var colorType = format == BitmapPixelFormat.Rgba8 ? SKColorType.Rgba8888 : SKColorType.Bgra8888;
            using (var scaled = Convert(source, width, height, colorType, alpha == BitmapAlphaMode.Premultiplied ? SKAlphaType.Premul : SKAlphaType.Unpremul))
            {
                var bytes = scaled.GetPixelSpan().ToArray();
                if (alpha == BitmapAlphaMode.Ignore) for (int i = 3; i < bytes.Length; i += 4) bytes[i] = 255;
                return bytes;
            }
        }

        public static void Encode(SKBitmap image, Guid encoderId, Stream output)
        {
            if (encoderId == BitmapEncoder.BmpEncoderId) { WriteBmp(image, output); return; }
            var format = encoderId == BitmapEncoder.JpegEncoderId ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png; // Skia has no GIF, TIFF or JPEG XR encoder: those get PNG
            using (var data = SKImage.FromBitmap(image).Encode(format, 90)) data.SaveTo(output);
        }

        /// <summary>A 24-bit bottom-up BMP (Skia has no BMP encoder).</summary>
        static void WriteBmp(SKBitmap image, Stream output)
        {
            int w = image.Width, h = image.Height, row = (w * 3 + 3) & ~3, size = 54 + row * h;
            var bmp = new byte[size];
            void Put(int at, int value) { bmp[at] = (byte)value; bmp[at + 1] = (byte)(value >> 8); bmp[at + 2] = (byte)(value >> 16); bmp[at + 3] = (byte)(value >> 24); }
            bmp[0] = (byte)'B'; bmp[1] = (byte)'M'; Put(2, size); Put(10, 54); Put(14, 40); Put(18, w); Put(22, h);
            bmp[26] = 1; bmp[28] = 24; Put(34, row * h); Put(38, 3780); Put(42, 3780);
            var px = image.GetPixelSpan();
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int s = y * image.RowBytes + x * 4, d = 54 + (h - 1 - y) * row + x * 3;
                    bmp[d] = px[s]; bmp[d + 1] = px[s + 1]; bmp[d + 2] = px[s + 2];
                }
            output.Write(bmp, 0, bmp.Length);
        }
    }

    /// <summary>
    /// Only scaling is modelled; Windows' BitmapTransform also has Bounds, Flip, Rotation and
    /// InterpolationMode.
    /// </summary>
    public sealed class BitmapTransform
    {
        public uint ScaledWidth { get; set; }
        public uint ScaledHeight { get; set; }
    }

    public sealed class PixelDataProvider
    {
        byte[] data;
        internal PixelDataProvider(byte[] data) { this.data = data; }
        public byte[] DetachPixelData() { var d = data; data = null; return d; }
    }

    public sealed class SoftwareBitmap
    {
        internal readonly SKBitmap Image;
        internal SoftwareBitmap(SKBitmap image, BitmapPixelFormat format, BitmapAlphaMode alpha) { Image = image; BitmapPixelFormat = format; BitmapAlphaMode = alpha; }

        public int PixelWidth => Image.Width;
        public int PixelHeight => Image.Height;
        public BitmapPixelFormat BitmapPixelFormat { get; }
        public BitmapAlphaMode BitmapAlphaMode { get; }
    }

    public sealed class BitmapDecoder
    {
        public static Guid BmpDecoderId { get; } = new Guid("6B462062-7CBF-400D-9FDB-813DD10F2778");
        public static Guid JpegDecoderId { get; } = new Guid("9456A480-E88B-43EA-9E73-0B2D9B71B1CA");
        public static Guid PngDecoderId { get; } = new Guid("389EA17B-5078-4CDE-B6EF-25C15175C751");
        public static Guid TiffDecoderId { get; } = new Guid("B54E85D9-FE23-499F-8B88-6ACEA713752B");
        public static Guid GifDecoderId { get; } = new Guid("381DDA3C-9CE9-4834-A23E-1F98F8FC52BE");
        public static Guid JpegXRDecoderId { get; } = new Guid("A26CEC36-234C-4950-AE16-E34AACE71D0D");

        readonly SKBitmap image;
        BitmapDecoder(SKBitmap image) { this.image = image; }

        /// <summary>Decodes the whole stream from its start; the format is told from the content, so the decoder id is only a hint.</summary>
        public static IAsyncOperation<BitmapDecoder> CreateAsync(IRandomAccessStream stream) => TaskAsyncOperation<BitmapDecoder>.Start(ct =>
            Task.FromResult(new BitmapDecoder(Pixels.Decode(Pixels.ReadAll(stream)))));

        public static IAsyncOperation<BitmapDecoder> CreateAsync(Guid decoderId, IRandomAccessStream stream) => CreateAsync(stream);

        public uint PixelWidth => (uint)image.Width;
        public uint PixelHeight => (uint)image.Height;

        public IAsyncOperation<PixelDataProvider> GetPixelDataAsync(BitmapPixelFormat pixelFormat, BitmapAlphaMode alphaMode, BitmapTransform transform, ExifOrientationMode exifOrientationMode, ColorManagementMode colorManagementMode)
            => TaskAsyncOperation<PixelDataProvider>.Start(ct => Task.FromResult(new PixelDataProvider(
                Pixels.ToBytes(image, (int)(transform?.ScaledWidth ?? 0), (int)(transform?.ScaledHeight ?? 0), pixelFormat, alphaMode))));

        public IAsyncOperation<SoftwareBitmap> GetSoftwareBitmapAsync() => GetSoftwareBitmapAsync(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Premultiplied);

        /// <summary>
        /// The copy keeps the decoder's straight BGRA8 pixels, and only the reported format and
        /// alpha mode change. Windows converts the pixels to the requested format and alpha mode.
        /// </summary>
        public IAsyncOperation<SoftwareBitmap> GetSoftwareBitmapAsync(BitmapPixelFormat pixelFormat, BitmapAlphaMode alphaMode)
            => TaskAsyncOperation<SoftwareBitmap>.FromResult(new SoftwareBitmap(image.Copy(), pixelFormat, alphaMode));
    }

    public sealed class BitmapEncoder
    {
        public static Guid BmpEncoderId { get; } = new Guid("69BE8BB4-D66D-47C8-865A-ED1589433782");
        public static Guid JpegEncoderId { get; } = new Guid("1A34F5C1-4A5A-46DC-B644-1F4567E7A676");
        public static Guid PngEncoderId { get; } = new Guid("27949969-876A-41D7-9447-568F6A35A4DC");
        public static Guid TiffEncoderId { get; } = new Guid("0131BE10-2001-4C5F-A9B0-CC88FAB64CE8");
        public static Guid GifEncoderId { get; } = new Guid("114F5598-0B22-40A0-86A1-C83EA495ADBD");
        public static Guid JpegXREncoderId { get; } = new Guid("AC4CE3CB-E1C1-44CD-8215-5A1665509EC2");

        readonly Guid encoderId;
        readonly IRandomAccessStream stream;
        SKBitmap image;

        BitmapEncoder(Guid encoderId, IRandomAccessStream stream) { this.encoderId = encoderId; this.stream = stream; }

        /// <summary>
        /// Any Guid is accepted here, and one that matches no known encoder id is encoded as PNG.
        /// Windows fails to create an encoder for an unknown id.
        /// </summary>
        public static IAsyncOperation<BitmapEncoder> CreateAsync(Guid encoderId, IRandomAccessStream stream)
            => TaskAsyncOperation<BitmapEncoder>.FromResult(new BitmapEncoder(encoderId, stream));

        /// <summary>
        /// dpiX and dpiY are ignored here, while Windows writes them into the encoded image's
        /// metadata.
        /// </summary>
        public void SetPixelData(BitmapPixelFormat pixelFormat, BitmapAlphaMode alphaMode, uint width, uint height, double dpiX, double dpiY, byte[] pixels)
            => image = Pixels.FromBytes(pixels, (int)width, (int)height, pixelFormat, alphaMode);

        /// <summary>Encodes the image into the stream at its current position.</summary>
        public IAsyncAction FlushAsync() => TaskAsyncAction.Start(ct =>
        {
            var output = System.IO.WindowsRuntimeStreamExtensions.AsStreamForWrite(stream);
            Pixels.Encode(image, encoderId, output);
            output.SetLength(output.Position);
            output.Flush();
            return Task.CompletedTask;
        });
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    /// <summary>A bitmap whose PixelBuffer holds premultiplied BGRA8 pixels.</summary>
    public sealed class WriteableBitmap
    {
        ByteBuffer buffer;

        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            buffer = new ByteBuffer(new byte[pixelWidth * pixelHeight * 4]);
        }

        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }
        public IBuffer PixelBuffer => buffer;

        /// <summary>Decodes the stream (from its start) and takes its size and pixels.</summary>
        public IAsyncAction SetSourceAsync(IRandomAccessStream streamSource) => TaskAsyncAction.Start(ct =>
        {
            using (var image = Pixels.Decode(Pixels.ReadAll(streamSource)))
            {
                buffer = new ByteBuffer(Pixels.ToBytes(image, 0, 0, BitmapPixelFormat.Bgra8, BitmapAlphaMode.Premultiplied));
                PixelWidth = image.Width;
                PixelHeight = image.Height;
            }
            return Task.CompletedTask;
        });
    }

    /// <summary>An image named by UriSource (a file path or file:/// URI).</summary>
    public sealed class BitmapImage
    {
        public BitmapImage(System.Uri uriSource) { UriSource = uriSource; }

        /// <summary>
        /// UriSource is read-only here and nothing is loaded from it; Windows lets it be set and
        /// loads the image it names.
        /// </summary>
        public System.Uri UriSource { get; }
    }
}
