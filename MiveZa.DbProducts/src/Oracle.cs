/*
 * Reads the schema of an Oracle account through System.Data.OracleClient (tables, columns, views,
 * procedures and primary keys) by SQL against the data dictionary, with names inserted as quoted
 * literals. Each constructor that takes settings runs Init, which builds the DbHelper and queries
 * the version at once, so the server must be reachable during construction. Tables, views and
 * procedures are limited to the owner given by UserId in upper case. GetTables calls GetColumns
 * for each table, and GetColumns calls GetPrimaryKeys. Every query is staged in the shared sql
 * field right before it runs.
 */
using System.Collections.Generic;
using MiveZa.Data;
using MiveZa.DbObjects;
using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;

namespace MiveZa.DbProducts
{
    /// <summary>
    /// Oracle 数据库服务端，使用 .Net 2.0 的数据提供者
    /// </summary>
    [Serializable]
    public class Oracle : DbServer
    {
        #region 构造函数

        public Oracle()
        {
        }

        public Oracle(string server, string userId, string userPassword)
            : base(server, userId, userPassword)
        {
            Init();
        }

        public Oracle(string connectionString)
            : base(connectionString)
        {
            // The three items are parsed out so that the owner filters and Copy have UserId and
            // Password; the connection string itself is kept as given.
            Server = Utility.GetItemValueFromConnectionString(connectionString, "Data Source");
            UserId = Utility.GetItemValueFromConnectionString(connectionString, "User Id");
            Password = Utility.GetItemValueFromConnectionString(connectionString, "Password");
            Init();
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Opens a new connection on each read, which the caller must dispose; dbHelper must
        /// already be built, since nothing here builds it.
        /// </summary>
        private OracleConnection DbConn
        {
            get
            {
                DbConnection conn = dbHelper.DbProvider.CreateConnection();
                conn.ConnectionString = connectionString;
                conn.Open();
                return conn as OracleConnection;
            }
        }

        private void Init()
        {
            // Only identity support is switched off; views, procedures and functions keep the base
            // default of true.
            supportIdentity = false;
            // The helper must exist before GetVersion, which runs its query through it.
            BuildDbHelper();
            GetVersion();
            //默认模型
            InnerDBs = new[] {"default"};
        }

        /// <summary>
        /// 生成数据引擎
        /// </summary>
        private void BuildDbHelper()
        {
            // A connection string that was already given is kept; only an empty one is composed
            // from the settings.
            if (string.IsNullOrEmpty(connectionString))
            {
                BuildConnectionString();
            }
            ProviderName = Constants.OracleProviderName;
            dbHelper = new DbHelper(ProviderName, connectionString);
        }

        private void BuildConnectionString()
        {
            // With Windows authentication no user or password enters the string; otherwise Server
            // orcl, UserId app and Password pw give "Data Source=orcl;User Id=app;Password=pw;".
            if (WindowsAuthentication)
            {
                connectionString = string.Format("Server={0};Integrated Security=SSPI;", Server);
            }
            else
            {
                connectionString = string.Format("Data Source={0};User Id={1};Password={2};", Server,
                                                 UserId, Password);
            }
        }

        //取数据库版本
        private void GetVersion()
        {
            // Keeps only component rows whose PRODUCT begins with 'Oracle'; ExecuteScalar takes
            // the version from the first of them.
            sql =
                "Select   version   FROM   Product_component_version   Where   SUBSTR(PRODUCT,1,6)='Oracle' ";
            Version = dbHelper.ExecuteScalar(sql).ToString();
        }

        private static string EscapeLiteral(string value)
        {
            // Doubles each single quote so a value can sit inside a '...' literal, e.g. O'Neil
            // becomes O''Neil; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region 实现父类方法

        /// <summary>
        /// A server read back from the registry file has no helper until its schema is chosen.
        /// </summary>
        public override void ChangeDB(string db)
        {
            if (dbHelper == null)
            {
                BuildDbHelper();
            }
        }

        /// <summary>
        /// 取表信息
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public override List<Table> GetTables(TableItemOptions options)
        {
            var list = new List<Table>();
            // UserId is upper-cased to match OWNER, e.g. app gives APP; a null UserId throws here.
            sql = string.Format("select  table_name   from    ALL_TABLES   where OWNER='{0}' ",
                                EscapeLiteral(UserId.ToUpper()));
            using (IDataReader reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    var t = new Table();
                    t.Name = reader[0].ToString();
                    // Columns load only on request, with further queries for each table while this
                    // reader is still open.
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
        /// 取表使用的列信息
        /// </summary>
        /// <param name="table"> 表名 </param>
        /// <returns> </returns>
        public override List<Column> GetColumns(string table)
        {
            // Joins each column of the current user's table with its comment; the table name is
            // upper-cased, as in GetPrimaryKeys.
            sql =
                @"select A.column_name,A.data_type ,A.data_length , 
A.data_precision, A.Data_Scale , 
A.nullable,A.Data_default , 
B.comments  from user_tab_columns A,user_col_comments B 
where a.COLUMN_NAME=b.column_name and A.Table_Name = B.Table_Name and 
A.Table_Name='{0}' ";
            sql = string.Format(sql, EscapeLiteral(table.ToUpper()));
            // Keys are read before the reader opens, and each column is checked against them by
            // IsColumnAKey.
            List<Key> keys = GetPrimaryKeys(table);
            var list = new List<Column>();
            using (IDataReader dr = dbHelper.ExecuteReader(sql))
            {
                // No counts from 1 in the order the rows come back.
                int no = 1;
                while (dr.Read())
                {
                    var col = new Column();
                    col.No = no;
                    col.Name = dr["COLUMN_NAME"].ToString();
                    col.DataType = dr["data_type"].ToString();
                    // Precision and scale stay unset when the dictionary holds null for them.
                    if (dr["data_precision"] != null && dr["data_precision"] != DBNull.Value)
                    {
                        col.Precision = Convert.ToInt32(dr["data_precision"]);
                    }
                    if (dr["Data_Scale"] != null && dr["Data_Scale"] != DBNull.Value)
                    {
                        col.Scale = Convert.ToInt32(dr["Data_Scale"]);
                    }
                    col.DefaultValue = dr["Data_default"].ToString();
                    col.IsPrimaryKey = IsColumnAKey(col.Name, keys);
                    // NULLABLE holds 'Y' or 'N'.
                    col.Nullable = dr["NULLABLE"].ToString() == "Y";
                    // Length takes data_length as reported, for every type.
                    col.Length = Convert.ToInt32(dr["data_length"]);
                    col.Description = dr["comments"].ToString();
                    list.Add(col);
                    no++;
                }
            }
            return list;
        }

        /// <summary>
        /// 取视图信息
        /// </summary>
        /// <returns></returns>
        public override List<View> GetViews()
        {
            var list = new List<View>();
            // Uses the same owner filter as GetTables.
            sql = string.Format("select  view_name   from    ALL_VIEWS   where OWNER='{0}' ",
                                EscapeLiteral(UserId.ToUpper()));
            using (IDataReader reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    var v = new View();
                    v.Name = reader[0].ToString();
                    list.Add(v);
                }
            }
            return list;
        }

        public override List<ProgramScript> GetProcedures()
        {
            var list = new List<ProgramScript>();
            // Only rows whose object type is exactly PROCEDURE and whose owner is the upper-cased
            // UserId are listed.
            sql = string.Format(
                " select   OBJECT_NAME   from   all_objects   where   object_type='PROCEDURE' and owner='{0}' ",
                EscapeLiteral(UserId.ToUpper()));
            using (IDataReader reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    var p = new ProgramScript();
                    p.Name = reader[0].ToString();
                    list.Add(p);
                }
            }
            return list;
        }

        /// <summary>
        /// 取表主键信息
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public override List<Key> GetPrimaryKeys(string table)
        {
            var list = new List<Key>();
            // Only the columns of the primary key constraint count; the table name is
            // upper-cased, as in GetColumns.
            sql = string.Format(
                " select   c.COLUMN_NAME  from   user_cons_columns c join user_constraints k on c.constraint_name = k.constraint_name   where   k.constraint_type = 'P' and c.table_name   =   '{0}'  ",
                EscapeLiteral(table.ToUpper()));
            using (IDataReader dr = dbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    var c = new Key();
                    c.ColumnName = dr[0].ToString();
                    list.Add(c);
                }
            }
            return list;
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// Derives the parameters of spName on a connection opened and disposed here and returns
        /// them detached from the command, each with Value set to DBNull for the caller to fill.
        /// </summary>
        public OracleParameter[] GetOracleParameters(string spName, bool includeReturnValue)
        {
            using (OracleConnection conn = DbConn)
            {
                OracleCommand cmd = conn.CreateCommand();
                cmd.CommandText = spName;
                cmd.CommandType = CommandType.StoredProcedure;
                OracleCommandBuilder.DeriveParameters(cmd);

                if (!includeReturnValue && cmd.Parameters.Count > 0 && cmd.Parameters[0].Direction == ParameterDirection.ReturnValue)
                {
                    // DeriveParameters puts a function's return value first, so removing index 0
                    // drops it; a procedure has none, and keeps all its parameters.
                    cmd.Parameters.RemoveAt(0);
                }

                var parms = new OracleParameter[cmd.Parameters.Count];

                cmd.Parameters.CopyTo(parms, 0);
                // The parameters leave this command, so that another one can take them.
                cmd.Parameters.Clear();
                foreach (OracleParameter parm in parms)
                {
                    parm.Value = DBNull.Value;
                }
                return parms;
            }
        }

        #endregion

        #region IDbServer 成员

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns></returns>
        public override DbServer Copy()
        {
            // Constructing the copy runs Init again, which queries the server for its version; the
            // connection string is rebuilt from Server, UserId and Password, so other items of a
            // given string are not carried over.
            var s = new Oracle(Server, UserId, Password);
            // A fresh helper is built from the string that Init already composed.
            s.BuildDbHelper();
            return s;
        }

        #endregion
    }
}
