/*
 * Exposes the printer operations as a Windows Runtime class by forwarding each call to the shared
 * CyroviaReactNativeSDKHelper.Instance singleton. Most members run the helper's work inside
 * Task.Run and hand that task back as an IAsyncOperation for WinRT callers to await. Open and
 * SetCharacterSet instead return their result synchronously. Open must run before Claim, since
 * Open records the device name that Claim later passes on. Claim also routes the device object's
 * status and data notifications into this class's own events, which are raised on thread-pool
 * tasks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace WinRT.EltaTix
{
    public sealed partial class CyroviaPrinterAPIs
    {
        /// <summary>
        /// Holds the trimmed name from the last Open and stays null until Open runs; Claim reads it
        /// instead of taking a name argument.
        /// </summary>
        private string DeviceName { get; set; }

        public int Open(global::System.String deviceName)
        {
            // Only the stored copy is trimmed, while the helper receives deviceName exactly as
            // passed. A null deviceName throws here before the helper is reached.
            this.DeviceName = deviceName.Trim();
            return CyroviaReactNativeSDKHelper.Instance.Open(deviceName);
        }
        /// <summary>
        /// WireEvents runs before the helper's Claim, so notifications raised while or after
        /// claiming reach this object's events. Any timeout of zero or below is sent as 0 after the
        /// cast to uint; for example, -5 becomes 0 and 3000 stays 3000.
        /// </summary>
        public Windows.Foundation.IAsyncOperation<int> Claim(int timeout) => Task.Run(async () => await WireEvents().Claim(DeviceName, (uint)(timeout > 0 ? timeout : 0))).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<int> Release() => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.Release()).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<int> Close() => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.Close()).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<int> AddEntry(string deviceName, string interfaceType, string address) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.AddEntry(deviceName, interfaceType, address)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<int> DirectIO([global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] byte[] data) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.DirectIO(data)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<int> CheckHealth(int level) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.CheckHealth(level)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<int> PageModePrint(int mode) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.PageModePrint(mode)).AsAsyncOperation();
        /// <summary>
        /// Sends a fixed one-byte sequence straight to the device through DirectIO rather than
        /// through a dedicated helper method.
        /// </summary>
        public Windows.Foundation.IAsyncOperation<int> MarkFeed() => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.DirectIO(new byte[]{ 0x0C })).AsAsyncOperation();
        /// <summary>
        /// There are only two outcomes. A percentage of 100 or more sends the first three-byte
        /// sequence, and any lower value, including 0 and negatives, sends the second, which
        /// differs only in its last byte. For example, 100 and 150 pick the first, while 99 and 50
        /// pick the second.
        /// </summary>
        public Windows.Foundation.IAsyncOperation<int> CutPaper(int percentage) => Task.Run(async () => {
            if (percentage >= 100) {
                return await CyroviaReactNativeSDKHelper.Instance.DirectIO(new byte[]{ 0x1D, 0x56, 0x00 });
            } else {
                return await CyroviaReactNativeSDKHelper.Instance.DirectIO(new byte[]{ 0x1D, 0x56, 0x01 });
            }
        }).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<int> TransactionPrint(int mode) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.TransactionPrint(mode)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Collections.Generic.IList<global::WinRT.EltaTix.CyroviaDeviceInfoEntryClass>> GetEntry() => Task.Run(() => CyroviaReactNativeSDKHelper.Instance.GetEntry()).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Boolean> GetDeviceEnable() => Task.Run(() => CyroviaReactNativeSDKHelper.Instance.GetDeviceEnable()).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.String> GetPairedDevice() => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.GetPairedDevice()).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.String> GetNetworkDevice(global::System.Boolean wireless, global::System.Int32 searchTime) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.GetNetworkDevice(wireless, searchTime)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Int32> GetPrinterStatus() => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.GetPrinterStatus()).AsAsyncOperation();
        /// <summary>
        /// Runs on the caller's thread and returns the helper's int directly, unlike the Task.Run
        /// wrappers around it.
        /// </summary>
        public int SetCharacterSet(global::System.Int32 characterSet)
        {
            return CyroviaReactNativeSDKHelper.Instance.SetCharacterSet(characterSet);
        }
        /// <summary>
        /// The helper's SetDeviceEnable result is returned from the lambda without await, yet it
        /// still runs on a thread-pool task.
        /// </summary>
        public Windows.Foundation.IAsyncOperation<global::System.Int32> SetDeviceEnable(global::System.Boolean enable) => Task.Run(() => {
			return CyroviaReactNativeSDKHelper.Instance.SetDeviceEnable(enable);
		}).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Int32> SetPageModePrintDirection(global::System.Int32 direction) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.SetPageModePrintDirection(direction)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Int32> SetPageModePrintArea(global::System.Int32 x, global::System.Int32 y, global::System.Int32 width, global::System.Int32 height) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.SetPageModePrintArea(x, y, width, height)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Int32> SetPageModeVerticalPosition(global::System.Int32 y) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.SetPageModeVerticalPosition(y)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Int32> SetPageModeHorizontalPosition(global::System.Int32 x) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.SetPageModeHorizontalPosition(x)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Int32> PrintNormal(global::System.String data) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.PrintNormal(data)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Int32> PrintBarCode(global::System.String data, global::System.Int32 symbology, global::System.Int32 height, global::System.Int32 width, global::System.Int32 alignment, global::System.Int32 hriPosition) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.PrintBarCode(data, symbology, height, width, alignment, hriPosition)).AsAsyncOperation();
        /// <summary>
        /// The URL and base64 variants differ only in the image source handed to the helper; width
        /// and alignment are forwarded unchanged.
        /// </summary>
        public Windows.Foundation.IAsyncOperation<global::System.Int32> printBitmapWithURL(global::System.String url, global::System.Int32 width, global::System.Int32 alignment) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.PrintBitmapWithURL(url, width, alignment)).AsAsyncOperation();
        public Windows.Foundation.IAsyncOperation<global::System.Int32> printBitmapWithBase64(global::System.String base64String, global::System.Int32 width, global::System.Int32 alignment) => Task.Run(async () => await CyroviaReactNativeSDKHelper.Instance.PrintBitmapWithBase64(base64String, width, alignment)).AsAsyncOperation();
        /// <summary>
        /// Raised with the device's byte array boxed as object, so subscribers must cast it back to
        /// byte[].
        /// </summary>
        public event global::System.EventHandler<object> dataEvent;

        /// <summary>
        /// Raised with the device status boxed as a uint.
        /// </summary>
        public event global::System.EventHandler<object> statusUpdateEvent;

        private void FireStatusUpdateEvent(uint status)
        {
            // Each status goes out on its own task, so handlers never block the device object's
            // notifying thread. Because of this, consecutive statuses can reach subscribers out of
            // order. With no subscribers, the ?. check drops the notification.
            Task.Run(() =>
            {
                statusUpdateEvent?.Invoke(this, status);
            });
        }

        /** The printer's events raise this object's: (re)subscribed at every Claim, as closeService drops the printer's subscribers. */
        private CyroviaReactNativeSDKHelper WireEvents()
        {
            var helper = CyroviaReactNativeSDKHelper.Instance;
            // Removing before adding leaves one subscription per handler however often Claim runs.
            // For a standard event, removing a handler that is not attached does nothing, so the
            // first Claim works as well.
            CyroviaReactNativeSDKHelper.MposDeviceObj.statusUpdateEvent -= FireStatusUpdateEvent;
            CyroviaReactNativeSDKHelper.MposDeviceObj.statusUpdateEvent += FireStatusUpdateEvent;
            CyroviaReactNativeSDKHelper.MposDeviceObj.dataEvent -= FireDataEvent;
            CyroviaReactNativeSDKHelper.MposDeviceObj.dataEvent += FireDataEvent;
            return helper;
        }

        private void FireDataEvent(byte[] data)
        {
            // Works the same way as FireStatusUpdateEvent, passing on the same array instance the
            // device object raised, without copying it.
            Task.Run(() =>
            {
                dataEvent?.Invoke(this, data);
            });
        }
    }
}
