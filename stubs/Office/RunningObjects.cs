// Stands in for COM activation and the running object table where they are missing (Mono):
// ProgIDs resolve to the [ProgId] classes of this assembly. The user's running program (Word,
// or Excel with a workbook open) is there when the program first reaches it, by a lookup or an
// activation: it is made then, and its constructor registers it as the running object of its
// ProgID; an activation after that makes a further instance. Where COM works, COM answers.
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
                IsRunning(progId);
                return Find(progId);
            }
        }

        static Type Find(string progId) => typeof(RunningObjects).Assembly.GetTypes().FirstOrDefault(t =>
            t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(a => string.Equals(a.Value, progId, StringComparison.OrdinalIgnoreCase)));

        public static object GetActiveObject(string progId)
        {
            try { return Marshal.GetActiveObject(progId); }
            catch (NotImplementedException)
            {
                lock (active)
                    if (IsRunning(progId)) return active[progId];
                throw new COMException("Operation unavailable", unchecked((int)0x800401E3));
            }
        }

        /// <summary>True while the user's program of the ProgID runs; the first look starts it.</summary>
        public static bool IsRunning(string progId)
        {
            lock (active)
            {
                Type t;
                if (!active.ContainsKey(progId) && (t = Find(progId)) != null) Activator.CreateInstance(t);
                return active.ContainsKey(progId);
            }
        }

        /// <summary>Registers o as the running object of the ProgID unless one is; true when it did.</summary>
        public static bool Register(string progId, object o)
        {
            lock (active)
            {
                if (active.ContainsKey(progId)) return false;
                active[progId] = o;
                return true;
            }
        }

        public static void Revoke(object o)
        {
            lock (active) foreach (var k in active.Where(p => p.Value == o).Select(p => p.Key).ToList()) active.Remove(k);
        }
    }
}
