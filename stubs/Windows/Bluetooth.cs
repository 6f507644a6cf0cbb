// Stand-in for the Windows Runtime API: Windows.Devices.Enumeration and Windows.Devices.Bluetooth(.Rfcomm) over the paired devices of setting WINRT_BLUETOOTH_DEVICES.
using System;
using System.Collections.Generic;
using Windows.Devices.Bluetooth.Rfcomm;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Networking;

namespace Windows.Devices.Enumeration
{
    public enum DeviceInformationKind { AssociationEndpoint = 5 }
    public enum DeviceWatcherStatus { Created = 0, Started = 1, EnumerationCompleted = 2, Stopping = 3, Stopped = 4 }
    public enum DeviceAccessStatus { Unspecified = 0, Allowed = 1, DeniedByUser = 2, DeniedBySystem = 3 }

    public sealed class DeviceInformation
    {
        internal DeviceInformation(BluetoothSettings.Device device)
        {
            Id = device.Id;
            Name = device.Name;
            // Only these two properties are set, whatever additionalProperties asks for, and
            // IsConnected is always false; Windows fills in the properties the caller requests and
            // the device's live connection state.
            Properties = new Dictionary<string, object>
            {
                ["System.Devices.Aep.DeviceAddress"] = device.Mac.ToLowerInvariant(),
                ["System.Devices.Aep.IsConnected"] = false,
            };
        }

        public string Id { get; }
        public string Name { get; }
        public IReadOnlyDictionary<string, object> Properties { get; }

        /// <summary>A watcher over the paired devices (the selector and kind are taken as "paired Bluetooth devices").</summary>
        public static DeviceWatcher CreateWatcher(string aqsFilter, IEnumerable<string> additionalProperties, DeviceInformationKind kind) => new DeviceWatcher();

        public static IAsyncOperation<DeviceInformation> CreateFromIdAsync(string deviceId, IEnumerable<string> additionalProperties) => TaskAsyncOperation<DeviceInformation>.Start(ct =>
        {
            var device = BluetoothSettings.FindById(deviceId) ?? throw new ArgumentException("Element not found: " + deviceId) { HResult = unchecked((int)0x80070490) };
            return System.Threading.Tasks.Task.FromResult(new DeviceInformation(device));
        });
    }

    public sealed class DeviceInformationUpdate
    {
        public string Id { get; }
    }

    /// <summary>Start() raises Added for every paired device, then EnumerationCompleted, before it returns.</summary>
    public sealed class DeviceWatcher
    {
        internal DeviceWatcher() { }

        public event TypedEventHandler<DeviceWatcher, DeviceInformation> Added;
#pragma warning disable CS0067 // the paired list does not change while a watcher runs, so nothing is removed
        public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate> Removed;
#pragma warning restore CS0067
        public event TypedEventHandler<DeviceWatcher, object> EnumerationCompleted;
        public event TypedEventHandler<DeviceWatcher, object> Stopped;

        public DeviceWatcherStatus Status { get; private set; } = DeviceWatcherStatus.Created;

        /// <summary>
        /// Windows raises Added and EnumerationCompleted asynchronously after Start returns, while
        /// this stub raises them on the caller's thread inside Start.
        /// </summary>
        public void Start()
        {
            if (Status == DeviceWatcherStatus.Started || Status == DeviceWatcherStatus.EnumerationCompleted)
                throw new InvalidOperationException("The watcher is already started.");
            Status = DeviceWatcherStatus.Started;
            foreach (var device in BluetoothSettings.PairedDevices()) Added?.Invoke(this, new DeviceInformation(device));
            Status = DeviceWatcherStatus.EnumerationCompleted;
            EnumerationCompleted?.Invoke(this, null);
        }

        public void Stop()
        {
            if (Status != DeviceWatcherStatus.Started && Status != DeviceWatcherStatus.EnumerationCompleted)
                throw new InvalidOperationException("The watcher is not started.");
            Status = DeviceWatcherStatus.Stopped;
            Stopped?.Invoke(this, null);
        }
    }

    public sealed class DeviceAccessInformation
    {
        DeviceAccessInformation() { }
        public static DeviceAccessInformation CreateFromId(string deviceId) => new DeviceAccessInformation();
        /// <summary>
        /// Always Allowed here, whatever the id; Windows reports the actual access state of that
        /// device.
        /// </summary>
        public DeviceAccessStatus CurrentStatus => DeviceAccessStatus.Allowed;
    }
}

namespace Windows.Devices.Bluetooth
{
    public enum BluetoothCacheMode { Uncached = 1 }
    public enum BluetoothConnectionStatus { Disconnected = 0 }

    public sealed class BluetoothClassOfDevice
    {
        internal BluetoothClassOfDevice(uint rawValue) { RawValue = rawValue; }
        public uint RawValue { get; }
        public override string ToString() => "0x" + RawValue.ToString("X6");
    }

    public sealed class BluetoothDevice
    {
        readonly BluetoothSettings.Device device;

        BluetoothDevice(BluetoothSettings.Device device)
        {
            this.device = device;
            HostName = new HostName("(" + device.Mac + ")");
            BluetoothAddress = Convert.ToUInt64(device.Mac.Replace(":", ""), 16);
        }

        public static string GetDeviceSelectorFromPairingState(bool pairingState)
            => "System.Devices.Aep.ProtocolId:=\"{e0cbf06c-cd8b-4647-bb8a-263b43f0f974}\" AND System.Devices.Aep.IsPaired:=System.StructuredQueryType.Boolean#" + (pairingState ? "True" : "False");

        /// <summary>The paired device with that id, or null.</summary>
        public static IAsyncOperation<BluetoothDevice> FromIdAsync(string deviceId)
        {
            var device = BluetoothSettings.FindById(deviceId);
            return TaskAsyncOperation<BluetoothDevice>.FromResult(device == null ? null : new BluetoothDevice(device));
        }

        public HostName HostName { get; }
        public string Name => device.Name;
        public string DeviceId => device.Id;
        public ulong BluetoothAddress { get; }
        /// <summary>
        /// Every device in this stub reports this same class; Windows reads the class from the
        /// device itself.
        /// </summary>
        public BluetoothClassOfDevice ClassOfDevice { get; } = new BluetoothClassOfDevice(0x040680); // printer
        /// <summary>
        /// Always Disconnected in this stub, whatever sockets are open; Windows reports the
        /// device's current state.
        /// </summary>
        public BluetoothConnectionStatus ConnectionStatus => BluetoothConnectionStatus.Disconnected;

        /// <summary>The serial-port service (the only one these devices offer).</summary>
        public IAsyncOperation<RfcommDeviceServicesResult> GetRfcommServicesForIdAsync(RfcommServiceId serviceId, BluetoothCacheMode cacheMode)
        {
            var services = serviceId.Uuid == RfcommServiceId.SerialPort.Uuid ? new[] { new RfcommDeviceService(HostName, device, serviceId) } : new RfcommDeviceService[0];
            return TaskAsyncOperation<RfcommDeviceServicesResult>.FromResult(new RfcommDeviceServicesResult(services));
        }
    }
}

namespace Windows.Devices.Bluetooth.Rfcomm
{
    public sealed class RfcommServiceId
    {
        RfcommServiceId(Guid uuid) { Uuid = uuid; }
        public Guid Uuid { get; }
        public static RfcommServiceId SerialPort { get; } = new RfcommServiceId(new Guid("00001101-0000-1000-8000-00805F9B34FB"));
        public static RfcommServiceId FromUuid(Guid uuid) => new RfcommServiceId(uuid);
    }

    /// <summary>StreamSocket.ConnectAsync(ConnectionHostName, ConnectionServiceName) connects over TCP to the address WINRT_BLUETOOTH_DEVICES gives the device.</summary>
    public sealed class RfcommDeviceService
    {
        internal RfcommDeviceService(HostName hostName, BluetoothSettings.Device device, RfcommServiceId serviceId)
        {
            ConnectionHostName = hostName;
            ConnectionServiceName = device.Id + "#RFCOMM:00000000:{" + serviceId.Uuid + "}";
        }

        public HostName ConnectionHostName { get; }
        public string ConnectionServiceName { get; }
    }

    public sealed class RfcommDeviceServicesResult
    {
        internal RfcommDeviceServicesResult(IReadOnlyList<RfcommDeviceService> services) { Services = services; }
        public IReadOnlyList<RfcommDeviceService> Services { get; }
    }
}
