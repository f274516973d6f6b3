using System;
using System.Diagnostics;

namespace Pongout.Util
{
    /// <summary>
    /// Writes timestamped entries to the trace listeners (the debugger's output window; on Linux,
    /// without a debugger, the system log, or standard error when DOTNET_DebugWriteToStdErr=1).
    /// </summary>
    static class DebugLog
    {
        /// <summary>
        /// Writes one line: the time, the entry and any details (strings or key/value pairs)
        /// after it, separated by commas.
        /// </summary>
        public static void WriteEntry(string entry, params object[] details)
        {
            Trace.WriteLine(String.Format("{0:HH:mm:ss.fff} {1} {2}", DateTime.Now, entry, String.Join(", ", details)));
        }
    }
}
