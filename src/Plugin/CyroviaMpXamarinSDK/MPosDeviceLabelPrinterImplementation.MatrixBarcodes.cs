using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;


namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// LabelPrinterImplementation.
    /// </summary>
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        #region メソッド

#if UNBUILT_VARIANT
        /// <summary>
        /// ラベルプリンタ制御クラスを生成する。独自の初期処理を実装することができる。
        /// <para>戻り値：エラーコード</para>
        /// </summary>
        /// <returns>エラーコードを返却する</returns>
        public override int CreateLabelPrinter()
        {
            int result = base.CreateLabelPrinter();

            return result;
        }

        /// <summary>
        /// ラベルプリンタ制御クラスを解放する。独自の終了処理を実装することができる。
        /// <para>戻り値：エラーコード</para>
        /// </summary>
        /// <returns>エラーコード</returns>
        public override int DestoryLabelPrinter()
        {
            int result = base.DestoryLabelPrinter();

            return result;
        }
#endif

        /// <summary>
        /// MaxiCodeシンボルを印刷する。
        /// <para>戻り値：エラーコード</para>
        /// </summary>
        /// <param name="data">MaxiCodeバーコードシンボルに埋め込む文字列</param>
        /// <param name="xPos">印刷位置（X座標）</param>
        /// <param name="yPos">印刷位置（Y座標）</param>
        /// <param name="mode">シンボル種別</param>
        /// <returns>エラーコード</returns>
        public async Task<int> drawBarcodeMaxiCode(string data, int xPos, int yPos, int mode)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMaxiCode : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMaxiCode : data = " + data
                                + ", xPos = " + xPos.ToString() + ", yPos = " + yPos.ToString());

            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMaxiCode : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMaxiCode : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }


            // パラメータチェック
            int m = mode;

            bool flagWk = ((MPosLabelMaxicodeMode[])Enum.GetValues(typeof(MPosLabelMaxicodeMode))).Cast<int>().Any(x => x == m);
            if (flagWk == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMaxiCode : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMaxiCode : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }


            if (xPos < 0) { xPos = 0; }
            if (yPos < 0) { yPos = 0; }

            //コマンド作成
            String printCommand = "B2";
            printCommand += xPos + ",";
            printCommand += yPos + ",";
            printCommand += "M" + ",";
            printCommand += mode + ",";
            printCommand += "'" + data + "'" + "\r\n";
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeMaxiCode : printCommand = " + printCommand);

            byte[] buf = Encoding.UTF8.GetBytes(printCommand);    // コードをバイト配列に
            int writelen = await _MPosConnection.writeAsync(DeviceID, buf, true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation drawBarcodeMaxiCode : written bytes = " + writelen.ToString());

            MPosDebug.WriteLine("PrinterImplementation drawBarcodeMaxiCode : END");

            if (writelen <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return MPosResult.MPOS_SUCCESS;
        }

        /// <summary>
        /// PDF417シンボルを印刷する。
        /// <para>戻り値：エラーコード</para>
        /// </summary>
        /// <param name="data">PDF417バーコードシンボルに埋め込む文字列</param>
        /// <param name="xPos">印刷位置（X座標）</param>
        /// <param name="yPos">印刷位置（Y座標）</param>
        /// <param name="maximumRowCount">最大行数の制限</param>
        /// <param name="maximumColumnCount">最大列数の制限</param>
        /// <param name="errorCorrectionLevel">誤り訂正レベルの指定</param>
        /// <param name="dataCompressionMethod">文字列圧縮法の指定</param>
        /// <param name="hri">シンボルの下部にバーコード文字列を表示 / を表示しない</param>
        /// <param name="barcodeOriginPoint">バーコードの原点</param>
        /// <param name="moduleWidth">バーコードの最細幅</param>
        /// <param name="barHeight">バーコードの高さ</param>
        /// <param name="rotation">バーコードの回転方向</param>
        /// <returns>エラーコード</returns>
        public async Task<int> drawBarcodePDF417(string data, int xPos, int yPos, int maximumRowCount, int maximumColumnCount, int errorCorrectionLevel, int dataCompressionMethod, bool hri, int barcodeOriginPoint, int moduleWidth, int barHeight, int rotation)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : data = " + data
                                + ", xPos = " + xPos.ToString() + ", yPos = " + yPos.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : errorCorrectionLevel = " + errorCorrectionLevel.ToString()
                                + ", dataCompressionMethod = " + dataCompressionMethod.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : printBarcodeText = " + hri.ToString()
                                + ", barcodeOriginPoint = " + barcodeOriginPoint.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : moduleWidth = " + moduleWidth.ToString()
                                + ", barHeight = " + barHeight.ToString() + ", rotation = " + rotation.ToString());

            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // パラメータチェック
            bool[] flagWk = { true, true, true, true };

            int ecl = errorCorrectionLevel;
            flagWk[0] = ((MPosLabelPDF417ECL[])Enum.GetValues(typeof(MPosLabelPDF417ECL))).Cast<int>().Any(x => x == ecl);

            int dcm = dataCompressionMethod;
            flagWk[1] = ((MPosLabelPDF41Compress[])Enum.GetValues(typeof(MPosLabelPDF41Compress))).Cast<int>().Any(x => x == dcm);

            int bop = barcodeOriginPoint;
            flagWk[2] = ((MPosLabelPDF41StartPosition[])Enum.GetValues(typeof(MPosLabelPDF41StartPosition))).Cast<int>().Any(x => x == bop);

            int rotate = rotation;
            flagWk[3] = ((MPosLabelRotation[])Enum.GetValues(typeof(MPosLabelRotation))).Cast<int>().Any(x => x == rotate);

            if (flagWk.All(x => x == true) == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }


            if (xPos < 0) { xPos = 0; }
            if (yPos < 0) { yPos = 0; }

            if (maximumRowCount < 3) { maximumRowCount = 3; }
            if (maximumRowCount > 90) { maximumRowCount = 90; }

            if (maximumColumnCount < 1) { maximumColumnCount = 1; }
            if (maximumColumnCount > 30) { maximumColumnCount = 30; }

            if (moduleWidth < 2) { moduleWidth = 2; }
            if (moduleWidth > 9) { moduleWidth = 9; }

            if (barHeight < 4) { barHeight = 4; }
            if (barHeight > 99) { barHeight = 99; }


            //コマンド作成
            String printCommand = "B2";
            printCommand += xPos + ",";
            printCommand += yPos + ",";
            printCommand += "P" + ",";

            // 送信パラメータの作成
            printCommand += maximumRowCount + ",";
            printCommand += maximumColumnCount + ",";
            printCommand += errorCorrectionLevel + ",";
            printCommand += dataCompressionMethod + ",";
            if (hri == true)
            {
                printCommand += "1" + ",";
            }
            else
            {
                printCommand += "0" + ",";
            }
            printCommand += barcodeOriginPoint + ",";
            printCommand += moduleWidth + ",";
            printCommand += barHeight + ",";
            printCommand += rotation + ",";
            printCommand += "'" + data + "'" + "\r\n";
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodePDF417 : printCommand = " + printCommand);

            byte[] buf = Encoding.UTF8.GetBytes(printCommand);    // コードをバイト配列に
            int writelen = await _MPosConnection.writeAsync(DeviceID, buf, true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation drawBarcodePDF417 : written bytes = " + writelen.ToString());

            MPosDebug.WriteLine("PrinterImplementation drawBarcodePDF417 : END");

            if (writelen <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return MPosResult.MPOS_SUCCESS;
        }

        /// <summary>
        /// QRCodeシンボルを印刷する。
        /// <para>戻り値：エラーコード</para>
        /// </summary>
        /// <param name="data">QRCodeバーコードシンボルに埋め込む文字列</param>
        /// <param name="xPos">印刷位置（X座標）</param>
        /// <param name="yPos">印刷位置（Y座標）</param>
        /// <param name="size">シンボル１モジュールあたりのドット幅</param>
        /// <param name="model">QRCodeの仕様モデル</param>
        /// <param name="errorCorrectionLevel">誤り訂正レベル</param>
        /// <param name="rotation">バーコードの回転方向</param>
        /// <returns>エラーコード</returns>
        public async Task<int> drawBarcodeQRCode(string data, int xPos, int yPos, int size, int model, int errorCorrectionLevel, int rotation)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeQRCode : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeQRCode : data = " + data
                                + ", xPos = " + xPos.ToString() + ", yPos = " + yPos.ToString() + ", model = " + model.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeQRCode : errorCorrectionLevel = " + errorCorrectionLevel.ToString()
                                + ", size = " + size.ToString() + ", rotation = " + rotation.ToString());

            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeQRCode : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeQRCode : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            // パラメータチェック
            bool[] flagWk = { true, true, true };

            int mod = model;
            flagWk[0] = ((MPosLabelQRCodeModel[])Enum.GetValues(typeof(MPosLabelQRCodeModel))).Cast<int>().Any(x => x == mod);

            int ecl = errorCorrectionLevel;
            flagWk[1] = ((MPosLabelQRCodeECL[])Enum.GetValues(typeof(MPosLabelQRCodeECL))).Cast<int>().Any(x => x == ecl);

            int rotate = rotation;
            flagWk[2] = ((MPosLabelRotation[])Enum.GetValues(typeof(MPosLabelRotation))).Cast<int>().Any(x => x == rotate);

            if (flagWk.All(x => x == true) == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeQRCode : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeQRCode : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }


            if (xPos < 0) { xPos = 0; }
            if (yPos < 0) { yPos = 0; }

            if (size < 1) { size = 1; }
            if (size > 9) { size = 9; }

            //コマンド作成
            String printCommand = "B2";
            printCommand += xPos + ",";
            printCommand += yPos + ",";
            printCommand += "Q" + ",";
            printCommand += model + ",";
            printCommand += (char)errorCorrectionLevel + ",";
            printCommand += size + ",";
            printCommand += rotation + ",";
            printCommand += "'" + data + "'" + "\r\n";
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeQRCode : printCommand = " + printCommand);

            byte[] buf = Encoding.UTF8.GetBytes(printCommand);    // コードをバイト配列に
            int writelen = await _MPosConnection.writeAsync(DeviceID, buf, true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation drawBarcodeQRCode : written bytes = " + writelen.ToString());

            MPosDebug.WriteLine("PrinterImplementation drawBarcodeQRCode : END");

            if (writelen <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return MPosResult.MPOS_SUCCESS;
        }

        /// <summary>
        /// DataMatrixシンボルを印刷する。
        /// <para>戻り値：エラーコード</para>
        /// </summary>
        /// <param name="data">DataMatrixバーコードシンボルに埋め込む文字列</param>
        /// <param name="xPos">印刷位置（X座標）</param>
        /// <param name="yPos">印刷位置（Y座標）</param>
        /// <param name="size">シンボル１モジュールあたりのドット幅</param>
        /// <param name="reverse">反転 / しない</param>
        /// <param name="rotation">バーコードの回転方向</param>
        /// <returns>エラーコード</returns>
        public async Task<int> drawBarcodeDataMatrix(string data, int xPos, int yPos, int size, Boolean reverse, int rotation)
        {
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeDataMatrix : START");
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeDataMatrix : data = " + data
                                + ", xPos = " + xPos.ToString() + ", yPos = " + yPos.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeDataMatrix : size = " + size.ToString()
                                + ", reverse = " + reverse.ToString());
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeDataMatrix : rotation = " + rotation.ToString());

            if (IsOpen == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeDataMatrix : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeDataMatrix : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }


            // パラメータチェック
            int rotate = rotation;

            bool flagWk = ((MPosLabelRotation[])Enum.GetValues(typeof(MPosLabelRotation))).Cast<int>().Any(x => x == rotate);
            if (flagWk == false)
            {
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeDataMatrix : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeDataMatrix : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }


            if (xPos < 0) { xPos = 0; }
            if (yPos < 0) { yPos = 0; }

            if (size < 1) { size = 1; }
            if (size > 4) { size = 4; }

            //コマンド作成
            String printCommand = "B2";
            printCommand += xPos + ",";
            printCommand += yPos + ",";
            printCommand += "D" + ",";
            printCommand += size + ",";
            if (reverse == true)
            {
                printCommand += "R" + ",";
            }
            else
            {
                printCommand += "N" + ",";
            }
            printCommand += rotation + ",";
            printCommand += "'" + data + "'" + "\r\n";
            MPosDebug.WriteLine("LabelPrinterImplementation drawBarcodeDataMatrix : printCommand = " + printCommand);

            byte[] buf = Encoding.UTF8.GetBytes(printCommand);    // コードをバイト配列に
            int writelen = await _MPosConnection.writeAsync(DeviceID, buf, true, true, 3000);

            MPosDebug.WriteLine("PrinterImplementation drawBarcodeDataMatrix : written bytes = " + writelen.ToString());

            MPosDebug.WriteLine("PrinterImplementation drawBarcodeDataMatrix : END");

            if (writelen <= 0)
            {
                return MPosResult.MPOS_FAIL;
            }

            return MPosResult.MPOS_SUCCESS;
        }


#if UNBUILT_VARIANT
        #region Not Supported

        /// <summary>
        /// QRCodeシンボルを印刷する。
        /// <para>戻り値：エラーコード</para>
        /// </summary>
        /// <param name="data">QRCodeバーコードシンボルに埋め込む文字列</param>
        /// <param name="xPos">印刷位置（X座標）</param>
        /// <param name="yPos">印刷位置（Y座標）</param>
        /// <param name="size">シンボル１モジュールあたりのドット幅</param>
        /// <param name="extendedChannel">拡張チャネルインタプリテーションを行う / 行わない</param>
        /// <param name="errorCorrectionLevel">誤り訂正レベル</param>
        /// <param name="menuSymbol">メニューシンボルである / ではない</param>
        /// <param name="numberOfSymbols">バーコードシンボルを何個連結させるか</param>
        /// <param name="optionalID">誤り訂正レベルに「f」を選択しているとき指定</param>
        /// <param name="rotation">バーコードの回転方向</param>
        /// <returns>エラーコード</returns>
        public async Task<int> drawBarcodeFullCodeQRCode(String data, int xPos, int yPos, int size, bool extendedChannel, int errorCorrectionLevel, bool menuSymbol, int numberOfSymbols, String optionalID, int rotation)
        {
            return MPosConst.MPOS_FAILURE;
        }


        #endregion
#endif

        #endregion
    }
}
