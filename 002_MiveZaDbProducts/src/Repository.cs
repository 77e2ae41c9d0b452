using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

namespace MiveZa.DbProducts
{
    public static class Repository
    {
        public static void SaveDbList(List<DbServer> databases, string filePath)
        {
            string xmlText = MiveZa.Xml.XmlSerializerHelper.GetXmlStringFromObject(databases);
            MiveZa.IO.FileIO.WriteText(filePath, xmlText, Encoding.UTF8);
        }

        public static List<DbServer> LoadDbList(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }
            return MiveZa.Xml.XmlSerializerHelper.LoadObjectFromXml<List<DbServer>>(filePath);
        }

        public static void SaveDb(MiveZa.DbObjects.Database db, string filePath)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            using (System.IO.FileStream fileStream = fileInfo.Create())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fileStream, db);
            }
        }

        public static MiveZa.DbObjects.Database LoadDb(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            using (System.IO.FileStream fileStream = fileInfo.OpenRead())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                return (MiveZa.DbObjects.Database)binaryFormatter.Deserialize(fileStream);
            }
        }
    }
}
