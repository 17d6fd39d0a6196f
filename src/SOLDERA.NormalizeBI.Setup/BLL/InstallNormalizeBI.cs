using System.Collections.Generic;
using System.Linq;
using System.Xml;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.Setup.BLL.WorkItem;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    /// <summary>
    /// The sections of the NormalizeBI configuration that changed since the last one.
    /// </summary>
    public class ChangeMonitor
    {
        private ChangeMonitor(List<string> changes)
        {
            Changes = changes;
        }

        /// <summary>
        /// Element names of the changed sections (e.g. "Service", "DBConnections").
        /// </summary>
        public List<string> Changes { get; private set; }

        /// <summary>
        /// Compares the XML of each NormalizeBI section; every section counts as changed when
        /// there is no last configuration.
        /// </summary>
        public static ChangeMonitor CompareNormalizeBI(NBIConfig last, NBIConfig current)
        {
            Dictionary<string, string> now = Sections(current);
            Dictionary<string, string> before = last == null ? new Dictionary<string, string>() : Sections(last);
            List<string> changes = now.Keys.Union(before.Keys)
                .Where(name => !now.ContainsKey(name) || !before.ContainsKey(name) || now[name] != before[name])
                .ToList();
            return new ChangeMonitor(changes);
        }

        private static Dictionary<string, string> Sections(NBIConfig config)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(NBIConfigXML.ToXML(config));
            Dictionary<string, string> sections = new Dictionary<string, string>();
            foreach (XmlElement section in doc.DocumentElement["NormalizeBI"].ChildNodes.OfType<XmlElement>())
                sections[section.Name] = section.OuterXml;
            return sections;
        }
    }

    /// <summary>
    /// The installer of the User Console: one step per command of the service, unless nothing
    /// changed since a successful install.
    /// </summary>
    public class InstallNormalizeBI
    {
        public InstallNormalizeBI(NormalizeBIConfig nbi, ChangeMonitor changes)
        {
            Installer = new WorkerMgr(nbi);
            if (changes.Changes.Count == 0 && nbi.UserConsoleInstallState == InstallState.Installation_Success)
                return;
            foreach (Command command in nbi.Service.Commands)
                Installer.WorkerList.Add(new CommandWorkItem(Installer.WorkerList.Count, command, nbi.Service));
        }

        public WorkerMgr Installer { get; private set; }
    }
}
