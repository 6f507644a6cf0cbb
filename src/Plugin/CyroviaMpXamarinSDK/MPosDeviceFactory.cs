/*
 * Exposes a single lazily created IMPosDeviceFactory through Current, built on first access by
 * CreateFactoryImpl.
 */
using System;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// Factory class for MposDevice creation
    /// </summary>
    internal class MPosDeviceFactory
    {
        /// <summary>
        /// PublicationOnly lets concurrent first callers each run the delegate, but all of them
        /// receive the one instance published first. An exception thrown by the delegate is not
        /// cached.
        /// </summary>
        private static Lazy<IMPosDeviceFactory> Implementation = new Lazy<IMPosDeviceFactory>(() => CreateFactoryImpl(), System.Threading.LazyThreadSafetyMode.PublicationOnly);
        public static IMPosDeviceFactory Current
        {
            get
            {
                var ret = Implementation.Value;
                // A null value is turned into the NotImplementedException built below instead of
                // being returned.
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        static IMPosDeviceFactory CreateFactoryImpl()
        {
            return new MPosDeviceFactoryImplementation();
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
