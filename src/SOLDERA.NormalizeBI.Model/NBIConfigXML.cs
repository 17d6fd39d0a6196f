using System;
using System.IO;
using bms.Common.Configuration;

namespace SOLDERA.NormalizeBI.Model
{
    /// <summary>
    /// Reads and writes the configuration file.
    /// </summary>
    public static class NBIConfigXML
    {
        private const string ConfigFileName = "NBI.Configuration.config";

        /// <summary>
        /// Reads NBI.Configuration.config beside the program.
        /// </summary>
        public static NBIConfig Load()
        {
            return LoadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName));
        }

        /// <summary>
        /// Reads the given configuration file.
        /// </summary>
        public static NBIConfig LoadXml(string file)
        {
            NBIConfig config = SerializeHelper.DeSerilizeObjectByXMLString<NBIConfig>(File.ReadAllText(file));
            config.FileName = file;
            return config;
        }

        /// <summary>
        /// Writes the configuration back to the file it was loaded from.
        /// </summary>
        public static void SaveXml(NBIConfig config)
        {
            File.WriteAllText(config.FileName, ToXML(config));
        }

        /// <summary>
        /// The configuration as the XML text that SaveXml writes.
        /// </summary>
        public static string ToXML(NBIConfig config)
        {
            return SerializeHelper.SerilizeObject(config);
        }
    }
}
