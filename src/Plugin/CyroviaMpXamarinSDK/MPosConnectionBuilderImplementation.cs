/*
 * Builds connections to a point-of-sale device: bypass mode gets a new connection on each call,
 * while default mode shares one static connection. A static list of device ids works as a usage
 * count. AddDevice and RemoveDevice maintain it, and when it empties the shared connection is
 * dropped. Build reads that count, so the shared connection is replaced for a different
 * connectionInfo only once no devices remain registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    class MPosConnectionBuilderImplementation
    {
        /// <summary>
        /// Shared default-mode connection, reused across Build calls until RemoveDevice empties the
        /// device list.
        /// </summary>
        private static IMPosConnection _bGateConnection = null;

        internal class MPosDeviceOpenCloseInfo
        {
            public int DeviceId { get; set; } = -1;
        }

        private static List<MPosDeviceOpenCloseInfo> _DeviceList = new List<MPosDeviceOpenCloseInfo>();

        public static void AddDevice(int id)
        {
            // Removing before adding keeps each id at most once, so AddDevice(3) twice followed by
            // one RemoveDevice(3) leaves the list empty.
            _DeviceList.RemoveAll(x => x.DeviceId == id);
            _DeviceList.Add( new MPosDeviceOpenCloseInfo() { DeviceId = id });

            MPosDebug.WriteLine("ConnectionBuilderImplementation AddDevice : _DeviceList.Count = " + _DeviceList.Count.ToString());
        }

        public static void RemoveDevice(int id)
        {
            _DeviceList.RemoveAll(x => x.DeviceId == id);

            // Only when the last id is gone is the shared connection released, so the next
            // default-mode Build creates a new one.
            if (!(_DeviceList.Count>0) )
            {
                MPosDebug.WriteLine("ConnectionBuilderImplementation RemoveDevice : _DeviceList.Count = " + _DeviceList.Count.ToString());
                _bGateConnection = null;
            }         
        }

        public static int GetDeviceCount()
        {
            MPosDebug.WriteLine("ConnectionBuilderImplementation GetDeviceCount : _DeviceList.Count = " + _DeviceList.Count.ToString());
            return _DeviceList.Count;
        }

        public static IMPosConnection Build(MPosInterfaceType connectionType, string connectionInfo, int commandMode)
        {
            MPosDebug.WriteLine("ConnectionBuilderImplementation Build : START");

            // Rejects values cast from outside the enum, such as (MPosInterfaceType)999, returning
            // null before the switch.
            bool is_defined = Enum.GetValues(typeof(MPosInterfaceType)).Cast<int>().Any(x => x == (int)connectionType);
            if (!is_defined)
            {
                MPosDebug.WriteLine("ConnectionBuilderImplementation Build : NOT MPosInterfaceType Member");
                MPosDebug.WriteLine("ConnectionBuilderImplementation Build : END");
                return null;
            }

            IMPosConnection mPosConnection = null;

            // Interface types not listed below leave mPosConnection null.
            switch (connectionType)
            {
                case MPosInterfaceType.MPOS_INTERFACE_TEST:
                case MPosInterfaceType.MPOS_INTERFACE_NOLINK:
                case MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH:
                case MPosInterfaceType.MPOS_INTERFACE_WIFI:
                case MPosInterfaceType.MPOS_INTERFACE_ETHERNET:
                    // Command mode values other than the two cases below return null.
                    switch ((MPosCommandMode)commandMode)
                    {
                        case MPosCommandMode.MPOS_COMMAND_MODE_BYPASS:
                            // A null or empty connectionInfo returns null rather than a
                            // connection.
                            if (!string.IsNullOrEmpty(connectionInfo))
                            {
                                mPosConnection = new MPosConnectionImplementation(connectionType, connectionInfo, commandMode);
                                MPosDebug.WriteLine("ConnectionBuilderImplementation Build : _byPassConnection");
                            }
                            break;
                        case MPosCommandMode.MPOS_COMMAND_MODE_DEFAULT:
                            // Example: with a shared connection for "A" and one device registered,
                            // Build with "B" still returns the "A" connection; with zero devices
                            // it builds a new one for "B". An empty connectionInfo keeps whatever
                            // connection already exists, possibly null.
                            if (_bGateConnection == null || (GetDeviceCount() == 0 && _bGateConnection._ConnectionInfo != connectionInfo))
                            {
                                if (!string.IsNullOrEmpty(connectionInfo))
                                    _bGateConnection = new MPosConnectionImplementation(connectionType, connectionInfo, commandMode);
                            }
                            MPosDebug.WriteLine("ConnectionBuilderImplementation Build : _bGateConnection");
                            mPosConnection = _bGateConnection;
                            break;
                        default:
                            break;
                    }
                    break;
            }

            MPosDebug.WriteLine("ConnectionBuilderImplementation Build : END");
            return mPosConnection;
        }
    }
}
