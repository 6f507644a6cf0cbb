/*
 * Scans for devices over Bluetooth, Wi-Fi or Ethernet through one shared instance and keeps the
 * results for later lookup. Callers first await refreshDevicesList with an interface type, which
 * checks the type and hands off to a per-interface scan, then call getDeviceList with the same
 * type to read the matching collection. Bluetooth results are built here from the RFCOMM devices
 * that MPosRfcommDeviceWatcher reports, and are kept in an instance-owned collection. Both network
 * scans read a static collection owned by MPosNetworkDeviceDiscovery, and the type of its first
 * entry is what tells which scan filled it. The getters return null rather than an empty
 * collection.
 */
using System;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Devices.Bluetooth;
using Windows.UI.Core;
using System.Collections.ObjectModel;
using Windows.ApplicationModel.Core;
using Device = Windows.Devices.Enumeration.DeviceInformation;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using System.Linq;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// Implementation for PrinterLookup
    /// </summary>
    internal sealed class MposLookupImplementation : MposLookup
    {
        /// <summary>
        /// Created lazily by Instance on first access and then reused for the life of the process.
        /// </summary>
        static MposLookupImplementation instance;
        /// <summary>
        /// Lock object that guards creation of the instance.
        /// </summary>
        static object syncRoot = new Object();

        /// <summary>
        /// Filled only by refreshBluetoothDevicesList; getBluetoothDevicesList hands out this same
        /// object, so a later refresh clears and refills a list that callers may still hold.
        /// </summary>
        ObservableCollection<MposConnectionInformation> _pairedDeviceCollection = new ObservableCollection<MposConnectionInformation>();
        ObservableCollection<MposConnectionInformation> _networkDeviceCollection = new ObservableCollection<MposConnectionInformation>();

        private MposLookupImplementation()
        {
        }
        public static MposLookupImplementation Instance
        {
            get
            {
                // The check and the creation both happen inside the lock, so two threads reading
                // Instance for the first time at once still get one object.
                lock (syncRoot)
                {
                    if (instance == null)
                        instance = new MposLookupImplementation();
                }

                return instance;
            }
        }

        /// <summary>
        /// Rebuilds the Bluetooth list from the RFCOMM device collection and returns how many
        /// entries it now holds. The timeout argument is not read in this method.
        /// </summary>
        private async Task<int> refreshBluetoothDevicesList(int timeout = 3)
        {
            MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList : START");
            
            ObservableCollection<MPosRfcommDevice> resultCollection = null;

            resultCollection = await MPosRfcommDeviceWatcher.getRfcommDeviceCollection();
            
            // The null check comes before Clear, so when the watcher returns null the previous
            // list is kept and 0 is returned.
            if (resultCollection == null)
            {
                MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList : resultCollection is null");
                MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList : END");
                return 0;
            }
                
            _pairedDeviceCollection.Clear();

            foreach(MPosRfcommDevice rfcommInfoDisp in resultCollection)
            {
                // Each device has its own try block, so a failure on one device is logged and the
                // loop moves on to the next.
                try
                {
                    // Entries that are null or have an empty Id are skipped, because FromIdAsync
                    // needs a device Id.
                    if( (rfcommInfoDisp != null) && (rfcommInfoDisp.Id.Length > 0) )
                    {
                        MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList: rfcommInfoDisp.Id = " + rfcommInfoDisp.Id);
                        
                        BluetoothDevice bluetoothDevice = await BluetoothDevice.FromIdAsync(rfcommInfoDisp.Id);
                        
                        if( (bluetoothDevice != null) && (bluetoothDevice.HostName != null) )
                        {
                            MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList: HostName = " + bluetoothDevice.HostName);
                            var macAddress = bluetoothDevice.HostName.ToString();

                            // Strips one wrapping pair of parentheses by dropping the first and
                            // last characters; for example "(abcd)" has length 6, so Substring(1,
                            // 4) gives "abcd".
                            if (macAddress.Contains("(") && macAddress.Contains(")"))
                                macAddress = macAddress.Substring(1, macAddress.Length - 2);

                            // The add runs on the main view's dispatcher, so anything bound to the
                            // ObservableCollection is notified on the UI thread. Each add is
                            // awaited before the next device is processed.
                            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                                () => {
                                    // Skips a device whose MacAddress is already in the list, so
                                    // two Ids that resolve to the same address add only one entry.
                                    if (!_pairedDeviceCollection.Any(o => o.MacAddress.Equals(macAddress)))
                                    {
                                        _pairedDeviceCollection.Add(new MposConnectionInformation()
                                        {
                                            InterfaceType = MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH,
                                            Name = bluetoothDevice.Name,
                                            BluetoothDeviceId = bluetoothDevice.DeviceId,
                                            Address = macAddress,
                                            MacAddress = macAddress
                                        });
                                    }
                                });
                            
                            MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList: HostName = " + bluetoothDevice.HostName + ", Name = " + bluetoothDevice.Name);
                            MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList: BluetoothAddress = " + bluetoothDevice.BluetoothAddress + ", ClassOfDevice = " + bluetoothDevice.ClassOfDevice);
                            MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList: ConnectionStatus = " + bluetoothDevice.ConnectionStatus + ", DeviceId = " + bluetoothDevice.DeviceId);
                        }
                    }
                } catch (Exception ex)
                {
                    MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList : ex = " + ex.Message);
                }
            }

            MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList : Count = " + _pairedDeviceCollection.Count);
            MPosDebug.WriteLine("MposLookupImplementation refreshBluetoothDevicesList : END");
            return _pairedDeviceCollection.Count;
        }

        /// <summary>
        /// Runs a Wi-Fi discovery with the given timeout. The count it returns is read from the
        /// static MPosNetworkDeviceDiscovery collection, not from _networkDeviceCollection.
        /// </summary>
        private async Task<int> refreshWifiDevicesList(int timeout = 2)
        {
            MPosDebug.WriteLine("MposLookupImplementation refreshWifiDevicesList : START");

            _networkDeviceCollection.Clear();

            MPosNetworkDeviceDiscovery discovery = new MPosNetworkDeviceDiscovery(
                MPosInterfaceType.MPOS_INTERFACE_WIFI,
                timeout);

            await discovery.startDiscover();
            MPosDebug.WriteLine("MposLookupImplementation refreshWifiDevicesList : Count = " + MPosNetworkDeviceDiscovery.networkDeviceCollection.Count);
            MPosDebug.WriteLine("MposLookupImplementation refreshWifiDevicesList : END");
            return MPosNetworkDeviceDiscovery.networkDeviceCollection.Count;
        }

        /// <summary>
        /// Same as refreshWifiDevicesList, except that it passes the Ethernet interface type to the
        /// discovery.
        /// </summary>
        private async Task<int> refreshEthernetDevicesList(int timeout = 2)
        {
            MPosDebug.WriteLine("MposLookupImplementation refreshEthernetDevicesList : START");

            _networkDeviceCollection.Clear();

            MPosNetworkDeviceDiscovery discovery = new MPosNetworkDeviceDiscovery(
                MPosInterfaceType.MPOS_INTERFACE_ETHERNET,
                timeout);

            await discovery.startDiscover();
            MPosDebug.WriteLine("MposLookupImplementation refreshEthernetDevicesList : Count = " + MPosNetworkDeviceDiscovery.networkDeviceCollection.Count);
            MPosDebug.WriteLine("MposLookupImplementation refreshEthernetDevicesList : END");
            return MPosNetworkDeviceDiscovery.networkDeviceCollection.Count;
        }

        /// <summary>
        /// Returns MPOS_FAIL_INVALID_INTERFACE for an unknown type, 0 when the scan found at least
        /// one device, and 5000 when it found none or threw.
        /// </summary>
        public async Task<int> refreshDevicesList(int interfaceType, int timeout = 3)
        {
            int result = 0;

            MPosDebug.WriteLine("MposLookupImplementation refreshDevicesList : START");
            MPosDebug.WriteLine("MposLookupImplementation refreshDevicesList : interfaceType = " + interfaceType + ", timeout = " + timeout);

            // The value must equal one of the values defined in MPosInterfaceType. Any other value
            // fails before a scan starts.
            bool isAvailableInterfaceType = Enum.GetValues(typeof(MPosInterfaceType)).Cast<int>().Any(x => x == interfaceType);

            if(!isAvailableInterfaceType)
            {
                MPosDebug.WriteLine("MposLookupImplementation refreshDevicesList : MPOS_FAIL_INVALID_INTERFACE");
                MPosDebug.WriteLine("MposLookupImplementation refreshDevicesList : END");
                return MPosResult.MPOS_FAIL_INVALID_INTERFACE;
            }

            // A negative timeout is raised to 0; for example, -5 becomes 0 before it is passed to
            // the scan.
            if (timeout < 0)
                timeout = 0;

            // An exception from any scan is logged and leaves result at 0, so the caller gets 5000
            // rather than an exception.
            try
            {
                switch ((MPosInterfaceType)interfaceType)
                {
                    case MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH:
                        result = await refreshBluetoothDevicesList(timeout);
                        break;
                    case MPosInterfaceType.MPOS_INTERFACE_ETHERNET:
                        result = await refreshEthernetDevicesList(timeout);
                        break;
                    case MPosInterfaceType.MPOS_INTERFACE_WIFI:
                        result = await refreshWifiDevicesList(timeout);
                        break;
                }
            } catch (Exception ex)
            {
                MPosDebug.WriteLine("MposLookupImplementation refreshDevicesList : ex = " + ex.Message);
            }

            MPosDebug.WriteLine("MposLookupImplementation refreshDevicesList : count = " + result);
            MPosDebug.WriteLine("MposLookupImplementation refreshDevicesList : END");
            
            if (result > 0)
                return 0;
            else
                return 5000;
        }

        /// <summary>
        /// Returns the live Bluetooth collection, or null when the last refresh left it empty.
        /// </summary>
        public ObservableCollection<MposConnectionInformation> getBluetoothDevicesList()
        {
            MPosDebug.WriteLine("MposLookupImplementation getBluetoothDevicesList : START");
            MPosDebug.WriteLine("MposLookupImplementation getBluetoothDevicesList : Count = " + _pairedDeviceCollection.Count);
            MPosDebug.WriteLine("MposLookupImplementation getBluetoothDevicesList : END");

            if (_pairedDeviceCollection.Count > 0)
                return _pairedDeviceCollection;
            else
                return null;
        }

        /// <summary>
        /// Returns the shared network collection only when it is non-empty and its first entry is
        /// Ethernet. For example, after a Wi-Fi scan this method returns null even though the
        /// collection holds devices.
        /// </summary>
        public ObservableCollection<MposConnectionInformation> getEthernetDeviceList()
        {
            MPosDebug.WriteLine("MposLookupImplementation getEthernetDeviceList : START");
            MPosDebug.WriteLine("MposLookupImplementation getEthernetDeviceList : Count = " + MPosNetworkDeviceDiscovery.networkDeviceCollection.Count);
            MPosDebug.WriteLine("MposLookupImplementation getEthernetDeviceList : END");

            if (MPosNetworkDeviceDiscovery.networkDeviceCollection.Count > 0)
            {
                if (MPosNetworkDeviceDiscovery.networkDeviceCollection[0].InterfaceType != MPosInterfaceType.MPOS_INTERFACE_ETHERNET)
                    return null;

                return MPosNetworkDeviceDiscovery.networkDeviceCollection;
            }
            else
                return null;
        }

        /// <summary>
        /// Mirror of getEthernetDeviceList. It returns the shared collection only when its first
        /// entry is Wi-Fi, and null when the collection is empty or came from an Ethernet scan.
        /// </summary>
        public ObservableCollection<MposConnectionInformation> getWifiDevicesList()
        {
            MPosDebug.WriteLine("MposLookupImplementation getWifiDevicesList : START");
            MPosDebug.WriteLine("MposLookupImplementation getWifiDevicesList : Count = " + MPosNetworkDeviceDiscovery.networkDeviceCollection.Count);
            MPosDebug.WriteLine("MposLookupImplementation getWifiDevicesList : END");

            if (MPosNetworkDeviceDiscovery.networkDeviceCollection.Count > 0)
            {
                if (MPosNetworkDeviceDiscovery.networkDeviceCollection[0].InterfaceType != MPosInterfaceType.MPOS_INTERFACE_WIFI)
                    return null;

                return MPosNetworkDeviceDiscovery.networkDeviceCollection;
            }
            else
                return null;
        }

        /// <summary>
        /// Reads the results of an earlier refreshDevicesList for the same type; it never starts a
        /// scan. An unknown type returns null.
        /// </summary>
        public ObservableCollection<MposConnectionInformation> getDeviceList(int interfaceType)
        {
            ObservableCollection<MposConnectionInformation> collection = null;

            MPosDebug.WriteLine("MposLookupImplementation getDeviceList : START");

            bool isAvailableInterfaceType = Enum.GetValues(typeof(MPosInterfaceType)).Cast<int>().Any(x => x == interfaceType);

            if (!isAvailableInterfaceType)
            {
                MPosDebug.WriteLine("MposLookupImplementation getDeviceList : END");
                return null;
            }
            
            // A defined value that matches none of these cases leaves collection null.
            switch ((MPosInterfaceType)interfaceType)
            {
                case MPosInterfaceType.MPOS_INTERFACE_BLUETOOTH:
                    collection = getBluetoothDevicesList();
                    break;
                case MPosInterfaceType.MPOS_INTERFACE_ETHERNET:
                    collection = getEthernetDeviceList();
                    break;
                case MPosInterfaceType.MPOS_INTERFACE_WIFI:
                    collection = getWifiDevicesList();
                    break;
            }

            MPosDebug.WriteLine("MposLookupImplementation getDeviceList : END");
            return collection;
        }
    }
}
