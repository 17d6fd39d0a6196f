using System;

namespace bms.Common.Util
{
    /// <summary>
    /// Memory of the machine and its processes.
    /// </summary>
    public static class MemoryUtil
    {
        public struct MEMORYSTATUS
        {
            public ulong dwTotalPhys;
        }

        public static ulong GetAvailMemory()
        {
            throw new NotImplementedException();
        }

        public static int GetPhisicalMemory()
        {
            throw new NotImplementedException();
        }

        public static MEMORYSTATUS GetMemoryInfo()
        {
            throw new NotImplementedException();
        }

        public static int GetProcessMemory(int processId)
        {
            throw new NotImplementedException();
        }

        public static int GetProcessMemory(string processName)
        {
            throw new NotImplementedException();
        }

        public static string GetCommandLineOfProcess(string processName, ref int processId)
        {
            throw new NotImplementedException();
        }
    }
}
