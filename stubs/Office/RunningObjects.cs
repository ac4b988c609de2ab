// Stands in for COM activation and the running object table where they are missing (Mono):
// ProgIDs resolve to the [ProgId] classes of this assembly, and a stand-in registers itself as
// the running object of its ProgID when it is made. Where COM works, COM answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Office
{
    public static class RunningObjects
    {
        static readonly Dictionary<string, object> active = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static Type GetTypeFromProgID(string progId)
        {
            try { return Type.GetTypeFromProgID(progId); }
            catch (NotImplementedException)
            {
                return typeof(RunningObjects).Assembly.GetTypes().FirstOrDefault(t =>
                    t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(a => string.Equals(a.Value, progId, StringComparison.OrdinalIgnoreCase)));
            }
        }

        public static object GetActiveObject(string progId)
        {
            try { return Marshal.GetActiveObject(progId); }
            catch (NotImplementedException)
            {
                lock (active)
                    if (active.TryGetValue(progId, out object o)) return o;
                throw new COMException("Operation unavailable", unchecked((int)0x800401E3));
            }
        }

        public static bool IsRunning(string progId)
        {
            lock (active) return active.ContainsKey(progId);
        }

        public static void Register(string progId, object o)
        {
            lock (active) if (!active.ContainsKey(progId)) active[progId] = o;
        }

        public static void Revoke(object o)
        {
            lock (active) foreach (var k in active.Where(p => p.Value == o).Select(p => p.Key).ToList()) active.Remove(k);
        }
    }
}
