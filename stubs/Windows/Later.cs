// Stand-in for the Windows Runtime API: namespaces filled in later stages.
namespace Windows.Devices.Bluetooth { internal static class Placeholder { } }
namespace Windows.Devices.Bluetooth.Rfcomm { internal static class Placeholder { } }
namespace Windows.Devices.Enumeration { internal static class Placeholder { } }
