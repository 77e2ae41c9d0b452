/*
 * Checks the SQL that ScriptHelper writes for MySql, MsSql, Oracle and Access. The MySql tests use
 * a throwaway database that TestDb builds from ItemsSql. They read Items back through the server
 * class, run the generated scripts, and compare the table or the query results with what they
 * expect. The MsSql, Oracle and Access tests need no server: they pass Sample's hand-built table
 * through Scripts and compare the text with fixed strings. Any change to spacing, quoting or line
 * endings in a template therefore shows up here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveZa.DbObjects;
using MiveZa.DbProducts;
using MiveZa.Xml;
using Xunit;

namespace DbSharp.Tests
{
    /// <summary>The SQL templates, keyword lists and data-type files beside the program, through ScriptHelper.</summary>
    public class ScriptTemplateTests
    {
        /// <summary>
        /// Gives every template a column to act on: an identity key, a column with a default, a
        /// nullable decimal and a date, plus comments on the table and on two columns.
        /// </summary>
        const string ItemsSql = "CREATE TABLE Items (Id INT NOT NULL AUTO_INCREMENT COMMENT 'key', Code VARCHAR(20) NOT NULL DEFAULT 'x' COMMENT 'code', "
            + "Price DECIMAL(10,2) NULL, Added DATE NULL, PRIMARY KEY (Id)) COMMENT='items'";

        /// <summary>
        /// Reads the tables with their columns; Single fails the test if Items is absent or appears
        /// twice.
        /// </summary>
        static Table Items(DbServer server) => server.GetTables(TableItemOptions.Column).Single(t => t.Name == "Items");

        [Fact]
        public void MySqlTableScriptsDropRecreateAndAlterTheSameTable()
        {
            using (var db = new TestDb("dbsharp_templates", ItemsSql))
            {
                var server = db.NewServer();
                var table = Items(server);
                // Serializes the table before any script runs, so the last assertion compares
                // every field the serializer writes, not only names.
                var before = XmlSerializerHelper.GetXmlStringFromObject(table);

                // After the drop there must be no tables left at all, because Items is the only
                // table in the database.
                db.Run(ScriptHelper.GenerateDropTableStatement(server, table));
                Assert.Empty(server.GetTables(TableItemOptions.Column));
                // Create and then alter run on one connection. If either template loses a property
                // such as a default, comment or nullability, the XML read back differs from
                // before.
                db.Run(ScriptHelper.GenerateCreateTableStatement(server, table), ScriptHelper.GenerateAlterTableStatement(server, table));

                Assert.Equal(before, XmlSerializerHelper.GetXmlStringFromObject(Items(server)));
            }
        }

        [Fact]
        public void MySqlStatementsAndProceduresRunOnTheTable()
        {
            using (var db = new TestDb("dbsharp_templates", ItemsSql))
            {
                var server = db.NewServer();
                var table = Items(server);
                // Builds the DML text for one command type against the table as read from the
                // server.
                Func<SqlCommandType, string> dml = c => ScriptHelper.GenerateDML(server, table, c);

                // The identity is left out of the insert (Id 7 is not taken) and the update finds its row by key.
                db.Run("SET @Id = 7, @Code = 'a', @Price = 1.5, @Added = '2020-01-02'", dml(SqlCommandType.Insert),
                    "SET @Id = 1, @Code = 'b'", dml(SqlCommandType.Update));
                // Row 1 holds Code b after the update. Price 1.5 comes back as 1.50 from the
                // DECIMAL(10,2) column, and the date is unchanged.
                Assert.Equal("1 b 1.50 2020-01-02", db.Scalar("SELECT CONCAT_WS(' ', Id, Code, Price, Added) FROM Items"));
                // The generated select must return all four columns of Items.
                Assert.Equal(4, server.DbHelper.ExecuteDataSet(dml(SqlCommandType.Select)).Tables[0].Columns.Count);

                // Generates and creates one stored procedure for each of these four command types,
                // with Ann as author.
                db.Run(new[] { SqlCommandType.Insert, SqlCommandType.Update, SqlCommandType.Select, SqlCommandType.Paging }
                    .Select(c => ScriptHelper.GenerateSP(server, table, c, "Ann")).ToArray());
                // Items_Insert takes Code, Price and Added but no Id, so the identity gives the
                // new row key 2. Items_Update takes the key first and then the other columns,
                // which sets row 2 to Code d and Price 3.
                db.Run("CALL Items_Insert('c', 2, NULL)", "CALL Items_Update(2, 'd', 3, NULL)");
                Assert.Equal("d", db.Scalar("SELECT Code FROM Items WHERE Price = 3"));
                // The first column of the row that Items_Select returns is its key.
                Assert.Equal(2, Convert.ToInt32(db.Scalar("CALL Items_Select(2)")));
                // The table now holds rows 1 and 2, and the first value returned for these paging
                // arguments must be 2.
                Assert.Equal(2, Convert.ToInt32(db.Scalar("CALL Items_Paging(2, 1)")));
            }
        }

        [Fact]
        public void MySqlObjectScriptsHoldTheirDefinitions()
        {
            // Adds a view and a procedure beside Items, so object scripts can be read back from
            // the server.
            using (var db = new TestDb("dbsharp_templates", ItemsSql, "CREATE VIEW Codes AS SELECT Code FROM Items",
                "CREATE PROCEDURE Answer() SELECT 42"))
            {
                var server = db.NewServer();
                var view = ScriptHelper.GetObjectCreateScript(server, "Codes", DbObjectType.View);
                // The server returns the view in its own stored form, with lower-case quoted names
                // and a table-qualified column, so the check is on that form and not on the text
                // given.
                Assert.Contains("VIEW `codes` AS select `items`.`Code`", view);
                // Dropping the view and running the returned script proves the script can be run.
                db.Run("DROP VIEW Codes", view);
                Assert.Contains("SELECT 42", ScriptHelper.GetObjectCreateScript(server, "Answer", DbObjectType.Procedure));

                // The new-procedure template takes the author name and today's date in the current
                // culture's short date form. Running it checks that it is valid MySql.
                var newProcedure = ScriptHelper.GenerateNewObjectStatement(server, DbObjectType.Procedure, "Ann");
                Assert.Contains("Author: Ann", newProcedure);
                Assert.Contains(DateTime.Now.Date.ToShortDateString(), newProcedure);
                db.Run(newProcedure);
            }
        }

        [Fact]
        public void MySqlKeywordsAndValueQuotes()
        {
            // Keywords and value formatting need no connection, so a bare server object is enough.
            var server = new MiveZa.DbProducts.MySql();
            Assert.Contains("AUTO_INCREMENT", KeyWordsHelper.GetWords(server));
            Assert.Equal("'a'", server.FormatColumnValue(new Column { DataType = "varchar" }, "a"));
            // Both characters are escaped: the single quote is doubled and the backslash is
            // doubled.
            Assert.Equal(@"'O''Brien\\'", server.FormatColumnValue(new Column { DataType = "varchar" }, @"O'Brien\"));
            Assert.Equal("'2020-01-02'", server.FormatColumnValue(new Column { DataType = "date" }, "2020-01-02"));
            // Numeric types are written without quotes.
            Assert.Equal("5", server.FormatColumnValue(new Column { DataType = "int" }, 5));
        }

        /// <summary>A table as the server class reads one: Id the key (identity where it has one), Code with a default, Price nullable.</summary>
        static Table Sample(string id, string code, string price, bool identity) => new Table
        {
            Name = "Items",
            Description = "items",
            Columns = new List<Column>
            {
                new Column { Name = "Id", DataType = id, ColumnType = id, IsPrimaryKey = true, AutoIncrement = identity, Description = "key" },
                new Column { Name = "Code", DataType = code.Split('(')[0], ColumnType = code, Length = 20, DefaultValue = "'x'", Description = "code" },
                new Column { Name = "Price", DataType = price.Split('(')[0], ColumnType = price, Precision = 10, Scale = 2, Nullable = true },
            },
        };

        /// <summary>
        /// Collects each script for one table under fixed keys: create, alter, drop, newTable, the
        /// three DML types by enum name and, unless procedures is false, SP_ plus each command type
        /// and newProcedure.
        /// </summary>
        static Dictionary<string, string> Scripts(DbServer server, Table table, bool procedures = true)
        {
            var scripts = new Dictionary<string, string>
            {
                ["create"] = ScriptHelper.GenerateCreateTableStatement(server, table),
                ["alter"] = ScriptHelper.GenerateAlterTableStatement(server, table),
                ["drop"] = ScriptHelper.GenerateDropTableStatement(server, table),
                ["newTable"] = ScriptHelper.GenerateNewObjectStatement(server, DbObjectType.Table, null),
            };
            foreach (var c in new[] { SqlCommandType.Insert, SqlCommandType.Update, SqlCommandType.Select })
                scripts[c.ToString()] = ScriptHelper.GenerateDML(server, table, c);
            if (procedures)
            {
                // Enum.GetValues yields every SqlCommandType value, so a value added to the enum
                // makes each product's GenerateSP run for it.
                foreach (SqlCommandType c in Enum.GetValues(typeof(SqlCommandType)))
                    scripts["SP_" + c] = ScriptHelper.GenerateSP(server, table, c, "Ann");
                scripts["newProcedure"] = ScriptHelper.GenerateNewObjectStatement(server, DbObjectType.Procedure, "Ann");
            }
            return scripts;
        }

        [Fact]
        public void MsSqlTemplatesWriteTransactSql()
        {
            // The key is an identity, so it gets IDENTITY(1,1) here and is left out of the insert.
            var s = Scripts(new MsSql(), Sample("int", "varchar(20)", "decimal(10,2)", true));
            Assert.Contains("[Id] int IDENTITY(1,1) NOT NULL,\n    [Code] varchar(20) NOT NULL DEFAULT ('x'),", s["create"]);
            Assert.Contains("CONSTRAINT [PK_Items] PRIMARY KEY ([Id])", s["create"]);
            Assert.Contains("N'code', N'SCHEMA', N'dbo', N'TABLE', N'Items', N'COLUMN', N'Code';", s["create"]);
            // MsSql alters one column per statement and leaves out the key column Id.
            Assert.Equal("ALTER TABLE [Items] ALTER COLUMN [Code] varchar(20) NOT NULL;\nALTER TABLE [Items] ALTER COLUMN [Price] decimal(10,2) NULL;\n", s["alter"]);
            Assert.Equal("DROP TABLE [Items];\n", s["drop"]);
            Assert.Equal("INSERT INTO [Items] ([Code], [Price])\nVALUES (@Code, @Price);\n", s["Insert"]);
            Assert.Equal("UPDATE [Items] SET [Code] = @Code, [Price] = @Price\nWHERE [Id] = @Id;\n", s["Update"]);
            Assert.Equal("SELECT [Id], [Code], [Price]\nFROM [Items];\n", s["Select"]);
            Assert.Contains("CREATE PROCEDURE [Items_Insert]\n    @Code varchar(20),\n    @Price decimal(10,2)\nAS", s["SP_Insert"]);
            Assert.Contains("WHERE [Id] = @Id;", s["SP_Update"]);
            Assert.Contains("CREATE PROCEDURE [Items_Select]\n    @Id int\nAS", s["SP_Select"]);
            // Paging orders by the key and turns the one-based page index into a row offset.
            Assert.Contains("ORDER BY [Id]\n    OFFSET (@PageIndex - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;", s["SP_Paging"]);
            Assert.Contains("CREATE TABLE [dbo].[NewTable]", s["newTable"]);
            Assert.Contains("Author:      Ann", s["newProcedure"]);
            Assert.Contains("Author:      Ann", ScriptHelper.GenerateNewObjectStatement(new MsSql(), DbObjectType.Function, "Ann"));
        }

        [Fact]
        public void OracleTemplatesWriteOracleSql()
        {
            // Oracle's sample has no identity. Its type names carry no sizes, so the create must
            // build VARCHAR2(20) from Length and NUMBER(10,2) from Precision and Scale.
            var s = Scripts(new Oracle(), Sample("NUMBER", "VARCHAR2", "NUMBER", false));
            Assert.Contains("Id NUMBER NOT NULL,\n    Code VARCHAR2(20) DEFAULT 'x' NOT NULL,\n    Price NUMBER(10,2),", s["create"]);
            Assert.Contains("CONSTRAINT PK_Items PRIMARY KEY (Id)\n);\nCOMMENT ON TABLE Items IS 'items';\nCOMMENT ON COLUMN Items.Id IS 'key';", s["create"]);
            // Unlike MsSql, Oracle's alter is a single MODIFY that lists all three columns,
            // including the key.
            Assert.Equal("ALTER TABLE Items MODIFY (\n    Id NUMBER,\n    Code VARCHAR2(20),\n    Price NUMBER(10,2)\n)\n", s["alter"]);
            // Oracle's drop and select end with no semicolon and no line break.
            Assert.Equal("DROP TABLE Items", s["drop"]);
            // With no identity, Id is inserted like the other columns, and the parameters use
            // colon prefixes.
            Assert.Equal("INSERT INTO Items (Id, Code, Price)\nVALUES (:Id, :Code, :Price)\n", s["Insert"]);
            Assert.Equal("UPDATE Items SET Code = :Code, Price = :Price\nWHERE Id = :Id\n", s["Update"]);
            Assert.Equal("SELECT Id, Code, Price\nFROM Items", s["Select"]);
            Assert.Contains("PROCEDURE Items_Insert(p_Id IN NUMBER, p_Code IN VARCHAR2, p_Price IN NUMBER)", s["SP_Insert"]);
            Assert.Contains("WHERE Id = p_Id;\nEND;", s["SP_Update"]);
            Assert.Contains("Items_Select(p_Id IN NUMBER, p_Cursor OUT SYS_REFCURSOR)", s["SP_Select"]);
            Assert.Contains("OFFSET (p_PageIndex - 1) * p_PageSize ROWS FETCH NEXT p_PageSize ROWS ONLY;", s["SP_Paging"]);
            Assert.Contains("CREATE TABLE new_table", s["newTable"]);
            Assert.Contains("Author: Ann", s["newProcedure"]);
        }

        [Fact]
        public void AccessTemplatesWriteJetSql()
        {
            // Access is given no procedures, so its SP_ and newProcedure keys stay empty.
            var s = Scripts(new Access(), Sample("COUNTER", "VARCHAR(20)", "CURRENCY", true), false);
            Assert.Equal("CREATE TABLE [Items] (\n    [Id] COUNTER NOT NULL,\n    [Code] VARCHAR(20) DEFAULT 'x' NOT NULL,\n    [Price] CURRENCY,\n"
                + "    CONSTRAINT [PK_Items] PRIMARY KEY ([Id])\n);\n", s["create"]);
            Assert.Equal("ALTER TABLE [Items] ALTER COLUMN [Code] VARCHAR(20);\nALTER TABLE [Items] ALTER COLUMN [Price] CURRENCY;\n", s["alter"]);
            Assert.Equal("DROP TABLE [Items];\n", s["drop"]);
            Assert.StartsWith("INSERT INTO [Items] ([Code], [Price])", s["Insert"]);
            Assert.EndsWith("WHERE [Id] = @Id;\n", s["Update"]);
            Assert.StartsWith("SELECT [Id], [Code], [Price]\nFROM [Items]", s["Select"]);
            Assert.Contains("CREATE TABLE [NewTable]", s["newTable"]);
            // Access writes date values between # signs instead of quotes.
            Assert.Equal("#2020-01-02#", new Access().FormatColumnValue(new Column { DataType = "DATETIME" }, "2020-01-02"));
        }
    }
}
