using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /** Finding printers: implemented by MposLookupImplementation. */
    interface MposLookup
    {
        Task<int> refreshDevicesList(int interfaceType, int timeout = 3);

        ObservableCollection<MposConnectionInformation> getDeviceList(int interfaceType);
    }

    /** A printer found by the lookup. */
    class MposConnectionInformation
    {
        public MPosInterfaceType InterfaceType { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string IpAddress { get; set; }
        /// <summary>
        /// The port number is kept as a string and is not parsed.
        /// </summary>
        public string PortNumber { get; set; }
        public string MacAddress { get; set; }
        public string BluetoothDeviceId { get; set; }
    }

    /** IANA ifType of the adapters discovery runs on. */
    enum MPosIanaInterfaceType : uint
    {
        /// <summary>
        /// These are the standard IANA ifType numbers, so they must keep these values.
        /// </summary>
        IF_TYPE_ETHERNET_CSMACD = 6,
        IF_TYPE_IEEE80211 = 71,
    }
}
