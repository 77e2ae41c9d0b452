/*
 * Reads the schema of a MySQL server through the INFORMATION_SCHEMA views, the mysql.proc table
 * and SHOW statements, and turns the rows into Table, Column, View and ProgramScript objects. The
 * constructors that take connection details call Init, which builds a connection string and a
 * DbHelper, then loads the database list and the server version. Most queries are written into the
 * shared sql field and then run through dbHelper, so each query string is built just before it is
 * executed. The selected database lives both in currentDb and in the connection string, and
 * ChangeDB keeps the two in step and rebuilds dbHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiveZa.Data;
using MiveZa.DbObjects;
using System.Text.RegularExpressions;
using System.Data;
using MySql.Data.MySqlClient;
using System.Data.Common;
using MiveZa.Extensions;

namespace MiveZa.DbProducts
{
    /// <summary>
    /// MySql server.
    /// </summary>
    [System.Serializable]
    public class MySql : DbServer
    {
        const string DefaultDb = "mysql";

        /// <summary>
        /// Initializes a new instance of the <see cref="MiveZa.DbProducts.MySql"/> class.
        /// </summary>
        public MySql()
        {
            // Only the flag is set here; nothing is connected or loaded, unlike the other two
            // constructors, which call Init.
            supportInnerDb = true;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MiveZa.DbProducts.MySql"/> class.
        /// </summary>
        /// <param name="server">Server.</param>
        /// <param name="port">Port.</param>
        /// <param name="userId">User identifier.</param>
        /// <param name="userPassword">User password.</param>
        /// <param name="db">Db.</param>
        public MySql(string server, int port, string userId, string userPassword, string db)
            : base(server, port, userId, userPassword)
        {
            // currentDb must be set before Init, because BuildConnectionString adds it as the
            // Database item of the string it builds.
            this.supportInnerDb = true;
            this.currentDb = db;
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MiveZa.DbProducts.MySql"/> class.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        public MySql(string connectionString)
            : base(connectionString)
        {
            // The database comes from the database item of the given string, matched without
            // regard to case; an empty value means no database is selected.
            currentDb = Utility.GetItemValueFromConnectionString(connectionString, "database");
            Init();
        }

        /// <summary>
        /// Every read opens a new connection from the provider's factory; the caller owns it and
        /// must close or dispose it, as GetVersion and the using blocks below do.
        /// </summary>
        MySqlConnection DbConn
        {
            get
            {
                var conn = dbHelper.DbProvider.CreateConnection();
                conn.ConnectionString = this.connectionString;
                conn.Open();
                return conn as MySqlConnection;
            }
        }

        #region private method

        private void Init()
        {
            // BuildDbHelper comes first: it fills connectionString when it is empty and creates
            // dbHelper, which GetVersion needs through DbConn.
            BuildDbHelper();
            GetDatabases();
            GetVersion();
        }

        private void BuildConnectionString()
        {
            // The port item is added only for a nonzero, non-default port, and the Database item
            // only when currentDb is set. For server h, port 3307, user u, password p and database
            // d the result is server=h;port=3307;user id=u;password=p;Database=d.
            this.connectionString = string.Format("server={0};{4}user id={1};password={2};{3}",
                this.Server, this.UserId, this.Password,
                !string.IsNullOrEmpty(currentDb) ? string.Format("Database={0}", currentDb) : "",
                this.Port != 0 && this.Port != Constants.MY_SQL_PORT ? string.Format("port={0};", this.Port) : ""
                );
        }
        /// <summary>
        /// Builders the db helper.
        /// </summary>
        private void BuildDbHelper()
        {
            // A connection string already present is kept as it is; one is built from the fields
            // only when none exists.
            if (string.IsNullOrEmpty(connectionString))
            {
                this.BuildConnectionString();
            }
            this.ProviderName = "MySql.Data.MySqlClient";
            this.dbHelper = new DbHelper(this.ProviderName, this.connectionString);
        }

        /// <summary>
        /// 取得ＤＢ版本
        /// </summary>
        void GetVersion()
        {
            // The version is read from an open connection, so it needs a reachable server; the
            // connection is closed right after.
            var conn = DbConn;
            this.Version = conn.ServerVersion;
            conn.Close();
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string.
        /// </summary>
        private static string EscapeValue(string value)
        {
            // Backslashes and single quotes are both doubled, so O'Re\x becomes O''Re\\x; null
            // stays null, which string.Format writes as empty text.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion
        #region override method

        /// <summary>
        /// 取得数据库列表
        /// </summary>
        public override void GetDatabases()
        {
            // GetArrayFromSQL takes no argument, so the statement is handed over through the
            // shared sql field.
            sql = @"SHOW DATABASES";
            InnerDBs = GetArrayFromSQL().ToArray();
        }
        /// <summary>
        /// Changs the DB.
        /// </summary>
        public override void ChangeDB(string db)
        {
            // With no connection string yet, one is built from the fields using the new database.
            if(string.IsNullOrEmpty(this.connectionString))
            {
                this.currentDb = db;
                this.BuildConnectionString();
            }
            else
            {
                // For the same name, ignoring case, the method returns early, so currentDb, the
                // connection string and dbHelper stay untouched.
                if(string.Compare(this.currentDb,db,true)==0)
                {
                    return;
                }
                this.currentDb = db;
                // An existing Database item is swapped in place, so server=h;Database=a becomes
                // server=h;Database=b;. Without one, trailing semicolons are trimmed before
                // ;Database=b; is appended, so server=h;user id=u; becomes server=h;user
                // id=u;Database=b;.
                if (Regex.IsMatch(this.connectionString, @"Database=[^;]*;?", RegexOptions.IgnoreCase))
                {
                    this.connectionString = Regex.Replace(this.connectionString, @"Database=[^;]*;?", string.Format("Database={0};", db),
                     RegexOptions.IgnoreCase | RegexOptions.Multiline);
                }
                else
                {
                    this.connectionString = this.connectionString.TrimEnd(';') + string.Format(";Database={0};", db);
                }
            }
            // dbHelper is created from the connection string, so a new one is made here for later
            // queries to use the new database.
            this.ProviderName = "MySql.Data.MySqlClient";
            this.dbHelper = new DbHelper(this.ProviderName, this.connectionString);
        }
        /// <summary>
        /// 取得指定数据库中的数据表
        /// </summary>
        public override List<Table> GetTables(TableItemOptions options)
        {
            var tables = new List<Table>();
            // One query returns a row per column, with its table's name and comment in front,
            // ordered by table and then by column position, so the rows of each table are
            // adjacent.
            sql = string.Format(@"SELECT t.table_name,t.table_comment,c.*
 FROM INFORMATION_SCHEMA.TABLES  t
 JOIN information_schema.columns c ON t.TABLE_SCHEMA=c.TABLE_SCHEMA AND t.table_name=c.table_name
WHERE t.TABLE_SCHEMA = '{0}' AND t.TABLE_TYPE = 'BASE TABLE' 
ORDER BY  t.TABLE_NAME,c.ordinal_position", EscapeValue(currentDb));
            var sourceDs = dbHelper.ExecuteDataSet(sql);
            var sourceData = sourceDs.Tables[0];
            var tableName = string.Empty;
            // tableName holds the last table seen: only the first row of each table makes a Table,
            // and the later rows of that table are skipped.
            foreach (DataRow row in sourceData.Rows)
            {
                //重复的则不加入
                if (row[0].ToString() != tableName)
                {
                    tableName = row[0].ToString();
                    var table = new Table();
                    table.Name = tableName;
                    table.Description = row[1].ToString();
                    //这是MySQL的BUG 描述字段读出来是类似
                    //Innodb free...... 的东西 暂时认为是bug
                    if (table.Description.StartsWith("InnoDB free"))
                    {
                        // A comment made only of the InnoDB note becomes empty; otherwise the else
                        // branch keeps the text before the note, so orders; InnoDB free: 4096 kB
                        // becomes orders.
                        table.Description = string.Empty;
                    }
                    else
                    {
                        //删除描述末尾的 actual; InnoDB free: xxx kB
                        table.Description = Regex.Replace(table.Description, @"; InnoDB free:.*?$", "");
                    }
                    // Only the Column bit is read here; with None, ForeignKey or Index alone,
                    // Columns is not assigned.
                    if ((options & TableItemOptions.Column) > 0)
                    {
                        var cols = new List<Column>();
                        // Columns are picked from the same DataTable by a filter expression, and a
                        // quote in the table name is doubled so the expression stays valid.
                        var colsRows = sourceData.Select(string.Format("table_Name='{0}'", tableName.Replace("'", "''")));
                        foreach (DataRow colsRow in colsRows)
                        {
                            var column = new Column();
                            column.No = Convert.ToInt32(colsRow["ordinal_position"]);
                            column.Name = colsRow["column_name"].ToString();
                            column.DataType = colsRow["data_type"].ToString();
                            column.ColumnType = colsRow["column_type"].ToString();
                            // This must follow the ColumnType assignment, since the length is
                            // parsed from it.
                            GetColumnLength(column);
                            // Precision and scale are DBNull for non-numeric columns, so they are
                            // set only when present.
                            if (colsRow["numeric_precision"] != DBNull.Value)
                            {
                                column.Precision = Convert.ToInt32(colsRow["numeric_precision"]);
                            }
                            if (colsRow["numeric_scale"] != DBNull.Value)
                            {
                                column.Scale = Convert.ToInt32(colsRow["numeric_scale"]);
                            }
                            column.DefaultValue = colsRow["column_Default"].ToString();
                            // These flags come from exact text: column_key PRI marks a primary
                            // key, extra equal to auto_increment marks an identity column, and
                            // is_nullable YES marks a nullable one.
                            column.IsPrimaryKey = colsRow["column_Key"].ToString() == "PRI";
                            column.AutoIncrement = colsRow["Extra"].ToString() == "auto_increment";
                            column.Nullable = colsRow["Is_Nullable"].ToString() == "YES";
                            column.Description = colsRow["column_comment"].ToString();
                            cols.Add(column);
                        }
                        table.Columns = cols;
                    }
                    tables.Add(table);
                }
            }
            return tables;
        }

        /// <summary>
        /// Gets the column length.
        /// </summary>
        /// <param name="col">col.</param>
        static void GetColumnLength(Column col)
        {
            // A length is taken only from a single number in parentheses: varchar(255) gives 255
            // and int(11) unsigned gives 11, while decimal(10,2) or enum('a','b') contain a comma
            // and leave Length unchanged.
            if(col.ColumnType.Contains("(") && !col.ColumnType.Contains(","))
            {
                int len;
                // When no digits follow, as in enum('a'), TryParse fails and Length is set to 0.
                int.TryParse(Regex.Match(col.ColumnType, @"\d+").Value, out len);
                col.Length = len;
            }
        }

        /// <summary>
        /// 取得指定表中的列
        /// </summary>
        public override List<Column> GetColumns(string table)
        {
            List<Column> cols = new List<Column>();
            // The column mapping is the same as in GetTables, but rows are read one by one for a
            // single table, and both names pass through EscapeValue.
            sql = string.Format(@"select * FROM information_schema.columns where 
table_schema='{0}' and table_name='{1}'", EscapeValue(currentDb), EscapeValue(table));
            // The reader is disposed when the loop ends; columns come in whatever order the server
            // returns, as this query has no ORDER BY.
            using (DbDataReader dr = dbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    Column column = new Column();
                    column.No =Convert.ToInt32(dr["ordinal_position"]);
                    column.Name = dr["column_name"].ToString();
                    column.DataType = dr["data_type"].ToString();
                    column.ColumnType = dr["column_type"].ToString();
                    GetColumnLength(column);
                    if (dr["numeric_precision"] != DBNull.Value)
                    {
                        column.Precision = Convert.ToInt32(dr["numeric_precision"]);
                    }
                    if (dr["numeric_scale"] != DBNull.Value)
                    {
                        column.Scale = Convert.ToInt32(dr["numeric_scale"]);
                    }
                    column.DefaultValue = dr["column_Default"].ToString();
                    column.IsPrimaryKey = dr["column_Key"].ToString() == "PRI";
                    column.AutoIncrement = dr["Extra"].ToString() == "auto_increment";
                    column.Nullable = dr["Is_Nullable"].ToString() == "YES";
                    column.Description = dr["column_comment"].ToString();
                    cols.Add(column);
                }
            }
            return cols;
        }
        /// <summary>
        /// 取得指定数据库中的视图
        /// </summary>
        public override List<View> GetViews()
        {
            var views = new List<View>();
            // Views are the TABLES rows of type VIEW in the current database, and only their names
            // are read.
            sql = string.Format(@"SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES 
WHERE TABLE_SCHEMA = '{0}' AND TABLE_TYPE = 'VIEW' ORDER BY  TABLE_NAME", EscapeValue(currentDb));

            using (var dr = dbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    var view = new View();
                    view.Name = dr[0].ToString();
                    views.Add(view);
                }
            }
            return views;
        }

        /// <summary>
        /// 取得指定数据库中的存储过程
        /// </summary>
        public override List<ProgramScript> GetProcedures()
        {
            var procedures = new List<ProgramScript>();
            // Stored procedures are read from the mysql.proc system table, whose param_list column
            // is cast to a byte array below.
            sql = string.Format("SELECT name,param_list FROM mysql.proc where db='{0}' and type='PROCEDURE'", EscapeValue(currentDb));

            using (var dr = dbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    var proc = new ProgramScript();
                    proc.Name = dr[0].ToString();
                    proc.Parameters = resolveSpParameterArray((byte[])dr[1]);
                    procedures.Add(proc);
                }
            }
            return procedures;
        }


        /// <summary>
        /// Resolves the sp parameter array.
        /// </summary>
        /// <returns>The sp parameter array.</returns>
        /// <param name="bytes">Bytes.</param>
        private static List<SpParameter> resolveSpParameterArray(byte[] bytes)
        {
            var spParas = System.Text.Encoding.UTF8.GetString(bytes);
            // A procedure without parameters gives null here, while resolveUdfParameterArray gives
            // an empty list for the same case.
            if(string.IsNullOrWhiteSpace(spParas))
            {
                return null;
            }
            var parameters = new List<SpParameter>();
            spParas = spParas.Trim().Replace("\r", "").Replace("\n", "");
            // The split is on commas not followed by a closing parenthesis before any opening one,
            // so IN a INT, OUT b DECIMAL(10,2) gives two parts and the comma inside DECIMAL(10,2)
            // is kept.
            var paras = Regex.Split(spParas, @",(?![^(]*\))");
            foreach (string para in paras)
            {
                // Each part is split into tokens for direction, name and type; x INT has no
                // direction, so it is split again as in x INT, giving in, x, INT.
                var items = Regex.Split(para.Trim(), @"\s+");
                // A parameter written without a direction is an IN parameter.
                if (!Regex.IsMatch(items[0], "^(in|out|inout)$", RegexOptions.IgnoreCase)) items = Regex.Split("in " + para.Trim(), @"\s+");
                var p = new SpParameter();
                p.Name = items[1];
                var direction = items[0].ToLower();
                // in maps to Input, out to Output, and any other word, which can only be inout
                // here, to InputOutput.
                p.Direction = direction == "in" ? System.Data.ParameterDirection.Input :
                    direction == "out" ? System.Data.ParameterDirection.Output : System.Data.ParameterDirection.InputOutput;
                // Only the first token of the type is kept, so VARCHAR(20) CHARSET utf8 gives
                // VARCHAR(20).
                p.DataType = items[2];
                parameters.Add(p);
            }
            return parameters;
        }

        /// <summary>
        /// Resolves the udf parameter array.
        /// </summary>
        /// <returns>The udf parameter array.</returns>
        /// <param name="bytes">Bytes.</param>
        private static List<SpParameter> resolveUdfParameterArray(byte[] bytes)
        {
            // Function parameters carry no direction word, so each part is a name and then a type,
            // and every parameter is Input.
            var parameters = new List<SpParameter>();
             
            var strPara = System.Text.Encoding.UTF8.GetString(bytes);
            var strparas=strPara.Trim().Replace("\r","").Replace("\n","");
            if (strparas.Length == 0)
            {
                return parameters;
            }
            // The same split as for procedures keeps commas inside a type such as DECIMAL(10,2).
            var paras = Regex.Split(strparas, @",(?![^(]*\))");
            foreach (string para in paras)
            {
                var items = Regex.Split(para.Trim(), @"\s+");
                var p = new SpParameter();
                p.Name = items[0];
                p.Direction= ParameterDirection.Input;
                p.DataType = items[1];
                parameters.Add(p);
            }
            return parameters;
        }

        /// <summary>
        /// 取得指定数据库中的UDF
        /// </summary>
        public override List<ProgramScript> GetFunctions()
        {
            var functions = new List<ProgramScript>();
            // The returns column holds the function's return type as bytes, which are decoded as
            // UTF-8 below.
            sql = string.Format("SELECT name,param_list,returns FROM mysql.proc where db='{0}' and type='FUNCTION'", EscapeValue(currentDb));

            using (var dr = dbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    var function = new ProgramScript();
                    function.Name = dr[0].ToString();
                    function.Parameters = resolveUdfParameterArray((byte[])dr[1]);
                    function.ReturnType = System.Text.Encoding.UTF8.GetString((byte[])dr[2]);
                   
                    functions.Add(function);
                }
            }
            return functions;
        }
        /// <summary>
        /// 解析MySQL的存储过程
        /// </summary>
        public MySqlParameter[] GetMySqlParameters(string spName, bool includeReturnValue)
        {
            using (MySqlConnection conn = this.DbConn)
            {
                MySqlCommand cmd = conn.CreateCommand();
                cmd.CommandText = spName;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // DeriveParameters asks the server for the routine's parameter list, so it needs
                // the open connection that DbConn gives.
                MySqlCommandBuilder.DeriveParameters(cmd);
                // Only a function has a return value, and it comes first.
                if (!includeReturnValue && cmd.Parameters.Count > 0 && cmd.Parameters[0].Direction == ParameterDirection.ReturnValue)
                {
                    cmd.Parameters.RemoveAt(0);
                }
                // The parameters are copied into an array, which is returned after the using block
                // disposes the connection.
                MySqlParameter[] discoveredParameters = new MySqlParameter[cmd.Parameters.Count];
                cmd.Parameters.CopyTo(discoveredParameters, 0);

                // Init the parameters with a DBNull value
                foreach (MySqlParameter discoveredParameter in discoveredParameters)
                {
                    discoveredParameter.Value = DBNull.Value;
                }
                return discoveredParameters;
            }
        }
        /// <summary>
        /// Formats the db object with quot.
        /// </summary>
        public override string FormatDbObjectWithQuot(string objectName)
        {
            //MySql数据库对象只有出现 空格 时才用..(反引号)将对象括起来
            if (objectName.Contains(" "))
            {
                // Only names containing a space are wrapped in backticks: order items becomes
                // `order items`, while user is returned bare.
                return string.Format("`{0}`", objectName);
            }
            else
            {
                return objectName;
            }
        }

        /// <summary>
        /// 拷贝.
        /// </summary>
        /// <returns>The copy.</returns>
        public override DbServer Copy()
        {
            // The copy's connection string is rebuilt from Server, Port, UserId, Password and
            // currentDb, so other items of a custom string are not carried over; this constructor
            // also connects and loads the database list and version.
            var server = new MySql(Server, Port, UserId, Password, currentDb);
            // A fresh dbHelper is made from the connection string that the constructor built.
            server.BuildDbHelper();
            return server;
        }
        /// <summary>
        /// Writes the table's comment.
        /// </summary>
        public override void UpdateTableDescription(string table, string description)
        {
            using (var conn = DbConn)
            {
                var cmd = conn.CreateCommand();
                // The table name is quoted with backticks, with inner backticks doubled, so a`b
                // becomes `a``b`; the comment text is sent as a parameter rather than placed in
                // the statement.
                cmd.CommandText = string.Format("ALTER TABLE `{0}` COMMENT = @description", table.Replace("`", "``"));
                cmd.Parameters.AddWithValue("@description", description);
                cmd.ExecuteNonQuery();
            }
        }
        #endregion

        /// <summary>
        /// Gets the object script.
        /// </summary>
        /// <returns>The object script.</returns>
        /// <param name="objectName">Object name.</param>
        public override string GetObjectScript(string objectName, DbObjectType objectType)
        {
            // The enum name becomes the SHOW CREATE keyword, as in show create Table `orders`, and
            // the statement waits in the shared sql field for the readers below.
            sql = string.Format("show create {0} `{1}`", Enum.GetName(typeof(DbObjectType), objectType), objectName.Replace("`", "``"));
            // SHOW CREATE TABLE and VIEW put the statement in the second result column, while SHOW
            // CREATE PROCEDURE and FUNCTION put it in the third, so each case has its own reader.
            if (objectType == DbObjectType.Table || objectType == DbObjectType.View)
            {
                return getTableScript();
            }
            else
            {
                return this.getProgramScript();
            }
        }

        private string getTableScript()
        {
            string script = string.Empty;
            // This runs whatever is in sql, so GetObjectScript must set it first; with no row the
            // result is empty.
            using (var dr = dbHelper.ExecuteReader(sql))
            {
                if (dr.Read())
                {
                   script= dr[1].ToString();
                }
            }
            return script;
        }

        private string getProgramScript()
        {
            string script = string.Empty;
            // This reads the third column, where SHOW CREATE for routines puts the statement; with
            // no row the result is empty.
            using (var dr = dbHelper.ExecuteReader(sql))
            {
                if (dr.Read())
                {
                    script = dr[2].ToString();
                }
            }
            return script;
        }
    }
}
