/*
 * Builds and sends the label printer's media setup commands. Every public method first returns
 * MPOS_FAIL_NO_OPEN when IsOpen is false, then validates or clamps its arguments. It then formats
 * a two-letter ASCII command followed by its values and CRLF, and writes it through
 * _MPosConnection to DeviceID. A write count of zero or less becomes MPOS_FAIL, and any positive
 * count becomes MPOS_SUCCESS. Beyond the open flag, connection and device id, only setLength reads
 * further state (_ModelName), and the code enforces no order among these calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
	internal partial class MPosDeviceLabelPrinterImplementation : Abstractions.MPosControllerLabelPrinter, Abstractions.MPosControllerDevices
	{
		/// <summary>
		/// Sends the label length, gap, media type and offset as one SL command; for example (1200,
		/// 24, 'C', 0) goes out as "SL1200,24,C,0" plus CRLF.
		/// </summary>
		public async Task<int> setLength(int labelLength, int gapLength, char mediaType, int offsetLength)
		{
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setLength : START");
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setLength : labelLength = " + Convert.ToString(labelLength) + ", gapLength = " + Convert.ToString(gapLength));
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setLength : mediaType = " + Convert.ToString(mediaType) + ", offsetLength = " + Convert.ToString(offsetLength));

			// Check status
			if (IsOpen == false)
			{
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setLength : MPOS_FAIL_NO_OPEN");
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setLength : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}

			// Check parameter
			bool checkResult = Enum.GetValues(typeof(Abstractions.MPosLabelMediaType)).Cast<int>().Any(x => x == mediaType);
			// The open check runs before this, so a closed device with a bad media type reports
			// MPOS_FAIL_NO_OPEN. The char is compared by its character code against each
			// MPosLabelMediaType value, so only chars whose code equals an enum member's value
			// pass.
			if (checkResult == false)
			{
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setLength : MPOS_FAIL_INVALID_PARAMETER");
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setLength : END");
				return Abstractions.MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}

			// The first cap comes from getMaxLength for the current model and applies to every
			// media type, including 'C'.
			int max = getMaxLength(_ModelName);
			if (labelLength > max) labelLength = max;

			// Model check
			if (mediaType != 'C')
			{
				// For any media type except 'C', a second per-model cap applies on the trimmed
				// model name: 3200 for SPP-L3000, SPP-L310 and XM7-20, and 4000 for the SPP-L4000,
				// SPP-L410, SPP-L410II and XM7-40 variants. For example, 5000 on an SPP-L310
				// becomes 3200 if getMaxLength allowed more. Models not listed keep only the
				// getMaxLength cap.
				switch (_ModelName.Trim())
				{
				case "SPP-L3000":
					labelLength = ((labelLength > 3200) ? 3200 : labelLength);
					break;
				case "SPP-L310":
					labelLength = ((labelLength > 3200) ? 3200 : labelLength);
					break;
				case "SPP-L4000":
					labelLength = ((labelLength > 4000) ? 4000 : labelLength);
					break;
				case "SPP-L410":
					labelLength = ((labelLength > 4000) ? 4000 : labelLength);
					break;
				case "SPP-L410II":
					labelLength = ((labelLength > 4000) ? 4000 : labelLength);
					break;
				case "XM7-40":
					labelLength = ((labelLength > 4000) ? 4000 : labelLength);
					break;
				case "XM7-40R":
					labelLength = ((labelLength > 4000) ? 4000 : labelLength);
					break;
				case "XM7-20":
					labelLength = ((labelLength > 3200) ? 3200 : labelLength);
					break;
				default:
					break;
				}
			}

			// The negative floors run after both caps, so every value written is at least zero.
			// Gap and offset have no upper bound here.
			if (labelLength < 0) labelLength = 0;
			if (gapLength < 0) gapLength = 0;
			if (offsetLength < 0) offsetLength = 0;

			// Create command
			string strCommand = "SL";	// 0x53, 0x4C
			// Fields are comma-separated in the fixed order length, gap, media type, offset. The
			// media type is written as its character, not its numeric code.
			strCommand += Convert.ToString(labelLength) + ",";
			strCommand += Convert.ToString(gapLength) + ",";
			strCommand += Convert.ToString(mediaType) + ",";
			strCommand += Convert.ToString(offsetLength);

			// Send command
			int countResult = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(strCommand + "\r\n"), true, true, 3000);

			Abstractions.MPosDebug.WriteLine("PrinterImplementation setLength : written bytes = " + Convert.ToString(countResult));
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setLength : END");

			// A count of exactly zero is treated as a failure, the same as a negative count.
			if (countResult <= 0)
			{
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			else
			{
				return Abstractions.MPosResult.MPOS_SUCCESS;
			}
		}

		/// <summary>
		/// Sends SW followed by the width in decimal. Negative widths are raised to zero, and there
		/// is no upper limit.
		/// </summary>
		public async Task<int> setWidth(int labelWidth)
		{
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setWidth : START");
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setWidth : labelWidth = " + Convert.ToString(labelWidth));

			// Check status
			if (IsOpen == false)
			{
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setWidth : MPOS_FAIL_NO_OPEN");
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setWidth : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}

			// For example, setWidth(-5) sends "SW0" rather than a signed value.
			if (labelWidth < 0) labelWidth = 0;

			// Create command
			string strCommand = "SW";	// 0x53, 0x57
			strCommand += Convert.ToString(labelWidth);

			// Send command
			int countResult = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(strCommand + "\r\n"), true, true, 3000);

			Abstractions.MPosDebug.WriteLine("PrinterImplementation setWidth : written bytes = " + Convert.ToString(countResult));
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setWidth : END");

			if (countResult <= 0)
			{
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			else
			{
				return Abstractions.MPosResult.MPOS_SUCCESS;
			}
		}

		/// <summary>
		/// Maps the flag to a single digit, so double buffering on sends "SB1" and off sends "SB0",
		/// each followed by CRLF.
		/// </summary>
		public async Task<int> setBufferMode(bool doubleBufferEnable)
		{
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setBufferMode : START");
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setBufferMode : doubleBufferEnable = " + Convert.ToString(doubleBufferEnable));

			// Check status
			if (IsOpen == false)
			{
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setBufferMode : MPOS_FAIL_NO_OPEN");
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setBufferMode : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}

			// Create command
			string strCommand = "SB";	// 0x53, 0x42
			if (doubleBufferEnable == true)
			{
				strCommand += "1";      // 0x31
			}
			else
			{
				strCommand += "0";		// 0x30
			}

			// Send command
			int countResult = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(strCommand + "\r\n"), true, true, 3000);

			Abstractions.MPosDebug.WriteLine("PrinterImplementation setBufferMode : written bytes = " + Convert.ToString(countResult));
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setBufferMode : END");

			if (countResult <= 0)
			{
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			else
			{
				return Abstractions.MPosResult.MPOS_SUCCESS;
			}
		}

		/// <summary>
		/// Sends SS followed by the speed in decimal, with only a lower bound of zero applied. Any
		/// non-negative value is passed to the printer unchanged.
		/// </summary>
		public async Task<int> setSpeed(int speed)
		{
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setSpeed : START");
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setSpeed : speed = " + Convert.ToString(speed));

			// Check status
			if (IsOpen == false)
			{
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setSpeed : MPOS_FAIL_NO_OPEN");
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setSpeed : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}

			// For example, -3 is sent as "SS0".
			if (speed < 0) speed = 0;

			// Create command
			string strCommand = "SS";	// 0x53, 0x53
			strCommand += Convert.ToString(speed);

			// Send command
			int countResult = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(strCommand + "\r\n"), true, true, 3000);

			Abstractions.MPosDebug.WriteLine("PrinterImplementation setSpeed : written bytes = " + Convert.ToString(countResult));
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setSpeed : END");

			if (countResult <= 0)
			{
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			else
			{
				return Abstractions.MPosResult.MPOS_SUCCESS;
			}
		}

		/// <summary>
		/// Sends SD followed by the density, clamped to the range 0 to 20 inclusive.
		/// </summary>
		public async Task<int> setDensity(int density)
		{
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setDensity : START");
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setDensity : density = " + Convert.ToString(density));

			// Check status
			if (IsOpen == false)
			{
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setDensity : MPOS_FAIL_NO_OPEN");
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setDensity : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}

			// For example, 25 becomes "SD20" and -1 becomes "SD0".
			if (density < 0) density = 0;
			if (density > 20) density = 20;

			// Create command
			string strCommand = "SD";	// 0x53, 0x44
			strCommand += Convert.ToString(density);

			// Send command
			int countResult = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(strCommand + "\r\n"), true, true, 3000);

			Abstractions.MPosDebug.WriteLine("PrinterImplementation setDensity : written bytes = " + Convert.ToString(countResult));
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setDensity : END");

			if (countResult <= 0)
			{
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			else
			{
				return Abstractions.MPosResult.MPOS_SUCCESS;
			}
		}

		/// <summary>
		/// Validates the orientation char against MPosLabelOrientation by character code, then
		/// sends SO followed by that char.
		/// </summary>
		public async Task<int> setOrientation(char orientation)
		{
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOrientation : START");
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOrientation : orientation = " + Convert.ToString(orientation));

			// Check status
			if (IsOpen == false)
			{
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOrientation : MPOS_FAIL_NO_OPEN");
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOrientation : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}

			// Check parameter
			bool checkResult = Enum.GetValues(typeof(Abstractions.MPosLabelOrientation)).Cast<int>().Any(x => x == orientation);
			// An orientation whose code matches no enum value returns MPOS_FAIL_INVALID_PARAMETER
			// without writing anything.
			if (checkResult == false)
			{
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOrientation : MPOS_FAIL_INVALID_PARAMETER");
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOrientation : END");
				return Abstractions.MPosResult.MPOS_FAIL_INVALID_PARAMETER;
			}

			// Create command
			string strCommand = "SO";	// 0x53, 0x4F
			// The char itself is appended, not its numeric code.
			strCommand += Convert.ToString(orientation);

			// Send command
			int countResult = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(strCommand + "\r\n"), true, true, 3000);

			Abstractions.MPosDebug.WriteLine("PrinterImplementation setOrientation : written bytes = " + Convert.ToString(countResult));
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setOrientation : END");

			if (countResult <= 0)
			{
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			else
			{
				return Abstractions.MPosResult.MPOS_SUCCESS;
			}
		}

		/// <summary>
		/// Sends SA followed by an offset clamped to the range -100 to 100. Negative values are
		/// written with a leading minus sign.
		/// </summary>
		public async Task<int> setOffset(int offset)
		{
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOffset : START");
			Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOffset : offset = " + Convert.ToString(offset));

			// Check status
			if (IsOpen == false)
			{
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOffset : MPOS_FAIL_NO_OPEN");
				Abstractions.MPosDebug.WriteLine("LabelPrinterImplementation setOffset : END");
				return Abstractions.MPosResult.MPOS_FAIL_NO_OPEN;
			}

			// For example, -250 becomes -100 and 150 becomes 100 before formatting.
			if (offset < -100) offset = -100;
			if (offset > 100) offset = 100;

			// Create command
			string strCommand = "SA";	// 0x53, 0x41
			// Non-negative offsets are written as plain digits. Negative ones are negated and
			// written as "-" plus the magnitude, so -7 goes out as "SA-7".
			if (offset >= 0)
			{
				strCommand += Convert.ToString(offset);
			}
			else
			{
				offset *= -1;
				strCommand += "-" +  Convert.ToString(offset);
			}

			// Send command
			int countResult = await _MPosConnection.writeAsync(DeviceID, Encoding.ASCII.GetBytes(strCommand + "\r\n"), true, true, 3000);

			Abstractions.MPosDebug.WriteLine("PrinterImplementation setOffset : written bytes = " + Convert.ToString(countResult));
			Abstractions.MPosDebug.WriteLine("PrinterImplementation setOffset : END");

			if (countResult <= 0)
			{
				return Abstractions.MPosResult.MPOS_FAIL;
			}
			else
			{
				return Abstractions.MPosResult.MPOS_SUCCESS;
			}
		}
	}
}
