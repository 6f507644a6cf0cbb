// Stand-in for the Windows Runtime API: namespaces filled in later stages.
namespace Windows.Graphics.Imaging { internal static class Placeholder { } }
namespace Windows.UI.Xaml.Media.Imaging { internal static class Placeholder { } }
namespace Windows.Data.Pdf { internal static class Placeholder { } }
namespace Windows.Devices.Bluetooth { internal static class Placeholder { } }
namespace Windows.Devices.Bluetooth.Rfcomm { internal static class Placeholder { } }
namespace Windows.Devices.Enumeration { internal static class Placeholder { } }
