using System;
using System.Linq;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
#if UNBUILT_VARIANT
using EltaTix.PartnerService;
#endif
using System.Text;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
  internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
  {
    public async Task<int> drawTextVectorFont(string data, int xPos, int yPos, char fontSelection, int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse,
      bool bold, bool italic, bool rightToLeft, int alignment)
    {
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : START");
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos);
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : fontSelection = " + fontSelection + ", fontWidth = " + fontWidth + ", fontHeight = " + fontHeight);
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : rightSpace = " + rightSpace + ", rotation = " + rotation + ", reverse = " + reverse);
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : bold = " + bold + ", italic = " + italic + ", rightToLeft = " + rightToLeft + ", alignment = " + alignment);

      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : test-start");
      if (IsOpen == false)
      {
        MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : MPOS_FAIL_NO_OPEN");
        MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : END");
        return MPosResult.MPOS_FAIL_NO_OPEN;
      }
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : test-0");
      bool[] checkResult = new bool[] { true, true, true };
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : test-1");
      checkResult[0] = Enum.GetValues(typeof(MPosLabelVectorFont)).Cast<int>().Any(x => x == fontSelection);
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : test-2");
      checkResult[1] = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : test-3");
      checkResult[2] = Enum.GetValues(typeof(MPosLabelAlignment)).Cast<int>().Any(x => x == alignment);
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : test-4");

      if (checkResult.All(x => x == true) == false)
      {
        MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : MPOS_FAIL_INVALID_PARAMETER");
        MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : END");
        return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
      }
      if (xPos < 0)
        xPos = 0;
      if (yPos < 0)
        yPos = 0;
      if (fontWidth <= 0)
        fontWidth = 1;
      if (fontHeight <= 0)
        fontHeight = 1;
      string commandStr = getCharSetSelectCommand((int)ICS, (int)CodePage) + "V"; // VectorFont 출력 명령어
      commandStr += xPos + "," + yPos + ",";
      commandStr += fontSelection + ",";
      commandStr += fontWidth + ",";
      commandStr += fontHeight + ",";
      if (rightSpace >= 0)
        commandStr += "+" + rightSpace + ",";
      else
      {
        rightSpace *= -1;
        commandStr += "-" + rightSpace + ",";
      }
      if (bold == true)
        commandStr += "B,";
      else
        commandStr += "N,";
      if (reverse == true)
        commandStr += "R,";
      else
        commandStr += "N,";
      if (italic == true)
        commandStr += "I,";
      else
        commandStr += "N,";
      commandStr += rotation + ",";
      // the alignment field is sent in both directions, else the later fields shift
      {
        MPosLabelAlignment vectorAlignment = (MPosLabelAlignment)alignment;
        switch (vectorAlignment)
        {
          case MPosLabelAlignment.MPOS_LABEL_ALIGNMENT_LEFT:
            commandStr += "L,";
            break;
          case MPosLabelAlignment.MPOS_LABEL_ALIGNMENT_RIGHT:
            commandStr += "R,";
            break;
          case MPosLabelAlignment.MPOS_LABEL_ALIGNMENT_CENTER:
            commandStr += "C,";
            break;
        }
      }
      if (rightToLeft == true)
        commandStr += "1,";
      else
        commandStr += "0,";
      commandStr += "'";

      byte[] data_byteArr = null;
      MPosLabelVectorFont vectorFont = (MPosLabelVectorFont)fontSelection;
      switch (vectorFont)
      {
        case MPosLabelVectorFont.MPOS_LABEL_VECTOR_FONT_ASCII:
          data_byteArr = getEncodedTextData(data, -1);
          break;
        case MPosLabelVectorFont.MPOS_LABEL_VECTOR_FONT_KS5601:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : MPOS_CODEPAGE_KOREA_KS5601");
          data_byteArr = getEncodedTextData(data, 949);
          break;
        case MPosLabelVectorFont.MPOS_LABEL_VECTOR_FONT_BIG5:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : MPOS_CODEPAGE_CHINA_BIG5");
          data_byteArr = getEncodedTextData(data, 950);
          break;
        case MPosLabelVectorFont.MPOS_LABEL_VECTOR_FONT_GB2312:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : MPOS_CODEPAGE_CHINA_GB2312");
          data_byteArr = getEncodedTextData(data, 936);
          break;
        case MPosLabelVectorFont.MPOS_LABEL_VECTOR_FONT_SHIFT_JIS:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : MPOS_CODEPAGE_JAPAN_SHIFTJIS");
          data_byteArr = getEncodedTextData(data, 932);
          break;
        case MPosLabelVectorFont.MPOS_LABEL_VECTOR_FONT_OCR_A:
        case MPosLabelVectorFont.MPOS_LABEL_VECTOR_FONT_OCR_B:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextVectorFont : MPOS_LABEL_VECTOR_FONT_OCR");
          data_byteArr = getEncodedTextData(data, 1252);
          break;
      }
      int resultCode = (data_byteArr == null) ? 1004 : 0; // nothing to send is not a success
      if (data_byteArr != null)
      {
        byte[] sendCommand = MPosByteArrayHelper.concat(Encoding.ASCII.GetBytes(commandStr), data_byteArr, Encoding.ASCII.GetBytes("'\r\n"));
        int returnWriteLength = await _MPosConnection.writeAsync(DeviceID, sendCommand, true, true, 3000); // Label 전송

        MPosDebug.WriteLine("PrinterImplementation drawTextVectorFont : written bytes = " + returnWriteLength);
        if (returnWriteLength <= 0)
          resultCode = MPosResult.MPOS_FAIL;
        
        sendCommand = null;
      }
      MPosDebug.WriteLine("PrinterImplementation drawTextVectorFont : END");
      return resultCode;
    }
    public async Task<int> drawTextDeviceFont(string data, int xPos, int yPos, char fontSelection, int fontWidth, int fontHeight, int rightSpace, int rotation, bool reverse,
      bool bold, bool rightToLeft, int alignment)
    {
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : START");
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : data = " + data + ", xPos = " + xPos + ", yPos = " + yPos + ", fontSelection = " + fontSelection);
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : fontWidth = " + fontWidth + ", fontWidth = " + fontWidth + ", fontHeight = " + fontHeight + ", rightSpace = " + rightSpace);
      MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : rotation = " + rotation + ", reverse = " + reverse + ", bold = " + bold + ", rightToLeft = " + rightToLeft + ", alignment = " + alignment);
      if (IsOpen == false)
      {
        MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : MPOS_FAIL_NO_OPEN");
        MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : END");
        return MPosResult.MPOS_FAIL_NO_OPEN;
      }
      bool[] checkResult = new bool[] { true, true, true };
      checkResult[0] = Enum.GetValues(typeof(MPosLabelBitmapFont)).Cast<int>().Any(x => x == fontSelection);
      checkResult[1] = Enum.GetValues(typeof(MPosLabelRotation)).Cast<int>().Any(x => x == rotation);
      checkResult[2] = Enum.GetValues(typeof(MPosLabelAlignment)).Cast<int>().Any(x => x == alignment);

      if (checkResult.All(x => x == true) == false)
      {
        MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : MPOS_FAIL_INVALID_PARAMETER");
        MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : END");
        return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
      }
      if (xPos < 0)
        xPos = 0;
      if (yPos < 0)
        yPos = 0;
      if (fontWidth <= 0)
        fontWidth = 1;
      if (fontWidth > 4)
        fontWidth = 4;
      if (fontHeight <= 0)
        fontHeight = 1;
      if (fontHeight > 4)
        fontHeight = 4;
      string commandStr = getCharSetSelectCommand((int)ICS, (int)CodePage) + "T";
      commandStr += xPos + "," + yPos + ",";
      commandStr += fontSelection + ",";
      commandStr += fontWidth + ",";
      commandStr += fontHeight + ",";
      if (rightSpace >= 0)
        commandStr += "+" + rightSpace + ",";
      else
      {
        rightSpace *= -1;
        commandStr += "-" + rightSpace + ",";
      }
      commandStr += rotation + ",";
      if (reverse == true)
        commandStr += "R,";
      else
        commandStr += "N,";
      if (bold == true)
        commandStr += "B,";
      else
        commandStr += "N,";
      if (rightToLeft == true)
        commandStr += "R,";
      else
      {
        MPosLabelAlignment alignmentType = (MPosLabelAlignment)alignment;
        switch (alignmentType)
        {
          case MPosLabelAlignment.MPOS_LABEL_ALIGNMENT_LEFT:
            commandStr += "F,";
            break;
          case MPosLabelAlignment.MPOS_LABEL_ALIGNMENT_RIGHT:
            commandStr += "L,";
            break;
          default:
            commandStr += "F,";
            break;
        }
      }
      commandStr += "'";
      byte[] data_byteArr = null;
      MPosLabelBitmapFont bitmapFont = (MPosLabelBitmapFont)fontSelection;
      switch (bitmapFont)
      {
        case MPosLabelBitmapFont.MPOS_LABEL_DEVICE_FONT_KOREAN1:
        case MPosLabelBitmapFont.MPOS_LABEL_DEVICE_FONT_KOREAN2:
        case MPosLabelBitmapFont.MPOS_LABEL_DEVICE_FONT_KOREAN3:
        case MPosLabelBitmapFont.MPOS_LABEL_DEVICE_FONT_KOREAN4:
        case MPosLabelBitmapFont.MPOS_LABEL_DEVICE_FONT_KOREAN5:
        case MPosLabelBitmapFont.MPOS_LABEL_DEVICE_FONT_KOREAN6:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : MPOS_CODEPAGE_KOREA_KS5601");
          data_byteArr = getEncodedTextData(data, 949);
          break;
        case MPosLabelBitmapFont.MPOS_LABEL_DEVICE_FONT_GB2312:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : MPOS_CODEPAGE_CHINA_GB2312");
          data_byteArr = getEncodedTextData(data, 936);
          break;
        case MPosLabelBitmapFont.MPOS_LABEL_DEVICE_FONT_BIG5:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : MPOS_CODEPAGE_CHINA_BIG5");
          data_byteArr = getEncodedTextData(data, 950);
          break;
        case MPosLabelBitmapFont.MPOS_LABEL_DEVICE_FONT_SHIFT_JIS:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : MPOS_CODEPAGE_JAPAN_SHIFTJIS");
          data_byteArr = getEncodedTextData(data, 932);
          break;
        default:
          MPosDebug.WriteLine("LabelPrinterImplementation drawTextDeviceFont : NO MATCH");
          data_byteArr = getEncodedTextData(data, -1);
          break;
      }
      int resultCode = (data_byteArr == null) ? 1004 : 0; // nothing to send is not a success
      if (data_byteArr != null)
      {
        // label 명령어 전송
        byte[] sendCommand = MPosByteArrayHelper.concat(Encoding.ASCII.GetBytes(commandStr), data_byteArr, Encoding.ASCII.GetBytes("'\r\n"));
        int returnWriteLength = await _MPosConnection.writeAsync(DeviceID, sendCommand, true, true, 3000);
        MPosDebug.WriteLine("PrinterImplementation drawTextDeviceFont : written bytes = " + returnWriteLength);
        if (returnWriteLength <= 0)
          resultCode = MPosResult.MPOS_FAIL;

        sendCommand = null;
      }
      MPosDebug.WriteLine("PrinterImplementation drawTextDeviceFont : END");
      return resultCode;

    }
#if UNBUILT_VARIANT
    /// <summary>
    /// RFID 전송 Argument 값 입력
    /// </summary>
    /// <param name="rfidType"> 사용할 RFID 태그의 종류입니다.
    ///  1 : TAGIT
    ///  2 : ICODE
    /// </param>
    /// <param name="numberOfRetries">사용할 RFID 태그의 종류1(14443)에 대한 재시도 횟수입니다. (0이 입력되면 default 10회)</param>
    /// <param name="numberOfLabel">사용할 RFID 태그의 종류1(14443)에 대한 라벨 종류 설정입니다.(0:일반적인 카드, 1:e-ticket)</param>
    /// <param name="radioPower">사용할 RF의 파워를 설정합니다.(ver1:0(동작안함), ver3 :0~15(0이 입력되면 default 7값))</param>
    public async Task<int> RFIDWrite(int rfidType, int numberOfRetries, int numberOfLabel, int radioPower) // WrintRFID
    {
      MPosDebug.WriteLine("RFIDWrite rfiType " + rfidType);
      MPosDebug.WriteLine("RFIDWrite rfiType " + numberOfRetries);
      MPosDebug.WriteLine("RFIDWrite rfiType " + numberOfLabel);
      MPosDebug.WriteLine("RFIDWrite radioPower " + radioPower);

      if (IsOpen == false)
      {
        MPosDebug.WriteLine("LabelPrinterImplementation RFIDWrite : MPOS_FAIL_NO_OPEN");
        return MPosConstants.MPOS_FAIL_NO_OPEN;
      }
      var isValidSendRFIDType = Enum.GetValues(typeof(MPosRFIDType)).Cast<int>().Any(x => x == rfidType);
      
      if(isValidSendRFIDType == false)
      {
        return MPosConstants.MPOS_FAIL_INVALID_PARAMETER;
      }
      if (numberOfRetries < 0)
      {
        numberOfRetries = 10;
        MPosDebug.WriteLine("LabelPrinterImplementation RFIDWrite : numberOfRetries overflow >> default 10");
      }
      if (numberOfLabel > 1 || numberOfLabel < 0)
      {
        numberOfLabel = 0;
        MPosDebug.WriteLine("LabelPrinterImplementation RFIDWrite : numberOfLabel overflow >> default 0");
      }

      if (radioPower > 15 || radioPower < 0)
      {
        radioPower = 7;
        MPosDebug.WriteLine("LabelPrinterImplementation RFIDWrite : radioPower overflow >> default 7");
      }

      string commandStr = "\x1D" + "Ir" + rfidType;
      commandStr += numberOfRetries;
      commandStr += numberOfLabel;
      commandStr += radioPower;

      int returnCommandWriteLength = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(commandStr), true, true, 3000); // RFID 커맨드 전송
      MPosDebug.WriteLine("LabelPrinterImplementation RFIDWrite : written bytes = " + returnCommandWriteLength);

      if (returnCommandWriteLength > 0) {
        receiveTimer.Stop();
                receiveTimer.Dispose();
                receiveTimer = new System.Timers.Timer();
                MPosTimerProc timerObject = new MPosTimerProc(8000, 0);
                timerObject.InvokeReceiveDataProcAsync = new MPosTimerProc.delegateReceiveDataProc(receiveAsync);
                timerObject.InvokeStatusMonitoringProcAsync = new MPosTimerProc.delegateStatusMonitoringProc(setStatusChangeProcAsync);
                
                receiveTimer.Interval = 200; // 200ms
                receiveTimer.Elapsed += async (sender, e) => await timerObject.receiveTimer_TimerProcAsync(sender,e);

                receiveBuffer = new byte[MPosConstants.MPOS_EXTENDED_BUFFER_SIZE_LENGTH];
                receiveTimer.Start();
      }
      MPosDebug.WriteLine(MPosLogType.Info, "LabelPrinterImplementation RFIDWrite");
      return returnCommandWriteLength; 
    }
#endif
  }
}
