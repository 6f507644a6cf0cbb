// Placeholders for controller classes whose files are not in the build yet (see the csproj); each is removed when its files come in.
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosControllerScannerImplementation { }
    internal partial class MPosControllerTTYUSBImplementation { }
}
