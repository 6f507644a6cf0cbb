/*
 * Supplies a lazily created, process-wide MposLookup instance and parses two fixed-layout byte
 * buffers into Ethernet and Wi-Fi settings. Current resolves the instance on first use and throws
 * if none is available. Each info class copies fields at fixed offsets into new arrays. On null or
 * too-short input, the array properties stay null and the byte properties stay zero.
 */
using System;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// <see cref="MposLookup"/> utility implementation
    /// </summary>
    internal class MPosLookupUtil
    {
        /// <summary>
        /// PublicationOnly lets several threads run the factory at once, and the first value
        /// published wins. A factory exception is not cached, so a later access tries the factory
        /// again.
        /// </summary>
        static Lazy<MposLookup> Implementation = new Lazy<MposLookup>(() => CreateUtilImpl(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Current lookup implementation to use
        /// </summary>
        public static MposLookup Current
        {
            get
            {
                var ret = Implementation.Value;
                // A null instance is turned into a NotImplementedException here, so callers never
                // receive null from Current.
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        static MposLookup CreateUtilImpl()
        {
            return MposLookupImplementation.Instance;
        }

#pragma warning disable RECS0165
        internal static Exception NotImplementedInReferenceAssembly() =>
            new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
#pragma warning restore RECS0165
    }

    internal class MPosEthernetInfo
    {
        public byte[] MacAddr { get; set; }
        public byte[] Ip { get; set; }
        public byte[] Subnet { get; set; }
        public byte[] Gateway { get; set; }
        public byte[] Port { get; set; }
        public byte Baudrate { get; set; }
        public byte[] FwVer { get; set; }
        public byte Dhcp { get; set; }
        public byte[] I_activeTime { get; set; }
        public byte Http { get; set; }
        /// <summary>
        /// Skips the first 4 bytes, then reads MacAddr 4–9, Ip 10–13, Subnet 14–17, Gateway 18–21,
        /// Port 22–23, Baudrate 24, FwVer 25–26, Dhcp 27 and I_activeTime 28–29.
        /// </summary>
        public MPosEthernetInfo(byte[] data)
        {
            if (data == null || data.Length < 30)
                return;
            MacAddr = new byte[6];
            Ip = new byte[4];
            Subnet = new byte[4];
            Gateway = new byte[4];
            Port = new byte[2];
            FwVer = new byte[2];
            I_activeTime = new byte[2];

            int pos = 4;
            Buffer.BlockCopy(data, pos, MacAddr, 0, 6);
            pos += 6;
            Buffer.BlockCopy(data, pos, Ip, 0, 4);
            pos += 4;
            Buffer.BlockCopy(data, pos, Subnet, 0, 4);
            pos += 4;
            Buffer.BlockCopy(data, pos, Gateway, 0, 4);
            pos += 4;
            Buffer.BlockCopy(data, pos, Port, 0, 2);
            pos += 2;
            Baudrate = data[pos];
            pos++;
            Buffer.BlockCopy(data, pos, FwVer, 0, 2);
            pos += 2;
            Dhcp = data[pos];
            pos++;
            Buffer.BlockCopy(data, pos, I_activeTime, 0, 2);
            pos += 2;
            // After the fixed fields pos is 30, so Http is read only when a 31st byte exists;
            // otherwise it stays 0.
            if (data.Length > 30)
            {
                Http = data[pos];
            }
        }
    }

    internal class MPosWifiInfo
    {
        public byte[] MacAddr { get; set; }
        public byte[] Ip { get; set; }
        public byte[] Subnet { get; set; }
        public byte[] Gateway { get; set; }
        public byte[] Port { get; set; }
        public byte Baudrate { get; set; }
        public byte[] FwVer { get; set; }
        public byte Dhcp { get; set; }
        public byte[] I_activeTime { get; set; }
        public byte Http { get; set; }
        public byte[] Mask { get; set; }
        public byte[] SystemName { get; set; }
        /// <summary>
        /// Skips the first 18 bytes, then reads MacAddr 18–23, Ip 24–27, Subnet 28–31, Gateway
        /// 32–35, Port 36–37, Baudrate 38, FwVer 39–40, Dhcp 41, I_activeTime 42–43, Http 44 and
        /// Mask 45–46. This ends at pos 47, the minimum length.
        /// </summary>
        public MPosWifiInfo(byte[] data)
        {
            if (data == null || data.Length < 47)
                return;
            MacAddr = new byte[6];
            Ip = new byte[4];
            Subnet = new byte[4];
            Gateway = new byte[4];
            Port = new byte[2];
            FwVer = new byte[2];
            I_activeTime = new byte[2];
            Mask = new byte[2];
            SystemName = new byte[64];

            var pos = 2 + 16;
            Buffer.BlockCopy(data, pos, MacAddr, 0, 6);
            pos += 6;
            Buffer.BlockCopy(data, pos, Ip, 0, 4);
            pos += 4;
            Buffer.BlockCopy(data, pos, Subnet, 0, 4);
            pos += 4;
            Buffer.BlockCopy(data, pos, Gateway, 0, 4);
            pos += 4;
            Buffer.BlockCopy(data, pos, Port, 0, 2);
            pos += 2;
            Baudrate = data[pos];
            pos++;
            Buffer.BlockCopy(data, pos, FwVer, 0, 2);
            pos += 2;
            Dhcp = data[pos];
            pos++;
            Buffer.BlockCopy(data, pos, I_activeTime, 0, 2);
            pos += 2;
            Http = data[pos];
            pos++;
            Buffer.BlockCopy(data, pos, Mask, 0, 2);
            pos += 2;
            // SystemName is copied only when the high bit of Mask[0] is set. Its 64 bytes occupy
            // indexes 47–110, so at least 111 bytes are needed. Otherwise SystemName is null, not
            // the empty 64-byte array.
            if ((Mask[0] & 0x80) != 0)
            {
                if (data.Length < 111)
                    SystemName = null;
                else
                    Buffer.BlockCopy(data, pos, SystemName, 0, 64);
            }
            else
                SystemName = null;
        }
    }
}
