using System;

namespace bms.Common.Util
{
    /// <summary>
    /// Commands run through WMI.
    /// </summary>
    public static class CommandUtil
    {
        public static void ExecuteWMICMDNoWait(string cmd)
        {
            throw new NotImplementedException();
        }
    }
}
