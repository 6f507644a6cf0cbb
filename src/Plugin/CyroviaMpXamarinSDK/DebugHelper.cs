/*
 * Gives each object a sequential number that stays the same on later calls and returns it as a
 * decimal string, using a static dictionary and counter.
 */
using System;
using System.Collections.Generic;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK {
    internal static class DebugHelper {
        public static string GetId(this object o) {
            UInt32 id = 0;
            if (ids.ContainsKey(o)) id = ids[o];
            else {
                id = nextId;
                nextId++;
                ids[o] = id;
            }
           return ("" + id);
        }

        /// <summary>
        /// Keys are matched by the objects' own Equals and GetHashCode, so two equal objects share
        /// one number.
        /// </summary>
        static Dictionary<object, UInt32> ids = new Dictionary<object, UInt32>();
        static UInt32 nextId = 0;
    }
}
