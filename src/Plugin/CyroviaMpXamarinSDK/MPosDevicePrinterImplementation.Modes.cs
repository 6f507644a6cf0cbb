/*
 * Switches the printer's page mode and transaction mode on or off, copying each flag both onto
 * this object and onto the shared connection object. Both methods return MPosResult codes when the
 * printer is not open or the value is invalid, but they throw when a mode conflicts with the
 * current state. The two modes exclude each other. Entering one while the other is on, or entering
 * one that is already on, throws. Leaving a mode awaits the connection's clearBufferStored and
 * returns its result.
 */
using System;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK {
    internal partial class MPosDevicePrinterImplementation : MPosControllerPrinter, MPosControllerDevices {
        /// <summary>
        /// Entering page mode queues a two-byte sequence and returns at once. Leaving queues one
        /// byte, then awaits clearBufferStored for DeviceID.
        /// </summary>
        public async Task<int> setPagemode(int pageMode) {
            MPosDebug.WriteLine("PrinterImplementation setPagemode : START");

            // The null check on the connection comes first, because every later step uses the
            // connection.
            if (!IsOpen || _MPosConnection == null) {
                MPosDebug.WriteLine("PrinterImplementation setPagemode : MPOS_FAIL_NO_OPEN");
                MPosDebug.WriteLine("PrinterImplementation setPagemode : END");
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }
            
            MPosDebug.WriteLine("PrinterImplementation setPagemode : setPagemode = " + pageMode.ToString());

            // Accepts only values equal to a defined MPosPageMode member. Any other number gives
            // MPOS_FAIL_INVALID_PARAMETER before any state changes.
            var lFound = Enum.GetValues(typeof(MPosPageMode)).Cast<int>().Any(x => (x == pageMode));

            if (!lFound) { // MPosPageModeが有効な値で無い場合
                MPosDebug.WriteLine("PrinterImplementation setPagemode : MPOS_FAIL_INVALID_PARAMETER");
                MPosDebug.WriteLine("PrinterImplementation setPagemode : END");
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            // Zero becomes false (leave page mode) and any non-zero value becomes true (enter).
            // For example, 1 becomes true.
            var _PageModeInOut = Convert.ToBoolean(pageMode);

            // Only entering is blocked by transaction mode. Leaving page mode always goes ahead.
            if (_PageModeInOut) {
                if (_MPosConnection._TransactionModeInOut) {
                    MPosDebug.WriteLine("PrinterImplementation setPagemode : MPOS_TRANSACTION_ALREADY_IN");
                    MPosDebug.WriteLine("PrinterImplementation setPagemode : END");
                    throw new System.Exception("TRANSACTION_MODE_ALREADY_IN");
                }
            }

            // Leaving page mode while it is already off is not rejected. It still queues the byte
            // and clears the buffer.
            if (_PageModeInOut) {
                if (_MPosConnection._PageModeInOut) {
                    MPosDebug.WriteLine("PrinterImplementation setPagemode : MPOS_PAGEMODE_ALREADY_IN");
                    MPosDebug.WriteLine("PrinterImplementation setPagemode : END");
                    throw new System.Exception("PAGE_MODE_ALREADY_IN");
                }
            }

            // _PageModeInOut updates
            this._PageModeInOut = _PageModeInOut;
            // Both methods read their conflict checks from the connection's flags, so the flag
            // must be set here before the buffer work.
            _MPosConnection._PageModeInOut = _PageModeInOut;

            // The success code is returned without awaiting anything, because setBufferStored is
            // called synchronously.
            if (_MPosConnection._PageModeInOut) {
                byte[] lBufferStored = new byte[] { 0x1B, 0x4C };
                _MPosConnection.setBufferStored(lBufferStored, true);

                MPosDebug.WriteLine("PrinterImplementation setPagemode : END");
                return MPosResult.MPOS_SUCCESS;
            }
            else {
                byte[] lBufferStored = new byte[] { 0x0C };
                _MPosConnection.setBufferStored(lBufferStored, true);

                // The caller receives whatever code clearBufferStored reports, not MPOS_SUCCESS.
                int lResult = await _MPosConnection.clearBufferStored(DeviceID);

                MPosDebug.WriteLine("PrinterImplementation setPagemode : END");

                return lResult;
            }
        }

        /// <summary>
        /// Same checks as setPagemode, with the roles of the two modes swapped. Entering
        /// transaction mode sends no bytes. Only leaving does device work.
        /// </summary>
        public async Task<int> setTransaction(int transactionMode) {
            MPosDebug.WriteLine("PrinterImplementation setTransaction : START", _DebugId);

            // IsOpen Check
            if (!IsOpen || _MPosConnection == null) {
                MPosDebug.WriteLine("PrinterImplementation setTransaction : MPOS_FAIL_NO_OPEN", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation setTransaction : END", _DebugId);
                return MPosResult.MPOS_FAIL_NO_OPEN;
            }

            MPosDebug.WriteLine("PrinterImplementation setTransaction : transactionMode = " + transactionMode.ToString(), _DebugId);

            var lFound = Enum.GetValues(typeof(MPosTransactionMode)).Cast<int>().Any(x => (x == transactionMode));

            if (!lFound) { // MPosTransactionModeが有効な値で無い場合
                MPosDebug.WriteLine("PrinterImplementation setTransaction : MPOS_FAIL_INVALID_PARAMETER", _DebugId);
                MPosDebug.WriteLine("PrinterImplementation setTransaction : END", _DebugId);
                return MPosResult.MPOS_FAIL_INVALID_PARAMETER;
            }

            // Zero leaves transaction mode and any non-zero value enters it.
            var _TransactionModeInOut = Convert.ToBoolean(transactionMode);
            
            // Page mode being on blocks entering transaction mode with an exception, not with a
            // result code.
            if (_TransactionModeInOut) {
                if (_MPosConnection._PageModeInOut) {
                    MPosDebug.WriteLine("PrinterImplementation setTransaction : MPOS_PAGEMODE_ALREADY_IN", _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation setTransaction : END", _DebugId);
                    throw new System.Exception("PAGEMODE_ALREADY_IN");
                }
            }

            if (_TransactionModeInOut) {
                if (_MPosConnection._TransactionModeInOut) {
                    MPosDebug.WriteLine("PrinterImplementation transactionMode : MPOS_TRANSACTION_ALREADY_IN", _DebugId);
                    MPosDebug.WriteLine("PrinterImplementation transactionMode : END", _DebugId);
                    throw new System.Exception("TRANSACTION MODE ALREADY IN");
                }
            }

            // _TransactionModeInOut更新
            this._TransactionModeInOut = _TransactionModeInOut;
            _MPosConnection._TransactionModeInOut = _TransactionModeInOut;

            // Entering only records the flag. Nothing is queued or sent.
            if (_MPosConnection._TransactionModeInOut) {
                MPosDebug.WriteLine("PrinterImplementation setTransaction : END", _DebugId);
                return MPosResult.MPOS_SUCCESS;
            }
            else {
                // The flag is already false on both objects before this await, even if clearing
                // fails.
                int lResult = await _MPosConnection.clearBufferStored(DeviceID);

                MPosDebug.WriteLine("PrinterImplementation transactionMode : END", _DebugId);

                return lResult;
            }
        }
    }
}
