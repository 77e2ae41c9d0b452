using System;
using System.Collections.Generic;
using MiveZa.Xml;
using MiveZa.Extensions.Collections;
using MiveZa.Extensions;

namespace MiveZa.DbProducts
{
    /// <summary>
    /// Db data type helper.
    /// </summary>
    public static class DbDataTypeHelper
    {
        /// <summary>
        /// 缓存所有数据类型.
        /// </summary>
        static readonly SynchronizedDictionary<System.Type, List<DbDataType>> dbDataTypes =
            new SynchronizedDictionary<System.Type, List<DbDataType>>();

        /// <summary>
        /// Gets the data types.
        /// </summary>
        /// <returns>The data types.</returns>
        /// <param name="type">Type.</param>
        private static List<DbDataType> GetDataTypes(System.Type type)
        {
            if (!dbDataTypes.ContainsKey(type))
            {
                string path = string.Format("{0}\\DataTypes\\{1}.xml", AppDomain.CurrentDomain.BaseDirectory, type.Name);
                dbDataTypes[type] = XmlSerializerHelper.LoadObjectFromXml<List<DbDataType>>(path);
            }
            return dbDataTypes[type];
        }

        /// <summary>
        /// Formats the data column with quot marks.
        /// </summary>
        /// <returns>The data column with quot marks.</returns>
        /// <param name="dbType">Db type.</param>
        /// <param name="columnDataType">Column data type in Db.</param>
        /// <param name="value">Value.</param>
        public static string FormatDataColumnWithQuotMarks(System.Type dbType, string columnDataType, object value)
        {
            var types = GetDataTypes(dbType);
            foreach (DbDataType dbDataType in types)
            {
                if (string.Compare(dbDataType.Name, columnDataType, true) == 0)
                {
                    // A quote mark inside the value is doubled, and for MySql a backslash too.
                    var text = value.ToString();
                    if (!string.IsNullOrEmpty(dbDataType.ValueQuotMark))
                        text = (dbType == typeof(MySql) ? text.Replace("\\", "\\\\") : text).Replace(dbDataType.ValueQuotMark, dbDataType.ValueQuotMark + dbDataType.ValueQuotMark);
                    return string.Format("{0}{1}{0}", dbDataType.ValueQuotMark, text);
                }
            }
            return value.ToString();
        }
    }
}
