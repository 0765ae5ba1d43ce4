using System;
using System.Management;

namespace SellaTor.WHSAddIns.Common
{
    /// <summary>
    /// The operating system's WMI object (Win32_OperatingSystem), read anew on every call.
    /// </summary>
    internal sealed class WMIOperatingSystem
    {
        public static readonly WMIOperatingSystem Instance = new WMIOperatingSystem();

        private WMIOperatingSystem()
        {
        }

        private static ManagementObject GetOperatingSystem()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
            // Win32Shutdown needs the shutdown privilege enabled on the connection.
            searcher.Scope.Options.EnablePrivileges = true;
            foreach (ManagementObject os in searcher.Get())
                return os;
            return null;
        }

        /// <summary>The time the system started, or null where WMI gives none.</summary>
        public DateTime? LastBootUpTime
        {
            get
            {
                ManagementObject os = GetOperatingSystem();
                string value = os == null ? null : os["LastBootUpTime"] as string;
                if (String.IsNullOrEmpty(value))
                    return null;
                return ManagementDateTimeConverter.ToDateTime(value);
            }
        }

        /// <summary>Calls Win32_OperatingSystem.Win32Shutdown; flags 4 is a forced log off.</summary>
        public void Win32Shutdown(int flags, int reserved)
        {
            GetOperatingSystem().InvokeMethod("Win32Shutdown", new object[] { flags, reserved });
        }
    }
}
