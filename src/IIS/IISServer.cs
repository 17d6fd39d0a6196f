using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace IIS
{
    /// <summary>
    /// The IIS of this machine.
    /// </summary>
    public class IISServer
    {
        /// <summary>
        /// The IIS configuration file; a 32-bit process on 64-bit Windows reaches it through
        /// Sysnative, as System32 is redirected for it.
        /// </summary>
        internal static string ConfigFile
        {
            get
            {
                string windir = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                string system = Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess ? "Sysnative" : "System32";
                return Path.Combine(windir, system, "inetsrv", "config", "applicationHost.config");
            }
        }

        /// <summary>
        /// True when the IIS configuration file exists.
        /// </summary>
        public bool IsInstalled
        {
            get { return File.Exists(ConfigFile); }
        }

        /// <summary>
        /// The names of the web sites in the IIS configuration; empty when IIS is not installed.
        /// </summary>
        public List<string> Sites
        {
            get
            {
                string file = ConfigFile;
                if (!File.Exists(file))
                    return new List<string>();
                XElement sites = XDocument.Load(file).Root.Element("system.applicationHost")?.Element("sites");
                if (sites == null)
                    return new List<string>();
                return sites.Elements("site").Select(s => (string)s.Attribute("name")).Where(n => n != null).ToList();
            }
        }
    }
}
