using System;
using System.Globalization;

namespace ERPConnect
{
    /// <summary>
    /// Process-wide settings of the RFC library.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Sets how long opening a connection may wait for the gateway (CPIC connect), for every
        /// connection of the process. The RFC library reads it from the environment.
        /// </summary>
        public static void SetCpicConnectTimeout(ref ushort milliseconds)
        {
            CpicConnectTimeout = milliseconds;
            int seconds = Math.Max(1, (milliseconds + 999) / 1000);
            Environment.SetEnvironmentVariable("CPIC_TIMEOUT", seconds.ToString(CultureInfo.InvariantCulture));
        }

        public static ushort CpicConnectTimeout { get; private set; }
    }
}
