using System;
using System.Collections.Generic;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK {
    internal static class DebugHelper {
        public static string GetId(this object o) {
            UInt32 id = 0;
            if (d.ContainsKey(o)) id = d[o];
            else {
                id = gid;
                gid++;
                d[o] = id;
            }
           return ("" + id);
        }

        static Dictionary<object, UInt32> d = new Dictionary<object, UInt32>();
        static UInt32 gid = 0;
    }
}
