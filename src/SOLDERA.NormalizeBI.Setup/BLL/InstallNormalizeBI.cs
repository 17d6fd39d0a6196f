using System;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.Setup.BLL.WorkItem;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    /// <summary>
    /// The names of the configuration sections that changed.
    /// </summary>
    public class ChangeMonitor
    {
        public static ChangeMonitor CompareNormalizeBI(NBIConfig last, NBIConfig current)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The installer of the User Console.
    /// </summary>
    public class InstallNormalizeBI
    {
        public InstallNormalizeBI(NormalizeBIConfig nbi, ChangeMonitor changes)
        {
            throw new NotImplementedException();
        }

        public WorkerMgr Installer { get; private set; }
    }
}
