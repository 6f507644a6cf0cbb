/*
 * Switches the label printer's rewinder on or off by sending a short ASCII text command over the
 * open connection, then turning the write outcome into an MPosResult code.
 */
using System;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK{
    /// <summary>
    /// MPOS_LABEL_PRINTER implementation
    /// </summary>
    internal partial class MPosDeviceLabelPrinterImplementation : MPosControllerLabelPrinter, MPosControllerDevices
    {
        /// <summary>
        /// Returns MPOS_FAIL_NO_OPEN before anything is written when the device is not open.
        /// </summary>
        public async Task<int> setRewinder(bool enable)
        {
            int iRes = 0;

            MPosDebug.WriteLine("LabelPrinterImplementation setRewinder : START");
            MPosDebug.WriteLine("LabelPrinterImplementation setRewinder : bEnable = " + enable.ToString());

            if (this.IsOpen == false) {
                MPosDebug.WriteLine("LabelPrinterImplementation setRewinder : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("LabelPrinterImplementation setRewinder : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            string cmd = "";
            // The command ends in "y" to enable or "n" to disable; CRLF is appended at the write.
            if (enable == true) cmd = "RWDy";
            else cmd = "RWDn";
            
            int size = await _MPosConnection.writeAsync(DeviceID, System.Text.Encoding.ASCII.GetBytes(cmd + "\r\n"), true, true, 3000u);

            MPosDebug.WriteLine("PrinterImplementation setRewinder : written bytes = " + size.ToString());
            MPosDebug.WriteLine("PrinterImplementation setRewinder : END");

            // A byte count of zero or less counts as failure; any positive count returns iRes,
            // which stays 0.
            if (size <= 0) {
                return MPosResult.MPOS_FAIL;
            }
            return iRes;
        }
    }
}
