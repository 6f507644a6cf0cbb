using System;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

/// <summary>
/// <br> Zweck     : Hauptdatei, MPosDeviceLabelPrinterImplementation enthält alle Methoden und MPosController Funktionen</br>
/// </summary>
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// \brief Die Schnittstelle für Windows ist implementiert
    /// \li <br> @ref info :   Implementation für die Plugin-Methoden , die Die Benutzer-Kotrolle und direkte Druckerbefehle
    /// </summary>
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        private int getMaxLength(string modelName)
        {
            int length = 32000;
            switch (modelName.Trim())
            {
                case "SLP-TX220": length = 23640; break;
                case "SLP-TX223": length = 23640; break;
                case "SLP-TX420": length = 23640; break;
                case "SLP-TX423": length = 23640; break;
                case "SLP-DX420": length = 11820; break;
                case "SLP-DX423": length = 11820; break;
                case "SLP-DX220": length = 23640; break;
                case "SLP-DX223": length = 23640; break;
                case "SLP-DL410": length = 23640; break;
                case "SLP-DL413": length = 23640; break;
                case "SLP-TX400": length = 11820; break;
                case "SLP-TX403": length = 11820; break;
                case "SRP-770III": length = 8000; break;
                case "SRP-E770III": length = 8000; break;
                case "SLP-TX220B": length = 23640; break;
                case "SLP-TX223B": length = 23640; break;
                case "SLP-TX420B": length = 23640; break;
                case "SLP-TX423B": length = 23640; break;
                case "SLP-DX420B": length = 11820; break;
                case "SLP-DX423B": length = 11820; break;
                case "SLP-DX220B": length = 23640; break;
                case "SLP-DX223B": length = 23640; break;
                case "SLP-DL410B": length = 23640; break;
                case "SLP-DL413B": length = 23640; break;
                case "XD3-40d": length = 8000; break;
                case "XD3-40t": length = 8000; break;
                case "XD5-40d": length = 11820; break;
                case "XD5-43d": length = 11820; break;
                case "XD5-40t": length = 11820; break;
                case "XD5-43t": length = 11820; break;
                case "XL5-40": length = 11820; break;
                case "XL5-43": length = 11820; break;
                case "XD5-40tR": length = 11820; break;
                case "XD5-43tR": length = 11820; break;
                case "XT3-40": length = 32000; break; // XT3 Model
                case "XT3-43": length = 24000; break; // XT3 Model
                case "XT5-40": length = 32000; break; // XT5 Model
                case "XT5-43": length = 32000; break; // XT5 Model
                case "XT5-46": length = 24000; break; // XT5 Model
                case "XT5-40NR": length = 32000; break; // XT5 Model
                case "XT5-43NR": length = 32000; break; // XT5 Model
                case "XT5-46NR": length = 24000; break; // XT5 Model
                case "SRP-S3000_LABEL": length = 8000; break;
                case "SPP-L3000": length = 8000; break;
                case "SPP-L4000": length = 8000; break;
                case "SPP-L310": length = 8000; break;
                case "SPP-L410": length = 8000; break;
                case "SPP-L410II": length = 8000; break;
                case "XM7-40": length = 8000; break;
                case "XM7-20": length = 8000; break;
                case "XM7-40R": length = 8000; break;
                case "SRP-770": length = 2600; break;
                case "SRP-770II": length = 2600; break;
                case "SLP-T400": length = 8000; break;
                case "SLP-D400": length = 8000; break;
                case "SLP-T403": length = 5200; break;
                case "SLP-D403": length = 5200; break;
                case "SLP-D420": length = 8000; break;
                case "SLP-D423": length = 5200; break;
                case "SLP-D220": length = 8000; break;
                case "SLP-D223": length = 5200; break;

                default: length = 32000; break;
            }

            return length;
        }

#if UNBUILT_VARIANT
        /// <summary>
        /// /// @brief Label-Längedefinition (vertikale Richtung)( Nur TSPL-Druckern unterstützt)
        /// </summary>
        /// <param name="labelLength"></param>
        /// <param name="gapLength"></param>
        /// <param name="mediaType"></param>
        /// <param name="offsetLength"></param>
        /// <returns></returns>
        /// @code
        ///         MPosController.LabelPrinter.setLength( 320, 24, 'g');
        ///
        /// Width: 40 mm ^
        /// BXW-J310T : 'T'
        /// BXW-J310D : 'D'
        /// BXW-XD5-40d : 'D'
        /// BXW-XD5-40t : 'T'
        /// BXW-XD5-43d : 'D'
        /// BXW-XD5-43t : 'T'
        /// BXW-XL5-40 : 'T'
        /// BXW-XL5-43 : 'T'
        /// @details
        /// @brief		Label-Längedefinition (vertikale Richtung)
        /// 						Nur TSPL-Druckern unterstützt
        /// @call 		MPosController.LabelPrinter.setLength
        public async Task<int> setLength(int labelLength, int gapLength, char mediaType, int offsetLength)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    string cmd;

                    cmd = "SIZE " + labelLength.ToString() + " mm\r\n";
                    cmd += (mediaType == 'B' ? "BLINE " : "GAP ") + (mediaType == 'C' ? 0 : gapLength).ToString() + " mm," + offsetLength.ToString() + " mm\r\n";

                    await this.SendPrintCommandAsync(System.Text.Encoding.GetEncoding(String_PrintEncoding), cmd);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }

        /// <summary>
        ///  @brief Label Breite Einstellung (horizontale Richtung)(Nur TSPL-Drucker Unterstützung)
        /// </summary>
        /// <param name="labelWidth"></param>
        /// <returns></returns>
        /// @code
        ///         MPosController.LabelPrinter.setWidth( 40 );
        /// > -1 Failure
        /// > 1 Success
        public async Task<int> setWidth(int labelWidth)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    // Variables
                    string cmd = "WIDTH " + labelWidth + "\r\n";

                    await this.SendPrintCommandAsync(System.Text.Encoding.GetEncoding(String_PrintEncoding), cmd);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }

        /// <summary>
        /// @brief Zweifach Ausgabemodus-Einstellung
        /// </summary>
        /// <param name="doubleBufferEnable"></param>
        /// <returns></returns>
        public async Task<int> setBufferMode(bool doubleBufferEnable)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    string cmd = "SET BUFFER " + (doubleBufferEnable ? "ON" : "OFF") + "\r\n";
                    await this.SendPrintCommandAsync(cmd);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }

        /// <summary>
        /// @brief Ausdruckgeschwindigkeit-Einstellung (Unterstützt nur TSPL-Druckern)
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        /// <summary>
        /// * return 1: Enfolg setting
        /// * return -1: Fehler setting
        /// </summary>
        public async Task<int> setSpeed(int speed)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    // Variables
                    string cmd = "SPEED " + speed + "\r\n";

                    await this.SendPrintCommandAsync(cmd);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
             });
        }

        /// <summary>
        /// @brief Drucherdichtigkeits-Einstellung. (Unterstützt nur TSPL-Druckern)
        /// "      0 : 120 us" +
        /// "      1 : 150 us" +
        /// "      2 : 180 us" +
        /// "      3 : 210 us" +
        /// "      4 : 240 us" +
        /// "      5 : 270 us" +
        /// "      6 : 300 us" +
        /// "      7 : 330 us" +
        /// "      8 : 360 us" +
        /// "      9 : 390 us" +
        /// @endcode
        /// </summary>
        /// <param name="density"></param>
        /// <returns></returns>
        public async Task<int> setDensity(int density)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    // Variables
                    string cmd = "DENSITY " + density + "\r\n";
                    await this.SendPrintCommandAsync(cmd);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }

        /// <summary>
        /// @brief Drucker Drehrichtung-Einstellung(für TSPL-Drucker)
        /// </summary>
        /// <param name="orientation"></param>
        /// <returns></returns>
        /// @code
        ///         SetOrientation(MLabelPrinter.ORIENTATION_PORTRAIT);
        ///
        ///         > -1 : Failure
        ///         >  1: Success
        /// < -1 : Failure
        ///      1: Success
        ///  @endcode
        /// @details
        /// <Remarks>
        /// * This method is using for TSPL control commands of "DIRECTION"
        /// * When selecting landscape orientation, make sure the image or text
        ///   will not be outside the print area.
        /// </Remarks>
        public async Task<int> setOrientation(char orientation)
        {
            return await Task.Run(async () =>
            {
                String cmd;

                if ('P' == orientation
                    || '0' == orientation)
                {   // Portrait
                    cmd = "DIRECTION 0,0" + CRLF;
                }
                else if ('p' == orientation
                        || '1' == orientation)
                {   // Landscape
                    cmd = "DIRECTION 0,1" + CRLF;
                }
                else
                {
                    return -1;
                }

                try
                {
                    await this.SendPrintCommandAsync(cmd);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }

        /// <summary>
        /// @brief setzt Drucker Offset (nur für TSPL-Drucker)
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        /// @code
        ///         MPosController.LabelPrinter.SetOffset(20);
        ///
        ///         > -1: Failure
        ///         >  1: Success
        /// < -1 : Failure
        ///      1: Success
        /// @endcode
        /// @details
        /// <Remarks>
        /// * This method is using for TSPL control commands of "SHIFT"
        /// * The offset value may roll the label into the next label.
        /// </Remarks>
        public async Task<int> setOffset(int offset)
        {
            return await Task.Run(async () =>
            {
                String cmd;

                cmd = "OFFSET " + offset + " mm" + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmd);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }

        /// <summary>
        /// @brief Schneidepositiondistanz-Einstellung
        /// </summary>
        /// <param name="cuttingPosition"></param>
        /// <returns></returns>
        /// @code
        /// < -1 : Failure
        ///      1: Success
        /// </returns>
        /// <summary>
        /// * return >= 1: Enfolg setting
        /// * return -1: Fehler setting
        /// </summary>
        public async Task<int> setCuttingPosition(int cuttingPosition)
        {
            return await Task.Run(async () =>
            {
                String cmd;

                cmd = "SET TEAR " + "ON," + cuttingPosition + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmd);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }

        /// <summary>
        /// @brief  automatischer Schneidefunktion Einstellung
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="period"></param>
        /// <returns></returns>1
        /// @code
        ///         MPosController.LabelPrinter.SetAutoCutter(True);
        ///
        ///         > -1: Failure
        ///         >  1: Success
        /// < -1 : Failure
        ///      1: Success
        /// @endcode
        /// @details
        /// <Remarks>
        /// * This method is using for TSPL control commands of "SET CUTTER".
        /// * Period parameter is ignored when printer does not support cutter.
        /// </Remarks>
        public async Task<int> setAutoCutter(bool enable, int period = 1)
        {
            return await Task.Run(async () =>
            {
                String cmd;

                if (enable == true)
                {
                    cmd = "SET CUTTER " + period + CRLF;
                }
                else
                {
                    cmd = "SET CUTTER " + "0" + CRLF;
                }

                try
                {
                    await this.SendPrintCommandAsync(cmd);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }


        /// Kreise drücken
        public async Task<int> drawCircle(int startPosX, int startPosY, int sizeSelection, int multiplier)
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                float width = getSizeValue(sizeSelection, (double)multiplier);

                cmdstr = "CIRCLE " +
                         startPosX + "," +
                         startPosY + "," +
                         width + "," +
                         "1" + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }

        /// Bild drücken
        /// bitmapSrc should be DrawingImage
        public async Task<int> drawImage(object bitmapSrc, int startPosX, int startPosY, int width, int brightness = 50, bool isDithering = true, bool isCompress = true)
        {
            return await Task.Run(async () =>
            {


                String cmdstr;

                cmdstr = "PUTBMP " +
                         startPosX + "," +
                         startPosY + "," +
                         width + CRLF;

                // convert Image to Byte
                byte[] imageData = null;
                DrawingImage bitmap = null;
                if (bitmapSrc == null)
                {
                    // nothing to do
                    return 1;
                }
                else if (bitmapSrc is System.IO.MemoryStream)
                {
                    imageData = ((System.IO.MemoryStream)bitmapSrc).ToArray();
                    return await this.drawImage(DrawingImage.convertBase64ToImage(Convert.ToBase64String(imageData)), startPosX, startPosY, width, brightness, isDithering, isCompress);
                }
                else if (bitmapSrc is DrawingImage)
                {
                    // Create byte
                    bitmap = ((DrawingImage)bitmapSrc).resizeToPrinter(width);
                    bitmap.convertImageToBinary(brightness, isDithering);

                    try
                    {
                        imageData = bitmap.getBmpImageByte(width);
                    }
                    catch (Exception)
                    {
                        return -1;
                    }


                    // Image data
                    String _convertPrintData = DrawingImage.bitToHexStr(ref imageData);

                    if (isCompress)
                    {
                        _convertPrintData = _convertPrintData.Compress_Util(Compress_Util.ALGORITHM_OriginRun);
                        cmdstr = cmdstr + "DATACOMPRESSLEN:" + _convertPrintData.Length.ToString() + CRLF;
                    }
                    try
                    {
                        await this.SendPrintCommandAsync(cmdstr + _convertPrintData);
                    }
                    catch (Exception)
                    {
                        return -1;
                    }
                }
                return 1;
            });
        }

        /// @brief  Stellt das Poster mit dem vom System bereitgestellten Graustufen-Algorithmus dar
        public async Task<int> drawImage(object bitmapSrc, int startPosX, int startPosY, int width, int threshold = 128, int ditheringType = 1, int compressType = 1)
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "PUTBMP " +
                         startPosX + "," +
                         startPosY + "," +
                         width + CRLF;

                // convert Image to Byte
                byte[] imageData = null;
                DrawingImage bitmap = null;
                if (bitmapSrc == null)
                {
                    // nothing to do
                    return 1;
                }
                else if (bitmapSrc is System.IO.MemoryStream || bitmapSrc is byte[])
                {
                    imageData = bitmapSrc as byte[] ?? ((System.IO.MemoryStream)bitmapSrc).ToArray();
                    return await this.drawImage(DrawingImage.convertBase64ToImage(Convert.ToBase64String(imageData)), startPosX, startPosY, width, threshold, ditheringType, compressType);
                }
                else if (bitmapSrc is DrawingImage)
                {
                    // resize bitmap
                    bitmap = ((DrawingImage)bitmapSrc).resizeToPrinter(width);

                    switch (ditheringType)
                    {
                        case Compress.DITHERING_NONE:
                            bitmap.convertImageToBinary_none(threshold);
                            break;
                        case Compress.DITHERING_FLOYD:
                            bitmap.convertImageToBinary_Floyd(threshold);
                            break;
                        case Compress.DITHERING_Stucki:
                            bitmap.convertImageToBinary_Stucki(threshold);
                            break;
                        default:
                            bitmap.convertImageToBinary_none(threshold);
                            break;
                    }
                    try
                    {
                        imageData = bitmap.getBmpImageByte(width);
                    }
                    catch (Exception)
                    {
                        return -1;
                    }

                    // Image data
                    String _convertPrintData = DrawingImage.bitToHexStr(ref imageData);

                    switch (compressType)
                    {
                        case (Compress.COMPRESS_NONE):
                            break;

                        case (Compress.COMPRESS_ORIGINRUN):
                            _convertPrintData = _convertPrintData.Compress_Util(Compress_Util.ALGORITHM_OriginRun);
                            cmdstr = cmdstr + "DATACOMPRESSLEN:" + _convertPrintData.Length.ToString() + CRLF;
                            break;

                        case (Compress.COMPRESS_HUFFMAN):
                            _convertPrintData = _convertPrintData.Compress_Util(Compress_Util.ALGORITHM_Huffman);
                            cmdstr = cmdstr + "DATACOMPRESSLEN:" + _convertPrintData.Length.ToString() + CRLF;
                            break;
                    }

                    try
                    {
                        await this.SendPrintCommandAsync(cmdstr + _convertPrintData);
                    }
                    catch (Exception)
                    {
                        return -1;
                    }
                }
                return 1;
            });

        }

        /// <summary>
        /// @brief Spezifisches Bildformat verwenden ( drücken Sie die in .net unterstützten Bildformate)
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="startPosX"></param>
        /// <param name="startPosY"></param>
        /// <param name="width"></param>
        /// <param name="brightness"></param>
        /// <param name="isDithering"></param>
        /// <param name="isCompress"></param>
        public async Task<int> drawImageFile(string filePath, int startPosX, int startPosY, int width, int brightness = 50, bool isDithering = true, bool isCompress = true)
        {
            return await Task.Run(async () =>
            {
                DrawingImage bmp = DrawingImage.convertBase64ToImage(Convert.ToBase64String(System.IO.File.ReadAllBytes(filePath)));
                return await this.drawImage(bmp, startPosX, startPosY, width, brightness, isDithering, isCompress);
            });
        }

        /// @brief Stellt das Poster mit dem vom System bereitgestellten Graustufen-Algorithmus dar
        public async Task<int> drawImageFile(string filePath, int startPosX, int startPosY, int width, int threshold = 128, int ditheringType = 1, int compressType = 1)
        {
            return await Task.Run(async () =>
            {
                DrawingImage bmp = DrawingImage.convertBase64ToImage(Convert.ToBase64String(System.IO.File.ReadAllBytes(filePath)));
                return await this.drawImage(bmp, startPosX, startPosY, width, threshold, ditheringType, compressType);
            });
        }

        /// @brief Verwenden Sie das Basis64 Graustufen-Image, das vom System bereitgestellt wird. Der Algorithmus zeichnet das Bild neu
        public async Task<int> drawImageWithBase64(string base64String, int xPos, int yPos, int width, int brightness = 50, bool isDithering = true, bool isCompress = true)
        {
            return await Task.Run(async () =>
            {
                string cmdstr;

                cmdstr = "PUTBMP " +
                         xPos + "," +
                         yPos + "," +
                         width + CRLF;

                // convert Image to Byte
                byte[] imageData = null;
                DrawingImage bitmap = DrawingImage.convertBase64ToImage(base64String);
                if (bitmap == null)
                {
                    // nothing to do
                    return 1;
                }
                else if (bitmap is DrawingImage)
                {
                    // Create byte
                    var ratio = (double)bitmap.Width / (double)bitmap.Height;
                    int height = (int)((double)(width) / ratio);
                    bitmap.myRealWidth = width;
                    bitmap.myRealHeight = height;
                    bitmap.convertImageToBinary(brightness, isDithering);

                    try
                    {
                        imageData = bitmap.getBmpImageByte(width);
                    }
                    catch (Exception)
                    {
                        return -1;
                    }



                    // Image data
                    String _convertPrintData = DrawingImage.bitToHexStr(ref imageData);

                    if (isCompress)
                    {
                        _convertPrintData = _convertPrintData.Compress_Util(Compress_Util.ALGORITHM_OriginRun);
                        cmdstr = cmdstr + "DATACOMPRESSLEN:" + _convertPrintData.Length.ToString() + CRLF;
                    }
                    try
                    {
                        await this.SendPrintCommandAsync(cmdstr + _convertPrintData);
                    }
                    catch (Exception)
                    {
                        return -1;
                    }
                }
                return 1;
            });

        }

        /// @brief Verwenden Sie das von Basis64 bereitgestellte Graustufenbild. Der Algorithmus zeichnet das Bild neu
        public async Task<int> drawImageWithBase64(string base64String, int xPos, int yPos, int width, int threshold = 128, int ditheringType = 1, int compressType = 1)
        {
            return await Task.Run(async () =>
            {
                string cmdstr;

                cmdstr = "PUTBMP " +
                         xPos + "," +
                         yPos + "," +
                         width + CRLF;

                // convert Image to Byte
                byte[] imageData = null;
                DrawingImage bitmap = DrawingImage.convertBase64ToImage(base64String);
                if (bitmap == null)
                {
                    // nothing to do
                    return 1;
                }
                else if (bitmap is DrawingImage)
                {
                    // resize bitmap
                    var ratio = (double)bitmap.Width / (double)bitmap.Height;
                    int height = (int)((double)(width) / ratio);
                    bitmap.myRealWidth = width;
                    bitmap.myRealHeight = height;

                    switch (ditheringType)
                    {
                        case Compress.DITHERING_NONE:
                            bitmap.convertImageToBinary_none(threshold);
                            break;
                        case Compress.DITHERING_FLOYD:
                            bitmap.convertImageToBinary_Floyd(threshold);
                            break;
                        case Compress.DITHERING_Stucki:
                            bitmap.convertImageToBinary_Stucki(threshold);
                            break;
                        default:
                            bitmap.convertImageToBinary_none(threshold);
                            break;
                    }
                    try
                    {
                        imageData = bitmap.getBmpImageByte(width);
                    }
                    catch (Exception)
                    {
                        return -1;
                    }

                    // Image data
                    String _convertPrintData = DrawingImage.bitToHexStr(ref imageData);

                    switch (compressType)
                    {
                        case (Compress.COMPRESS_NONE):
                            break;

                        case (Compress.COMPRESS_ORIGINRUN):
                            _convertPrintData = _convertPrintData.Compress_Util(Compress_Util.ALGORITHM_OriginRun);
                            cmdstr = cmdstr + "DATACOMPRESSLEN:" + _convertPrintData.Length.ToString() + CRLF;
                            break;

                        case (Compress.COMPRESS_HUFFMAN):
                            _convertPrintData = _convertPrintData.Compress_Util(Compress_Util.ALGORITHM_Huffman);
                            cmdstr = cmdstr + "DATACOMPRESSLEN:" + _convertPrintData.Length.ToString() + CRLF;
                            break;
                    }

                    try
                    {
                        await this.SendPrintCommandAsync(cmdstr + _convertPrintData);
                    }
                    catch (Exception)
                    {
                        return -1;
                    }
                }
                return 1;
            });
        }



        /// @brief  Zeichnet Kasten und Zeile Rahmen auf dem Label (Unterstützt nur TSPL-Drucker)
        public async Task<int> drawBlock(int startPosX, int startPosY, int endPosX, int endPosY, char option = 'B', int thickness = 2)
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "BOX " +
                            startPosX + "," +
                            startPosY + "," +
                            endPosX + "," +
                            endPosY + "," +
                            thickness +
                            CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;

            });

        }

        /// 1D Barcode drucken
        public async Task<int> drawBarcode1D(String data, int xPos, int yPos,
                                            int barcodeType,
                                            int widthNarrow,
                                            int widthWide,
                                            int height,
                                            int hri,
                                            int quietZoneWidth,
                                            int rotation)
        {

            return await Task.Run(async () =>
            {
                String cmdstr;


                cmdstr = "BARCODE " +
                            xPos + "," +
                            yPos + "," +
                            Barcode1DHelper.convertBarTypeInt(barcodeType) + "," +
                            height.ToString() + "," + _trans_baitamp(hri) + "," +
                            rotation.ToString() + "," +
                            widthNarrow + "," + widthWide + ",\"" + data + "\"" + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }

        #region 2D BARCODE
        /// <descr>Draws MAXICODE symbol.</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodeMaxiCode(
          String data,
          int xPos,
          int yPos,
          int mode
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "MAXICODE " +
                            xPos + "," +
                            yPos + "," +
                            mode + "," +
                            15 + "," +
                            data +
                            CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        /// <descr>Draws PDF417 symbol.</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodePDF417(
          String data, // [in] (byte ptr) Specifies a pointer to the data. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>Up to 2,710 alphanumeric characters</description> </item> <item><term>A null-terminated byte string</term> <description>Up to 1,850 bytes of binary data and null bytes</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos, // [in] (int) The vertical position of the barcode.
          int maximumRowCount, // [in] (int) The maximum number of columns in the barcode.
          int maximumColumnCount, // [in] (int) The maximum number of rows in the barcode.
          int errorCorrectionLevel, // [in] (int) The error correction level. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>PDF417_ERROR_CORRECTION_LEVEL_0</term> <description>0</description> </item> <item> <term>PDF417_ERROR_CORRECTION_LEVEL_1</term> <description>1</description> </item> <item> <term>PDF417_ERROR_CORRECTION_LEVEL_2</term> <description>2</description> </item> <item> <term>PDF417_ERROR_CORRECTION_LEVEL_3</term> <description>3</description> </item> <item> <term>PDF417_ERROR_CORRECTION_LEVEL_4</term> <description>4</description> </item> <item> <term>PDF417_ERROR_CORRECTION_LEVEL_5</term> <description>5</description> </item> <item> <term>PDF417_ERROR_CORRECTION_LEVEL_6</term> <description>6</description> </item> <item> <term>PDF417_ERROR_CORRECTION_LEVEL_7</term> <description>7</description> </item> <item> <term>PDF417_ERROR_CORRECTION_LEVEL_8</term> <description>8</description> </item> </list>
          int dataCompressionMethod, // [in] (long) The data compression method. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>PDF417_COMPRESSMETHOD_AUTO</term> <description>50003</description> </item> <item> <term>PDF417_COMPRESSMETHOD_TEXT</term> <description>50000</description> </item> <item> <term>PDF417_COMPRESSMETHOD_BINARY</term> <description>50001</description> </item> <item> <term>PDF417_COMPRESSMETHOD_NUMERIC</term> <description>50002</description> </item> </list>
          bool hri,
          int barcodeOriginPoint,
          int moduleWidth, // [in] (int) The width of each module of the barcode.
          int barHeight, // [in] (int) The height of each module of the barcode.
          int rotation // [in] (long) The clockwise angle of rotation. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>BARCODE_ROTATION_RIGHT_0</term> <description>0</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_90</term> <description>1</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_180</term> <description>2</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_270</term> <description>3</description> </item> </list>
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "PDF417 " +
                            xPos + "," +
                            yPos + "," +
                            moduleWidth + "," +
                            barHeight + "," +
                            _trans_pdf_pdfrotation(rotation) + "," +
                            _trans_pdf_errorCorrectionLevel(errorCorrectionLevel) + "," +
                            _trans_pdf_dataCompressionMethod(dataCompressionMethod) + "," +
                            "," +
                            maximumColumnCount + "," +
                            maximumRowCount + "," +
                            "\"" + data + "\"" + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        /// <descr>Draws QR code symbol.</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodeQRCode(
          string data, // [in] (byte ptr) Specifies a pointer to the data. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>Any number of alphanumeric characters</description> </item> <item><term>A null-terminated byte string</term> <description>Any number of bytes of binary data and null bytes</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos, // [in] (int) The vertical position of the barcode.
          int size, // [in] (int) The size of the barcode image. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>QRCODE_SIZE_AUTO</term> <description>50004</description> </item> <item> <term>QRCODE_SIZE_SPECIFIED</term> <description>50005</description> </item> </list>
          int model, // [in] (int) The model number of the barcode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>QRCODE_MODEL_1</term> <description>50000</description> </item> <item> <term>QRCODE_MODEL_2</term> <description>50001</description> </item> <item> <term>QRCODE_MICRO</term> <description>50002</description> </item> </list>
          int errorCorrectionLevel, // [in] (int) The error correction level. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>Normal QR Code or Micro QR code</term> <description></description> </item> <item> <term>50000</term> <description>L (Approximately 7% of data can be restored.)</description> </item> <item> <term>50001</term> <description>M (Approximately 15% of data can be restored.)</description> </item> <item> <term>50002</term> <description>Q (Approximately 25% of data can be restored.)</description> </item> <item> <term>50003</term> <description>H (Approximately 30% of data can be restored.)</description> </item> </list>
          int rotation // [in] (int) The clockwise angle of rotation. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>BARCODE_ROTATION_RIGHT_0</term> <description>0</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_90</term> <description>1</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_180</term> <description>2</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_270</term> <description>3</description> </item> </list>
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "QRCODE " +
                            xPos + "," +
                            yPos + "," +
                            _trans_qr_errorCorrectionLevel(errorCorrectionLevel) + "," +
                            _trans_qr_Horizontal(size) + "," +
                            _trans_qr_model(model) + ",";
                cmdstr += _trans_qr_rotation(rotation) + "," +
                            "\"" + "A" + data + "\"" + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodeDataMatrix(
          string data, // [in] (byte ptr) Specifies a pointer to the data. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>Any number of alphanumeric characters</description> </item> <item><term>A null-terminated byte string</term> <description>Any number of bytes of binary data and null bytes</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos,// [in] (int) The vertical position of the barcode.
          int size, // [in] (int) The module size (one cell) of the data matrix symbol <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>1</term> <description>0.127 mm</description> </item> <item> <term>2</term> <description>0.254 mm</description> </item> <item> <term>3</term> <description>0.406 mm</description> </item> <item> <term>4</term> <description>0.508 mm</description> </item> <item> <term>5</term> <description>0.660 mm</description> </item> <item> <term>6</term> <description>0.812 mm</description> </item> <item> <term>7</term> <description>0.934 mm</description> </item> </list>
          bool reverse, // [in] (int) Switches whether a data matrix symbol is reversed. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>True</term> <description>Not reversed (dark-on-light data matrix symbol)</description> </item> <item> <term>False</term> <description>Reversed (light-on-dark data matrix symbol)</description> </item> </list>
          int rotation // [in] (int) The clockwise angle of rotation. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>BARCODE_ROTATION_RIGHT_0</term> <description>0</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_90</term> <description>1</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_180</term> <description>2</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_270</term> <description>3</description> </item> </list>
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "DATAMATRIX " +
                            xPos + "," +
                            yPos + "," +
                            _trans_datamatrix_Horizontal(size) + "," +
                            _trans_datamatrix_vertical(size) + "," +
                            _trans_datamatrix_rotation(rotation) + "," +
                            "\"" + data + "\"" + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        /// <descr>Draws AZTEC symbol.</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodeAztec(
          string data, // [in] (byte ptr) Specifies a pointer to the data. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>Any number of alphanumeric characters</description> </item> <item><term>A null-terminated byte string</term> <description>Any number of bytes of binary data and null bytes</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos, // [in] (int) The vertical position of the barcode.
          int size, // [in] (int) The module size of one side of the AZTEC symbol. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>AUTO</term> <description>50020</description> </item> <item> <term>Value other than AUTO</term> <description>The size of the module used when the size of a character pattern image is converted to the printer's pixel count. A value in the range of 1 to 10 can be set.</description> </item> </list>
          bool extendedChannel, // [in] (int) Specifies whether to use extended channel mode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>True</term> <description>Use extended channel mode</description> </item> <item> <term>False</term> <description>Not use extended channel mode </description> </item> </list>
          int errorCorrectionLevel, // [in] (int) The error correction level. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item><term>Auto</term> <description>0</description> </item> <item><term>Value other than Auto</term> <description>A value in the range of 1 to 98 can be set. <br /> Values less than 20 are interpreted as 20 </description> </item> </list>
          bool menuSymbol, // [in] (int) Specifies whether to use menu symbol mode.
          int numberOfSymbols, // [in] (int) The structured append function. If extendedChannel is set to True, only the specified value is used. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>AZTEC_STRUCTURED_APPEND_1</term> <description>1</description> </item> <item> <term>AZTEC_STRUCTURED_APPEND_2</term> <description>2</description> </item> <item> <term>AZTEC_STRUCTURED_APPEND_3</term> <description>3</description> </item> <item> <term>AZTEC_STRUCTURED_APPEND_4</term> <description>4</description> </item> <item> <term>AZTEC_STRUCTURED_APPEND_5</term> <description>5</description> </item> <item> <term>AZTEC_STRUCTURED_APPEND_6</term> <description>6</description> </item> <item> <term>AZTEC_STRUCTURED_APPEND_7</term> <description>7</description> </item> <item> <term>AZTEC_STRUCTURED_APPEND_8</term> <description>8</description> </item> <item> <term>AZTEC_STRUCTURED_APPEND_9</term> <description>9</description> </item> </list>
          string optionalID, // [in] (String ptr) The array value for add-up processing. In extendedChannel mode, only specified values are used. <param name="optionalID">[in] (String ptr)<para> The array value for add-up processing. In extendedChannel mode, only specified values are used.</para> <para> TSP650: 0 to 128 digits of numeric characters<br /> This property allows you to specify 0 to 128 digits of numeric characters as the array value for add-up processing.<br /> If an alphabetic character, hyphen (-) or an empty string is specified, the auto-generated array will be used.</para> <para> TSP700/TSP800: 0 to 32000 single-byte characters<br /> This property allows you to specify 0 to 32000 single-byte characters as the array value for add-up processing.<br /> A barcode with the specified array value is printed when the property value is set to START or MIDDLE.<br /> In all other cases, a barcode is printed with an auto-generated code value.<br /> </para> </param>
          int rotation // [in] (int) The clockwise angle of rotation. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>BARCODE_ROTATION_RIGHT_0</term> <description>0</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_90</term> <description>1</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_180</term> <description>2</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_270</term> <description>3</description> </item> </list>
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "AZTEC " +
                            xPos + "," +
                            yPos + "," +
                            _trans_Aztec_size(size) + "," +
                            _trans_Aztec_mode(extendedChannel) + ",";
                cmdstr += _trans_Aztec_rotation(rotation) + "," +
                            _trans_Aztec_errorCorrectionLevel(errorCorrectionLevel) + ",";
                cmdstr += _trans_Aztec_menuSymbol(menuSymbol) + "," +
                            _trans_Aztec_numberOfSymbols(numberOfSymbols) + ",";
                cmdstr += _trans_Aztec_optualID(optionalID) + "," +
                            data + CRLF;
                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        #endregion
        #region 1D Barcode
        /// <descr>Draws CODE49 symbol.</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodeCode49(
          string data, // [in] (byte ptr) Specifies a pointer to the data containing a valid CODE 49 character string. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>Any number of alphanumeric characters</description> </item> <item><term>A null-terminated byte string</term> <description>Any number of bytes of binary data and null bytes</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos,// [in] (int) The vertical position of the barcode.
          int widthNarrow, // [in] (int) The width of narrow bars of the barcode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>1</term> <description>0.195 mm</description> </item> <item> <term>2</term> <description>0.391 mm</description> </item> <item> <term>3</term> <description>0.586 mm</description> </item> <item> <term>4</term> <description>0.781 mm</description> </item> <item> <term>5</term> <description>0.977 mm</description> </item> <item> <term>6</term> <description>1.172 mm</description> </item> <item> <term>7</term> <description>Not defined</description> </item> <item> <term>8</term> <description>Wide bar width + 1</description> </item> <item> <term>9</term> <description>Wide bar width + 2</description> </item> <item> <term>10</term> <description>Wide bar width + 3</description> </item> <item> <term>11</term> <description>Wide bar width + 4</description> </item> <item> <term>12</term> <description>Wide bar width + 5</description> </item> <item> <term>13</term> <description>Wide bar width + 6</description> </item> <item> <term>Values other than the above</term> <description>Not defined</description> </item> </list>
          int widthWide, // [in] (int) The width of wide bars of the barcode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>1</term> <description>0.195 mm</description> </item> <item> <term>2</term> <description>0.391 mm</description> </item> <item> <term>3</term> <description>0.586 mm</description> </item> <item> <term>4</term> <description>0.781 mm</description> </item> <item> <term>5</term> <description>0.977 mm</description> </item> <item> <term>6</term> <description>1.172 mm</description> </item> <item> <term>7</term> <description>Not defined</description> </item> <item> <term>8</term> <description>Wide bar width + 1</description> </item> <item> <term>9</term> <description>Wide bar width + 2</description> </item> <item> <term>10</term> <description>Wide bar width + 3</description> </item> <item> <term>11</term> <description>Wide bar width + 4</description> </item> <item> <term>12</term> <description>Wide bar width + 5</description> </item> <item> <term>13</term> <description>Wide bar width + 6</description> </item> <item> <term>Values other than the above</term> <description>Not defined</description> </item> </list>
          int height, // [in] (int) The height of the barcode in dots.
          int hri, // [in] (int) The HRI mode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>HRI_POSITION_NONE</term> <description>Does not print HRI character string</description> </item> <item> <term>HRI_POSITION_ABOVE</term> <description>Prints HRI character string above the barcode</description> </item> <item> <term>HRI_POSITION_BELOW</term> <description>Prints HRI character string below the barcode</description> </item> <item> <term>HRI_POSITION_ABOVEANDBELOW</term> <description>Prints HRI character strings both above and below the barcode</description> </item> <item> <term>-1 (unspecified)</term> <description>Uses printer's current setting</description> </item> </list>
          int startingMode, // [in] (int) The starting mode of the barcode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>AUTO</term> <description>50020</description> </item> <item> <term>STARTING_MODE_ALPHA</term> <description>50010</description> </item> <item> <term>STARTING_MODE_MULTI</term> <description>50011</description> </item> <item> <term>STARTING_MODE_NUMERIC</term> <description>50012</description> </item> </list>
          int rotation // [in] (int) The clockwise angle of rotation. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>BARCODE_ROTATION_RIGHT_0</term> <description>0</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_90</term> <description>1</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_180</term> <description>2</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_270</term> <description>3</description> </item> </list>
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "BARCODE " +
                            xPos + "," +
                            yPos + "," +
                            "CODE49" + "," +
                            height.ToString() + "," + _trans_code39_Hri(hri) + "," +
                            rotation.ToString() + ",";
                cmdstr += widthNarrow + "," + widthWide + "," + _trans_code49_startMode(startingMode) + ",";
                cmdstr += "A" + data + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        /// <descr>Draws CodaBlock A symbol.</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodeCodaBlock(
          string data, // [in] (byte ptr) Specifies a pointer to the data containing a valid CodaBlock A character string. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>Any number of alphanumeric characters</description> </item> <item><term>A null-terminated byte string</term> <description>Any number of bytes of binary data and null bytes</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos,// [in] (int) The vertical position of the barcode.
          int widthNarrow,
          int widthWide,
          int height,
          bool securityLevel,
          int numberOfCharactersPerRow, // [in] (int) The number of characters per row.
          char mode,
          int numberOfRowToEncode
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "CODABLOCKA " +
                            xPos + "," +
                            yPos + "," +
                            _trans_codeblockA_widthNarrow(widthNarrow) + ",";
                cmdstr += _trans_codeblockA_widthWide(widthWide) + ",";
                cmdstr += _trans_codeblockA_sercuryLevel(securityLevel) + ",";
                cmdstr += _trans_codeblockA_charaterPerRow_mode(numberOfCharactersPerRow, mode) + ",";
                cmdstr += _trans_codeblockA_numberofRowEncode(numberOfRowToEncode) + ",";
                cmdstr += data + CRLF;


                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        /// <descr>Draws Micro-PDF417 symbol. See Remarks</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodeMicroPDF(
          string data, // [in] (byte ptr) Specifies a pointer to the data. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>Up to maximum number of alphanumeric characters that can make a single PDF417 symbol</description> </item> <item><term>A null-terminated byte string</term> <description>Up to the maximum number of bytes of binary data and null bytes that can make a single PDF417 block</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos,// [in] (int) The vertical position of the barcode.
          int moduleWidth, // [in] (int) The width of each module of the barcode.
          int moduleHeight, // [in] (int) The height of each module of the barcode.
          int mode, // [in] (int) The PDF417 mode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>MICROPDF417_MODE_11</term> <description>50000</description> </item> <item> <term>MICROPDF417_MODE_12</term> <description>50001</description> </item> <item> <term>MICROPDF417_MODE_13</term> <description>50002</description> </item> <item> <term>MICROPDF417_MODE_14</term> <description>50003</description> </item> <item> <term>MICROPDF417_MODE_21</term> <description>50004</description> </item> <item> <term>MICROPDF417_MODE_22</term> <description>50005</description> </item> <item> <term>MICROPDF417_MODE_23</term> <description>50006</description> </item> <item> <term>MICROPDF417_MODE_24</term> <description>50007</description> </item> <item> <term>MICROPDF417_MODE_31</term> <description>50008</description> </item> <item> <term>MICROPDF417_MODE_32</term> <description>50009</description> </item> <item> <term>MICROPDF417_MODE_33</term> <description>50010</description> </item> <item> <term>MICROPDF417_MODE_34</term> <description>50011</description> </item> </list>
          int rotation // [in] (int) The clockwise angle of rotation. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>BARCODE_ROTATION_RIGHT_0</term> <description>0</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_90</term> <description>1</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_180</term> <description>2</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_270</term> <description>3</description> </item> </list>
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "MICROPDF417 " +
                            xPos + "," +
                            yPos + "," +
                            moduleWidth + "," +
                            moduleHeight + "," +
                            rotation + "," +
                            _trans_microPDF_mode(mode) + ",";

                cmdstr += data + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        /// <descr>Draws IMB symbol.</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodeIMB(
          string data, // [in] (byte ptr) Specifies a pointer to the data. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>65 numeric characters</description> </item> <item><term>A null-terminated byte string</term> <description>Any number of bytes of binary data and null bytes</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos,// [in] (int) The vertical position of the barcode.
          bool hri, // [in] (int) Specifies whether the HRI character strings are printed. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>TRUE</term> <description>Prints HRI character strings</description> </item> <item> <term>FALSE</term> <description>Not print HRI character strings</description> </item> </list>
          int rotation // [in] (int) The clockwise angle of rotation. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>BARCODE_ROTATION_RIGHT_0</term> <description>0</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_90</term> <description>1</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_180</term> <description>2</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_270</term> <description>3</description> </item> </list>
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "INTELLIGENTMAIL " +
                            xPos + "," +
                            yPos + "," +
                            _trans_intelligentmail_hri(hri) + ",";
                cmdstr += _trans_codeblockA_rotation(rotation) + ",";
                cmdstr += data + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        /// <descr>Draws MSI symbol.</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodeMSI(
          string data, // [in] (byte ptr) Specifies a pointer to the data. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>Any number of alphanumeric characters that are valid for MSI symbols</description> </item> <item><term>A null-terminated byte string</term> <description>Any number of binary data and null bytes</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos,// [in] (int) The vertical position of the barcode.
          int narrowWidth, // [in] (int) The width of narrow module of the barcode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>1</term> <description>0.195 mm</description> </item> <item> <term>2</term> <description>0.391 mm</description> </item> <item> <term>3</term> <description>0.586 mm</description> </item> <item> <term>4</term> <description>0.781 mm</description> </item> <item> <term>5</term> <description>0.977 mm</description> </item> <item> <term>6</term> <description>1.172 mm</description> </item> <item> <term>7</term> <description>Not defined</description> </item> <item> <term>8</term> <description>Wide bar width + 1</description> </item> <item> <term>9</term> <description>Wide bar width + 2</description> </item> <item> <term>10</term> <description>Wide bar width + 3</description> </item> <item> <term>11</term> <description>Wide bar width + 4</description> </item> <item> <term>12</term> <description>Wide bar width + 5</description> </item> <item> <term>13</term> <description>Wide bar width + 6</description> </item> <item> <term>Other values</term> <description>Not defined</description> </item> </list>
          int wideWidth, // [in] (int) The width of wide module of the barcode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>1</term> <description>0.195 mm</description> </item> <item> <term>2</term> <description>0.391 mm</description> </item> <item> <term>3</term> <description>0.586 mm</description> </item> <item> <term>4</term> <description>0.781 mm</description> </item> <item> <term>5</term> <description>0.977 mm</description> </item> <item> <term>6</term> <description>1.172 mm</description> </item> <item> <term>7</term> <description>Not defined</description> </item> <item> <term>8</term> <description>Wide bar width + 1</description> </item> <item> <term>9</term> <description>Wide bar width + 2</description> </item> <item> <term>10</term> <description>Wide bar width + 3</description> </item> <item> <term>11</term> <description>Wide bar width + 4</description> </item> <item> <term>12</term> <description>Wide bar width + 5</description> </item> <item> <term>13</term> <description>Wide bar width + 6</description> </item> <item> <term>Other values</term> <description>Not defined</description> </item> </list>
          int height, // [in] (int) The height of the barcode in dots.
          int checkDigitSelection, // [in] (int) The method of calculating the check digit. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>MSI_CHECK_DIGIT_NONE</term> <description>50010</description> </item> <item> <term>MSI_CHECK_DIGIT_MOD10</term> <description>50011</description> </item> <item> <term>MSI_CHECK_DIGIT_MOD1010</term> <description>50012</description> </item> <item> <term>MSI_CHECK_DIGIT_MOD11</term> <description>50013</description> </item> <item> <term>MSI_CHECK_DIGIT_MOD1110</term> <description>50014</description> </item> <item> <term>MSI_CHECK_DIGIT_MOD1110IDENT</term> <description>50015</description> </item> </list>
          bool printCheckDigit, // [in] (int) Specifies whether the check digit and reading starting character are printed together with HRI. As for T95 model, prints according to checkDigitSelection even if 'true' is specified.
          int hri, // [in] (int) The HRI mode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>HRI_POSITION_NONE</term> <description>Does not print HRI character string</description> </item> <item> <term>HRI_POSITION_ABOVE</term> <description>Prints HRI character string above the barcode</description> </item> <item> <term>HRI_POSITION_BELOW</term> <description>Prints HRI character string below the barcode</description> </item> <item> <term>HRI_POSITION_ABOVEANDBELOW</term> <description>Prints the HRI character strings both above and below the barcode</description> </item> <item> <term>-1 (unspecified) </term> <description>Uses printer's current setting</description> </item> </list>
          int rotation // [in] (int) The clockwise angle of rotation. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>BARCODE_ROTATION_RIGHT_0</term> <description>0</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_90</term> <description>1</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_180</term> <description>2</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_270</term> <description>3</description> </item> </list>
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "BARCODE " +
                            xPos + "," +
                            yPos + "," +
                            "MSI" + "," +
                            height.ToString() + "," + _trans_code39_Hri(hri) + "," +
                            rotation.ToString() + ",";

                cmdstr += _trans_MSI_HRI(printCheckDigit);
                cmdstr += wideWidth + "," + narrowWidth + ",A" + data + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        /// <descr>Draws Plessey symbol.</descr>
        /// <capability Name="RasterPrinting"  />
        /// <capability Name="PageModePrinting" />
        public async Task<int>
        drawBarcodePlessey(
          string data, // [in] (byte ptr) Specifies a pointer to the data. <list type="table"> <listheader><term>Enumeration values</term> <description>Description</description> </listheader> <item><term>A null-terminated string</term> <description>Any number of alphanumeric characters</description> </item> <item><term>A null-terminated byte string</term> <description>Any number of bytes of binary data and null bytes</description> </item> </list>
          int xPos, // [in] (int) The horizontal position of the barcode.
          int yPos, // [in] (int) The vertical position of the barcode.
          int narrowWidth, // [in] (int) The width of narrow module of the barcode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>1</term> <description>0.195 mm</description> </item> <item> <term>2</term> <description>0.391 mm</description> </item> <item> <term>3</term> <description>0.586 mm</description> </item> <item> <term>4</term> <description>0.781 mm</description> </item> <item> <term>5</term> <description>0.977 mm</description> </item> <item> <term>6</term> <description>1.172 mm</description> </item> <item> <term>7</term> <description>Not defined</description> </item> <item> <term>8</term> <description>Wide bar width + 1</description> </item> <item> <term>9</term> <description>Wide bar width + 2</description> </item> <item> <term>10</term> <description>Wide bar width + 3</description> </item> <item> <term>11</term> <description>Wide bar width + 4</description> </item> <item> <term>12</term> <description>Wide bar width + 5</description> </item> <item> <term>13</term> <description>Wide bar width + 6</description> </item> <item> <term>Other values</term> <description>Not defined</description> </item> </list>
          int wideWidth, // [in] (int) The width of wide modules of the barcode. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>1</term> <description>0.195 mm</description> </item> <item> <term>2</term> <description>0.391 mm</description> </item> <item> <term>3</term> <description>0.586 mm</description> </item> <item> <term>4</term> <description>0.781 mm</description> </item> <item> <term>5</term> <description>0.977 mm</description> </item> <item> <term>6</term> <description>1.172 mm</description> </item> <item> <term>7</term> <description>Not defined</description> </item> <item> <term>8</term> <description>Wide bar width + 1</description> </item> <item> <term>9</term> <description>Wide bar width + 2</description> </item> <item> <term>10</term> <description>Wide bar width + 3</description> </item> <item> <term>11</term> <description>Wide bar width + 4</description> </item> <item> <term>12</term> <description>Wide bar width + 5</description> </item> <item> <term>13</term> <description>Wide bar width + 6</description> </item> <item> <term>Other values</term> <description>Not defined</description> </item> </list>
          int height, // [in] (int) The height of one module in dots.
          bool printCheckDigit, // [in] (int) Specifies whether the check digit and start character are printed together with HRI. As for TSP800II printer, \checkDigit is set according to the barcode data specified as \data, if 'true' is specified regardless of heir setting.
          int hri, // [in] (int) The HRI mode. <list type="table"> <listheader> <term>Values</term> <description>Description</description>" </listheader> <item> <term>HRI_POSITION_NONE</term> <description>Does not print HRI character string</description> </item> <item> <term>HRI_POSITION_ABOVE</term> <description>Prints HRI character string above the barcode</description> </item> <item> <term>HRI_POSITION_BELOW</term> <description>Prints HRI character string below the barcode</description> </item> <item> <term>HRI_POSITION_ABOVEANDBELOW</term> <description>Prints the HRI character strings both above and below the barcode</description> </item> <item> <term>-1 (unspecified) </term> <description>Uses printer's current setting</description> </item> </list>
          int rotation // [in] (int) The clockwise angle of rotation. <list type="table"> <listheader> <term>Values</term> <description>Description</description> </listheader> <item> <term>BARCODE_ROTATION_RIGHT_0</term> <description>0</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_90</term> <description>1</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_180</term> <description>2</description> </item> <item> <term>BARCODE_ROTATION_RIGHT_270</term> <description>3</description> </item> </list>
        )
        {
            return await Task.Run(async () =>
            {
                String cmdstr;

                cmdstr = "BARCODE " +
                            xPos + "," +
                            yPos + "," +
                            "PLESSEY" + "," +
                            height.ToString() + "," + _trans_code39_Hri(hri) + "," +
                            rotation.ToString() + ",";

                cmdstr += _trans_MSI_HRI(printCheckDigit);
                cmdstr += wideWidth + "," + narrowWidth + ",A" + data + CRLF;

                try
                {
                    await this.SendPrintCommandAsync(cmdstr);
                }
                catch (Exception)
                {
                    return -1;
                }
                return 1;
            });
        }
        #endregion
#endif
    }
}
