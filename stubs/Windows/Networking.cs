// Stand-in for the Windows Runtime API: Windows.Networking (HostName) and the settings that map Bluetooth addresses to TCP.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Windows.Networking.Connectivity;

namespace Windows.Networking
{
    internal enum HostNameType { DomainName = 0, Ipv4 = 1, Ipv6 = 2, Bluetooth = 3 }

    public sealed class HostName
    {
        public HostName(string hostName)
        {
            RawName = hostName;
            string mac = hostName.Trim('(', ')');
            Type = Regex.IsMatch(mac, "^[0-9A-Fa-f]{2}(:[0-9A-Fa-f]{2}){5}$") ? HostNameType.Bluetooth
                : System.Net.IPAddress.TryParse(hostName, out var ip) ? (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ? HostNameType.Ipv6 : HostNameType.Ipv4)
                : HostNameType.DomainName;
        }

        internal HostName(string hostName, IPInformation ipInformation) : this(hostName) { IPInformation = ipInformation; }

        internal string RawName { get; }
        /// <summary>
        /// Internal here, while Windows exposes HostName.Type publicly, so calling code cannot read
        /// the type from this stub.
        /// </summary>
        internal HostNameType Type { get; }
        public string DisplayName => RawName;
        public IPInformation IPInformation { get; }
        public override string ToString() => RawName;
    }

    /// <summary>The paired Bluetooth devices of setting WINRT_BLUETOOTH_DEVICES ("name=AA:BB:CC:DD:EE:FF@127.0.0.1:9100;...").</summary>
    internal static class BluetoothSettings
    {
        internal sealed class Device
        {
            public string Name, Mac, TcpHost, TcpPort;
            public string Id => "Bluetooth#Bluetooth00:00:00:00:00:00-" + Mac.ToLowerInvariant();
        }

        public static List<Device> PairedDevices()
        {
            var list = new List<Device>();
            foreach (var entry in (Environment.GetEnvironmentVariable("WINRT_BLUETOOTH_DEVICES") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var m = Regex.Match(entry, @"^(.*)=([0-9A-Fa-f]{2}(?::[0-9A-Fa-f]{2}){5})@(.+):(\d+)$");
                if (m.Success) list.Add(new Device { Name = m.Groups[1].Value, Mac = m.Groups[2].Value.ToUpperInvariant(), TcpHost = m.Groups[3].Value, TcpPort = m.Groups[4].Value });
            }
            return list;
        }

        public static Device FindByMac(string mac)
        {
            mac = mac.Trim('(', ')');
            return PairedDevices().Find(d => string.Equals(d.Mac, mac, StringComparison.OrdinalIgnoreCase));
        }

        public static Device FindById(string id) => PairedDevices().Find(d => string.Equals(d.Id, id, StringComparison.OrdinalIgnoreCase));
    }
}
