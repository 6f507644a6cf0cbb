using System;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
#if UNBUILT_VARIANT
	/// <summary>
	/// mPOS Code Page Definition 
	/// </summary>
	public enum MPosCodePage
	{
		/// <summary>
		/// [Printer code page = 437] English
		/// </summary>
		MPOS_CODEPAGE_437 = 437,
		MPOS_CODEPAGE_TURKISH = 857,
		/// <summary>
		/// [Printer code page = Windows-1251] Cyrillic
		/// </summary>
		MPOS_CODEPAGE_WINDOWS1251,
		/// <summary>
		/// [Printer code page = ISO-8859-1] Western Europe
		/// </summary>
		MPOS_CODEPAGE_LATIN1,
		/// <summary>
		/// [Printer code page = ISO-8859-9] Turkey
		/// </summary>
		MPOS_CODEPAGE_LATIN5,
		/// <summary>
		/// [Printer code page = ISO-8859-9] Turkey # output is encoded as BigEndian
		/// </summary>
		MPOS_CODEPAGE_LATIN5B52,
		/// <summary>
		/// [Printer code page = Unicode-UTF32] Unicode-UTF32
		/// </summary>
		MPOS_CODEPAGE_UTF32 = 64401,
		///<summary>
		///[Printer code page = Arabic Farsi] FA2 converting mode
		///</summary>
		MPOS_CODEPAGE_FARSI_II = 64306,
		/// <summary>
		/// [Printer code page = Not known] Unknown code page name
		/// </summary>
		MPOS_CODEPAGE_UNKNOWN = 0,
		/// <summary>
		/// [Printer code page = Windows-1256] Arabic Farsi for PR3/PR4/PT8/PR6/D150
		/// </summary>
		MPOS_CODEPAGE_FARSI_WINDOWS1256 = 1256
	}
#endif

	/// <summary>
	///  mPOS Printer Configuration Object
	/// </summary>
	public class MPosParameters
	{
		/// <summary>
		/// [Default] 1000
		/// </summary>
		public static int DEF_TIMEOUT_DATA_TRANSMIT = 1000;	//m_nTimeOut

		/// <summary>
		/// [Default] 1000
		/// </summary>
		public static int DEF_TIMEOUT_ACK = 1000;	//m_nTimeOutAck

		/// <summary>
		/// [Default] MPOS_CODEPAGE_437
		/// </summary>
		public static MPosCodePage DEF_CODEPAGE = MPosCodePage.MPOS_CODEPAGE_CP437;

		///<summary>
		///	[Default] 576
		///</summary>
		public static int DEF_BMPDOTWIDTH = 576;				//m_nBmpDotWidth
		public static int TY_BMPDOTWIDTH = 512;				//m_nBmpDotWidth
		/// <summary>
		/// [Default] PRN
		/// </summary>
		public static string DEF_LPTPRINTER = "PRN";	//m_strPrinter

		public MPosCodePage CodePage;					//m_nCodePage
		public int TimeOutDataTransmit;					//m_nTimeOut
		public int TimeOutACK;							//m_nTimeOutAck
        public int BmpDotWidth;							//m_nBmpDotWidth
        public string szPrinterName;					//m_strPrinter

	}
}
