using System;

namespace MiveZa.DbProducts
{
    /// <summary>
    /// 系统常量定义
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Access 数据文件拓展名，可在多数据库中使用
        /// </summary>
        public const string ACCESS_EXTENSION = ".mdb";
        /// <summary>
        /// Access 数据文件对话框过滤字符串，可在多数据库中使用
        /// </summary>
        public const string ACCESS_FILTER = "Access(.mdb)|*.mdb";
        /// <summary>
        /// DB2 数据库通讯端口
        /// </summary>
        public const int DB2_PORT = 50000;
        /// <summary>
        /// Microsoft SQL Server 数据库连接驱动名称
        /// </summary>
        public const string MsSqlProviderName = "System.Data.SqlClient";
        /// <summary>
        /// MySQL 数据库通讯端口
        /// </summary>
        public const int MY_SQL_PORT = 3306;
        /// <summary>
        /// MySQL 数据库连接驱动名称
        /// </summary>
        public const string MySqlProviderName = "MySql.Data.MySqlClient";
        /// <summary>
        /// OleDb 数据库连接驱动名称
        /// </summary>
        public const string OleDbProviderName = "System.Data.OleDb";
        /// <summary>
        /// Oracle 数据库连接驱动名称
        /// </summary>
        public const string OracleProviderName = "System.Data.OracleClient";
        /// <summary>
        /// Sybase 数据库通讯端口
        /// </summary>
        public const int SYBASE_PORT = 5000;
    }
    /// <summary>
    /// 数据库版本
    /// </summary>
    public struct  DbVersion
    {
        /// <summary>
        /// The concrete DbServer subclass, as returned by GetType on the instance.
        /// </summary>
        public Type DbType { get; set; } 
        public string Version { get; set; }
    }
}
