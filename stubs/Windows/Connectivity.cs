// Stand-in for the Windows Runtime API: Windows.Networking.Connectivity, reporting the loopback address as an Ethernet adapter.
using System.Collections.Generic;
using Windows.Foundation;

namespace Windows.Networking.Connectivity
{
    public enum NetworkConnectivityLevel { None = 0, LocalAccess = 1 }

    public static class NetworkInformation
    {
        /// <summary>One host name, 127.0.0.1, on an adapter of IANA type 6 (Ethernet), so discovery runs on this machine and sends nothing to the network.</summary>
        public static IReadOnlyList<HostName> GetHostNames()
            => new[] { new HostName("127.0.0.1", new IPInformation(new NetworkAdapter(6))) };
    }

    public sealed class IPInformation
    {
        internal IPInformation(NetworkAdapter adapter) { NetworkAdapter = adapter; }
        public NetworkAdapter NetworkAdapter { get; }
    }

    public sealed class NetworkAdapter
    {
        internal NetworkAdapter(uint ianaInterfaceType) { IanaInterfaceType = ianaInterfaceType; }
        public uint IanaInterfaceType { get; }
        public IAsyncOperation<ConnectionProfile> GetConnectedProfileAsync() => TaskAsyncOperation<ConnectionProfile>.FromResult(new ConnectionProfile());
    }

    public sealed class ConnectionProfile
    {
        internal ConnectionProfile() { }
        public NetworkConnectivityLevel GetNetworkConnectivityLevel() => NetworkConnectivityLevel.LocalAccess;
    }
}
