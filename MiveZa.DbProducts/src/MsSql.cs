/*
 * Reads and changes SQL Server schema metadata for a DbServer. It either builds a connection
 * string from server and login parts or takes a given one, then lists databases, tables, columns,
 * keys, views, procedures and functions by querying system catalog views. It creates tables and
 * edits descriptions by sending generated T-SQL. Construction runs in a fixed order: connection
 * string and DbHelper first, then the server version, which later picks between the catalog
 * queries for older and newer servers, then the database list. Most methods write their query into
 * the shared sql field, format names into it after doubling single quotes, and map the rows
 * returned through dbHelper into DbObjects types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using MiveZa.Data;
using MiveZa.DbObjects;
using Constraint = MiveZa.DbObjects.Constraint;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace MiveZa.DbProducts
{
    /// <summary>
    /// SQL Server implementation of DbServer; every constructor sets supportInnerDb, and all but
    /// the parameterless one also connect at once to read the version and database list.
    /// </summary>
    [Serializable]
    public class MsSql : DbServer
    {
        #region private variables

        /// <summary>
        /// One row per column of the user table named by {0}, in colorder. isPK is 1 when the
        /// column is a key column of an index whose name matches a PK object on the table. colLen
        /// is syscolumns.length, which is in bytes. Descriptions come from sysproperties;
        /// GetColumns picks this text when IsVersion2005 is false.
        /// </summary>
        private const string GetColumnSql =
            @"SELECT  
	    colOrder   = a.colorder,
	    colName     = a.name,
	    isIdentity       =  COLUMNPROPERTY( a.id,a.name,'IsIdentity') ,
	    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in (
	                     SELECT name FROM sysindexes WHERE indid in(
	                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,
	    typeName       = b.name,
	    colLen = a.length,
	    prec       = COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	    sca   = isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	    nullable     = case when a.isnullable=1 then 1 else 0 end,
	    defvalue     = isnull(e.text,''),
	    colDesp   = isnull(g.[value],'')
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name='{0}'
	left join     syscomments e 
	on     a.cdefault=e.id
		left join     sysproperties g 
	on    a.id=g.id and a.colid=g.smallid  and g.name='MS_Description'
	order by   a.colorder
";

        /// <summary>
        /// Same columns as GetColumnSql, but the description is joined from sys.extended_properties
        /// on major_id and minor_id; chosen when IsVersion2005 is true.
        /// </summary>
        private const string GetColumnSql2005 =
            @"SELECT  
	    colOrder   = a.colorder,
	    colName     = a.name,
	    isIdentity       =  COLUMNPROPERTY( a.id,a.name,'IsIdentity') ,
	    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in (
	                     SELECT name FROM sysindexes WHERE indid in(
	                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,
	    typeName       = b.name,
	    colLen = a.length,
	    prec       = COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	    sca   = isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	    nullable     = case when a.isnullable=1 then 1 else 0 end,
	    defvalue     = isnull(e.text,''),
	    colDesp   = isnull(g.[value],'')
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name='{0}'
	left join     syscomments e 
	on     a.cdefault=e.id
	left join     sys.extended_properties g 
	on    a.id=g.major_id and a.colid=g.minor_id  and g.name='MS_Description'
	order by   a.colorder
";

        /// <summary>
        /// One row per key column of each constraint of type K on table {0}, ordered by constraint
        /// name and key position. A two-column key therefore yields two rows with the same name.
        /// </summary>
        private const string GetPkSql = @"
 SELECT a.NAME,c.name
  FROM sysobjects  a
 JOIN sysobjects b ON a.parent_obj=b.id
 JOIN sysindexes i ON i.id=b.id AND i.name=a.name
 JOIN sysindexkeys k ON k.id=i.id AND k.indid=i.indid
 JOIN syscolumns c ON c.id=k.id AND c.colid=k.colid
 WHERE a.TYPE='K' AND b.NAME='{0}'
 ORDER by a.name,k.keyno
";

        /// <summary>
        /// Columns of every user table at once, skipping dtproperties and names starting with sys
        /// or Msmerge_. The table description is the property with smallid 0. Ordering by table
        /// name first keeps each table's rows consecutive, and GetTables' grouping loop depends on
        /// that.
        /// </summary>
        private const string GetTableColumnSql =
            @"SELECT 
 tableName       =  d.name ,
   tableDesp     =  isnull(f.value,'') ,
	    colOrder   = a.colorder,
	    colName     = a.name,
	    isIdentity       =  COLUMNPROPERTY( a.id,a.name,'IsIdentity') ,
	    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in (
	                     SELECT name FROM sysindexes WHERE indid in(
	                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,
	    typeName       = b.name,
	    colLen = a.length,
	    prec       = COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	    sca   = isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	    nullable     = case when a.isnullable=1 then 1 else 0 end,
	    defvalue     = isnull(e.text,''),
	    colDesp   = isnull(g.[value],'')
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name<>'dtproperties' AND d.NAME NOT LIKE 'sys%' AND d.NAME NOT LIKE 'Msmerge_%'
	left join     syscomments e 
	on     a.cdefault=e.id
	left join     sysproperties g 
	on    a.id=g.id and a.colid=g.smallid  and g.name='MS_Description'
	left join    sysproperties f 
	on     d.id=f.id and f.smallid=0 and f.name='MS_Description'
	order by   d.name,a.colorder,a.colid
";

        /// <summary>
        /// Same as GetTableColumnSql, but both descriptions come from sys.extended_properties; the
        /// table-level one is the row with minor_id 0.
        /// </summary>
        private const string GetTableColumnSql2005 =
            @"SELECT 
 tableName       =  d.name ,
   tableDesp     =  isnull(f.value,'') ,
	    colOrder   = a.colorder,
	    colName     = a.name,
	    isIdentity       =  COLUMNPROPERTY( a.id,a.name,'IsIdentity') ,
	    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in (
	                     SELECT name FROM sysindexes WHERE indid in(
	                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,
	    typeName       = b.name,
	    colLen = a.length,
	    prec       = COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	    sca   = isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	    nullable     = case when a.isnullable=1 then 1 else 0 end,
	    defvalue     = isnull(e.text,''),
	    colDesp   = isnull(g.[value],'')
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name<>'dtproperties' AND d.NAME NOT LIKE 'sys%' AND d.NAME NOT LIKE 'Msmerge_%'
	left join     syscomments e 
	on     a.cdefault=e.id
	left join     sys.extended_properties g 
	on    a.id=g.major_id and a.colid=g.minor_id  and g.name='MS_Description'
	left join    sys.extended_properties f 
	on     d.id=f.major_id and f.minor_id=0 and f.name='MS_Description'
	order by   d.name,a.colorder,a.colid
";

        private const string DefaultDb = "master";

        /// <summary>
        /// Chooses update or add by counting existing MS_Description properties on table {0}, so
        /// one call works whether or not a description is already set. {1} is the new text.
        /// </summary>
        private const string AddOrUpdateTableDespSql =
            @"if(SELECT count(*) FROM ::fn_listextendedproperty 
('MS_Description', 'user', 'dbo', 'table', '{0}', null, default)) > 0
	EXECUTE sp_updateextendedproperty N'MS_Description', N'{1}', N'user', N'dbo', N'table', N'{0}', NULL, NULL
else
	EXECUTE sp_addextendedproperty N'MS_Description', N'{1}', N'user', N'dbo', N'table', N'{0}', NULL, NULL
";
        /// <summary>
        /// Lists objects of xtype {0} with their parameters. The left outer join keeps one row with
        /// null parameter columns for a program without parameters. Ordering by name then
        /// ORDINAL_POSITION keeps each program's rows together for GetPrograms.
        /// </summary>
        private const string GetProgramScript =
            @"select  so.name,PARAMETER_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,
NUMERIC_PRECISION,NUMERIC_SCALE,PARAMETER_MODE,IS_RESULT
from sysobjects  so
left outer join information_schema.parameters sp on so.name=sp.SPECIFIC_NAME
where    xtype ='{0}'  and status >=0  and so.name not like 'sp_ms%'
order by  name,ORDINAL_POSITION";

        #endregion

        #region constructrue

        /// <summary>
        /// Leaves the connection unset; no helper, version or database list is built here.
        /// </summary>
        public MsSql()
        {
            supportInnerDb = true;
        }

        public MsSql(string server, string userId, string userPassword, string db)
            : base(server, userId, userPassword)
        {
            supportInnerDb = true;
            // Init needs the login parts set by the base constructor, because BuildDbHelper builds
            // the connection string from them.
            Init(db);
        }

        public MsSql(string server, bool windowsAuthenticate, string db)
            : base(server, windowsAuthenticate)
        {
            supportInnerDb = true;
            Init(db);
        }

        public MsSql(string connectionString) : base(connectionString)
        {
            supportInnerDb = true;
            // The database name is read from the "database" item first and falls back to "Initial
            // Catalog"; it stays empty when neither is present.
            currentDb = Utility.GetItemValueFromConnectionString(connectionString, "database");
            if (string.IsNullOrEmpty(currentDb))
            {
                currentDb = Utility.GetItemValueFromConnectionString(connectionString,
                                                                     "Initial Catalog");
            }
            // The given connection string is kept as is, because BuildDbHelper only builds one
            // when the field is empty.
            BuildDbHelper();
            GetVersion();
            GetDatabases();
        }

        /// <summary>
        /// Order matters: DbConn in GetVersion uses dbHelper's provider, and Version must be set
        /// before any call to IsVersion2005.
        /// </summary>
        private void Init(string db)
        {
            currentDb = db;
            BuildDbHelper();
            GetVersion();
            GetDatabases();
        }

        #endregion

        #region properies

        /// <summary>
        /// Each read creates and opens a new connection, so every caller owns it and must close or
        /// dispose it.
        /// </summary>
        private SqlConnection DbConn
        {
            get
            {
                var conn = dbHelper.DbProvider.CreateConnection();
                conn.ConnectionString = connectionString;
                conn.Open();

                return conn as SqlConnection;
            }
        }

        #endregion

        #region build connectionstring

        private void BuildConnectionString()
        {
            // For example, Server "h" with uid "u", password "p" and database "d" gives
            // "Server=h;uid=u;pwd=p;Database=d".
            connectionString = WindowsAuthentication == false ?
                string.Format("Server={0};uid={1};pwd={2};", Server, UserId, Password) :
                string.Format("Server={0};Integrated Security=true;", Server);

            if (!string.IsNullOrEmpty(currentDb))
            {
                connectionString += string.Format("Database={0}", currentDb);
            }
        }

        private void BuildDbHelper()
        {
            // Only builds a string when none exists; a string passed to the constructor is never
            // replaced here.
            if (string.IsNullOrEmpty(connectionString)) BuildConnectionString();

            ProviderName = "System.Data.SqlClient";
            dbHelper = new DbHelper(ProviderName, connectionString);
        }


        #endregion

        #region ChangeDB

        public override void ChangeDB(string db)
        {
            // With no connection yet, the string is built from the stored server and login parts
            // with the new database.
            if (string.IsNullOrEmpty(connectionString))
            {
                currentDb = db;
                BuildConnectionString();
            }
            else
            {
                // The name is compared case-insensitively. On a match the method returns early, so
                // dbHelper is not rebuilt.
                if (String.Compare(currentDb, db, true) == 0) return;
                currentDb = db;

                //don't use connection.changedatabase
                //because it doesn't work when the database set at connectionstring is more than one
                if (System.Text.RegularExpressions.Regex.IsMatch(connectionString, @"Database=[^;]*;?", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    // The whole Database=name item is replaced, up to its ';', whatever the name
                    // holds and in any case.
                    connectionString =
                        System.Text.RegularExpressions.Regex.Replace(
                            connectionString,
                            @"Database=[^;]*;?",
                            string.Format("Database={0};", db),
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                            System.Text.RegularExpressions.RegexOptions.Multiline);
                }
                else
                {
                    // A ';' is put between the existing string and the new item.
                    connectionString = connectionString.TrimEnd(';') + (string.Format(";Database={0};", db));
                }
            }


            // dbHelper holds the connection string it was built with, so it is recreated to use
            // the changed one.
            ProviderName = "System.Data.SqlClient";
            dbHelper = new DbHelper(ProviderName, connectionString);
        }

        #endregion

        #region get server info

        private void GetVersion()
        {
            var conn = DbConn;
            // ServerVersion is a dotted string such as "9.00.1399"; IsVersion2005 reads only its
            // first part.
            Version = conn.ServerVersion;
            conn.Close();
        }

        private bool IsVersion2005()
        {
            // Splits Version on dots and compares the major number with 8. "9.00.1399" gives 9,
            // which is true, and "8.00.2039" gives false. A Version that is not numeric before its
            // first dot makes Int32.Parse throw.
            return Int32.Parse(Version.Split('.')[0]) > 8;
        }

        /// <summary>
        /// Get database list
        /// </summary>
        public override void GetDatabases()
        {
            // The shared sql field is set before calling GetArrayFromSQL, which takes no argument.
            sql = "sp_helpdb";
            InnerDBs = GetArrayFromSQL().ToArray();
        }

        /// <summary>
        /// Get table list
        /// </summary>
        public override List<Table> GetTables(TableItemOptions options)
        {
            var tables = new List<Table>();
            // Loads the columns of all tables in one query and groups them in memory, instead of
            // running one query per table.
            sql = IsVersion2005() ? GetTableColumnSql2005 : GetTableColumnSql;
            DataTable dt = dbHelper.ExecuteDataSet(sql).Tables[0];

            string curTable = String.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                // A new table starts whenever column 0 (tableName) changes. Because the query
                // orders by table name, each table is created once.
                if (dr[0].ToString() != curTable)
                {
                    curTable = dr[0].ToString();
                    var table = new Table
                    {
                        Name = curTable,
                        Description = dr[1].ToString()
                    };

                    // Columns are filled only when the Column flag is set in options; otherwise
                    // each Table has just a name and description.
                    if ((options & TableItemOptions.Column) != 0)
                    { 
                        table.Columns = GetColumnsFromDataRows(dt, curTable);
                    }
                    tables.Add(table);
                }
            }
            return tables;
        }

        /// <summary>
        /// Match columns from dataRows
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="curTable"></param>
        /// <returns></returns>
        static List<Column> GetColumnsFromDataRows(DataTable dt, string curTable)
        {
            var columns = new List<Column>();
            // Single quotes in the name are doubled because the name sits inside a quoted
            // DataTable.Select filter literal; the matching rows keep the query's colorder order.
            DataRow[] drc = dt.Select(String.Format("tableName='{0}'", curTable.Replace("'", "''")));
            foreach (DataRow drr in drc)
            {
                var column = new Column
                {
                    No = Convert.ToInt32(drr["colOrder"]),
                    Name = drr["colName"].ToString(),
                    DataType = drr["typeName"].ToString(),
                    DefaultValue = drr["defvalue"].ToString(),
                    Description = drr["colDesp"].ToString(),
                    IsPrimaryKey = Convert.ToBoolean(drr["isPK"]),
                    Length = Convert.ToInt32(drr["colLen"]),
                    Precision = Convert.ToInt32(drr["prec"]),
                    Scale = Convert.ToInt32(drr["sca"]),
                    AutoIncrement = Convert.ToBoolean(drr["isIdentity"]),
                    Nullable = Convert.ToBoolean(drr["nullable"])
                };
                column.ColumnType = FormatColumnType(column);
                columns.Add(column);
            }
            return columns;
        }

        static string FormatColumnType(Column col)
        {
            // unicodeLength is true because catalog lengths are in bytes; the halving below then
            // turns them into characters.
            return FormatColumnType(col.DataType, col.Length, col.Precision, col.Scale, true);
        }

        /// <summary>
        /// Builds the declared type text. Only n-types, char and binary types get a length, and
        /// decimal and numeric get precision and scale; any other type name is returned unchanged.
        /// A length of zero or less prints as max.
        /// </summary>
        static string FormatColumnType(string type, int length, int precision, int scale, bool unicodeLength)
        {
            if (type == "nvarchar" || type == "nchar")
            {
                if (unicodeLength)
                {
                    // Example: nvarchar with colLen 100 gives 50, so the result is "nvarchar(50)".
                    // A max column reports -1, and -1 / 2 truncates to 0 in C#, so it still prints
                    // "nvarchar(max)".
                    length /= 2;
                }
                return String.Format("{0}({1})", type, length > 0 ? length.ToString() : "max");
            }
            if (type == "varchar" || type == "char" || type == "binary" || type == "varbinary")
            {
                return String.Format("{0}({1})", type, length > 0 ? length.ToString() : "max");
            }
            if (type == "decimal" || type == "numeric")
            {
                // Example: precision 18 and scale 2 give "decimal(18,2)".
                return String.Format("{0}({1},{2})", type, precision, scale);
            }
            return type;
        }

        static string Escape(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' literal; for example,
            // a'b becomes a''b. Null is passed through as null.
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// Get all columns of a table
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public override List<Column> GetColumns(string table)
        {
            var columns = new List<Column>();
            sql = IsVersion2005() ? GetColumnSql2005 : GetColumnSql;
            // The table name fills the d.name='{0}' literal, so it is escaped first.
            sql = String.Format(sql, Escape(table));

            using (var reader = dbHelper.ExecuteReader(sql))
            {
                // j numbers the columns from 1 in the order the rows arrive; colOrder from the
                // query is not used here.
                int j = 1;
                while (reader.Read())
                {
                    var column = new Column
                    {
                        No = j,
                        Name = reader["colName"].ToString(),
                        DataType = reader["typeName"].ToString(),
                        DefaultValue = reader["defvalue"].ToString(),
                        Description = reader["colDesp"].ToString(),
                        IsPrimaryKey = Convert.ToBoolean(reader["isPK"]),
                        Length = Convert.ToInt32(reader["colLen"]),
                        Precision = Convert.ToInt32(reader["prec"]),
                        Scale = Convert.ToInt32(reader["sca"]),
                        AutoIncrement = Convert.ToBoolean(reader["isIdentity"]),
                        Nullable = Convert.ToBoolean(reader["nullable"])
                    };
                    column.ColumnType = FormatColumnType(column);
                    columns.Add(column);
                    j++;
                }
            }
            return columns;
        }

        #endregion

        #region get programs

        public override List<View> GetViews()
        {
            var views = new List<View>();

            // Only user-visible views are listed (status >= 0), and names starting with syncobj
            // are excluded.
            sql =
                "select  name  from sysobjects where xtype ='V'  and  status >=0 and name not like 'syncobj%' order by  name";

            using (var reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    views.Add(new View { Name = reader[0].ToString() });
                }
            }
            return views;
        }

        public override List<ProgramScript> GetProcedures()
        {
            // P selects stored procedures; their return type is reported as int by GetReturnType.
            return GetPrograms("P");
        }

        public override List<ProgramScript> GetFunctions()
        {
            // FN selects scalar functions only; other function xtypes are not listed.
            return GetPrograms("FN");
        }

        List<ProgramScript> GetPrograms(string type)
        {
            var funcs = new List<ProgramScript>();

            // One query fetches all programs of this type with their parameters, and the rows are
            // grouped by name below.
            sql = String.Format(GetProgramScript, type);
            DataTable dt = dbHelper.ExecuteDataSet(sql).Tables[0];
            string curFunc = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                // Rows for one program are consecutive because the query orders by name, so each
                // program is built once from its first row.
                if (curFunc != dr[0].ToString())
                {
                    curFunc = dr[0].ToString();
                    var f = new ProgramScript
                    {
                        Name = curFunc,
                        Parameters = GetProgramParameters(curFunc, dt),
                        ReturnType = GetReturnType(curFunc, type, dt)
                    };
                    funcs.Add(f);
                }
            }
            return funcs;
        }

        static string GetReturnType(string prog, string type, DataTable dt)
        {
            switch (type)
            {
                case "P":
                    return "int";
                case "FN":
                    // Picks the function's return row, whose PARAMETER_NAME is an empty string,
                    // and takes the first match; Select must find at least one row, or the [0]
                    // index throws.
                    var dr = dt.Select(String.Format("name='{0}' and  PARAMETER_NAME=''", Escape(prog)))[0];
                    string dataType = dr["DATA_TYPE"].ToString();
                    // Null numeric and length columns become 0, so a type such as int formats to
                    // plain "int".
                    int characterLength = dr["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value ?
                    Convert.ToInt32(dr["CHARACTER_MAXIMUM_LENGTH"]) : 0;

                    // unicodeLength is false because CHARACTER_MAXIMUM_LENGTH already counts
                    // characters; nvarchar(50) stays 50 instead of being halved.
                    return FormatColumnType(dataType,
                        characterLength,
                         dr["NUMERIC_PRECISION"] == DBNull.Value ? 0 : Convert.ToInt32(dr["NUMERIC_PRECISION"]),
                         dr["NUMERIC_SCALE"] == DBNull.Value ? 0 : Convert.ToInt32(dr["NUMERIC_SCALE"]),
                         false);
            }
            return string.Empty;
        }

        private static List<SpParameter> GetProgramParameters(string prog, DataTable dt)
        {
            var pl = new List<SpParameter>();
            var lines = dt.Select(String.Format("name='{0}'", Escape(prog)));
            foreach (DataRow dr in lines)
            {
                // Skips rows without a parameter name, which covers both the return-value row of a
                // function and the null row of a program that has no parameters.
                if (String.IsNullOrEmpty(dr[1].ToString())) continue;
                var p = new SpParameter { Name = dr[1].ToString() };
                // Columns 3 to 5 are CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION and
                // NUMERIC_SCALE; when they are null, the SpParameter keeps its own default values.
                if (dr[3] != DBNull.Value) p.Size = (int)dr[3];
                if (dr[4] != DBNull.Value) p.Precision = Byte.Parse(dr[4].ToString());
                if (dr[5] != DBNull.Value) p.Scale = Byte.Parse(dr[5].ToString());

                p.DataType = FormatColumnType(dr[2].ToString(), p.Size, p.Precision, p.Scale, false);

                // IS_RESULT YES marks a function result and is checked before the mode. Any mode
                // other than IN, such as OUT or INOUT, becomes InputOutput.
                if (dr[7].ToString() == "YES")
                {
                    p.Direction = ParameterDirection.ReturnValue;
                }
                else
                {
                    p.Direction = dr[6].ToString() == "IN" ? ParameterDirection.Input : ParameterDirection.InputOutput;
                }
                pl.Add(p);
            }
            return pl;
        }

        #endregion

        #region Get Index,PK

        public override List<Index> GetIndex(string table)
        {
            // sp_helpindex returns one row per index; column 0 is the index name, and the other
            // columns it returns are not read.
            sql = string.Format("sp_helpindex @objname='{0}'", Escape(table));

            var indexes = new List<Index>();

            using (var reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    indexes.Add(new Index { Name = reader[0].ToString() });
                }
            }
            return indexes;
        }

        /// <summary>
        /// Get primary keys for a given table name
        /// </summary>
        /// <returns></returns>
        public override List<Key> GetPrimaryKeys(string table)
        {
            // Type 'K' covers primary key and unique constraints on the table. Column 1 is a
            // column of the constraint's index, one row per column.
            sql = string.Format(GetPkSql, Escape(table));
            var keys = new List<Key>();
            using (var reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    keys.Add(new Key { Name = reader[0].ToString(), ColumnName = reader[1].ToString() });
                }
            }
            return keys;
        }

        #endregion

        #region Get Sp,.....

        public override string GetObjectScript(string objectName, DbObjectType objectType)
        {
            // syscomments can hold an object's text over several rows; they are joined below in
            // the order the reader returns them.
            sql = @"select b.text   from sysobjects a,syscomments b 
where a.xtype ='{1}'  and a.id = b.id and a.status >=0
and a.name='{0}'";

            string tp = string.Empty;
            switch (objectType)
            {
                case DbObjectType.View:
                    tp = "V";
                    break;
                case DbObjectType.Procedure:
                    tp = "P";
                    break;
                case DbObjectType.Function:
                    tp = "FN";
                    break;
                default:
                    break;
            }
            // Object types other than view, procedure and function return an empty string without
            // running a query.
            if (String.IsNullOrEmpty(tp))
            {
                return string.Empty;
            }
            sql = string.Format(sql, Escape(objectName), tp);
            var scriptBuilder = new StringBuilder();

            using (var reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    scriptBuilder.Append(reader[0].ToString());
                }
            }
            return scriptBuilder.ToString();
        }

        #endregion

        #region update table/column decripotion

        public override void UpdateTableDescription(string table, string description)
        {

            // Both the table name and the description are placed inside N'...' literals, so both
            // are escaped.
            sql = string.Format(AddOrUpdateTableDespSql, Escape(table), Escape(description));
            dbHelper.ExecuteNonQuery(sql);
        }

        #endregion

        #region storeproc

        public SqlParameter[] GetSqlParameters(string spName, bool includeReturnValue)
        {
            using (var conn = DbConn)
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandText = spName;
                cmd.CommandType = CommandType.StoredProcedure;
                // DeriveParameters asks the server for the procedure's parameters; the return
                // value comes first, which is why RemoveAt(0) drops it when includeReturnValue is
                // false.
                SqlCommandBuilder.DeriveParameters(cmd);

                if (!includeReturnValue)
                    cmd.Parameters.RemoveAt(0);

                var sqlParameterArray = new SqlParameter[cmd.Parameters.Count];

                cmd.Parameters.CopyTo(sqlParameterArray, 0);
                // The parameters leave this command, so that another one can take them.
                cmd.Parameters.Clear();
                foreach (SqlParameter p in sqlParameterArray)
                {
                    // Every copied parameter starts with DBNull as its value, instead of anything
                    // filled in by the derive step.
                    p.Value = DBNull.Value;
                }
                return sqlParameterArray;
            }
        }

        public override List<SpParameter> GetSpParameters(string spName, bool includeReturnValue)
        {
            SqlParameter[] pa = GetSqlParameters(spName, includeReturnValue);
            var pl = new List<SpParameter>(pa.Length);
            foreach (SqlParameter s in pa)
            {
                var sp = new SpParameter(s)
                {
                    DataType = Enum.GetName(typeof(SqlDbType), s.SqlDbType).ToLower(),
                    Precision = s.Precision,
                    Scale = s.Scale
                };
                pl.Add(sp);
            }

            return pl;
        }

        #endregion
        /// <summary>
        /// Copy a MsSql
        /// </summary>
        /// <returns></returns>
        public override DbServer Copy()
        {
            // The copy is built from the server and login parts, and its constructor connects to
            // read the version and database list before returning.
            var mssql = WindowsAuthentication ?
                new MsSql(Server, true, currentDb) :
                new MsSql(Server, UserId, Password, currentDb);
            mssql.BuildDbHelper();
            return mssql;
        }

        #region public table ops

        public override Table GetTable(string name)
        {
            // Columns come from GetColumns, so they are numbered by read order. Constraints and
            // ForeignKeys may be left null when the table has none.
            var t = new Table { Name = name, Columns = GetColumns(name) };
            t.Constraints = GetConstraint(name);
            t.ForeignKeys = GetForeignKeys(name);
            return t;
        }

        public List<Constraint> GetConstraint(string table)
        {
            // Joins each check constraint to its column through parent_column_id. syscolumns ids
            // start at 1, so table-level checks with parent_column_id 0 find no column and are not
            // listed.
            sql = String.Format(@"SELECT cc.name,c.name columnName,cc.definition FROM sys.check_constraints cc 
join sys.objects o on cc.parent_object_id=o.object_id 
join syscolumns c on cc.parent_column_id=c.colid and c.id=o.object_id
where o.name='{0}'", Escape(table));
            // The list is created lazily, so the method returns null, not an empty list, when no
            // row is read.
            List<Constraint> constraints = null;
            using (var reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    if (constraints == null) constraints = new List<Constraint>();
                    constraints.Add(new Constraint
                    {
                        Name = reader[0].ToString(),
                        TableName = table,
                        ColumnName = reader[1].ToString(),
                        Definition = reader[2].ToString()
                    });
                }
            }
            return constraints;
        }

        public override List<ForeignKey> GetForeignKeys(string table)
        {
            // sysforeignkeys has one row per column pair, so a two-column foreign key yields two
            // entries that share one name. Column 3 (child_table) is selected but not read.
            sql = String.Format(@"select d.name as keyname ,	
object_name(rkeyid) as parent_table ,c.name as parent_reference_column ,
object_name(fkeyid) as child_table ,b.name as child_foreign_column  
	from dbo.sysforeignkeys a join  syscolumns b
	on a.fkeyid=b.id and a.fkey=b.colid
	join  syscolumns c
	on a.rkeyid=c.id and a.rkey=c.colid
	join sysobjects d
	on d.xtype='F' and a.constid=d.id
	where object_name(fkeyid)='{0}'", Escape(table));

            // As in GetConstraint, null rather than an empty list is returned when the table has
            // no foreign keys.
            List<ForeignKey> fks = null;
            using (var reader = dbHelper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    if (fks == null) fks = new List<ForeignKey>();
                    fks.Add(new ForeignKey
                    {
                        Name = reader[0].ToString(),
                        TableName = table,
                        ColumnName = reader[4].ToString(),
                        ParentTableName = reader[1].ToString(),
                        ParentColumnName = reader[2].ToString()
                    });
                }
            }
            return fks;
        }
        #endregion

        #region create table



        public override void CreateTable(Table table)
        {
            // The whole generated script runs in one transaction on a connection opened by
            // dbHelper.
            using (var tran = dbHelper.GetOpenedConnection().BeginTransaction())
            {
                try
                {
                    CreateTable(tran, table);
                }
                catch
                {
                    // On any failure the transaction is rolled back and the original exception is
                    // rethrown. Commit is reached only when the script succeeded.
                    tran.Rollback();
                    throw;
                }
                tran.Commit();
            }
        }

        public override void AlterTable(Table table)
        {
            GetTable(table.Name);
        }


        #endregion

        #region Query

        public override DataSet Query(string queryText, out List<int> rowCount)
        {
            DataSet ds = null;
            rowCount = new List<int>();
            var planned = false;
            using (var conn = new SqlConnection(connectionString))
            {
                var serverConnection = new ServerConnection(conn);
                var server = new Server(serverConnection);
                try
                {
                    // With ShowPlan_All on, the server returns plan rows for the text instead of
                    // running it, so the next call does not change any data.
                    server.ConnectionContext.ExecuteNonQuery("Set ShowPlan_All On");
                    DataSet dsAnalysis = server.ConnectionContext.ExecuteWithResults(queryText);
                    server.ConnectionContext.ExecuteNonQuery("Set ShowPlan_All Off");

                    // Rows whose Parent is 0 are the top-level nodes, one per statement. The value
                    // at column index 8 of each is added to rowCount in order.
                    DataRow[] rows = dsAnalysis.Tables[0].Select("[Parent]='0'");
                    foreach (DataRow row in rows)
                    {
                        rowCount.Add(Convert.ToInt32(row[8]));
                    }
                    planned = true;
                    // Plan rows with Type SELECT make the text run again through
                    // ExecuteDataSetBySMO to get results; otherwise it runs as a non-query and ds
                    // stays null.
                    if (ContainsSelectCommand(dsAnalysis))
                    {
                        ds = ExecuteDataSetBySMO(queryText);
                    }
                    else
                    {
                        ExecuteNonQueryBySMO(queryText);
                    }
                }
                catch
                {
                    // If the plan step fails, the text is run once as a non-query and null is
                    // returned. Exceptions from that run, or from the run after the plan,
                    // propagate, so the text is never run twice.
                    if (planned) throw;
                    ExecuteNonQueryBySMO(queryText);
                }
            }
            return ds;
        }

        static bool ContainsSelectCommand(DataSet dsAnalysis)
        {
            // Scans every row of every plan table and returns true at the first SELECT type; a
            // null or empty plan gives false.
            if (dsAnalysis == null) return false;

            foreach (DataTable dt in dsAnalysis.Tables)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row["Type"].ToString() == "SELECT")
                        return true;
                }
            }
            return false;
        }


        private DataSet ExecuteDataSetBySMO(string queryText)
        {
            // Each call opens its own connection from the current connection string, apart from
            // the one used for the plan.
            using (var conn = new SqlConnection(connectionString))
            {
                var serverConnection = new ServerConnection(conn);
                var server = new Server(serverConnection);
                return server.ConnectionContext.ExecuteWithResults(queryText);
            }
        }

        private int ExecuteNonQueryBySMO(string queryText)
        {
            using (var conn = new SqlConnection(connectionString))
            {
                var serverConnection = new ServerConnection(conn);
                var server = new Server(serverConnection);
                return server.ConnectionContext.ExecuteNonQuery(queryText);
            }
        }


        #endregion

        #region private methods

        /// <summary>
        /// Builds one script: a CREATE TABLE statement, then an optional table description, then
        /// one sp_addextendedproperty call per described column. Table and column names are placed
        /// inside brackets, while description values are escaped.
        /// </summary>
        static string GenerateCreateTableString(Table table)
        {
            var columnsSb = new StringBuilder();
            var descriptionSb = new StringBuilder();
            int j = 0;
            foreach (Column col in table.Columns)
            {
                // Example: an auto-increment int primary key named Id gives "[Id] int identity
                // PRIMARY KEY". ColumnType must already hold the full type text, such as
                // nvarchar(50).
                columnsSb.AppendFormat("[{0}] {1} {2} ",
                    col.Name,
                    col.ColumnType,
                    col.AutoIncrement ? "identity" : "");

                if (col.IsPrimaryKey)
                {
                    // Primary-key columns get neither a not null nor a default clause, since
                    // PRIMARY KEY takes that part's place.
                    columnsSb.Append("PRIMARY KEY");
                }
                else
                {
                    columnsSb.AppendFormat("{0}", col.Nullable ? "" : "not null");
                    if (!String.IsNullOrEmpty(col.DefaultValue))
                    {
                        // The default constraint is named DF_table_column, and DefaultValue is
                        // inserted unchanged inside DEFAULT ( ).
                        columnsSb.AppendFormat(" CONSTRAINT [DF_{0}_{1}]  DEFAULT ({2})",
                                               table.Name,
                                               col.Name,
                                               col.DefaultValue);
                    }
                }
                // A comma and line break follow every column except the last, so the column list
                // ends without a trailing comma.
                if (j < table.Columns.Count - 1)
                {
                    columnsSb.Append(",\r\n");
                }
                j++;
                if (!String.IsNullOrEmpty(col.Description))
                {
                    // Column description statements are collected apart from the column list, so
                    // they run only after the table exists and after the table's own description.
                    descriptionSb.AppendLine();
                    descriptionSb.AppendFormat(
                        @"EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'{2}' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'{0}', @level2type=N'COLUMN',@level2name=N'{1}'",
                     Escape(table.Name), Escape(col.Name), Escape(col.Description));
                }
            }
            var scriptSb = new StringBuilder();
            scriptSb.AppendFormat("CREATE TABLE [{0}] ({1});",
                                  table.Name,
                                  columnsSb);
            if (!String.IsNullOrEmpty(table.Description))
            {
                scriptSb.AppendLine();
                scriptSb.AppendFormat(
                    "EXEC sp_addextendedproperty N'MS_Description', N'{1}', N'user', N'dbo', N'table', N'{0}', NULL, NULL",
                    Escape(table.Name),
                    Escape(table.Description));
            }

            scriptSb.AppendLine(descriptionSb.ToString());
            return scriptSb.ToString();
        }




        private void CreateTable(DbTransaction tran, Table table)
        {
            // Uses the caller's transaction, so the public CreateTable controls whether the script
            // is committed or rolled back.
            dbHelper.ExecuteNonQuery(tran, GenerateCreateTableString(table));
        }


        #endregion
    }
}
