/*
 * Reads the schema of a Jet .mdb file through OLE DB (tables, columns, primary keys and index
 * entries) and writes table descriptions through DAO. Every constructor that takes settings runs
 * Init. Init builds the DbHelper from a connection string, either given or composed from Server
 * and Password, takes the database name from the file name and reads the engine version. Each
 * schema method opens its own connection through DbConn and disposes it. GetTables calls
 * GetColumns for each table, which calls GetPrimaryKeys and asks ADODB for the auto-increment
 * column. Procedures, views, functions and transactions are flagged as unsupported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using MiveZa.Data;
using MiveZa.DbObjects;

namespace MiveZa.DbProducts
{
    /// <summary>
    /// Access 数据库服务端，使用 .Net 2.0 的数据提供者
    /// </summary>
    [Serializable]
    public class Access : DbServer
    {
        /// <summary>
        /// 默认文件拓展名
        /// </summary>
        public const string DEFAULT_EXT = "mdb";

        /// <summary>
        /// 默认文件对话框过滤字符串
        /// </summary>
        public const string DEFAULT_FILTER = "Access(.mdb)|*.mdb";

        #region 构造函数

        /// <summary>
        /// Builds nothing: dbHelper stays null, and the first use of DbConn runs Init to build it
        /// from the Server and Password set afterwards.
        /// </summary>
        public Access()
        {
        }

        /// <summary>
        /// 使用给定数据文件和密码
        /// </summary>
        /// <param name="server"></param>
        /// <param name="userPassword"></param>
        public Access(string server, string userPassword)
            : base(server, String.Empty, userPassword)
        {
            // Runs after the base constructor has stored Server and Password, which
            // BuildConnectionString reads; Init also opens the file to read its version, so a file
            // that cannot be opened makes construction throw.
            Init();
        }

        public Access(string connectionString)
            : base(connectionString)
        {
            // The base constructor kept the connection string as given, so BuildDbHelper uses it
            // unchanged; Server is still needed by GetDatabases and UpdateTableDescription, e.g. a
            // Data Source item of C:\db\a.mdb becomes Server.
            Server = Utility.GetItemValueFromConnectionString(connectionString, "Data Source");
            Init();
        }

        #endregion

        #region 私有属性和方法

        /// <summary>
        /// Each read creates and opens a new connection that the caller owns and must dispose, as
        /// the using blocks here do; when no helper exists yet, Init builds one first.
        /// </summary>
        private OleDbConnection DbConn
        {
            get
            {
                if (dbHelper==null)
                {
                    Init();
                }
                DbConnection conn = dbHelper.DbProvider.CreateConnection();
                conn.ConnectionString = connectionString;
                conn.Open();
                return conn as OleDbConnection;
            }
        }

        private void Init()
        {
            // Access reports no procedures, views, functions or transactions; supportIdentity
            // keeps the base default of true.
            supportSP = supportView = supportUDF= supportTransaction=false;
            // The helper must exist before GetVersion runs, because DbConn would otherwise call
            // Init again and recurse without end.
            BuildDbHelper();
            // A Server path that does not end in .mdb makes GetDatabases throw, so construction
            // fails for it.
            GetDatabases();
            GetVersion();
        }

        /// <summary>
        /// 生成数据引擎
        /// </summary>
        private void BuildDbHelper()
        {
            // A connection string from the connection-string constructor or an earlier build is
            // kept; only an empty one is composed from Server and Password.
            if (string.IsNullOrEmpty(connectionString))
            {
                BuildConnectionString();
            }
            ProviderName = Constants.OleDbProviderName;
            dbHelper = new DbHelper(ProviderName, connectionString);
        }


        private void BuildConnectionString()
        {
            // Server C:\db\a.mdb and Password pw give "Provider=Microsoft.Jet.OLEDB.4.0;Data
            // Source=C:\db\a.mdb;Jet OLEDB:Database Password=pw"; with no password the string ends
            // after the Data Source item.
            connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};", Server);
            if (!string.IsNullOrEmpty(Password))
            {
                connectionString += "Jet OLEDB:Database Password=" + Password;
            }        
        }

        /// <summary>
        /// 取数据库版本
        /// </summary>
        private void GetVersion()
        {
            using (OleDbConnection conn = DbConn)
            {
                Version = conn.ServerVersion;
                conn.Close();
            }
        }

        #endregion

        #region 实现父类方法

        public override void GetDatabases()
        {
            // Takes the file name after the last backslash or slash and before ".mdb", e.g.
            // "C:\\data\\my shop.mdb" gives "my shop"; with no match Result throws.
            InnerDBs = new[] {Regex.Match(Server, @"([^\\/]+)\.mdb$", RegexOptions.IgnoreCase).Result("$1")};
        }

        /// <summary>
        /// 取表信息
        /// </summary>
        /// <param name="options"> </param>
        /// <returns> </returns>
        public override List<Table> GetTables(TableItemOptions options)
        {
            var list = new List<Table>();
            using (OleDbConnection conn = DbConn)
            {
                // The fourth restriction is the table type; the catalog, schema and name
                // restrictions are left open.
                DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,
                                                        new object[] {null, null, null, "table"});
                foreach (DataRow dr in dt.Rows)
                {
                    var t = new Table();
                    t.Name = dr["TABLE_NAME"].ToString();
                    t.Description = dr["DESCRIPTION"].ToString();
                    // Columns are loaded only when the caller asks for them, and each table then
                    // costs further connections in GetColumns while this one stays open.
                    if ((options & TableItemOptions.Column) != 0)
                    {
                        t.Columns = GetColumns(t.Name);
                    }
                    list.Add(t);
                }
            }
            return list;
        }

        /// <summary>
        /// 更新表说明
        /// </summary>
        /// <param name="table"></param>
        /// <param name="description"></param>
        public override void UpdateTableDescription(string table, string description)
        {
            // Works on the file named by Server through DAO, outside dbHelper and its connection
            // string.
            dao.DBEngine dbEngine = new dao.DBEngineClass();
            // The file is opened with the Jet password, where the database has one.
            dao.Database database = dbEngine.OpenDatabase(Server, null, null, string.IsNullOrEmpty(Password) ? null : ";PWD=" + Password);
            // The table name match is case-sensitive; a name that matches no definition leaves the
            // file unchanged.
            for (int i = 0; i < database.TableDefs.Count; i++)
            {
                if (database.TableDefs[i].Name == table)
                {
                    dao.TableDef t = database.TableDefs[i];
                    int j;
                    // An existing Description property, matched without regard to case, is deleted
                    // first so the new one can be appended under that name; only the first match
                    // is removed.
                    for (j = 0; j < t.Properties.Count; j++)
                    {
                        if (t.Properties[j].Name.ToLower() == "description")
                        {
                            t.Properties.Delete(t.Properties[j].Name);
                            break;
                        }
                    }
                    dao.Property p = t.CreateProperty("Description", dao.DataTypeEnum.dbText, description, false);
                    t.Properties.Append(p);
                    t.Properties.Refresh();
                    break;
                }
            }
            database.Close();
        }

        /// <summary>
        /// 取表主键信息
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public override List<Key> GetPrimaryKeys(string table)
        {
            var list = new List<Key>();
            using (OleDbConnection conn = DbConn)
            {
                // The index schema lists every indexed column, so only the columns of the
                // primary-key index come back as keys.
                DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes,
                                                        new object[] {null, null, table, null});
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows of indexes other than the primary key are skipped, so a table without a
                    // primary key gives an empty list.
                    if (!Convert.ToBoolean(dr["PRIMARY_KEY"])) continue;
                    var c = new Key();
                    c.ColumnName = dr["COLUMN_NAME"].ToString();
                    list.Add(c);
                }
            }
            return list;
        }

        /// <summary>
        /// 格式化数据类型
        /// </summary>
        private static string FormatDataType(string originalType)
        {
            // Maps the DATA_TYPE number of the OLE DB columns schema, passed as text, to a type
            // name; both "130" and "202" give VARCHAR, and any code not listed gives UNKNOWN.
            switch (originalType)
            {
                case "2":
                    return "SMALLINT";
                case "3":
                    return "INTEGER";
                case "4":
                    return "REAL";
                case "5":
                    return "DOUBLE";
                case "6":
                    return "CURRENCY";
                case "7":
                    return "DATETIME";
                case "11":
                    return "BIT";
                case "17":
                    return "BYTE";
                case "72":
                    return "GUID";
                case "128":
                    return "IMAGE";
                case "130":
                    return "VARCHAR";
                case "131":
                    return "NUMERIC";
                case "202":
                    return "VARCHAR";
                default:
                    return "UNKNOWN";
            }
        }

        private string FormatColumnType(Column col)
        {
            // Only VARCHAR carries its length, e.g. VARCHAR with Length 50 gives "VARCHAR(50)";
            // MEMO, INTEGER and the rest stay bare.
            if (col.DataType == "VARCHAR")
            {
                return string.Format("{0}({1})", col.DataType, col.Length);
            }
            return col.DataType;
        }

        /// <summary>
        /// 取表使用的列信息
        /// </summary>
        /// <param name="table"> 表名 </param>
        /// <returns> </returns>
        public override List<Column> GetColumns(string table)
        {
            var list = new List<Column>();
            // Keys are read first, on their own connection, and matched to column names without
            // regard to case by IsColumnAKey.
            List<Key> keys = GetPrimaryKeys(table);
            using (OleDbConnection conn = DbConn)
            {
                DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns,
                                                        new object[] {null, null, table, null});
                DataView dv = dt.DefaultView;
                // Sorting by ordinal position keeps list in table order, which No reflects and
                // which the auto-increment index below relies on.
                dv.Sort = "ORDINAL_POSITION asc";
                for (int i = 0; i < dv.Count; i++)
                {
                    var col = new Column();
                    col.Name = dv[i]["COLUMN_NAME"].ToString();
                    col.DataType = dv[i]["DATA_TYPE"].ToString();
                    col.DataType = FormatDataType(col.DataType);
                    // A null maximum length, as for numeric types, becomes 0.
                    col.Length = dv[i]["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value
                                     ? Convert.ToInt32(dv[i]["CHARACTER_MAXIMUM_LENGTH"])
                                     : 0;
                    // A text column reported with maximum length 0 is treated as MEMO: DATA_TYPE
                    // "130" with length 0 ends as MEMO, with length 255 as VARCHAR(255).
                    if (col.DataType == "VARCHAR" && Convert.ToInt32(dv[i]["CHARACTER_MAXIMUM_LENGTH"]) == 0)
                    {
                        col.DataType = "MEMO";
                    }
                    col.ColumnType = FormatColumnType(col);
                    col.DefaultValue = dv[i]["COLUMN_DEFAULT"].ToString();
                    col.Description = dv[i]["DESCRIPTION"].ToString();
                    col.No = Convert.ToInt32(dv[i]["ORDINAL_POSITION"]);
                    col.IsPrimaryKey = IsColumnAKey(col.Name, keys);
                    list.Add(col);
                }

                // The index counts fields of a select * recordset and is used as a position in
                // list; only the first auto-increment column found is marked, and both its
                // DataType and ColumnType become COUNTER, replacing e.g. INTEGER.
                int colIndex = GetAutoIncColumnIndex(table);
                if (colIndex>-1)
                {
                    list[colIndex].AutoIncrement = true;
                    list[colIndex].DataType = list[colIndex].ColumnType = "COUNTER";
                }
            }
            return list;
        }


        /// <summary>
        /// Opens the table through ADODB with the stored connection string and returns the position
        /// of the first field whose third property value is true, or -1 when there is none; a value
        /// that is not a bool makes the cast throw.
        /// </summary>
        private int GetAutoIncColumnIndex(string table)
        {
            ADODB.Recordset rs = new ADODB.RecordsetClass();
            // The table name is put in brackets, so names with spaces or reserved words work; rs
            // is closed on every way out, and its connection with it.
            rs.Open("select * from [" + table.Replace("]", "]]") + "]", connectionString, ADODB.CursorTypeEnum.adOpenStatic,
                    ADODB.LockTypeEnum.adLockOptimistic, -1);
            try
            {
                for (int i = 0; i < rs.Fields.Count; i++)
                {
                    if ((bool)rs.Fields[i].Properties[2].Value)
                    {
                        return i;
                    }
                }
                return -1;
            }
            finally
            {
                rs.Close();
            }
        }
        /// <summary>
        /// 取表索引信息
        /// </summary>
        /// <param name="table"> </param>
        /// <returns> </returns>
        public override List<Index> GetIndex(string table)
        {
            var list = new List<Index>();
            using (OleDbConnection conn = DbConn)
            {
                DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, new object[] {null, null, table, null});
                foreach (DataRow dr in dt.Rows)
                {
                    var c = new Index();
                    c.Name = dr["COLUMN_NAME"].ToString();
                    list.Add(c);
                }
            }
            return list;
        }

        #endregion

        /// <summary>
        /// Derives the parameters of the stored query or procedure named spName from the provider,
        /// on a connection opened and disposed here; the copies come back with Value set to DBNull,
        /// ready for the caller to fill.
        /// </summary>
        public OleDbParameter[] GetOleDbParameters(string spName, bool includeReturnValue)
        {
            using (OleDbConnection conn = DbConn)
            {
                var cmd = conn.CreateCommand();
                cmd.CommandText = spName;
                cmd.CommandType = CommandType.StoredProcedure;
                OleDbCommandBuilder.DeriveParameters(cmd);

                // Only a return value in the first slot is dropped, and only when the caller does
                // not want it.
                if (!includeReturnValue && cmd.Parameters.Count > 0 && cmd.Parameters[0].Direction == ParameterDirection.ReturnValue)
                {
                    cmd.Parameters.RemoveAt(0);
                }

                var  parms = new OleDbParameter[cmd.Parameters.Count];

                cmd.Parameters.CopyTo(parms, 0);
                // The parameters leave this command, so that another one can take them.
                cmd.Parameters.Clear();
                foreach (OleDbParameter parm in parms)
                {
                    parm.Value = DBNull.Value;
                }
                return parms;
            }
        }

        #region IDbServer 成员

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns></returns>
        public override DbServer Copy()
        {
            // The copy is rebuilt from Server and Password, so its constructor runs Init and opens
            // the file again; other items of a connection string given to the other constructor
            // are not carried over.
            var a = new Access(Server, Password);
            // BuildDbHelper keeps the connection string that Init composed and gives the copy a
            // fresh helper of its own.
            a.BuildDbHelper();
            return a;
        }

        #endregion
    }
}
