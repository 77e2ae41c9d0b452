using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace MiveZa.Xml
{
    public static class XmlSerializerHelper
    {
        public static string GetXmlStringFromObject(object obj)
        {
            var serializer = new XmlSerializer(obj.GetType());
            using (var writer = new Utf8StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T LoadObjectFromXml<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Deep copy through an XML round trip.
        /// </summary>
        public static T Copy<T>(T obj)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                using (var reader = new StringReader(writer.ToString()))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// Declares utf-8 in the XML header, as the files are written in UTF-8.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }
}
