/*
 * Holds one device entry as three settable strings in a sealed WinRT class; the activatable and
 * agile attributes let callers construct it with no arguments and use it from any thread.
 */
using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
using WinRT.EltaTix;
#pragma warning disable 419

namespace WinRT.EltaTix
{
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.VersionAttribute(65541u)]
    [global::Windows.Foundation.Metadata.ActivatableAttribute(65541u)]
    public sealed class CyroviaDeviceInfoEntryClass : global::WinRT.EltaTix.ICyroviaDeviceInfoEntryClass
    {
        /// <summary>
        /// Sets nothing, so Name, InterfaceType and Address all stay null until a caller assigns
        /// them.
        /// </summary>
        public CyroviaDeviceInfoEntryClass()
        {
        }

        public string Name { get; set; }
        public string InterfaceType { get; set; }
        public string Address { get; set; }
    }
}
