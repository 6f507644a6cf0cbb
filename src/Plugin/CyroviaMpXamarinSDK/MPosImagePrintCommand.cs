/*
 * Turns images into printer command byte streams. Pixel data arrives as 32-bit BGRA, either
 * decoded and scaled from a StorageFile by getResizedPixelData or taken from a WriteableBitmap
 * saved through writeableBitmapToStorageFile, and a URL can first be downloaded to a temporary
 * file. Each command builder reduces the pixels to one bit per dot, through getDitherImage or, in
 * getEscStarCmd, its own column loop. Optional brightening, grayscale and Floyd-Steinberg
 * diffusion rewrite the caller's pixel array in place. The bits are then wrapped as label
 * commands, raster blocks of at most 100 rows, run-length runs or LZMA blocks, and the non-label
 * builders prepend a three-byte alignment prefix.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Graphics.Imaging;
using Windows.UI.Xaml.Media.Imaging;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using WinRT.EltaTix.SevenZip.Compression.LZMA;
using System.Net.Http;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// Static helpers only; callers pass pixel buffers and sizes in and get new arrays or files
    /// back, but dithering rewrites the pixel buffer they passed.
    /// </summary>
    internal class MPosImagePrintCommand
    {
        /// <summary>
        /// Fixed name of the temporary image written by writeableBitmapToStorageFile and removed by
        /// deleteTempImageFile; because the name never changes, each write replaces the previous
        /// file, and at most one such file exists at a time.
        /// </summary>
        const string tempImgFileName = "tempImgFile";
        /// <summary>
        /// 画像のリサイズとピクセルデータの取得
        /// </summary>
        /// <param name="file">画像ファイル</param>
        /// <param name="decoderId">デコーダID</param>
        /// <param name="targetWidth">目標幅</param>
        /// <param name="imageSize">リサイズした画像の幅と高さ</param>
        /// <returns>画像のピクセルデータ</returns>
        public static async Task<byte[]> getResizedPixelData(StorageFile file, Guid decoderId, int targetWidth, uint[] imageSize)
        {
            // Stays null if opening, decoding or pixel extraction throws; the exception is only
            // logged, so callers must check for null. imageSize is an output array that needs at
            // least two elements, receiving the width and then the height of the returned pixels.
            byte[] resizeImgData = null;
            uint resizeWidth = 0;
            uint resizeHeight = 0;
            try
            {
                MPosDebug.WriteLine("getResizedPixelData : START");
                using (var fileStream = await file.OpenAsync(FileAccessMode.Read))
                {
                    // デコーダの生成
                    var decoder = await BitmapDecoder.CreateAsync(decoderId, fileStream);
                    // Any negative targetWidth, -2 included, keeps the source size. Otherwise the
                    // width is fixed and the height follows the aspect ratio with integer
                    // division, so 1000x600 scaled to width 384 gives 600*384/1000 = 230 rows
                    // (230.4 truncated).
                    if (targetWidth == -2 ||
                        targetWidth < 0)
                    {
                        resizeWidth = decoder.PixelWidth;
                        resizeHeight = decoder.PixelHeight;
                    }
                    else
                    {
                        resizeWidth = (uint)targetWidth;
                        resizeHeight = (decoder.PixelHeight * resizeWidth) / decoder.PixelWidth;
                    }
                    // Written before the pixels are fetched, so after a later exception the array
                    // holds sizes for data that was never returned.
                    imageSize[0] = resizeWidth;
                    imageSize[1] = resizeHeight;
                    // The decoder applies this scaling while it produces the pixels, so no
                    // separate resize pass follows.
                    var transform = new BitmapTransform()
                    {
                        // ビットマップサイズを指定
                        ScaledWidth = resizeWidth,
                        ScaledHeight = resizeHeight,
                    };
                    // Bgra8 with straight alpha gives four bytes per pixel in blue, green, red,
                    // alpha order, so the result holds resizeWidth*resizeHeight*4 bytes and offset
                    // 4*(x+width*y) addresses one pixel, the layout every builder below assumes.
                    MPosDebug.WriteLine("getResizedPixelData : decoder.PixelWidth = " + decoder.PixelWidth.ToString());
                    MPosDebug.WriteLine("getResizedPixelData : decoder.PixelHeight = " + decoder.PixelHeight.ToString());
                    MPosDebug.WriteLine("getResizedPixelData : resizeWidth = " + resizeWidth.ToString());
                    MPosDebug.WriteLine("getResizedPixelData : resizeHeight = " + resizeHeight.ToString());

                    // ピクセルデータの取得
                    var pixelDataProvider = await decoder.GetPixelDataAsync(
                                                  BitmapPixelFormat.Bgra8, // ビットマップのピクセル形式
                                                  BitmapAlphaMode.Straight, // ビットマップのアルファ モード
                                                  transform,
                                                  ExifOrientationMode.IgnoreExifOrientation, // EXIF の向きに関する情報の処理方法
                                                  ColorManagementMode.DoNotColorManage // 色管理をトランスフ ォームを実行する方法
                                               );
                    // ピクセルデータ
                    resizeImgData = pixelDataProvider.DetachPixelData();
                }

            }
            catch (Exception ex)
            {
                // HResult is logged in hex, and control then falls through to return null.
                MPosDebug.WriteLine("getResizedPixelData : Exception Code = 0x" + ex.HResult.ToString("X2"));
                MPosDebug.WriteLine("getResizedPixelData : Exception = " + ex.ToString());
            }
            MPosDebug.WriteLine("getResizedPixelData : END");
            return resizeImgData;
        }

        /// <summary>
        /// 指定URLから画像ファイルを作成して取得
        /// </summary>
        /// <param name="uriString">URLの文字列</param>
        /// <returns>作成した画像ファイルのパス</returns>
        public static async Task<string> createImageFileFromURL(string uriString)
        {
            // An empty string, not null, tells the caller that the download failed.
            string imgFilePath = "";
            try
            {
                MPosDebug.WriteLine("createImageFileFromURL : UriString = " + uriString);

                // A new HttpClient is created for each call. The response stream lives until the
                // end of this block, after it has been copied into the file.
                using (var httpClient = new HttpClient())
                {
                    using Stream imgStream = await httpClient.GetStreamAsync(new Uri(uriString));

                    // The file name is the last segment of the URL path. It is found by reversing
                    // the path, splitting on '/' and reversing the first piece back: /img/logo.png
                    // becomes gnp.ogol/gmi/, whose first piece gnp.ogol reverses to logo.png.
                    // Query and fragment are not part of AbsolutePath, so they never reach the
                    // name.
                    char[] charArray = new Uri(uriString).AbsolutePath.ToCharArray();
                    Array.Reverse(charArray);
                    uriString = new string(charArray);

                    string[] dirArray = uriString.Split('/');
                    charArray = dirArray[0].ToCharArray();
                    Array.Reverse(charArray);
                    string fileName = new string(charArray);

                    MPosDebug.WriteLine("createImageFileFromURL : fileName = " + fileName);

                    MPosDebug.WriteLine("createImageFileFromURL : TemporaryFolder.Path = " + ApplicationData.Current.TemporaryFolder.Path);
                    // ReplaceExisting means a later download whose path ends in the same segment
                    // overwrites this file, even when it comes from another host or folder.
                    var imgFile = await ApplicationData.Current.TemporaryFolder.CreateFileAsync(
                                                    fileName, CreationCollisionOption.ReplaceExisting);
                    using (var fileStream = await imgFile.OpenStreamForWriteAsync())
                    {
                        await imgStream.CopyToAsync(fileStream);
                    }
                    // The returned value is a path string joined from the temporary folder and the
                    // name, not the StorageFile itself.
                    imgFilePath = Path.Combine(ApplicationData.Current.TemporaryFolder.Path, fileName);
                }
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("createImageFileFromURL : ex = " + ex.ToString());
                // Any failure, including a malformed URI, a failed request or a file error, gives
                // an empty string.
                imgFilePath = "";
            }
            return imgFilePath;
        }

        /// <summary>
        /// 一時的に作成された画像ファイルを削除する
        /// </summary>
        /// <returns>処理結果</returns>
        public static async Task<bool> deleteTempImageFile()
        {
            try
            {
                MPosDebug.WriteLine("deleteTempImageFile : TemporaryFolder.Path = " + ApplicationData.Current.TemporaryFolder.Path);
                // Looks up only the fixed temporary name, so files saved by createImageFileFromURL
                // under their URL segment names are not removed here. When no such file exists,
                // GetFileAsync throws, and the empty catch turns that into false.
                var imgFile = await ApplicationData.Current.TemporaryFolder.GetFileAsync(
                                                               tempImgFileName);
                if (imgFile != null)
                {
                    await imgFile.DeleteAsync();
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// WritealbeBitmapから一時的な画像ファイルを作成する
        /// </summary>
        /// <param name="WB">WriteableBitmapオブジェクト</param>
        /// <param name="encoderId">エンコーダID</param>
        /// <returns>作成した画像ファイルのStorageFile</returns>
        public static async Task<StorageFile> writeableBitmapToStorageFile(WriteableBitmap WB, Guid encoderId)
        {
            // Null on any failure. On success the StorageFile points at the fixed temporary name,
            // and the next call replaces that file.
            StorageFile imgFile = null;
            try
            {
                MPosDebug.WriteLine("writeableBitmapToStorageFile : START");
                MPosDebug.WriteLine("writeableBitmapToStorageFile : encoderId = " + encoderId.ToString());
                string fileName = tempImgFileName;
                MPosDebug.WriteLine("writeableBitmapToStorageFile : TemporaryFolder.Path = " + ApplicationData.Current.TemporaryFolder.Path);
                imgFile = await ApplicationData.Current.TemporaryFolder.CreateFileAsync(
                                                fileName, CreationCollisionOption.ReplaceExisting);
                // The encoder writes into this stream, and FlushAsync has to complete before the
                // stream is disposed at the end of the block, or the encoded image is not in the
                // file.
                using (var fileStream = await imgFile.OpenAsync(FileAccessMode.ReadWrite))
                {
                    MPosDebug.WriteLine("writeableBitmapToStorageFile : WB.PixelWidth = " + WB.PixelWidth.ToString());
                    MPosDebug.WriteLine("writeableBitmapToStorageFile : WB.PixelHeight = " + WB.PixelHeight.ToString());
                    var encoder = await BitmapEncoder.CreateAsync(encoderId, fileStream);
                    // PixelBuffer holds four BGRA bytes per pixel. The whole buffer is read into a
                    // managed array because SetPixelData takes a byte array.
                    Stream stream = WB.PixelBuffer.AsStream();
                    byte[] bytes = new byte[stream.Length];
                    await stream.ReadAsync(bytes, 0, bytes.Length);
                    // Alpha is ignored and both DPI values are 96; width and height come from the
                    // bitmap itself.
                    encoder.SetPixelData(
                              BitmapPixelFormat.Bgra8,
                              BitmapAlphaMode.Ignore,
                              (uint)WB.PixelWidth,
                              (uint)WB.PixelHeight,
                              96,
                              96,
                              bytes);
                    await encoder.FlushAsync();
                }
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("writeableBitmapToStorageFile : Exception Code = 0x" + ex.HResult.ToString("X2"));
                MPosDebug.WriteLine("writeableBitmapToStorageFile : Exception = " + ex.ToString());
                imgFile = null;
            }
            MPosDebug.WriteLine("writeableBitmapToStorageFile : END");
            return imgFile;
        }

        /// <summary>
        /// Counts consecutive bytes equal to byCode, starting at dwCurrentPos and stopping before
        /// index dwRemainDataLength, which is an absolute end index, not a remaining count. The
        /// count is capped at 255 so it fits the single count byte the RLE builders write. Example:
        /// data 00 00 00 5A with byCode 0 from index 0 counts three zeros, meets 5A and returns 3.
        /// Callers only call it when the byte at dwCurrentPos equals byCode, so they always get at
        /// least 1.
        /// </summary>
        public static uint compressData(
            byte byCode,
            byte[] pSourceData,
            uint dwCurrentPos,
            uint dwRemainDataLength)
        {
            uint dwReservedLength = 0;
            uint dwIdx = 0;

            dwIdx = dwCurrentPos;
            while (dwIdx < dwRemainDataLength)
            {
                /* エンコード制御コードか確認 */
                if (pSourceData[dwIdx] == byCode)
                {
                    /* 同一データ数計算 */
                    dwReservedLength++;

                    /* 最大数に達した場合、その時点のデータ数を返す */
                    if (dwReservedLength == 255)
                    {
                        return dwReservedLength;
                    }
                }
                else
                {
                    break;
                }
                dwIdx++;
            }
            return dwReservedLength;
        }

        /// <summary>
        /// Adds one half with the sign of the value. The rounding itself happens when callers cast
        /// the result to byte, which truncates: 127.5 becomes 128.0 and then 128, while 127.4
        /// becomes 127.9 and then 127.
        /// </summary>
        static double Round(double value)
        {
            return value + (value > 0 ? 0.5 : -0.5);
        }

        /// <summary>
        /// Works in place on a BGRA buffer of width*height pixels in three full passes: brighten,
        /// average to gray, then Floyd-Steinberg error diffusion to pure black or white. Only the
        /// first three bytes of each pixel change, and alpha is left as it is. Because the caller's
        /// array is modified, running it twice on the same buffer brightens and dithers an already
        /// dithered image.
        /// </summary>
        private static void applyDitherAlgorithm(byte[] pixelImg, uint width, uint height, int threshold = 128)
        {
            MPosDebug.WriteLine("applyDitherAlgorithm : START");
            MPosDebug.WriteLine("applyDitherAlgorithm : width = " + width.ToString()
                + ", height = " + height.ToString());

            // Adds 15 percent of full scale, 255*15/100 = 38.25, to each color byte before any
            // other step. The int cast truncates, so 100 becomes 138, and sums above 255 are
            // clamped to 255.
            double gammaValue = 15;

            //ガンマ補正
            long lWidth = width;
            long lHeight = height;
            for (int y = 0; y < lHeight; y++)
            {
                for (int x = 0; x < lWidth; x++)
                { //色変換
                    int r = pixelImg[4 * (x + lWidth * y)];
                    int gb = pixelImg[4 * (x + lWidth * y) + 1];
                    int lb = pixelImg[4 * (x + lWidth * y) + 2];
                    r = (int)(pixelImg[4 * (x + lWidth * y)] + (255 * gammaValue / 100));
                    gb = (int)(pixelImg[4 * (x + lWidth * y) + 1] + (255 * gammaValue / 100));
                    lb = (int)(pixelImg[4 * (x + lWidth * y) + 2] + (255 * gammaValue / 100));
                    pixelImg[4 * (x + lWidth * y)] = (byte)(r > 255 ? 255 : r);
                    pixelImg[4 * (x + lWidth * y) + 1] = (byte)(gb > 255 ? 255 : gb);
                    pixelImg[4 * (x + lWidth * y) + 2] = (byte)(lb > 255 ? 255 : lb);
                }
            }

            //平均グレースケール化
            float lWk = 0;
            for (int y = 0; y < lHeight; y++)
            {
                for (int x = 0; x < lWidth; x++)
                {
                    var r = pixelImg[4 * (x + lWidth * y)];
                    var gb = pixelImg[4 * (x + lWidth * y) + 1];
                    var lb = pixelImg[4 * (x + lWidth * y) + 2];
                    // The three bytes are summed as int and divided by 3 with integer division
                    // before the float cast, so 138+200+90 = 428 gives 142 and Round finds no
                    // fraction left to round.
                    lWk = (float)((r + gb + lb) / 3);
                    pixelImg[4 * (x + lWidth * y)] = (byte)(Round(lWk));
                    pixelImg[4 * (x + lWidth * y) + 1] = (byte)(Round(lWk));
                    pixelImg[4 * (x + lWidth * y) + 2] = (byte)(Round(lWk));
                }
            }

            //floyds-steinbergディザリング法
            long lCol = 0, lPx = 0;
            float lErr = 0;
            float lTmppx = 0;

            // Rows are scanned top to bottom and pixels left to right, so each pixel already
            // carries the error pushed forward from earlier pixels. Only channel 0 (i = 0) is read
            // and diffused into. The grayscale pass made all three channels equal, and channels 1
            // and 2 are overwritten with the final black or white value when each pixel's turn
            // comes.
            for (int y = 0; y < lHeight; y++)
            {
                for (int x = 0; x < lWidth; x++)
                { //色変換
                    int i = 0;
                    var gd = pixelImg[4 * (x + lWidth * y) + i];
                    lPx = gd;

                    //簡素化
                    if (lPx < threshold)
                        lCol = 0;
                    else
                        lCol = 255;

                    //誤差を計算
                    lErr = lPx - lCol;
                    // lErr is the gray value minus the chosen level. With threshold 128, gray 100
                    // becomes 0 with error +100, and gray 200 becomes 255 with error -55.
                    pixelImg[4 * (x + lWidth * y) + i] = (byte)lCol;

                    //誤差を拡散
                    if ((x + 1) < lWidth)
                    {
                        // Weights 7/16, 3/16, 5/16 and 1/16 go to the right, lower-left, lower and
                        // lower-right neighbours, so an error of 100 adds 43.75, 18.75, 31.25 and
                        // 6.25. Each neighbour is clamped to 0..255 after the addition and rounded
                        // with Round.
                        lTmppx = 0.4375f * lErr;
                        lTmppx += pixelImg[4 * (x + 1 + lWidth * y) + i];
                        if (lTmppx < 0)
                            pixelImg[4 * (x + 1 + lWidth * y) + i] = (byte)0;
                        else if (lTmppx >= 0 && lTmppx < 255)
                            pixelImg[4 * (x + 1 + lWidth * y) + i] = (byte)Round(lTmppx);
                        else
                            pixelImg[4 * (x + 1 + lWidth * y) + i] = (byte)255;
                    }
                    // Lower-left is skipped in the first column, and all lower neighbours are
                    // skipped in the last row, so error at the image edges is dropped rather than
                    // carried into another row.
                    if ((y + 1) < lHeight && (x - 1) >= 0)
                    {
                        lTmppx = 0.1875f * lErr;
                        lTmppx += pixelImg[4 * (x - 1 + lWidth * (y + 1)) + i];
                        if (lTmppx < 0)
                            pixelImg[4 * (x - 1 + lWidth * (y + 1)) + i] = (byte)0;
                        else if (lTmppx >= 0 && lTmppx < 255)
                            pixelImg[4 * (x - 1 + lWidth * (y + 1)) + i] = (byte)Round(lTmppx);
                        else
                            pixelImg[4 * (x - 1 + lWidth * (y + 1)) + i] = (byte)255;
                    }
                    if ((y + 1) < lHeight)
                    {
                        lTmppx = 0.3125f * lErr;
                        lTmppx += pixelImg[4 * (x + lWidth * (y + 1)) + i];
                        if (lTmppx < 0)
                            pixelImg[4 * (x + lWidth * (y + 1)) + i] = (byte)0;
                        else if (lTmppx >= 0 && lTmppx < 255)
                            pixelImg[4 * (x + lWidth * (y + 1)) + i] = (byte)Round(lTmppx);
                        else
                            pixelImg[4 * (x + lWidth * (y + 1)) + i] = (byte)255;
                    }
                    if ((y + 1) < lHeight && (x + 1) < lWidth)
                    {
                        lTmppx = 0.0625f * lErr;
                        lTmppx += pixelImg[4 * (x + 1 + lWidth * (y + 1)) + i];
                        if (lTmppx < 0)
                            pixelImg[4 * (x + 1 + lWidth * (y + 1)) + i] = (byte)0;
                        else if (lTmppx >= 0 && lTmppx < 255)
                            pixelImg[4 * (x + 1 + lWidth * (y + 1)) + i] = (byte)Round(lTmppx);
                        else
                            pixelImg[4 * (x + 1 + lWidth * (y + 1)) + i] = (byte)255;

                    }

                    //一色に変換
                    pixelImg[4 * (x + lWidth * y) + i] = (byte)lCol;
                    // All three color bytes end as 0 or 255. getDitherImage requires every channel
                    // to be above the brightness level, so such a pixel comes out the same for any
                    // level below 255.
                    pixelImg[4 * (x + lWidth * y) + 1] = (byte)lCol;
                    pixelImg[4 * (x + lWidth * y) + 2] = (byte)lCol;
                }
            }

            MPosDebug.WriteLine("applyDitherAlgorithm : END");
        }

        /// <summary>
        /// Returns the image packed one bit per dot, in rows of convWidth bytes, most significant
        /// bit first, with 1 for a dot to print. When enabled, dithering runs first and rewrites
        /// pixelImg in place. A dot prints unless all three of its color bytes are above the
        /// brightness level.
        /// </summary>
        private static byte[] getDitherImage(byte[] pixelImg, uint width, uint height, uint brightnessLevel, bool isDithering = true, int threshold = 128)
        {
            uint rgbIdx = 0;
            uint idx = 0;
            uint X = width;
            uint Y = height;

            uint imageSize = 0;
            uint convWidth = 0;
            byte sendData = 0;
            byte bitPosition = 0;
            byte[] imgBuffer = null;

            MPosDebug.WriteLine("getDitherImage : START");
            MPosDebug.WriteLine("getDitherImage : width = " + width.ToString() + ", height = " + height.ToString());
            MPosDebug.WriteLine("getDitherImage : brightnessLevel = " + brightnessLevel.ToString() + ", isDithering = " + isDithering.ToString());

            if (isDithering)
            {
                applyDitherAlgorithm(pixelImg, width, height, threshold);
            }

            // brightnessLevel arrives as a percentage and is scaled to 0..255 in integer
            // arithmetic: 50 gives 12750/100 = 127, and 100 gives 255. At 100 no byte can be above
            // the level, so every dot prints; at 0 a dot prints whenever any of its color bytes is
            // 0.
            brightnessLevel = brightnessLevel * 255 / 100;
            MPosDebug.WriteLine("getDitherImage : brightnessLevel = " + brightnessLevel.ToString());

            // Bytes per row, rounded up: width 10 gives 1 + 1 = 2 bytes, and the last 6 bits of
            // each row stay 0, so the padding never prints.
            convWidth = X / 8 + ((X % 8 == 0) ? 0u : 1u);
            //image height * line width(image with/8(byte))
            imageSize = Y * convWidth;
            imgBuffer = new byte[imageSize];

            for (uint cnt = 0; cnt < Y; ++cnt)
            {
                uint convBitPosition = 0;
                //X is LIMIT 
                for (uint realBitPos = 0; realBitPos < X; realBitPos++)
                {
                    // Byte offset of pixel (realBitPos, cnt) in the BGRA buffer, so pixelImg must
                    // hold at least 4*width*height bytes.
                    rgbIdx = 4 * (realBitPos + X * cnt);

                    if ((pixelImg[rgbIdx] > brightnessLevel)
                     && (pixelImg[rgbIdx + 1] > brightnessLevel)
                     && (pixelImg[rgbIdx + 2] > brightnessLevel))
                    {
                        sendData = 0;
                    }
                    else
                    {
                        sendData = 1;
                    }

                    // The bit position counts down from 7 within each byte. The buffer starts
                    // zeroed and each bit is added once, so the += works as a bitwise OR.
                    bitPosition = (byte)(7 - realBitPos % 8);
                    //print data append
                    imgBuffer[idx] += (byte)(sendData << bitPosition);

                    //8bit write complete?
                    if (convBitPosition == 7)
                    {
                        idx++;
                        convBitPosition = 0;
                        continue;
                    }
                    convBitPosition++;
                }

                // When the width is not a multiple of 8, a row ends with a partly filled byte.
                // Advancing idx here starts each row on a fresh byte, which keeps rows exactly
                // convWidth bytes apart.
                if (convBitPosition != 0)
                    idx++;
            }
            MPosDebug.WriteLine("getDitherImage : imgBuffer length = " + imgBuffer.Length.ToString());
            MPosDebug.WriteLine("getDitherImage : END");
            return imgBuffer;
        }

        /// <summary>
        /// Builds a label raster command with a 10-byte header: two command bytes, then x and y
        /// position, width in bytes and height in rows, each as a 16-bit little-endian pair. The
        /// uncompressed packed rows from getDitherImage follow, and no alignment prefix is added.
        /// </summary>
        public static byte[] getLabelLDCmd(byte[] pixelImg, uint xPos, uint yPos, uint width, uint height, uint brightnessLevel, bool isDithering = true, int threshold = 128)
        {
            uint X = width;
            uint Y = height;
            uint convWidth = 0;
            uint index = 0;
            byte[] imgBuffer = null;
            byte[] outBuffer = null;

            // This byte count goes into the header as the width, so the printer receives bytes per
            // row, not dots.
            convWidth = X / 8 + ((X % 8 == 0) ? 0u : 1u);

            MPosDebug.WriteLine("getLabelLDCmd : START");
            MPosDebug.WriteLine("getLabelLDCmd : xPos = " + xPos.ToString() + ", yPos = " + yPos.ToString());
            MPosDebug.WriteLine("getLabelLDCmd : width = " + width.ToString() + ", height = " + height.ToString());

            imgBuffer = getDitherImage(pixelImg, width, height, brightnessLevel, isDithering, threshold);
            MPosDebug.WriteLine("getLabelLDCmd : imgBuffer.Length = " + imgBuffer.Length.ToString());
            if (imgBuffer == null)
            {
                MPosDebug.WriteLine("getLabelLDCmd : END");
                return null;
            }
            if (xPos < 0)
                xPos = 0;
            if (yPos < 0)
                yPos = 0;
            outBuffer = new byte[imgBuffer.Length + 10];

            //header-set
            //ＬＤ
            outBuffer[index++] = 0x4C;
            outBuffer[index++] = 0x44;
            //x/y position 1byte=low bits, 2byte=high bits
            outBuffer[index++] = (byte)(xPos % 256); // low
            outBuffer[index++] = (byte)(xPos / 256); // high
            outBuffer[index++] = (byte)(yPos % 256); // low
            outBuffer[index++] = (byte)(yPos / 256); // high
            //x/y size 1byte=low bits, 2byte=high bits
            outBuffer[index++] = (byte)(convWidth % 256); // low
            outBuffer[index++] = (byte)(convWidth / 256); // high
            outBuffer[index++] = (byte)(Y % 256); // low
            outBuffer[index++] = (byte)(Y / 256); // high

            //data-set
            for (uint cnt = 0; cnt < imgBuffer.Length; cnt++)
            {
                outBuffer[index++] = imgBuffer[cnt];
            }
            // index equals imgBuffer.Length + 10 at this point, so this copy keeps every byte.
            byte[] forSizeoutBuffer = new byte[index];
            System.Buffer.BlockCopy(outBuffer, 0, forSizeoutBuffer, 0, (int)index);
            outBuffer = forSizeoutBuffer;
            MPosDebug.WriteLine("getLabelLDCmd : outBuffer length = " + outBuffer.Length.ToString());
            MPosDebug.WriteLine("getLabelLDCmd : END");
            return outBuffer;
        }

        /// <summary>
        /// Builds a label command with a 12-byte header, four tag bytes followed by the same
        /// position and size pairs, and run-length codes the packed rows. Each 0x00 or 0xFF byte is
        /// followed by a count byte for the run it starts, and any other byte is copied as it is.
        /// Example: 00 00 00 5A FF becomes 00 03 5A FF 01. Runs can cross row boundaries because
        /// compressData stops only at the end of the whole buffer.
        /// </summary>
        public static byte[] getLabelRleCmd(byte[] pixelImg, uint xPos, uint yPos, uint width, uint height, uint brightnessLevel, bool isDithering = true, int threshold = 128)
        {
            uint X = width;
            uint Y = height;

            uint convWidth = 0;
            uint index = 0;
            uint dWkLabelArray;
            byte[] imgBuffer = null;
            byte[] outBuffer = null;

            convWidth = X / 8 + ((X % 8 == 0) ? 0u : 1u);

            MPosDebug.WriteLine("getLabelRleCmd : START");
            MPosDebug.WriteLine("getLabelRleCmd : xPos = " + xPos.ToString() + ", yPos = " + yPos.ToString());
            MPosDebug.WriteLine("getLabelRleCmd : width = " + width.ToString() + ", height = " + height.ToString());

            imgBuffer = getDitherImage(pixelImg, width, height, brightnessLevel, isDithering, threshold);
            MPosDebug.WriteLine("getLabelRleCmd : imgBuffer.Length = " + imgBuffer.Length.ToString());
            if (imgBuffer == null)
            {
                MPosDebug.WriteLine("getLabelRleCmd : END");
                return null;
            }
            if (xPos < 0)
                xPos = 0;
            if (yPos < 0)
                yPos = 0;
            // Starts at header plus raw size. A run of two or more never takes more bytes than it
            // replaces, so only single 0x00 or 0xFF bytes need extra room.
            outBuffer = new
                   byte[imgBuffer.Length + 12];

            //header-set
            //ＬＣＲ圧縮
            outBuffer[index++] = 0x4C;
            outBuffer[index++] = 0x43;
            outBuffer[index++] = 0x52;
            outBuffer[index++] = 0x00;
            //x/y position 1byte=low bits, 2byte=high bits
            outBuffer[index++] = (byte)(xPos % 256); // low
            outBuffer[index++] = (byte)(xPos / 256); // high
            outBuffer[index++] = (byte)(yPos % 256); // low
            outBuffer[index++] = (byte)(yPos / 256); // high
            //x/y size 1byte=low bits, 2byte=high bits
            outBuffer[index++] = (byte)(convWidth % 256); // low
            outBuffer[index++] = (byte)(convWidth / 256); // high
            outBuffer[index++] = (byte)(Y % 256); // low
            outBuffer[index++] = (byte)(Y / 256); // high

            //compress-set
            for (uint cnt = 0; cnt < imgBuffer.Length; ++cnt)
            {
                // Only bytes of eight blank dots (0x00) or eight printed dots (0xFF) start runs.
                if ((imgBuffer[cnt] == 0)
                     || (imgBuffer[cnt] == 255))
                {
                    dWkLabelArray = compressData(imgBuffer[cnt], imgBuffer, cnt, (uint)imgBuffer.Length);
                    // A run of one grows from one byte to two, so the buffer is enlarged by
                    // exactly one byte first, which keeps capacity ahead of index.
                    if (dWkLabelArray == 1)
                    {
                        byte[] rltbyte = new byte[outBuffer.Length + 1];
                        System.Buffer.BlockCopy(outBuffer, 0, rltbyte, 0, outBuffer.Length);
                        outBuffer = rltbyte;
                    }
                    outBuffer[index++] = imgBuffer[cnt];
                    outBuffer[index++] = (byte)dWkLabelArray;
                    // Skips the rest of the run, and the loop's own ++cnt takes the last step.
                    // Runs longer than 255 are split, so 300 zeros become 00 FF 00 2D.
                    cnt += dWkLabelArray - 1;
                }
                else
                {
                    outBuffer[index++] = imgBuffer[cnt];
                }
            }

            // Trims the unused tail that remains when runs made the data shorter.
            byte[] forSizeoutBuffer = new byte[index];
            System.Buffer.BlockCopy(outBuffer, 0, forSizeoutBuffer, 0, (int)index);
            outBuffer = forSizeoutBuffer;

            MPosDebug.WriteLine("getLabelRleCmd : outBuffer length = " + outBuffer.Length.ToString());
            MPosDebug.WriteLine("getLabelRleCmd : END");
            return outBuffer;
        }

        /// <summary>
        /// Builds a label command with a 12-byte header, followed by a three-byte little-endian
        /// length and the packed rows compressed by LZMA.Compress, whose output is copied
        /// unchanged.
        /// </summary>
        public static byte[] getLabelLZMACmd(byte[] pixelImg, uint xPos, uint yPos, uint width, uint height, uint brightnessLevel, bool isDithering = true, int threshold = 128)
        {
            uint X = width;
            uint Y = height;

            uint convWidth = 0;
            uint index = 0;
            byte[] imgBuffer = null;
            byte[] compBuffer = null;
            byte[] outBuffer = null;

            convWidth = X / 8 + ((X % 8 == 0) ? 0u : 1u);

            MPosDebug.WriteLine("getLabelLZMACmd : START");
            MPosDebug.WriteLine("getLabelLZMACmd : xPos = " + xPos.ToString() + ", yPos = " + yPos.ToString());
            MPosDebug.WriteLine("getLabelLZMACmd : width = " + width.ToString() + ", height = " + height.ToString());

            imgBuffer = getDitherImage(pixelImg, width, height, brightnessLevel, isDithering, threshold);
            MPosDebug.WriteLine("getLabelLZMACmd : imgBuffer.Length = " + imgBuffer.Length.ToString());
            if (imgBuffer == null)
            {
                MPosDebug.WriteLine("getLabelLZMACmd : END");
                return null;
            }
            if (xPos < 0)
                xPos = 0;
            if (yPos < 0)
                yPos = 0;
            // Enough room for header, length field and data as long as compression does not make
            // the data larger; the check below covers the other case.
            outBuffer = new
                   byte[imgBuffer.Length + 15];

            //header-set
            //ＬＣＬ圧縮
            outBuffer[index++] = 0x4C;
            outBuffer[index++] = 0x43;
            outBuffer[index++] = 0x4C;
            outBuffer[index++] = 0x00;
            //x/y position 1byte=low bits, 2byte=high bits
            outBuffer[index++] = (byte)(xPos % 256); // low
            outBuffer[index++] = (byte)(xPos / 256); // high
            outBuffer[index++] = (byte)(yPos % 256); // low
            outBuffer[index++] = (byte)(yPos / 256); // high
            //x/y size 1byte=low bits, 2byte=high bits
            outBuffer[index++] = (byte)(convWidth % 256); // low
            outBuffer[index++] = (byte)(convWidth / 256); // high
            outBuffer[index++] = (byte)(Y % 256); // low
            outBuffer[index++] = (byte)(Y / 256); // high		

            //compress-set
            compBuffer = LZMA.Compress(imgBuffer);
            // When compression made the data larger, a bigger buffer is allocated, and only the
            // index header bytes written so far are copied into it.
            if (imgBuffer.Length < compBuffer.Length)
            {
                byte[] get_history = new byte[compBuffer.Length + 15];
                System.Buffer.BlockCopy(outBuffer, 0, get_history, 0, (int)index);
                outBuffer = get_history;
            }

            // Three-byte length, low byte first. The third byte is Length/65536, so the field
            // holds lengths below 16777216.
            outBuffer[index++] = (byte)((uint)compBuffer.Length % 256);
            outBuffer[index++] = (byte)((uint)compBuffer.Length / 256);
            outBuffer[index++] = (byte)((uint)compBuffer.Length / (256 * 256));

            Buffer.BlockCopy(compBuffer, 0, outBuffer, (int)index, compBuffer.Length);
            index = index + (uint)compBuffer.Length;

            // Drops the spare capacity left when the compressed data is smaller than the raw rows.
            byte[] forSizeoutBuffer = new byte[index];
            System.Buffer.BlockCopy(outBuffer, 0, forSizeoutBuffer, 0, (int)index);
            outBuffer = forSizeoutBuffer;

            MPosDebug.WriteLine("getLabelLZMACmd : outBuffer length = " + outBuffer.Length.ToString());
            MPosDebug.WriteLine("getLabelLZMACmd : END");
            return outBuffer;
        }

        /// <summary>
        /// Builds a raster stream in blocks of at most 100 rows. Each block has a 12-byte header
        /// (eight fixed bytes, width in dots as convWidth*8, block height), then its rows
        /// run-length coded as in getLabelRleCmd, then a 5-byte end marker. A three-byte alignment
        /// prefix is placed in front of all blocks.
        /// </summary>
        public static byte[] getRleCmd(byte[] pixelImg, uint width, uint height, uint brightnessLevel, int alignment, bool isDithering = true, int threshold = 128)
        {
            uint HeaderSize = 12;
            uint FooterSize = 5;
            uint X = width;
            uint Y = height;
            uint convWidth = 0;
            uint PRTImgSize = 0;
            uint wIndx = 0;
            uint rleCmpCnt;
            uint moveLine = 0;
            uint convHeight = 100;
            // Block count, rounded up: 250 rows give 2 + 1 = 3 blocks of 100, 100 and 50 rows.
            uint drawHeight = Y / convHeight + (uint)((Y % convHeight == 0) ? 0 : 1);
            byte[] imgBuffer = null;
            byte[] outBuffer = null;


            MPosDebug.WriteLine("getRleCmd : START");
            MPosDebug.WriteLine("getRleCmd : width = " + width.ToString() + ", height = " + height.ToString());
            MPosDebug.WriteLine("getRleCmd : brightnessLevel = " + brightnessLevel.ToString() + ", alignment = " + alignment.ToString());

            convWidth = X / 8 + ((X % 8 == 0) ? 0u : 1u);
            /* PRT image size      = RLEヘッダサイズ + 画像サイズ */
            PRTImgSize = (HeaderSize + FooterSize) * drawHeight + convWidth * Y;
            uint PrintHeight = Y;
            outBuffer = new byte[PRTImgSize];

            imgBuffer = getDitherImage(pixelImg, width, height, brightnessLevel, isDithering, threshold);

            while (PrintHeight != 0)
            {
                /* 高さ分割（ヘッダ以外で最大 n ドット分を超える場合） */
                uint RasHeight = PrintHeight > convHeight ? convHeight : PrintHeight;
                outBuffer[wIndx++] = 0x08;
                outBuffer[wIndx++] = 0x43;
                outBuffer[wIndx++] = 0x52;
                outBuffer[wIndx++] = 0x00;
                outBuffer[wIndx++] = 0x00;
                outBuffer[wIndx++] = 0x00;
                outBuffer[wIndx++] = 0x00;
                outBuffer[wIndx++] = 0x00;
                // The width field is in dots, rounded up to whole bytes: width 10 gives convWidth
                // 2 and so 16 dots.
                outBuffer[wIndx++] = (byte)(convWidth * 8 % 256);
                outBuffer[wIndx++] = (byte)(convWidth * 8 / 256);
                outBuffer[wIndx++] = (byte)(RasHeight % 256);
                outBuffer[wIndx++] = (byte)(RasHeight / 256);

                // End of this block in the packed buffer. Passing it to compressData makes runs
                // stop at the block boundary, so no run spills into the next block.
                uint imageStandbyBuff = convWidth * (moveLine + RasHeight);
                for (uint cntwkRle = (moveLine * convWidth); cntwkRle < imageStandbyBuff; cntwkRle++)
                {
                    /* 指定位置のデータを１つずつ取得 */
                    byte byWkPrint = imgBuffer[cntwkRle];
                    if ((byWkPrint == 0)
                     || (byWkPrint == 255))
                    {
                        rleCmpCnt = compressData(byWkPrint, imgBuffer, cntwkRle, imageStandbyBuff);
                        // Same growth rule as the label RLE form: a run of one needs two output
                        // bytes.
                        if (rleCmpCnt == 1)
                        {
                            byte[] forIndexOutBuffer = new byte[outBuffer.Length + 1];
                            System.Buffer.BlockCopy(outBuffer, 0, forIndexOutBuffer, 0, outBuffer.Length);
                            outBuffer = forIndexOutBuffer;
                        }
                        outBuffer[wIndx++] = byWkPrint;
                        outBuffer[wIndx++] = (byte)rleCmpCnt;
                        cntwkRle += rleCmpCnt - 1;
                    }
                    else
                    {
                        outBuffer[wIndx++] = byWkPrint;
                    }
                }
                // Moves on to the next block; the loop ends once every row has been emitted, and a
                // height of 0 emits no blocks.
                PrintHeight -= RasHeight;
                moveLine += RasHeight;

                /* 画像終了ヘッダ */
                outBuffer[wIndx++] = 0x08;
                outBuffer[wIndx++] = 0x43;
                outBuffer[wIndx++] = 0x52;
                outBuffer[wIndx++] = 0xFF;
                outBuffer[wIndx++] = 0x00;
            }

            //set label alignment
            byte[] labelAlignOutBuffer = { 0x1B, 0x61, 0x00 };
            byte[] forAlignOutBuffer = new byte[wIndx + labelAlignOutBuffer.Length];
            // The prefix is ESC a followed by 0, 1 or 2 for left, center or right. For any other
            // alignment value the first two bytes are set to 0 and the third is still 0, so the
            // stream starts with three zero bytes instead.
            switch ((MPosAlignment)alignment)
            {
                case MPosAlignment.MPOS_ALIGNMENT_LEFT:
                    //left
                    labelAlignOutBuffer[2] = 0;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_CENTER:
                    //center
                    labelAlignOutBuffer[2] = 1;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_RIGHT:
                    //right
                    labelAlignOutBuffer[2] = 2;
                    break;
                default:
                    labelAlignOutBuffer[0] = 0;
                    labelAlignOutBuffer[1] = 0;
                    break;
            }

            //raster-set
            Buffer.BlockCopy(labelAlignOutBuffer, 0, forAlignOutBuffer, 0, labelAlignOutBuffer.Length);
            // Only the wIndx bytes actually written are copied, so unused capacity is dropped.
            Buffer.BlockCopy(outBuffer, 0, forAlignOutBuffer, labelAlignOutBuffer.Length, (int)wIndx);

            MPosDebug.WriteLine("getRleCmd : outBuffer length = " + forAlignOutBuffer.Length.ToString());
            MPosDebug.WriteLine("getRleCmd : END");
            return forAlignOutBuffer;
        }

        /// <summary>
        /// Builds ESC * bit-image bands of 8 dot rows each. Every band is a three-byte ESC r
        /// command, ESC * with mode 1 and the width in dots, one byte per column whose top dot is
        /// the most significant bit, and ESC J with 8. Pixels are thresholded here rather than
        /// through getDitherImage, and dithering always uses the default threshold of 128.
        /// </summary>
        public static byte[] getEscStarCmd(byte[] pixelImg, uint width, uint height, uint brightnessLevel, int alignment, bool isDithering = true)
        {
            uint convWidth = 0;
            uint X = width;
            uint Y = height;
            uint wIndx = 0;
            byte[] outBuffer = null;

            MPosDebug.WriteLine("getEscStarCmd : START");
            MPosDebug.WriteLine("getEscStarCmd : width = " + width.ToString() + ", height = " + height.ToString());
            MPosDebug.WriteLine("getEscStarCmd : brightnessLevel = " + brightnessLevel.ToString() + ", isDithering = " + isDithering.ToString());

            if (isDithering)
            {
                applyDitherAlgorithm(pixelImg, width, height);
            }

            // Percentage scaled to 0..255 as in getDitherImage.
            brightnessLevel = brightnessLevel * 255 / 100;
            MPosDebug.WriteLine("getEscStarCmd : brightnessLevel = " + brightnessLevel.ToString());
            //enable line size
            convWidth = Y / 8 + ((Y % 8 == 0) ? 0u : 1u);
            //print-out size = header * lines + image-width * lines
            uint maxSendSize = 11 * convWidth + X * convWidth;
            // Capacity is 11 command bytes per band plus one byte per column per band. 250 rows
            // make 32 bands (31 full, one partial), so width 384 needs 11*32 + 384*32 = 12640
            // bytes.
            outBuffer = new byte[maxSendSize];
            //send byte =y length eight
            for (uint cnt = 0; cnt < Y; cnt += 8)
            {
                outBuffer[wIndx++] = 0x1B;
                outBuffer[wIndx++] = 0x72;
                outBuffer[wIndx++] = 0x00;
                outBuffer[wIndx++] = 0x1B;
                outBuffer[wIndx++] = 0x2A;
                outBuffer[wIndx++] = 0x01;
                //x size
                outBuffer[wIndx++] = (byte)(X % 256);
                outBuffer[wIndx++] = (byte)(X / 256);
                for (uint realBitPos = 0; realBitPos < X; realBitPos++)
                {
                    byte printData = 0;
                    byte skiplimit = 0x80;
                    for (int count = 0; count < 8; count++)
                    {
                        byte realtrue = 0;
                        // In the last band, rows past the bottom of the image read as 0 and stay
                        // blank: for 250 rows that band holds rows 248 and 249 and six empty bits.
                        if (4L * (realBitPos + X * (cnt + count)) < 4 * X * Y)
                        {
                            var r = pixelImg[4 * (realBitPos + X * (cnt + count))];
                            var gb = pixelImg[4 * (realBitPos + X * (cnt + count)) + 1];
                            var lb = pixelImg[4 * (realBitPos + X * (cnt + count)) + 2];
                            // Same rule as getDitherImage: a dot stays blank only when all three
                            // color bytes are above the level.
                            if ((lb > brightnessLevel)
                             && (gb > brightnessLevel)
                             && (r > brightnessLevel))
                            {
                                realtrue = 0;
                            }
                            else
                            {
                                realtrue = 1;
                            }
                        }
                        // = true ,printData = (1 * 0x80) >> 0 
                        printData |= (byte)(realtrue * skiplimit);
                        // The mask moves from 0x80 down to 0x01, so row cnt lands in the top bit
                        // and row cnt+7 in the bottom bit.
                        skiplimit >>= 1;

                    }
                    outBuffer[wIndx++] = printData;
                }
                // Each band ends with ESC J and an argument of 8, equal to the band height in
                // rows.
                outBuffer[wIndx++] = 0x1B;
                outBuffer[wIndx++] = 0x4A;
                outBuffer[wIndx++] = 0x08;
            }
            //label alignment
            byte[] labelAlignOutBuffer = { 0x1B, 0x61, 0x00 };

            //prtOutBuffer => send buff
            byte[] forAlignOutBuffer = new byte[labelAlignOutBuffer.Length + wIndx];

            //set raster alignment
            switch ((MPosAlignment)alignment)
            {
                case MPosAlignment.MPOS_ALIGNMENT_LEFT:
                    //left
                    labelAlignOutBuffer[2] = 0;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_CENTER:
                    //center
                    labelAlignOutBuffer[2] = 1;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_RIGHT:
                    //right
                    labelAlignOutBuffer[2] = 2;
                    break;
                default:
                    labelAlignOutBuffer[0] = 0;
                    labelAlignOutBuffer[1] = 0;
                    break;
            }

            //raster-set
            Buffer.BlockCopy(labelAlignOutBuffer, 0, forAlignOutBuffer, 0, labelAlignOutBuffer.Length);
            Buffer.BlockCopy(outBuffer, 0, forAlignOutBuffer, labelAlignOutBuffer.Length, (int)wIndx);

            MPosDebug.WriteLine("getEscStarCmd : outBuffer length = " + forAlignOutBuffer.Length.ToString());
            MPosDebug.WriteLine("getEscStarCmd : END");
            return forAlignOutBuffer;
        }

        /// <summary>
        /// Builds GS v 0 raster commands in blocks of at most 100 rows. Each block is GS v 0 with
        /// mode 0, the width in bytes and the block height as little-endian pairs, then the block's
        /// packed rows uncompressed. An alignment prefix goes in front of all blocks.
        /// </summary>
        public static byte[] getGSv0Cmd(byte[] pixelImg, uint width, uint height, uint brightnessLevel, int alignment, bool isDithering = true, int threshold = 128)
        {
            uint X = width;
            uint Y = height;
            uint convWidth = 0;
            uint PRTImgSize = 0;
            uint wIndx = 0;
            uint convHeight;
            uint drawHeight;
            byte[] imgBuffer = null;
            byte[] outBuffer = null;

            MPosDebug.WriteLine("getGSv0Cmd : START");
            MPosDebug.WriteLine("getGSv0Cmd : width = " + width.ToString() + ", height = " + height.ToString());
            MPosDebug.WriteLine("getGSv0Cmd : brightnessLevel = " + brightnessLevel.ToString() + ", alignment = " + alignment.ToString());

            //elaborate 8 bit pictures
            convWidth = X / 8 + ((X % 8 == 0) ? 0u : 1u);
            convHeight = 100;
            drawHeight = Y / convHeight + (uint)((Y % convHeight == 0) ? 0 : 1);
            // Reserves 12 bytes per block although each header uses 8; the final copy uses wIndx,
            // so the spare bytes are dropped. Width 384 and 250 rows give convWidth 48, 3 blocks
            // and 36 + 12000 bytes.
            PRTImgSize = 12 * drawHeight + (convWidth * Y);
            uint PrintHeight = Y;
            uint PrintY = 0;
            outBuffer = new byte[PRTImgSize];

            imgBuffer = getDitherImage(pixelImg, width, height, brightnessLevel, isDithering, threshold);

            while (PrintHeight != 0)
            {
                uint RasHeight = PrintHeight > convHeight ? convHeight : PrintHeight;
                outBuffer[wIndx++] = 0x1D;
                outBuffer[wIndx++] = 0x76;
                outBuffer[wIndx++] = 0x30;
                outBuffer[wIndx++] = 0x00;
                outBuffer[wIndx++] = (byte)(convWidth % 256);
                outBuffer[wIndx++] = (byte)(convWidth / 256);
                outBuffer[wIndx++] = (byte)(RasHeight % 256);
                outBuffer[wIndx++] = (byte)(RasHeight / 256);
                // Copies rows PrintY through PrintY+RasHeight-1 of the packed image; with
                // convWidth 48, the second block reads bytes 4800 to 9599.
                for (uint cntwkRle = PrintY * convWidth; cntwkRle < convWidth * (PrintY + RasHeight); cntwkRle++)
                {
                    outBuffer[wIndx++] = imgBuffer[cntwkRle];
                }
                PrintHeight -= RasHeight;
                PrintY += RasHeight;
            }
            //label alignment
            byte[] labelAlignOutBuffer = { 0x1B, 0x61, 0x00 };

            //prtOutBuffer => send buff
            byte[] forAlignOutBuffer = new byte[labelAlignOutBuffer.Length + wIndx];
            //set raster alignment
            switch ((MPosAlignment)alignment)
            {
                case MPosAlignment.MPOS_ALIGNMENT_LEFT:
                    //left
                    labelAlignOutBuffer[2] = 0;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_CENTER:
                    //center
                    labelAlignOutBuffer[2] = 1;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_RIGHT:
                    //right
                    labelAlignOutBuffer[2] = 2;
                    break;
                default:
                    labelAlignOutBuffer[0] = 0;
                    labelAlignOutBuffer[1] = 0;
                    break;
            }

            //raster-set
            Buffer.BlockCopy(labelAlignOutBuffer, 0, forAlignOutBuffer, 0, labelAlignOutBuffer.Length);
            Buffer.BlockCopy(outBuffer, 0, forAlignOutBuffer, labelAlignOutBuffer.Length, (int)wIndx);

            MPosDebug.WriteLine("getGSv0Cmd : outBuffer length = " + forAlignOutBuffer.Length.ToString());
            MPosDebug.WriteLine("getGSv0Cmd : END");
            return forAlignOutBuffer;
        }

        /// <summary>
        /// Works like getGSv0Cmd, but each block's complete GS v 0 command, header included, is
        /// LZMA-compressed and then wrapped. The wrapping is five marker bytes, a three-byte
        /// little-endian compressed length, the compressed bytes and a four-byte end marker, twelve
        /// bytes of framing per block.
        /// </summary>
        public static byte[] getLZMACmd(byte[] pixelImg, uint width, uint height, uint brightnessLevel, int alignment, bool isDithering = true, int threshold = 128)
        {
            uint HeaderRemainData = 8;
            uint X = width;
            uint Y = height;
            uint convWidth = 0;
            uint PRTImgSize = 0;
            uint wIndx = 0;
            uint convHeight;
            uint drawHeight;
            byte[] imgBuffer = null;
            byte[] tmpBuffer = null;
            byte[] compBuffer = null;
            byte[] outBuffer = null;

            MPosDebug.WriteLine("getLZMACmd : START");
            MPosDebug.WriteLine("getLZMACmd : width = " + width.ToString() + ", height = " + height.ToString());
            MPosDebug.WriteLine("getLZMACmd : brightnessLevel = " + brightnessLevel.ToString() + ", alignment = " + alignment.ToString());
            //elaborate 8 bit pictures
            convWidth = X / 8 + ((X % 8 == 0) ? 0u : 1u);
            convHeight = 100;
            drawHeight = Y / convHeight + (uint)((Y % convHeight == 0) ? 0 : 1);
            // First estimate of 24 framing bytes per block plus the raw size. The compressed
            // output can be larger, which the check inside the loop handles.
            PRTImgSize = (24 * drawHeight) + (convWidth * Y);
            uint PrintHeight = Y;
            uint PrintY = 0;
            outBuffer = new byte[PRTImgSize];

            imgBuffer = getDitherImage(pixelImg, width, height, brightnessLevel, isDithering, threshold);

            while (PrintHeight != 0)
            {
                uint RasHeight = PrintHeight > convHeight ? convHeight : PrintHeight;
                int sourceLen = (int)(convWidth * RasHeight);
                // Eight header bytes plus this block's rows; HeaderRemainData is the offset where
                // the rows are copied in, just after that header.
                tmpBuffer = new byte[sourceLen + 8];
                tmpBuffer[0] = 0x1D;
                tmpBuffer[1] = 0x76;
                tmpBuffer[2] = 0x30;
                tmpBuffer[3] = 0x00;
                tmpBuffer[4] = (byte)(convWidth % 256);
                tmpBuffer[5] = (byte)(convWidth / 256);
                tmpBuffer[6] = (byte)(RasHeight % 256);
                tmpBuffer[7] = (byte)(RasHeight / 256);

                System.Buffer.BlockCopy(imgBuffer, (int)(convWidth * PrintY), tmpBuffer, (int)HeaderRemainData, sourceLen);
                compBuffer = LZMA.Compress(tmpBuffer);

                // Grows the buffer to exactly what this block needs, its 12 framing bytes
                // included, and copies what has been written so far. A later block may grow it
                // again.
                if (wIndx + compBuffer.Length + 12 > outBuffer.Length)
                {   /* 圧縮できなかったら配列を伸ばす */
                    byte[] rltbyte = new byte[(wIndx + compBuffer.Length + 12)];
                    System.Buffer.BlockCopy(outBuffer, 0, rltbyte, 0, outBuffer.Length);
                    outBuffer = rltbyte;
                }
                //header-set
                outBuffer[wIndx++] = 0x08;
                outBuffer[wIndx++] = 0x43;
                outBuffer[wIndx++] = 0x4C;
                outBuffer[wIndx++] = 0x00;
                // The compressed length follows this fifth marker byte as three bytes, low byte
                // first: 5000 compressed bytes are written as 136, 19, 0.
                outBuffer[wIndx++] = 0x00;
                /* ブロック化データlength */
                outBuffer[wIndx++] = (byte)(compBuffer.Length % 256);
                outBuffer[wIndx++] = (byte)(compBuffer.Length / 256);
                outBuffer[wIndx++] = (byte)(compBuffer.Length / (256 * 256));
                System.Buffer.BlockCopy(compBuffer, 0, outBuffer, (int)wIndx, compBuffer.Length);
                wIndx += (uint)compBuffer.Length;
                // End marker that closes this block.
                outBuffer[wIndx++] = 0x08;
                outBuffer[wIndx++] = 0x43;
                outBuffer[wIndx++] = 0x4C;
                outBuffer[wIndx++] = 0xFF;

                // Moves on to the next block of rows; the alignment prefix below is added once for
                // the whole stream.
                PrintHeight -= RasHeight;
                PrintY += RasHeight;
            }
            //label alignment
            byte[] labelAlignOutBuffer = { 0x1B, 0x61, 0x00 };

            //prtOutBuffer => send buff
            byte[] forAlignOutBuffer = new byte[labelAlignOutBuffer.Length + wIndx];

            //set raster alignment
            switch ((MPosAlignment)alignment)
            {
                case MPosAlignment.MPOS_ALIGNMENT_LEFT:
                    //left
                    labelAlignOutBuffer[2] = 0;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_CENTER:
                    //center
                    labelAlignOutBuffer[2] = 1;
                    break;
                case MPosAlignment.MPOS_ALIGNMENT_RIGHT:
                    //right
                    labelAlignOutBuffer[2] = 2;
                    break;
                default:
                    labelAlignOutBuffer[0] = 0;
                    labelAlignOutBuffer[1] = 0;
                    break;
            }

            //raster-set
            Buffer.BlockCopy(labelAlignOutBuffer, 0, forAlignOutBuffer, 0, labelAlignOutBuffer.Length);
            Buffer.BlockCopy(outBuffer, 0, forAlignOutBuffer, labelAlignOutBuffer.Length, (int)wIndx);

            MPosDebug.WriteLine("getLZMACmd : outBuffer length = " + forAlignOutBuffer.Length.ToString());
            MPosDebug.WriteLine("getLZMACmd : END");
            return forAlignOutBuffer;

        }
    }
}
