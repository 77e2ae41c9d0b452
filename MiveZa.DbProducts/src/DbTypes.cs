/*
 * Lists the supported database types with display names and maps a type to its .NET provider name.
 */
using System;
using System.Collections.Generic;

namespace MiveZa.DbProducts
{
    public class  DbTypes
    {
        private static List<KeyValuePair<Type,string>> dbTypeList;
        /// <summary>
        /// 所有的数据库类型键值列表
        /// </summary>
        public static List<KeyValuePair<Type,string>> DbTypeList
        {
            get
            {
                // Built on first read and kept in a static field, so every later read returns the
                // same list instance.
                if (dbTypeList == null)
                {
                    dbTypeList=new List<KeyValuePair<Type, string>>();
                    dbTypeList.Add(new KeyValuePair<Type, string>(typeof(MsSql), "MS SQL Server"));
                    dbTypeList.Add(new KeyValuePair<Type, string>(typeof (Oracle), "Oracle"));
                    dbTypeList.Add(new KeyValuePair<Type, string>(typeof (MySql), "MySQL"));
                    dbTypeList.Add(new KeyValuePair<Type, string>(typeof (Access), "Access"));
                }
                return dbTypeList;
            }
        }

        public static string GetProviderName(Type t)
        {
            if (t==typeof(MsSql))
            {
                return Constants.MsSqlProviderName;
            }
            if (t == typeof(Oracle))
            {
                return Constants.OracleProviderName;
            }
            if (t == typeof(MySql))
            {
                return Constants.MySqlProviderName;
            }
            // Any type other than the three checked, Access included, falls through to the OleDb
            // provider name.
            return Constants.OleDbProviderName;
        }
    }
}
