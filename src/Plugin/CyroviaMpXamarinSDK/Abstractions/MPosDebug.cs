using System;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /** Debug trace of the SDK: goes to the debugger output (System.Diagnostics.Debug), as on UWP. */
    public static class MPosDebug
    {
        /// <summary>
        /// Debug.WriteLine is conditional on DEBUG, so a build of this assembly without DEBUG
        /// writes nothing.
        /// </summary>
        public static void WriteLine(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        /// <summary>
        /// Puts the id in brackets first. For example, ("open", "BT") gives "[BT] open".
        /// </summary>
        public static void WriteLine(string message, string debugId)
        {
            System.Diagnostics.Debug.WriteLine("[" + debugId + "] " + message);
        }
    }
}
