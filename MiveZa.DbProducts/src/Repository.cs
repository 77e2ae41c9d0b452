/*
 * Saves and loads server lists and database models as files. Server lists are written as UTF-8 XML
 * text and read back with the XML serializer, while a Database is written with BinaryFormatter.
 * Both loaders return null when the file does not exist. The database loader sends every type
 * named in the file through DatabaseBinder, which refuses anything outside a short list of kinds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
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
            // FileInfo.Create makes the file or truncates an existing one, so a save replaces the
            // previous content.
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
                // The binder must be set before Deserialize, since each type name in the stream is
                // resolved through BindToType.
                binaryFormatter.Binder = new DatabaseBinder();
                return (MiveZa.DbObjects.Database)binaryFormatter.Deserialize(fileStream);
            }
        }

        /// <summary>
        /// A database file may name only the objects model's types, enums, strings, primitives
        /// and lists or arrays of these; any other type is refused before it is made.
        /// </summary>
        private sealed class DatabaseBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The type is resolved from both names, and one that cannot be loaded is refused
                // the same way as one that is not allowed.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("A database file may not hold " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays and List<T> are judged by their element type, so List<string[]> passes,
                // while Dictionary<string,string> is refused as a generic other than List.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    return type.GetGenericTypeDefinition() == typeof(List<>) && IsAllowed(type.GetGenericArguments()[0]);
                }
                // Any other type passes only if it comes from the assembly of Database or is an
                // enum, a primitive or a string.
                return type.Assembly == typeof(MiveZa.DbObjects.Database).Assembly || type.IsEnum || type.IsPrimitive || type == typeof(string);
            }
        }
    }
}
