/*
 * Runs the MySql server class against a real MariaDB database built by ShopDb. It checks what the
 * class reads back: databases, tables with column details, views, procedures and functions with
 * parsed parameters, object scripts, query results, table comments, drops, connection tests and
 * the saved server list. Each test gets its own server object from NewServer but shares the
 * fixture's one database. Several tests expect exactly one table, so the only test that adds
 * tables drops them again.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using MiveZa.DbObjects;
using MiveZa.DbProducts;
using MySql.Data.MySqlClient;
using Xunit;

namespace DbSharp.Tests.Library
{
    using MySql = MiveZa.DbProducts.MySql;

    /// <summary>
    /// xUnit creates this fixture once for MySqlServerTests and disposes it after the last test, so
    /// every test in the class shares Db and its schema.
    /// </summary>
    public sealed class ShopDb : IDisposable
    {
        /// <summary>
        /// One table with two rows, one view, three procedures and two functions. The procedures
        /// cover parser edge cases: mixed IN, OUT, INOUT and unmarked modes, types holding commas
        /// and quotes, an empty list broken by a newline, and tabs as separators. Sorted by name,
        /// the procedures are add_order, list_orders, tabbed, and the functions are order_count,
        /// order_total.
        /// </summary>
        public readonly TestDb Db = new TestDb("dbsharp_lib",
            "CREATE TABLE orders(id INT AUTO_INCREMENT PRIMARY KEY, customer VARCHAR(40) NOT NULL DEFAULT 'none' COMMENT 'who ordered', total DECIMAL(10,2)) COMMENT 'the orders'",
            "INSERT INTO orders(customer, total) VALUES('ann', 10.5), ('bob', 20)",
            "CREATE VIEW order_view AS SELECT id, customer FROM orders",
            "CREATE PROCEDURE add_order(IN c VARCHAR(40), OUT new_id INT, INOUT n INT, m INT, IN price DECIMAL(10,2), size ENUM('a','b')) BEGIN INSERT INTO orders(customer) VALUES(c); SET new_id = LAST_INSERT_ID(); END",
            "CREATE PROCEDURE list_orders(\n    ) SELECT * FROM orders",
            "CREATE PROCEDURE tabbed(IN\tx INT,\ty\tINT) SELECT x + y",
            "CREATE FUNCTION order_total(oid INT, rate DECIMAL(10,2), kind ENUM('a','b')) RETURNS DECIMAL(10,2) RETURN (SELECT total FROM orders WHERE id = oid)",
            "CREATE FUNCTION order_count() RETURNS INT RETURN (SELECT COUNT(*) FROM orders)");

        public void Dispose() => Db.Dispose();
    }

    /// <summary>The MySql server class on MariaDB, made as the program makes it.</summary>
    public class MySqlServerTests : IClassFixture<ShopDb>
    {
        private readonly TestDb db;
        private readonly DbServer server;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test works on a fresh server object
        /// over the same database.
        /// </summary>
        public MySqlServerTests(ShopDb shop)
        {
            db = shop.Db;
            server = db.NewServer();
        }

        private static MySqlConnectionStringBuilder Fields => new MySqlConnectionStringBuilder(TestDb.ServerConnectionString);

        [Fact]
        public void FactoryMakesServerFromFieldsAndFromConnectionStringAndListsDatabases()
        {
            var fromString = DbServerFactory.CreateInstance(Constants.MySqlProviderName, TestDb.ServerConnectionString);
            Assert.IsType<MySql>(fromString);
            Assert.Contains("dbsharp_lib", fromString.InnerDBs);
            Assert.False(string.IsNullOrEmpty(fromString.Version));
            Assert.Contains("dbsharp_lib", server.InnerDBs);

            // The appended lower-case database key must not stop ChangeDB from moving to
            // dbsharp_lib, which has exactly one view.
            var lowerCaseKey = DbServerFactory.CreateInstance(Constants.MySqlProviderName, TestDb.ServerConnectionString + "database=mysql");
            lowerCaseKey.ChangeDB("dbsharp_lib");
            Assert.Single(lowerCaseKey.GetViews());
        }

        [Fact]
        public void TablesComeWithColumnTypesKeysAndComments()
        {
            // Names come back with a capital first letter: orders reads Orders, and id, customer,
            // total read Id,Customer,Total.
            var table = server.GetTables(TableItemOptions.Column).Single();
            Assert.Equal("Orders", table.Name);
            Assert.Equal("the orders", table.Description);
            Assert.Equal("Id,Customer,Total", table.GetColumnString());
            var id = table.Columns[0];
            Assert.True(id.IsPrimaryKey && id.AutoIncrement && !id.Nullable);
            var customer = table.Columns[1];
            Assert.Equal("varchar", customer.DataType);
            Assert.Equal(40, customer.Length);
            Assert.Equal("who ordered", customer.Description);
            // Contains accepts the reported default even with extra characters around none.
            Assert.Contains("none", customer.DefaultValue);
            Assert.Equal(10, table.Columns[2].Precision);
            Assert.Equal(2, table.Columns[2].Scale);
            // Without the Column option the list is left null, not empty.
            Assert.Null(server.GetTables(TableItemOptions.None).Single().Columns);
        }

        [Fact]
        public void ViewsProceduresAndFunctionsAreListed()
        {
            Assert.Equal("Order_view", server.GetViews().Single().Name);

            var procedures = server.GetProcedures().OrderBy(p => p.Name).ToList();
            // Index 1 is list_orders, whose empty list split over a newline gives null Parameters;
            // order_count below gives an empty list instead.
            Assert.Null(procedures[1].Parameters);
            var parameters = procedures[0].Parameters;
            Assert.Equal(new[] { "c", "new_id", "n", "m", "price", "size" }, parameters.Select(p => p.Name));
            Assert.Equal("Input,Output,InputOutput,Input,Input,Input", string.Join(",", parameters.Select(p => p.Direction)));
            // Types keep their declared text, including the comma in DECIMAL(10,2) and the quoted
            // ENUM values, so splitting the list must not cut at those commas.
            Assert.Equal(new[] { "VARCHAR(40)", "DECIMAL(10,2)", "ENUM('a','b')" }, new[] { parameters[0], parameters[4], parameters[5] }.Select(p => p.DataType));
            // tabbed separates mode, name and type with tabs, which are read like spaces.
            Assert.Equal(new[] { "x INT", "y INT" }, procedures[2].Parameters.Select(p => p.Name + " " + p.DataType));
            var derived = ((MySql)server).GetMySqlParameters("add_order", false);
            Assert.Equal(6, derived.Length);

            var functions = server.GetFunctions().OrderBy(f => f.Name).ToList();
            // Return types come from the server in lower case, unlike parameter types, so INT
            // reads int(11).
            Assert.Equal("int(11)", functions[0].ReturnType);
            Assert.Empty(functions[0].Parameters);
            Assert.StartsWith("decimal(10,2)", functions[1].ReturnType);
            Assert.Equal(new[] { "oid INT", "rate DECIMAL(10,2)", "kind ENUM('a','b')" }, functions[1].Parameters.Select(p => p.Name + " " + p.DataType));
        }

        [Fact]
        public void ObjectScriptsHoldTheDefinitions()
        {
            // Scripts hold the server's own definition text, so the comment reads COMMENT='the
            // orders' and names are back-quoted.
            Assert.Contains("COMMENT='the orders'", server.GetObjectScript("orders", DbObjectType.Table));
            Assert.Contains("VIEW `order_view`", server.GetObjectScript("order_view", DbObjectType.View));
            Assert.Contains("LAST_INSERT_ID()", server.GetObjectScript("add_order", DbObjectType.Procedure));
            Assert.StartsWith("ALTER", ScriptHelper.GetObjectAlterScript(server, "order_view", DbObjectType.View));
        }

        [Fact]
        public void QueryGivesRowsForASelectAndRowsAffectedOtherwise()
        {
            // For a SELECT, the rows are in the data set and rowCount stays empty. For the UPDATE,
            // which matches only ann, the data set is null and rowCount holds the single count 1.
            // A rejected statement surfaces as MySqlException.
            var ds = server.Query("SELECT customer FROM orders ORDER BY id", out var rowCount);
            Assert.Equal(new[] { "ann", "bob" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => r[0]));
            Assert.Empty(rowCount);

            Assert.Null(server.Query("UPDATE orders SET total = 11 WHERE customer = 'ann'", out rowCount));
            Assert.Equal(new[] { 1 }, rowCount);
            Assert.Throws<MySqlException>(() => server.Query("SELEKT nothing", out rowCount));
        }

        [Fact]
        public void TableDescriptionIsWrittenToTheServer()
        {
            db.Run("CREATE TABLE notes(id INT)");
            // The capitalised name and a value with an apostrophe check both the name lookup and
            // the quoting.
            server.UpdateTableDescription("Notes", "it's noted");
            Assert.Equal("it's noted", server.GetTables(TableItemOptions.None).Single(t => t.Name == "Notes").Description);
            server.DropObject("Notes", DbObjectType.Table);
            Assert.DoesNotContain(server.GetTables(TableItemOptions.None), t => t.Name == "Notes");
            // The name with a space needs quoting, and the capitalised Old notes must still reach
            // `old notes`.
            db.Run("CREATE TABLE `old notes`(id INT)");
            server.DropObject("Old notes", DbObjectType.Table);
            Assert.DoesNotContain(server.GetTables(TableItemOptions.None), t => t.Name == "Old notes");
            Assert.Throws<ArgumentException>(() => server.DropObject("Orders", DbObjectType.Unknown));
        }

        [Fact]
        public void TestConnectionFailsOnAWrongPassword()
        {
            server.TestConnection();
            // Built from properties rather than a connection string, with the right host and user
            // but a bad password, so only authentication can fail.
            var stored = new MySql { Server = Fields.Server, UserId = Fields.UserID, Password = "wrong" };
            stored.ChangeDB("dbsharp_lib");
            Assert.Throws<MySqlException>(stored.TestConnection);
        }

        [Fact]
        public void RegistryFileKeepsServersAndCopiesConnectAgain()
        {
            // A path that does not exist loads as null. The file is removed right after loading,
            // so the asserts below show the loaded server works without it.
            var file = Path.GetTempFileName();
            Repository.SaveDbList(new System.Collections.Generic.List<DbServer> { server }, file);
            var loaded = Repository.LoadDbList(file).Single();
            Assert.Null(Repository.LoadDbList(file + ".missing"));
            File.Delete(file);

            Assert.IsType<MySql>(loaded);
            Assert.Equal(server.InnerDBs, loaded.InnerDBs);
            Assert.Equal("dbsharp_lib", loaded.DefaultDB);
            Assert.Single(loaded.GetTables(TableItemOptions.None));

            // Copy gives a distinct object whose connection string names the database that was
            // chosen before saving.
            var copy = loaded.Copy();
            Assert.NotSame(loaded, copy);
            Assert.Contains("Database=dbsharp_lib", copy.ConnectionString);
            Assert.Single(copy.GetViews());
        }
    }
}
