/*
 * Holds the connection settings and capability flags shared by every database type. It defines the
 * schema operations as virtual methods whose base versions return null or an empty string, or do
 * nothing, for the Access, Oracle, MsSql and MySql subclasses to override. Subclass constructors
 * fill connectionString and dbHelper, and Query, GetArrayFromSQL, TestConnection and DropObject
 * all run through that helper, so they throw while it is null. The protected sql field is shared
 * state: a method stores its statement there just before running it. DbServerFactory picks the
 * subclass from a .NET provider name, with either separate settings or a whole connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MiveZa.Data;
using MiveZa.DbObjects;
using MiveZa.Xml;

namespace MiveZa.DbProducts
{
    /// <summary>
    /// 数据库服务端类
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(Oracle))]
    [System.Xml.Serialization.XmlInclude(typeof(Access))]
    [System.Xml.Serialization.XmlInclude(typeof(MsSql))]
    [System.Xml.Serialization.XmlInclude(typeof(MySql))]
    public class DbServer
    {
        protected DbServer()
        {
        }

        /// <summary>
        /// Stores the settings only; building the connection string and the helper is left to the
        /// subclass.
        /// </summary>
        protected DbServer(string server, int port, string userId, string userPassword)
        {
            Server = server;
            Port = port;
            UserId = userId;
            Password = userPassword;
        }

        /// <summary>
        /// Port 0 is stored for products whose constructors take no port.
        /// </summary>
        protected DbServer(string server, string userId, string userPassword)
            : this(server, 0, userId, userPassword)
        {
        }

        /// <summary>
        /// Sets no user or password; the subclass decides how Windows authentication enters its
        /// connection string.
        /// </summary>
        protected DbServer(string server, bool windowsAuthenticate)
        {
            Server = server;
            WindowsAuthentication = windowsAuthenticate;
        }

        /// <summary>
        /// Only the connection string is kept; Server, UserId and the rest stay unset until a
        /// subclass reads them out of it, as Access and Oracle do.
        /// </summary>
        protected DbServer(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public string Id { get; set; }

        /// <summary>
        /// 链接服务器名
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// 链接服务器端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 是否使用 Windows 认证
        /// </summary>
        public bool WindowsAuthentication { get; set; }

        public string DefaultDB
        {
            get { return currentDb; }
            // Setting a database passes it to ChangeDB so the subclass can switch to it or build
            // its helper; the base ChangeDB does nothing.
            set
            {
                currentDb = value;
                ChangeDB(currentDb);
            }
        }

        /// <summary>
        /// 数据库版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 是否支持视图
        /// </summary>
        public bool SupportView
        {
            get { return supportView; }
        }

        /// <summary>
        /// 是否支持存储过程
        /// </summary>
        public bool SupportSP
        {
            get { return supportSP; }
        }

        /// <summary>
        /// 是否支持用户自定义函数
        /// </summary>
        public bool SupportUDF
        {
            get { return supportUDF; }
        }

        /// <summary>
        /// 是否支持自增列
        /// </summary>
        public bool SupportIdentity
        {
            get { return supportIdentity; }
        }

        /// <summary>
        /// 是否有多数据库
        /// </summary>
        public bool SupportInnerDb
        {
            get { return supportInnerDb; }
        }

        /// <summary>
        /// 数据类型列表
        /// </summary>
        public List<FieldDataType> DataTypes
        {
            get { return dataTypes; }
        }

        public DbHelper DbHelper
        {
            get { return dbHelper; }
        }

        /// <summary>
        /// 连接 .Net 数据提供器类型名称
        /// </summary>
        public string ProviderName { get; set; }

        /// <summary>
        /// 数据库实例列表
        /// </summary>
        public string[] InnerDBs { get; set; }

        /// <summary>
        /// 数据库对象
        /// </summary>
        public IList<MiveZa.DbObjects.Database> Databases
        {
            get { return dbs; }
        }

        public string ConnectionString
        {
            get { return connectionString; }
        }

        public void SetDatabases(IList<Database> databases)
        {
            dbs = databases;
        }

        /// <summary>
        /// 包含数据库类型及版本信息的结构
        /// </summary>
        /// <returns></returns>
        public DbVersion GetDbVersion()
        {
            // DbType is the runtime subclass, e.g. typeof(Oracle), not DbServer.
            return new DbVersion {DbType = GetType(), Version = Version};
        }

        /// <summary>
        /// 指定列是否为键
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="keys"></param>
        /// <returns></returns>
        protected bool IsColumnAKey(string columnName, IList<Key> keys)
        {
            foreach (Key key in keys)
            {
                // The third argument makes the comparison ignore case, so "ID" matches a key
                // column "Id"; an empty key list always gives false.
                if (String.Compare(columnName, key.ColumnName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the statement left in the sql field, so a caller must set sql first, and returns
        /// the first column of every row as text.
        /// </summary>
        protected List<string> GetArrayFromSQL()
        {
            var list = new List<string>();
            using (DbDataReader reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    list.Add(reader[0].ToString());
                }
            }
            return list;
        }

        /// <summary>
        /// 测试数据库连接是否有效
        /// </summary>
        public void TestConnection()
        {
            // Gives no result: it returns when the connection opens and lets the provider's
            // exception through when it does not, and the connection is disposed either way.
            using (DbConnection con = dbHelper.DbProvider.CreateConnection())
            {
                con.ConnectionString = connectionString;
                con.Open();
            }
        }

        protected string dbObjectQuot = "[{0}]";
        /// <summary>
        /// Each of these capabilities defaults to supported, and subclass Init methods switch off
        /// what their product lacks; supportInnerDb below defaults to false.
        /// </summary>
        protected bool supportIdentity = true;
        protected bool supportSP = true;
        protected bool supportTransaction = true;
        protected bool supportUDF = true;
        protected bool supportView = true;

        /// <summary>
        /// Set by a subclass constructor or its BuildConnectionString, and read by the helper,
        /// TestConnection and subclass connections.
        /// </summary>
        protected string connectionString;
        protected string currentDb;
        protected List<FieldDataType> dataTypes;
        protected DbHelper dbHelper;
        private IList<Database> dbs;
        protected string sql;
        protected bool supportInnerDb;

        public virtual void GetDatabases()
        {
        }

        public virtual void ChangeDB(string db)
        {
        }

        public virtual List<Table> GetTables(TableItemOptions options)
        {
            return null;
        }

        public virtual List<View> GetViews()
        {
            return null;
        }

        public virtual List<ProgramScript> GetProcedures()
        {
            return null;
        }

        public virtual List<ProgramScript> GetFunctions()
        {
            return null;
        }

        public virtual List<Column> GetColumns(string table)
        {
            return null;
        }

        public virtual List<Index> GetIndex(string table)
        {
            return null;
        }

        public virtual List<Key> GetPrimaryKeys(string table)
        {
            return null;
        }

        public virtual List<ForeignKey> GetForeignKeys(string table)
        {
            return null;
        }

        public virtual List<SpParameter> GetSpParameters(string spName, bool includeReturnValue)
        {
            return null;
        }

        public virtual string GetObjectScript(string objectName, DbObjectType objectType)
        {
            return string.Empty;
        }

        /// <summary>
        /// A select gives its result tables; any other statement gives the rows it affected.
        /// </summary>
        public virtual DataSet Query(string queryText, out List<int> rowCount)
        {
            // rowCount is always a new list, empty when ScriptHelper.IsSelect accepts the text;
            // for any other statement it holds one entry, e.g. an UPDATE touching 3 rows gives [3]
            // and a null DataSet.
            rowCount = new List<int>();
            if (ScriptHelper.IsSelect(queryText))
            {
                return dbHelper.ExecuteDataSet(queryText);
            }
            rowCount.Add(dbHelper.ExecuteNonQuery(queryText));
            return null;
        }

        /// <summary>
        /// 数据库对象添加引号
        /// </summary>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public virtual string FormatDbObjectWithQuot(string objectName)
        {
            // Only a name with a space is bracketed, e.g. "Order Items" gives "[Order Items]"
            // while "Orders" stays as it is.
            if (objectName.Contains(" "))
            {
                return string.Format("[{0}]", objectName);
            }
            return objectName;
        }


        /// <summary>
        /// 为数据值添加引号
        /// </summary>
        /// <param name="col"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual string FormatColumnValue(Column col, object value)
        {
            // Null and DBNull both become the bare SQL keyword NULL, without quotes.
            if (value == null || value == DBNull.Value)
            {
                return "NULL";
            }
            // The test is case-sensitive, so only a DataType of exactly "bit" is written as 1 or
            // 0; Access columns typed "BIT" go on to DbDataTypeHelper with the rest.
            if (col.DataType=="bit")
            {
                return Convert.ToBoolean(value) ? "1" : "0";
            }
            return DbDataTypeHelper.FormatDataColumnWithQuotMarks(GetType(), col.DataType, value);
        }

        /// <summary>
        /// 复制一个新的数据库连接
        /// </summary>
        /// <returns></returns>
        public virtual DbServer Copy()
        {
            // Copies through XmlSerializerHelper; Access and Oracle override this and rebuild from
            // their settings instead.
            return XmlSerializerHelper.Copy(this);
        }

        /// <summary>
        /// 更新表属性
        /// </summary>
        /// <param name="table"></param>
        /// <param name="description"></param>
        public virtual void UpdateTableDescription(string table, string description)
        {
        }

        /// <summary>
        /// 检索表
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual Table GetTable(string name)
        {
            return null;
        }

        /// <summary>
        /// 创建表
        /// </summary>
        /// <param name="table"></param>
        public virtual void CreateTable(Table table)
        {
        }

        /// <summary>
        /// 修改表
        /// </summary>
        /// <param name="table"></param>
        public virtual void AlterTable(Table table)
        {
        }

        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="objectType"></param>
        public void DropObject(string objectName, DbObjectType objectType)
        {
            // Unknown has no SQL keyword, so it is rejected before anything runs.
            if (objectType == DbObjectType.Unknown)
            {
                throw new ArgumentException("invalid object type");
            }
            // The enum member name becomes the SQL keyword, e.g. a Table value gives "DROP Table
            // [Orders]"; the name is quoted by the provider's command builder, in brackets where
            // the provider has no quotes of its own.
            DbCommandBuilder builder = dbHelper.DbProvider.CreateCommandBuilder();
            if (string.IsNullOrEmpty(builder.QuotePrefix))
            {
                builder.QuotePrefix = "[";
                builder.QuoteSuffix = "]";
            }
            dbHelper.ExecuteNonQuery(string.Format("DROP {0} {1}", Enum.GetName(typeof (DbObjectType), objectType), builder.QuoteIdentifier(objectName)));
        }
    }

    /// <summary>
    /// 根据提供器工厂类创建数据库的实例
    /// </summary>
    public static class DbServerFactory
    {
        /// <summary>
        /// 根据 .Net 数据提供器类型名创建数据库连接实例
        /// </summary>
        /// <param name="dbProviderName"> </param>
        /// <param name="server"> </param>
        /// <param name="port"> </param>
        /// <param name="windowsAuthentication"> </param>
        /// <param name="userId"> </param>
        /// <param name="password"> </param>
        /// <returns> </returns>
        public static DbServer CreateInstance(string dbProviderName, string server, int port,
                                              bool windowsAuthentication, string userId, string password)
        {
            // Returns null for a provider name not listed here, and for OleDb when server does not
            // end in .mdb.
            switch (dbProviderName)
            {
                case Constants.MsSqlProviderName:
                    if (windowsAuthentication)
                    {
                        // With Windows authentication no user or password is passed.
                        return new MsSql(server, true, null);
                    }
                    return new MsSql(server, userId, password, null);

                case Constants.OracleProviderName:
                    return new Oracle(server, userId, password);

                case Constants.MySqlProviderName:
                    return new MySql(server, port, userId, password, null);

                case Constants.OleDbProviderName:
                    // The extension test ignores case, e.g. D:\Shop.MDB matches; other OleDb
                    // sources fall through to null.
                    if (server.ToLower().EndsWith(".mdb"))
                    {
                        // A null or empty password is passed as string.Empty, so Access adds no
                        // password item.
                        if (string.IsNullOrEmpty(password))
                        {
                            return new Access(server, string.Empty);
                        }
                        return new Access(server, password);
                    }
                    break;
            }
            return null;
        }

        public static DbServer CreateInstance(string providerName,string connectionString)
        {
            // Unlike the other overload, any OleDb connection string becomes Access; the
            // constructor then throws unless its Data Source ends in .mdb.
            switch (providerName)
            {
                case Constants.MsSqlProviderName:
                    return new MsSql(connectionString);
                    
                case Constants.OracleProviderName:
                    return new Oracle(connectionString);

                case Constants.MySqlProviderName:
                    return new MySql(connectionString);

                case Constants.OleDbProviderName:
                    return new Access(connectionString);
            }
            return null;
        }
    }
}
