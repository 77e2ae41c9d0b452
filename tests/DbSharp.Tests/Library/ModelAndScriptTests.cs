/*
 * Checks the object model's rules for parsing, naming and key lookup, the files that databases and
 * models are saved to, and the SQL scripts built from DataTables. Each test needs no database
 * server and uses only objects, temporary files and server classes that have not connected. Where
 * a rule depends on the current culture, the culture is set for the test and then restored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using MiveZa.DbObjects;
using MiveZa.DbProducts;
using MiveZa.Xml;
using Xunit;

namespace DbSharp.Tests.Library
{
    using MySql = MiveZa.DbProducts.MySql;

    /// <summary>The objects model's rules, the files it is kept in, and the scripts made without a server.</summary>
    public class ModelAndScriptTests
    {
        [Fact]
        public void ColumnTypeAndDefaultAreParsed()
        {
            // The "identity(1,1)" suffix is split off the type and turns on AutoIncrement, and
            // both enclosing pairs of parentheses are stripped from the default, leaving "0".
            var col = new Column { DataType = "int identity(1,1)", DefaultValue = "((0))" };
            Assert.Equal("int", col.DataType);
            Assert.True(col.AutoIncrement);
            Assert.Equal("0", col.DefaultValue);

            // "identity" on its own does not count, and "(a)+(b)" stays as it is because its outer
            // parentheses do not enclose the whole value.
            var plain = new Column { DataType = "identity", DefaultValue = "(a)+(b)" };
            Assert.False(plain.AutoIncrement);
            Assert.Equal("(a)+(b)", plain.DefaultValue);
            // Only the enclosing pair is stripped; the parentheses inside the call are kept.
            Assert.Equal("dateadd(day,(1),getdate())", new Column { DefaultValue = "(dateadd(day,(1),getdate()))" }.DefaultValue);
        }

        [Fact]
        public void NamesAreCapitalisedAndAliasesFallBackToThem()
        {
            var table = new Table { Name = "orders" };
            // An empty name leaves the capitalised earlier name in place, and the alias falls back
            // to that name until an alias is set.
            table.Name = "";
            Assert.Equal("Orders", table.Name);
            Assert.Equal("Orders", table.Alias);
            table.Alias = "o";
            Assert.Equal("o", table.Alias);
            // A name made only of spaces is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new Database { Name = "  " });
        }

        [Fact]
        public void KeysFindTheirColumnsIgnoringCase()
        {
            var orders = new Table { Name = "Orders", Columns = new List<Column> { new Column { Name = "Id" }, new Column { Name = "Customer" } } };
            var key = new Key { ColumnName = "customer", Table = orders };
            Assert.Same(orders.Columns[1], key.Column);

            // The foreign key cannot resolve its column until it has a parent table; after that it
            // finds "Id" from "ID" and takes the table's name.
            var fk = new ForeignKey { ParentColumnName = "ID" };
            Assert.Null(fk.ParentColumn);
            fk.ParentTable = orders;
            Assert.Same(orders.Columns[0], fk.ParentColumn);
            Assert.Equal("Orders", fk.ParentTableName);
        }

        [Fact]
        public void DatabaseAndModelFilesRoundTrip()
        {
            // The same temporary file is reused for every format tested below.
            var file = Path.GetTempFileName();
            var db = new Database { Name = "shop" };
            db.Tables.Add(new Table { Name = "orders", Columns = new List<Column> { new Column { Name = "id", DataType = "int" } } });
            Repository.SaveDb(db, file);
            // The lowercase column name "id" comes back capitalised.
            Assert.Equal("Id", Repository.LoadDb(file).Tables.Single().Columns.Single().Name);

            var meta = new DbMeta { Name = "shop", Tables = new List<TableMeta> { new TableMeta(db.Tables[0]) } };
            // A new DbMeta counts as modified until it has been saved.
            Assert.True(meta.Modified);
            meta.Save(file);
            Assert.False(meta.Modified);
            Assert.Equal("Orders", XmlSerializerHelper.LoadObjectFromXml<DbMeta>(file).Tables.Single().Name);
            // A file holding a binary-serialised object of another type makes LoadDb throw, while
            // a missing file makes it return null.
            using (var stream = File.Create(file))
                new BinaryFormatter().Serialize(stream, new System.Collections.Hashtable());
            Assert.Throws<SerializationException>(() => Repository.LoadDb(file));
            File.Delete(file);
            Assert.Null(Repository.LoadDb(file));
        }

        [Fact]
        public void RowsAreScriptedAsInserts()
        {
            var table = new DataTable("Orders");
            table.Columns.Add("id", typeof(int)).AutoIncrement = true;
            table.Columns.Add("customer", typeof(string));
            table.Rows.Add(1, "O'Brien");
            table.Rows.Add(2, null);

            var script = ScriptHelper.ScriptDataAsInsertStatements(new MySql(), table);
            // The apostrophe in O'Brien is doubled and the null value becomes NULL, and each
            // statement has " \r\n" before VALUES and ends with Environment.NewLine.
            Assert.Equal("INSERT INTO Orders(id,customer) \r\nVALUES(1, 'O''Brien');" + Environment.NewLine
                + "INSERT INTO Orders(id,customer) \r\nVALUES(2, NULL);" + Environment.NewLine, script);

            // Because "id" is an autoincrement column, MsSql wraps the inserts in IDENTITY_INSERT
            // ON and OFF; since the script ends with a newline, the split's last element is empty
            // and OFF is the one before it.
            var lines = ScriptHelper.ScriptDataAsInsertStatements(new MsSql(), table).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("SET   IDENTITY_INSERT   Orders   ON", lines[0]);
            Assert.Equal("SET   IDENTITY_INSERT   Orders   OFF", lines[lines.Length - 2]);
            // A table without a name throws exactly Exception.
            Assert.Throws<Exception>(() => ScriptHelper.ScriptDataAsInsertStatements(new MySql(), new DataTable()));

            var prices = new DataTable("Prices");
            prices.Columns.Add("price", typeof(decimal));
            prices.Columns.Add("path", typeof(string));
            prices.Rows.Add(10.5m, @"C:\dir");
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes 10.5 as "10,5", so the expected "10.5" shows that numbers are written
            // independently of the current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("INSERT INTO Prices(price,path) \r\nVALUES(10.5, 'C:\\dir');" + Environment.NewLine, ScriptHelper.ScriptDataAsInsertStatements(new MsSql(), prices));
                // MySql doubles the backslash in the path, while MsSql keeps it single.
                Assert.Contains(@"VALUES(10.5, 'C:\\dir')", ScriptHelper.ScriptDataAsInsertStatements(new MySql(), prices));
            }
            finally
            {
                // The culture is restored so that later code running on this thread is not
                // affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TopRowsSelectFollowsTheDialect()
        {
            // MySql quotes the name in backquotes, adds WHERE itself and puts LIMIT at the end,
            // while MsSql uses TOP, brackets the name and adds the where clause exactly as it was
            // passed in.
            Assert.Equal("SELECT * FROM `order lines` WHERE id > 1 LIMIT 10", ScriptHelper.GenerateSelectTopSql(new MySql(), "order lines", "id > 1", 10));
            Assert.Equal("SELECT TOP 5 * FROM  [order lines]  where id > 1", ScriptHelper.GenerateSelectTopSql(new MsSql(), "order lines", " where id > 1", 5));
            Assert.True(ScriptHelper.IsSelect("SELECT * FROM orders"));
            Assert.False(ScriptHelper.IsSelect("update orders set total = 1"));
        }

        [Fact]
        public void ServersWithoutAConnectionQuoteAndNameTheirProviders()
        {
            Assert.Equal("[a b]", new MsSql().FormatDbObjectWithQuot("a b"));
            Assert.Equal("`a b`", new MySql().FormatDbObjectWithQuot("a b"));
            Assert.Equal("ab", new Oracle().FormatDbObjectWithQuot("ab"));
            // The four server types, their order and their provider namespaces are all expected to
            // match.
            Assert.Equal(new[] { typeof(MsSql), typeof(Oracle), typeof(MySql), typeof(Access) }, DbTypes.DbTypeList.Select(p => p.Key));
            Assert.Equal(new[] { "System.Data.SqlClient", "System.Data.OracleClient", "MySql.Data.MySqlClient", "System.Data.OleDb" },
                DbTypes.DbTypeList.Select(p => DbTypes.GetProviderName(p.Key)));
            // An unknown provider name gives null.
            Assert.Null(DbServerFactory.CreateInstance("Npgsql", "server=x;"));
            Assert.Null(DbServerFactory.CreateInstance(Constants.OleDbProviderName, "c:\\shop.accdb", 0, false, null, null));
            // The key is matched regardless of case, and the spaces around "=" are trimmed.
            Assert.Equal("shop", Utility.GetItemValueFromConnectionString("Server=x;Database = shop", "database"));
            var access = new Access { Server = @"C:\data\my shop.mdb" };
            access.GetDatabases();
            // An Access database is named after its file without the extension.
            Assert.Equal("my shop", access.InnerDBs.Single());
        }

        [Fact]
        public void MsSqlSwitchesBackToTheFirstDatabase()
        {
            var server = new MsSql { Server = "sqlhost", UserId = "sa", Password = "pw" };
            server.ChangeDB("first");
            server.ChangeDB("second");
            server.ChangeDB("first");
            // After switching to "second" and back again, the connection string and DefaultDB both
            // point to "first".
            Assert.EndsWith("Database=first;", server.ConnectionString);
            Assert.Equal("first", server.DefaultDB);
        }

        [Fact]
        public void OracleReadBackFromTheRegistryGetsAHelper()
        {
            var file = Path.GetTempFileName();
            Repository.SaveDbList(new List<DbServer> { new Oracle { Server = "orahost", UserId = "scott", Password = "tiger", InnerDBs = new[] { "default" } } }, file);
            var server = Repository.LoadDbList(file).Single();
            File.Delete(file);
            // The server read back from the file gets its OracleClient helper once ChangeDB is
            // called.
            server.ChangeDB(server.InnerDBs[0]);
            Assert.Equal("System.Data.OracleClient", server.DbHelper.DbProvider.GetType().Namespace);
            // The Oracle connection string uses the server as its Data Source and has no database
            // part.
            Assert.Equal("Data Source=orahost;User Id=scott;Password=tiger;", server.ConnectionString);
        }
    }
}
