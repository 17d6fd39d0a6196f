using System;
using System.Collections.Generic;

namespace IIS
{
    /// <summary>
    /// The IIS of this machine.
    /// </summary>
    public class IISServer
    {
        public bool IsInstalled
        {
            get { throw new NotImplementedException(); }
        }

        public List<string> Sites
        {
            get { throw new NotImplementedException(); }
        }
    }
}
