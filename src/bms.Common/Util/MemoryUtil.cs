using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;

namespace bms.Common.Util
{
    /// <summary>
    /// Memory of the machine and its processes.
    /// </summary>
    public static class MemoryUtil
    {
        private const ulong MB = 1024 * 1024;

        public struct MEMORYSTATUS
        {
            public ulong dwTotalPhys;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX buffer);

        /// <summary>
        /// The machine's memory status; throws Win32Exception when Windows refuses it.
        /// </summary>
        private static MEMORYSTATUSEX ReadStatus()
        {
            MEMORYSTATUSEX status = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX)) };
            if (!GlobalMemoryStatusEx(ref status))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return status;
        }

        /// <summary>
        /// Available physical memory in MB.
        /// </summary>
        public static ulong GetAvailMemory()
        {
            return ReadStatus().ullAvailPhys / MB;
        }

        /// <summary>
        /// Total physical memory in MB.
        /// </summary>
        public static int GetPhisicalMemory()
        {
            return (int)(ReadStatus().ullTotalPhys / MB);
        }

        /// <summary>
        /// The memory status, with the total physical memory in MB.
        /// </summary>
        public static MEMORYSTATUS GetMemoryInfo()
        {
            return new MEMORYSTATUS { dwTotalPhys = ReadStatus().ullTotalPhys / MB };
        }

        /// <summary>
        /// Working set of the process in MB.
        /// </summary>
        public static int GetProcessMemory(int processId)
        {
            using (Process process = Process.GetProcessById(processId))
            {
                return (int)(process.WorkingSet64 / (long)MB);
            }
        }

        /// <summary>
        /// Working sets in MB of all processes of that name (without ".exe"); 0 when none runs.
        /// </summary>
        public static int GetProcessMemory(string processName)
        {
            long bytes = 0;
            foreach (Process process in Process.GetProcessesByName(processName))
            {
                using (process)
                {
                    bytes += process.WorkingSet64;
                }
            }
            return (int)(bytes / (long)MB);
        }

        /// <summary>
        /// Command line of the first process of that name (with ".exe"), read through WMI, and its
        /// id in processId; "" when none runs.
        /// </summary>
        public static string GetCommandLineOfProcess(string processName, ref int processId)
        {
            string name = processName.Replace("\\", "\\\\").Replace("'", "\\'");
            string query = "SELECT ProcessId, CommandLine FROM Win32_Process WHERE Name = '" + name + "'";
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
            using (ManagementObjectCollection processes = searcher.Get())
            {
                foreach (ManagementObject process in processes)
                {
                    using (process)
                    {
                        processId = Convert.ToInt32(process["ProcessId"]);
                        return Convert.ToString(process["CommandLine"]);
                    }
                }
            }
            return "";
        }
    }
}
