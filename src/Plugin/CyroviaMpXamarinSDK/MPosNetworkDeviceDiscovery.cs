/*
 * Finds devices on the local network by broadcasting a discovery datagram on each Ethernet or
 * Wi-Fi adapter and collecting the replies into a static, shared observable collection.
 * startDiscover clears that collection and awaits sendMessage for each qualifying host name,
 * picking the message text and port pair from InterfaceType. sendMessage holds a static one-slot
 * semaphore while it binds a socket, broadcasts, and polls the collection until replies stop
 * growing or SearchTime runs out. Each reply flows through SocketOnMessageReceived into
 * networkInfoReceived, which parses it by header and adds it on the UI dispatcher unless its MAC
 * address is already listed.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

using Windows.Networking.Sockets;
using Windows.Storage.Streams;
using Windows.Networking.Connectivity;
using System.Threading;
using System.Text;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.Networking;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    class MPosNetworkDeviceDiscovery
    {
        /// <summary>
        /// Maximum wait per broadcast in seconds, since sendMessage compares it with Stopwatch
        /// TotalSeconds; 0 or less ends the wait on the first check.
        /// </summary>
        public int SearchTime
        {
            get;
            set;
        }

        /// <summary>
        /// Selects the broadcast sent: Ethernet or Wi-Fi. Any other value sends nothing.
        /// </summary>
        public MPosInterfaceType InterfaceType
        {
            get;
            set;
        }

        public MPosNetworkDeviceDiscovery(MPosInterfaceType type, int time = 2)
        {
            InterfaceType = type;
            SearchTime = time;
        }

        /// <summary>
        /// Static, so every instance shares and clears the same results. Adds go through the main
        /// view's dispatcher.
        /// </summary>
        public static ObservableCollection<MposConnectionInformation> networkDeviceCollection = new ObservableCollection<MposConnectionInformation>();

        /// <summary>
        /// Initial and maximum count of 1, so only one sendMessage at a time binds a local port and
        /// polls the shared collection.
        /// </summary>
        private static SemaphoreSlim _SocketSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Returns true once every host name has been tried. Failures for one host name are logged
        /// and skipped so later adapters are still probed.
        /// </summary>
        public async Task<bool> startDiscover()
        {
            networkDeviceCollection.Clear();
            // An adapter with several host names, such as IPv4 and IPv6, is probed once per host
            // name. The MAC check in networkInfoReceived drops the repeated replies.
            foreach (var hostname in NetworkInformation.GetHostNames())
            {
                try
                {
                    if (hostname.IPInformation != null)
                    {
                        MPosDebug.WriteLine("StartDiscover : DisplayName = " + hostname.DisplayName);
                        MPosDebug.WriteLine("StartDiscover : IanaInterfaceType = " + hostname.IPInformation.NetworkAdapter.IanaInterfaceType);
                        uint type = hostname.IPInformation.NetworkAdapter.IanaInterfaceType;
                        // Only wired Ethernet and 802.11 adapters are probed. Other adapter types
                        // fall through to default and are skipped.
                        switch (type) {
                            case (uint)MPosIanaInterfaceType.IF_TYPE_ETHERNET_CSMACD:
                            case (uint)MPosIanaInterfaceType.IF_TYPE_IEEE80211:
                                if (InterfaceType== MPosInterfaceType.MPOS_INTERFACE_ETHERNET)
                                {
                                    await sendMessage("FIND", 48780, 48781, hostname.IPInformation.NetworkAdapter);
                                }
                                else if (InterfaceType == MPosInterfaceType.MPOS_INTERFACE_WIFI)
                                {
                                    await sendMessage("__[I_F]__[PRT_REG]", 9000, 3337, hostname.IPInformation.NetworkAdapter);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MPosDebug.WriteLine("StartDiscover : ex.Message = " + ex.Message);
                }
            }
            
            return true;
        }

        private async Task<uint> sendMessage(string message, int localPort, int remotePort, NetworkAdapter adapter = null)
        {
            DatagramSocket listenerSocket = null;
            uint writtenBytes = 0;
            MPosDebug.WriteLine("sendMessage : START");
            // Taken before the socket is created. The finally block releases it on every path out
            // of the try, including the early return below.
            await _SocketSemaphore.WaitAsync();
            listenerSocket = new DatagramSocket();
            // Wired before binding, so replies that reach the bound port during the wait are
            // parsed.
            listenerSocket.MessageReceived += SocketOnMessageReceived;
            try
            {
                if (adapter == null)
                {
                    await listenerSocket.BindServiceNameAsync(localPort.ToString());
                }
                else
                {
                    await listenerSocket.BindServiceNameAsync(localPort.ToString(), adapter);
                    ConnectionProfile connectionProfile = await adapter.GetConnectedProfileAsync();
                    if(connectionProfile!=null)
                    {
                        NetworkConnectivityLevel level = connectionProfile.GetNetworkConnectivityLevel();
                        MPosDebug.WriteLine("sendMessage : NetworkConnectivityLevel = " + level);
                        // An adapter with no connectivity ends the call with 0 bytes written, so
                        // no broadcast is sent and there is no wait. The finally block still
                        // disposes the socket.
                        if (level == NetworkConnectivityLevel.None)
                        {
                            return 0;
                        }
                    }
                }
                // Sends to the limited broadcast address, with the remote port passed as a
                // service-name string.
                using (IOutputStream outputStream = await listenerSocket.GetOutputStreamAsync(new HostName("255.255.255.255"),
                    remotePort.ToString()))
                using (var dataWriter = new DataWriter(outputStream))
                {
                    dataWriter.WriteBytes(Encoding.UTF8.GetBytes(message));
                    writtenBytes = await dataWriter.StoreAsync();
                    MPosDebug.WriteLine("SendMessage : writtenBytes = " + writtenBytes);
                    await dataWriter.FlushAsync();
                    // Detaches so that disposing the writer does not close outputStream. The outer
                    // using disposes that stream.
                    dataWriter.DetachStream();
                }
                // Waits only if the broadcast went out. With no writes, the result is returned at
                // once.
                if (writtenBytes > 0)
                {
                    Stopwatch watch = new Stopwatch();
                    watch.Start();
                    while (true)
                    {
                        // The count is sampled before the 100 ms delay and compared after it, so
                        // "no change" means no new device in that delay. Example with SearchTime
                        // 2: a reply lands at 300 ms, and at the pass starting near 600 ms the
                        // count stays 1 after the delay, so the loop stops at about 700 ms. With
                        // no replies, it runs the full 2 s.
                        int count = networkDeviceCollection.Count;
                        TimeSpan timeSpan = watch.Elapsed;
                        if (timeSpan.TotalSeconds >= SearchTime)
                        {
                            break;
                        }
                        await Task.Delay(100);
                        timeSpan = watch.Elapsed;
                        if (count > 0) 
                        {
                            if ( count == networkDeviceCollection.Count)
                            {
                                // The 500 ms is measured from the broadcast, not from the last
                                // reply, so the early exit cannot happen in the first half second.
                                if (timeSpan.TotalMilliseconds >= 500)
                                {
                                    break;
                                }
                            }
                        }
                        timeSpan = default(TimeSpan);
                    }
                    MPosDebug.WriteLine("sendMessage : end");
                    watch = null;
                }
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("sendMessage : ex.Message = " + ex.Message);
            }
            finally
            {                
                MPosDebug.WriteLine("sendMessage : _SocketSemaphore.Release, listenerSocket.Dispose");
                _SocketSemaphore.Release();
                listenerSocket.Dispose();
            }
            MPosDebug.WriteLine("sendMessage : END");
            return writtenBytes;
        }

        private void SocketOnMessageReceived(DatagramSocket socket, DatagramSocketMessageReceivedEventArgs eventArguments)
        {
            MPosDebug.WriteLine("SocketOnMessageReceived : START");
            try
            {
                // Reads every unconsumed byte of the datagram at once. Zero-length datagrams are
                // ignored, and read errors are logged, not thrown.
                uint bufLength = eventArguments.GetDataReader().UnconsumedBufferLength;
                if (bufLength != 0)
                {
                    MPosDebug.WriteLine("SocketOnMessageReceived : bufLength = " + bufLength);
                    byte[] byData = new byte[bufLength];
                    eventArguments.GetDataReader().ReadBytes(byData);
                    // networkInfoReceived is async void, so this call returns at its first await
                    // and the handler finishes before the device is added.
                    networkInfoReceived(byData);
                }
            }
            catch (Exception ex)
            {
                MPosDebug.WriteLine("SocketOnMessageReceived : ex = " + ex.Message);
            }

            MPosDebug.WriteLine("SocketOnMessageReceived : END" );
        }

        private async void networkInfoReceived(byte[] byData)
        {
            MPosDebug.WriteLine("networkInfoReceived : START");
            if (byData != null)
            {
                // A reply is routed by its leading bytes: at least 30 bytes starting with "IMIN"
                // is parsed as an Ethernet reply. Anything else that fails both checks is dropped.
                if (byData.Length >= (30)
                    && ((byData[0] == 'I') && (byData[1] == 'M') && (byData[2] == 'I') && (byData[3] == 'N')))
                {
                    MposConnectionInformation connectionInfo;
                    MPosEthernetInfo ethernetInfo = new MPosEthernetInfo(byData);
                    connectionInfo = new MposConnectionInformation();
                    connectionInfo.InterfaceType = MPosInterfaceType.MPOS_INTERFACE_ETHERNET;
                    for (int index = 0; index < 4; ++index) connectionInfo.IpAddress += ethernetInfo.Ip[index] + ".";
                    for (int index = 0; index < 6; ++index) connectionInfo.MacAddress += ethernetInfo.MacAddr[index].ToString("X2") + ":";
                    MPosDebug.WriteLine("networkInfoReceived : IpAddress = " + connectionInfo.IpAddress + ", MacAddress = " + connectionInfo.MacAddress);
                    connectionInfo.IpAddress = connectionInfo.IpAddress.Remove(connectionInfo.IpAddress.Length - 1, 1);
                    connectionInfo.MacAddress = connectionInfo.MacAddress.Remove(connectionInfo.MacAddress.Length - 1, 1);
                    // Big-endian two-byte port: Port 0x23,0x8C gives 35*256+140 = 9100.
                    connectionInfo.PortNumber = ((ethernetInfo.Port[0] * 256) + ethernetInfo.Port[1]).ToString();
                    connectionInfo.Name = "Ethernet (" + connectionInfo.MacAddress + ")";
                    // The duplicate check and Add both run on the UI dispatcher, which runs the
                    // callbacks one at a time. Two replies with the same MAC therefore yield a
                    // single entry.
                    await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => {
                        if (!networkDeviceCollection.Any(x => x.MacAddress == connectionInfo.MacAddress))
                        {
                            MPosDebug.WriteLine("networkInfoReceived : Ethernet Name = " + connectionInfo.Name + ", Address = " + connectionInfo.Address);
                            networkDeviceCollection.Add(connectionInfo);
                        }
                    });
                    connectionInfo = null;
                    ethernetInfo = null;
                }
                else if (byData.Length >= (47)
                    && ((byData[0] == '_') && (byData[1] == '_') && (byData[2] == '[') && (byData[3] == 'I') && (byData[4] == '_') && (byData[5] == 'F') && (byData[6] == ']') && (byData[7] == '_') && (byData[8] == '_') && (byData[9] == '[')
                    && (byData[10] == 'R') && (byData[11] == 'E') && (byData[12] == 'G') && (byData[13] == '_') && (byData[14] == 'R') && (byData[15] == 'S') && (byData[16] == 'P') && (byData[17] == ']')))
                {
                    MposConnectionInformation connectionInfo;
                    MPosWifiInfo wifiInfo = new MPosWifiInfo(byData);
                    connectionInfo = new MposConnectionInformation();
                    connectionInfo.InterfaceType = MPosInterfaceType.MPOS_INTERFACE_WIFI;
                    for (int index = 0; index < 4; ++index) connectionInfo.IpAddress += wifiInfo.Ip[index] + ".";
                    for (int index = 0; index < 6; ++index) connectionInfo.MacAddress += wifiInfo.MacAddr[index].ToString("X2") + ":";
                    connectionInfo.IpAddress = connectionInfo.IpAddress.Remove(connectionInfo.IpAddress.Length - 1, 1);
                    connectionInfo.MacAddress = connectionInfo.MacAddress.Remove(connectionInfo.MacAddress.Length - 1, 1);
                    connectionInfo.PortNumber = ((wifiInfo.Port[0] * 256) + wifiInfo.Port[1]).ToString();
                    // Fallback name, used only when the reply has no SystemName.
                    connectionInfo.Name = "WiFi (" + connectionInfo.MacAddress + ")";
                    if (wifiInfo.SystemName != null)
                    {
                        connectionInfo.Name = "";
                        Byte[] tempByteName;
                        
                        int endOfChar = 0;

                        // Counts bytes up to the first zero byte, or the whole array if there is
                        // none. For example, "PRN" followed by zeros gives endOfChar 3.
                        foreach (Byte c in wifiInfo.SystemName)
                        {
                            if (c == 0)
                            {
                                break;
                            }
                            else
                            {
                                endOfChar += 1;
                            }
                        }

                        tempByteName = new byte[endOfChar];

                        MPosDebug.WriteLine("networkInfoReceived : endOfChar = " + endOfChar);

                        System.Array.Copy(wifiInfo.SystemName, tempByteName, tempByteName.Length);

                        // The name is decoded as ASCII, trimmed, and the MAC is appended with no
                        // space, giving "PRN(00:1A:...)". An all-zero SystemName leaves only
                        // "(MAC)".
                        connectionInfo.Name = System.Text.Encoding.ASCII.GetString(tempByteName);

                        connectionInfo.Name = connectionInfo.Name.Trim();

                        connectionInfo.Name += "(" + connectionInfo.MacAddress + ")";

                        tempByteName = null;
                    }
                    MPosDebug.WriteLine("networkInfoReceived : Wi-Fi Name = " + connectionInfo.Name + ", Address = " + connectionInfo.Address);
                    await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => {
                        if (!networkDeviceCollection.Any(x => x.MacAddress == connectionInfo.MacAddress))
                        {
                            networkDeviceCollection.Add(connectionInfo);
                        }
                    });
                    connectionInfo = null;
                    wifiInfo = null;
                }
                MPosDebug.WriteLine("networkInfoReceived : END");
            }
        }
    }
}
