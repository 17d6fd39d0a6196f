using System.Xml.Serialization;

namespace bms.Common.Model
{
    /// <summary>
    /// A program that the installer starts, with its parameters in order (a key such as "-Xmx512m"
    /// with an empty value, or a key and its value).
    /// </summary>
    public class Command
    {
        public Command()
        {
            Parameters = new ValueDict();
        }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The program, with environment variables such as %NORMALIZE_BI_HOME%.
        /// </summary>
        public string FileName { get; set; }

        public ValueDict Parameters { get; set; }
    }
}
