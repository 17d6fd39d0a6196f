using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace bms.Common.Configuration
{
    /// <summary>
    /// XML serialization of objects to and from strings.
    /// </summary>
    public static class SerializeHelper
    {
        /// <summary>
        /// The object as indented XML of its runtime type, without the XML declaration.
        /// </summary>
        public static string SerilizeObject(object obj)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            StringBuilder text = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                serializer.Serialize(writer, obj);
            }
            return text.ToString();
        }

        /// <summary>
        /// Reads an object of type T from its XML text.
        /// </summary>
        public static T DeSerilizeObjectByXMLString<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
