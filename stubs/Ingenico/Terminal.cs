// Stand-in for the companion terminal itself. PCL_COMPANIONS names the terminals paired with this device
// and PCL_SCANS the codes that its reader scans, both comma-separated; pairing files are kept in memory.
using System;
using System.Collections.Generic;

namespace Com.Ingenico
{
    internal static class Terminal
    {
        /// <summary>
        /// The companion recorded in each pairing file, by file name.
        /// </summary>
        internal static readonly Dictionary<string, string> PairingFiles = new Dictionary<string, string>();

        internal static string[] Read(string variable)
        {
            return (Environment.GetEnvironmentVariable(variable) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }
    }
}
