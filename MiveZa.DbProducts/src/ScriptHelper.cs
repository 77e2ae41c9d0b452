/*
 * Builds SQL text for several database servers: INSERT statements scripted from a DataTable's
 * rows, a SELECT limited to a number of rows, CREATE and ALTER scripts for existing objects, and
 * table DDL and DML produced by running XSLT templates over objects serialized to XML.
 * Server-specific behaviour comes from the DbServer's runtime type. MySql and MsSql checks change
 * quoting and syntax, and the type's name picks the template or keyword folder under the program
 * base directory. KeyWordsHelper loads each server type's keyword list from a text file and caches
 * it. DbDataType is a plain holder of column-type settings.
 */
namespace MiveZa.DbProducts
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Text.RegularExpressions;

    using MiveZa.DbObjects;
    using MiveZa.IO;
    using MiveZa.Xml;

    using static Utility;

    /// <summary>
    /// Apart from the cached base directory, the class keeps no state. Each template-driven method
    /// throws NotSupportedException when its resolved template file is absent.
    /// </summary>
    public static class ScriptHelper
    {
        /// <summary>
        /// {0} receives the already quoted table name. While this is ON, SQL Server accepts
        /// explicit values for an identity column, which the scripted rows carry.
        /// </summary>
        private const string MsSqlIndentityOffStatement = "SET   IDENTITY_INSERT   {0}   OFF";

        private const string MsSqlIndentityOnStatement = "SET   IDENTITY_INSERT   {0}   ON";

        /// <summary>
        /// Null until GetAppDir's first call, which fills it. Nothing else in the class writes it.
        /// </summary>
        private static string appDir;

        /// <summary>
        /// Returns one INSERT statement per row, each ending in a line break. For example, columns
        /// Id (auto-increment int) and Name with row 1, Ann on MsSql give the ON line, then INSERT
        /// INTO t(Id,Name) with VALUES(1, 'Ann'); and then the OFF line. The exact name quoting
        /// comes from the server.
        /// </summary>
        public static string ScriptDataAsInsertStatements(DbServer server, DataTable table)
        {
            // Only the table is checked here. A null server throws a NullReferenceException at the
            // first FormatDbObjectWithQuot call.
            if (table == null)
            {
                throw new Exception("table");
            }

            // A name made only of whitespace counts as missing.
            if (string.IsNullOrEmpty(table.TableName.Trim()))
            {
                throw new Exception("lack table name of DataTable");
            }

            var hasIdentityColumn = false;
            // The quoted name is also used unescaped in the IDENTITY_INSERT lines, which are plain
            // strings and not format templates.
            var tableName = server.FormatDbObjectWithQuot(table.TableName);
            var sql = new StringBuilder();
            sql.Append(string.Format("INSERT INTO {0}(", tableName.Replace("{", "{{").Replace("}", "}}")));
            var colIndex = 0;
            foreach (DataColumn col in table.Columns)
            {
                // A single auto-increment column is enough to wrap the whole script in
                // IDENTITY_INSERT ON and OFF on MsSql.
                if (col.AutoIncrement && !hasIdentityColumn)
                {
                    hasIdentityColumn = true;
                }

                sql.Append(server.FormatDbObjectWithQuot(col.ColumnName).Replace("{", "{{").Replace("}", "}}"));

                // A comma is added after every column except the last, so the list has no trailing
                // separator.
                if (colIndex != table.Columns.Count - 1)
                {
                    sql.Append(",");
                }

                colIndex++;
            }

            // The {0} placeholder is left in the template on purpose and is filled once per row at
            // the AppendFormat call below. Table and column names are therefore already embedded,
            // with their braces doubled so that they are not read as format items.
            sql.Append(") \r\nVALUES({0});");
            var insertTemplate = sql.ToString();
            var insertStatement = new StringBuilder();

            // ON comes before all rows and OFF after them. With no rows the result is just those
            // two lines, or an empty string when no column auto-increments.
            if (hasIdentityColumn && server is MsSql)
            {
                //SQL server only
                insertStatement.AppendLine(string.Format(MsSqlIndentityOnStatement, tableName));
            }

            foreach (DataRow row in table.Rows)
            {
                var valueSb = new StringBuilder();
                // Values are written in column index order, matching the column list in the
                // template.
                for (var j = 0; j < table.Columns.Count; ++j)
                {
                    if (j > 0)
                    {
                        valueSb.Append(", ");
                    }

                    if (row.IsNull(j))
                    {
                        valueSb.Append("NULL");
                    }
                    else if (table.Columns[j].DataType == typeof(int)
                             || table.Columns[j].DataType == typeof(decimal)
                             || table.Columns[j].DataType == typeof(long)
                             || table.Columns[j].DataType == typeof(double)
                             || table.Columns[j].DataType == typeof(float)
                             || table.Columns[j].DataType == typeof(byte))
                    {
                        // Numbers are written unquoted in the invariant culture, so a double or
                        // decimal always has a point as its decimal separator.
                        valueSb.Append(Convert.ToString(row[j], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // Text values are wrapped in single quotes, with each single quote doubled
                        // (and for MySql, where a backslash escapes, each backslash too), so
                        // O'Brien becomes 'O''Brien'. Every column type not in the numeric list
                        // above, including dates and booleans, goes through here using the current
                        // culture's ToString.
                        var text = row[j].ToString();
                        valueSb.AppendFormat("'{0}'", (server is MySql ? text.Replace("\\", "\\\\") : text).Replace("'", "''"));
                    }
                }

                // The row text is passed as the format argument, not as part of the format string.
                // Braces inside data values therefore need no escaping.
                insertStatement.AppendFormat(insertTemplate, valueSb);
                insertStatement.AppendLine();
            }

            if (hasIdentityColumn && server is MsSql)
            {
                //SQL server only
                insertStatement.AppendLine(string.Format(MsSqlIndentityOffStatement, tableName));
            }

            return insertStatement.ToString();
        }

        /// <summary>
        /// For example, rows 10 and condition id &gt; 5 give SELECT TOP 10 * FROM, the quoted table
        /// and WHERE id &gt; 5 on servers other than MySql. On MySql the same call ends with LIMIT
        /// 10 instead.
        /// </summary>
        public static string GenerateSelectTopSql(DbServer server, string table, string condition, int rows)
        {
            // The check is case-insensitive and ignores leading whitespace. A null or empty
            // condition is left as is and formats as nothing.
            if (!string.IsNullOrEmpty(condition) && !condition.TrimStart().ToLower().StartsWith("where"))
            {
                condition = string.Format("WHERE {0}", condition);
            }

            table = server.FormatDbObjectWithQuot(table);
            if (server is MySql)
                return string.Format("SELECT * FROM {0} {2} LIMIT {1}", table, rows, condition);

            return string.Format("SELECT TOP {0} * FROM  {1} {2}", rows, table, condition);
        }

        public static string GetObjectCreateScript(DbServer server, string objectName, DbObjectType objectType)
        {
            // This object is serialized to XML and becomes the input document of the XSLT
            // template.
            var po = new ProgramScript
            {
                Name = objectName,
                Script = server.GetObjectScript(objectName, objectType),
            };

            // The template path depends on the server's runtime type name and the enum member
            // name, for example SqlTemplates\MsSql\ScriptView.xslt, resolved relative to the
            // program's base directory.
            string template = string.Format(@"SqlTemplates\{0}\Script{1}.xslt", server.GetType().Name, Enum.GetName(typeof(DbObjectType), objectType));
            return GenerateStatementByGenerator(template, po);
        }

        public static string GetObjectAlterScript(DbServer server, string objectName, DbObjectType objectType)
        {
            var script = server.GetObjectScript(objectName, objectType);
            // Without Multiline, the caret anchors at the very start of the script. A script that
            // begins with whitespace or a comment skips this branch. Only the leading keyword is
            // swapped, so create view v becomes ALTER view v.
            if (Regex.IsMatch(script, @"^create\s+", RegexOptions.IgnoreCase | RegexOptions.Compiled))
            {
                return Regex.Replace(script, @"^create\s+", "ALTER ", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }

            // This fallback replaces every match anywhere in the script, not just the first.
            // Object types other than View, Procedure and Function come back unchanged.
            switch (objectType)
            {
                case DbObjectType.View:
                    return Regex.Replace(script, @"(CREATE\s+VIEW\s+)", "ALTER VIEW ", RegexOptions.IgnoreCase);
                case DbObjectType.Procedure:
                    return Regex.Replace(script, @"(create\s+proc\s+|CREATE\s+PROCEDURE\s+)", "ALTER PROCEDURE ", RegexOptions.IgnoreCase);
                case DbObjectType.Function:
                    return Regex.Replace(script, @"(CREATE\s+FUNCTION\s+)", "ALTER FUNCTION ", RegexOptions.IgnoreCase);
            }

            return script;
        }

        public static string GenerateNewObjectStatement(DbServer server, DbObjectType objectType, string authorSign)
        {
            // Unlike the XSLT methods, this builds the full path itself and reads a .txt template.
            string template = string.Format(@"{0}\SqlTemplates\{1}\Create{2}.txt", AppDomain.CurrentDomain.BaseDirectory, server.GetType().Name, Enum.GetName(typeof(DbObjectType), objectType));

            if (System.IO.File.Exists(template))
            {
                var script = FileIO.ReadText(template);

                if (!string.IsNullOrEmpty(authorSign))
                {
                    // The template text is used as a format string: {0} becomes the author and {1}
                    // today's date in the current culture's short form. With no author, the text
                    // is returned with its placeholders intact.
                    script = string.Format(script, authorSign, DateTime.Now.Date.ToShortDateString());
                }

                return script;
            }

            throw new NotSupportedException();
        }

        private static string GetAppDir()
        {
            if (string.IsNullOrEmpty(appDir))
            {
                // The path is cached on first use and taken from AppDomain.BaseDirectory, the base
                // used by the other template and keyword lookups, not from the process's main
                // module, which under Mono is the runtime itself.
                appDir = AppDomain.CurrentDomain.BaseDirectory;
            }

            return appDir;
        }

        private static string GenerateStatementByGenerator(string filePath, object obj)
        {
            // The relative template path is joined to the base directory with a backslash.
            filePath = string.Format(@"{0}\{1}", GetAppDir(), filePath);
            if (System.IO.File.Exists(filePath))
            {
                // The object is serialized to an XML string, and CodeGenerator applies the
                // template file to it.
                return CodeGenerator.GenerateFromFile(filePath, XmlSerializerHelper.GetXmlStringFromObject(obj));
            }

            throw new NotSupportedException();
        }

        public static string GenerateCreateTableStatement(DbServer server, Table table)
        {
            string template = string.Format(@"SqlTemplates\{0}\ScriptTable.xslt", server.GetType().Name);
            return GenerateStatementByGenerator(template, table);
        }

        public static string GenerateAlterTableStatement(DbServer server, Table table)
        {
            string template = string.Format(@"SqlTemplates\{0}\AlterTable.xslt", server.GetType().Name);
            return GenerateStatementByGenerator(template, table);
        }

        public static string GenerateDropTableStatement(DbServer server, Table table)
        {
            string template = string.Format(@"SqlTemplates\{0}\DropTable.xslt", server.GetType().Name);
            return GenerateStatementByGenerator(template, table);
        }

        public static string GenerateDML(DbServer server, Table table, SqlCommandType commandType)
        {
            // The file name is Sql_ followed by the SqlCommandType member name, in the folder
            // named after the server type.
            string template = string.Format(@"SqlTemplates\{0}\Sql_{1}.xslt", server.GetType().Name, Enum.GetName(typeof(SqlCommandType), commandType));
            return GenerateStatementByGenerator(template, table);
        }

        public static string GenerateSP(DbServer server, Table table, SqlCommandType commandType, string authorSign)
        {
            // The template is chosen the same way as in GenerateDML, with an SP_ prefix.
            string template = string.Format(@"SqlTemplates\{0}\SP_{1}.xslt", server.GetType().Name, Enum.GetName(typeof(SqlCommandType), commandType));
            return GenerateStatementByGenerator(template, table);
        }

        public static bool IsSelect(string sql)
        {
            // The pattern is not anchored. It returns false if any listed word followed by
            // whitespace appears anywhere, ignoring case, so select 1 gives true and delete from t
            // gives false.
            if (Regex.IsMatch(sql, @"(insert|update|delete|truncate|print|create|drop|alter)\s+", RegexOptions.IgnoreCase))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Keyword lists live in a per-type cache that exists for the life of the process.
    /// </summary>
    public static class KeyWordsHelper
    {
        /// <summary>
        /// The key is the server's runtime type, so each DbServer subclass has its own list.
        /// </summary>
        private readonly static Extensions.Collections.SynchronizedDictionary<Type, List<string>> keywords = new Extensions.Collections.SynchronizedDictionary<Type, List<string>>();

        /// <summary>
        /// Any failure, such as a null server or a missing or unreadable keyword file, is swallowed
        /// here and the result is null. Callers must handle null.
        /// </summary>
        public static List<string> GetWords(DbServer server)
        {
            try
            {
                return GetWords(server.GetType());
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads Keywords\ followed by the type name and .txt under the base directory. Lines are
        /// trimmed and blank ones dropped. Order and duplicates are kept.
        /// </summary>
        private static List<string> GetWords(Type type)
        {
            // The existence check and the later store are two separate calls, so two threads can
            // both load the same file, and the last one stored wins. Each server type's list is
            // loaded once and shared afterwards.
            if (!keywords.ContainsKey(type))
            {
                string filePath = string.Format(@"{0}\Keywords\{1}.txt", AppDomain.CurrentDomain.BaseDirectory, type.Name);
                var items = new List<string>();
                using (var reader = new System.IO.StreamReader(filePath))
                {
                    while (reader.Peek() >= 0)
                    {
                        var line = reader.ReadLine().Trim();
                        if (!string.IsNullOrEmpty(line))
                            items.Add(line);
                    }
                }

                // Every caller gets this same list instance, so changes a caller makes to it are
                // seen by later calls.
                keywords[type] = items;
            }
            return keywords[type];
        }
    }

    /// <summary>
    /// Plain settable properties describing a column data type. None of them is checked or given a
    /// default here.
    /// </summary>
    public class DbDataType
    {
        public string Name { get; set; }

        public int MaxLength { get; set; }

        public bool FixedLength { get; set; }

        public int MaxDecimals { get; set; }

        public string DefaultValue { get; set; }

        public string ValueQuotMark { get; set; }
    }
}
