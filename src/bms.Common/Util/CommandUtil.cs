using System;
using System.Management;

namespace bms.Common.Util
{
    /// <summary>
    /// Commands run through WMI.
    /// </summary>
    public static class CommandUtil
    {
        /// <summary>
        /// Starts the command line through WMI Win32_Process.Create and returns without waiting;
        /// a refused start throws.
        /// </summary>
        public static void ExecuteWMICMDNoWait(string cmd)
        {
            using (ManagementClass process = new ManagementClass("Win32_Process"))
            using (ManagementBaseObject input = process.GetMethodParameters("Create"))
            {
                input["CommandLine"] = cmd;
                using (ManagementBaseObject output = process.InvokeMethod("Create", input, null))
                {
                    uint result = Convert.ToUInt32(output["ReturnValue"]);
                    if (result != 0)
                        throw new InvalidOperationException(string.Format("Win32_Process.Create returned {0} for: {1}", result, cmd));
                }
            }
        }
    }
}
