/*
 * Drives SqlIntellisense and TSqlIntellisense in a real editor window on the Ui thread. Each test
 * attaches an intellisense object and the Shop database to a fresh EditorWindow, then types or
 * presses keys. It reads the visible IntellisenseBox and tooltip Label that appear among the text
 * area's controls. The expected texts show typed keywords in upper case, so the tests also check
 * that completion rewrites the words the user typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MiveZa.CodeIntellisense;
using MiveZa.DbObjects;
using MiveZa.WinForm.Editor.IntellisenseControl;
using Xunit;

namespace DbSharp.Tests
{
    /// <summary>
    /// Tests that share this xUnit collection name run one after another, not in parallel.
    /// </summary>
    [Collection("X keyboard")]
    public class SqlIntellisenseTests
    {
        /// <summary>
        /// Shop gives Customer an auto-increment Id and a described Name. It keeps the keyword list
        /// short, so every prefix yields a known, small list.
        /// </summary>
        private static Database Shop()
        {
            Table customer = new Table
            {
                Name = "Customer",
                Description = "People who buy",
                Columns = new List<Column>
                {
                    new Column { Name = "Id", AutoIncrement = true },
                    new Column { Name = "Name", Description = "Full name" },
                    new Column { Name = "City" }
                }
            };
            Table orders = new Table
            {
                Name = "Orders",
                Columns = new List<Column> { new Column { Name = "Id" }, new Column { Name = "CustomerId" }, new Column { Name = "Total" } }
            };
            // The third parameter is an output one; the EXEC completion must mark it as such.
            ProgramScript addOrder = new ProgramScript
            {
                Name = "usp_AddOrder",
                Parameters = new List<SpParameter>
                {
                    new SpParameter { Name = "@customerId", DataType = "int" },
                    new SpParameter { Name = "@note", DataType = "varchar" },
                    new SpParameter { Name = "@newId", DataType = "int", Direction = System.Data.ParameterDirection.Output }
                }
            };
            return new Database
            {
                Name = "shop",
                Tables = new List<Table> { customer, orders },
                Views = new List<MiveZa.DbObjects.View> { new MiveZa.DbObjects.View { Name = "CustView" } },
                Procedures = new List<ProgramScript> { addOrder },
                Keywords = new List<string> { "SELECT", "SET", "FROM", "WHERE", "AS", "ON", "OR", "ORDER", "NOT", "NULL", "INSERT", "INTO", "EXEC", "COUNT" }
            };
        }

        /// <summary>
        /// The caller disposes the returned window; the intellisense object stays attached to its
        /// editor.
        /// </summary>
        private static EditorWindow Open(SqlIntellisense intellisense)
        {
            EditorWindow window = new EditorWindow();
            intellisense.Db = Shop();
            intellisense.Editor = window.Editor;
            return window;
        }

        /// <summary>
        /// Texts of the open completion list, or none when it is closed.
        /// </summary>
        private static string[] List(EditorWindow window)
        {
            // A hidden box counts as closed, so only a visible one is read.
            IntellisenseBox box = window.Editor.TextArea.Controls.OfType<IntellisenseBox>().FirstOrDefault(b => b.Visible);
            return box == null ? new string[0] : box.Items.Cast<IntellisenseBoxItem>().Select(i => i.Text).ToArray();
        }

        private static string Tooltip(EditorWindow window)
        {
            // Returns null when no tooltip label is visible.
            Label label = window.Editor.TextArea.Controls.OfType<Label>().FirstOrDefault(l => l.Visible);
            return label?.Text;
        }

        [Fact]
        public void AfterFromTablesAndViewsWithDescription_DownAndEnterPutTheChosenOne()
        {
            Ui.Run(() =>
            {
                using (EditorWindow w = Open(new SqlIntellisense()))
                {
                    w.Type("select * from c");
                    // The prefix c matches both a table and a view, tables first, and the tooltip
                    // shows the description of the selected first item.
                    Assert.Equal(new[] { "Customer", "CustView" }, List(w));
                    Assert.Equal("People who buy", Tooltip(w));

                    w.Press("Down", "Return");
                    // Down selects CustView and Return puts it in; the keywords typed in lower
                    // case come out upper case, and the caret ends after the word.
                    Assert.Equal("SELECT * FROM CustView", w.Editor.Text);
                    Assert.Equal(w.Editor.Text.Length, w.Editor.Caret.Offset);
                }
            });
        }

        [Fact]
        public void ColumnsOfTheTablesNamed_AfterWhere_BeforeALaterFrom_AfterAnAlias()
        {
            Ui.Run(() =>
            {
                using (EditorWindow w = Open(new SqlIntellisense()))
                {
                    w.Type("select * from Customer where n");
                    Assert.Equal(new[] { "Name" }, List(w));
                    Assert.Equal("Full name", Tooltip(w));

                    w.Editor.Text = string.Empty;
                    w.Type("select  from Orders");
                    // Escape closes the list, and seven Rights from Home put the caret between the
                    // two spaces after select. Typing there must see the table named after the
                    // caret.
                    w.Press("Escape", "Home", "Right", "Right", "Right", "Right", "Right", "Right", "Right");
                    w.Type("t");
                    Assert.Equal(new[] { "Total" }, List(w));

                    w.Editor.Text = string.Empty;
                    // The alias o before the dot resolves to Orders, so all its columns are
                    // listed.
                    w.Type("select * from Customer c join Orders o on o.");
                    Assert.Equal(new[] { "Id", "CustomerId", "Total" }, List(w));
                }
            });
        }

        [Fact]
        public void KeywordsElsewhere_OnlyKeywordsWhereANameIsGiven_OnAfterJoinedTable()
        {
            Ui.Run(() =>
            {
                using (EditorWindow w = Open(new SqlIntellisense()))
                {
                    w.Type("s");
                    Assert.Equal(new[] { "SELECT", "SET" }, List(w));

                    w.Type("elect Name as n");
                    // While an alias is being named, n offers only keywords, not the Name column.
                    Assert.Equal(new[] { "NOT", "NULL" }, List(w));
                    // A space after the alias leaves n as typed instead of completing it to a
                    // keyword.
                    w.Type(" ");
                    Assert.Equal("SELECT Name AS n ", w.Editor.Text);
                    // Outside the alias, a space completes f to FROM.
                    w.Type("f ");
                    Assert.Equal("SELECT Name AS n FROM ", w.Editor.Text);

                    w.Editor.Text = string.Empty;
                    w.Type("select * from Customer c join Orders o");
                    // After a joined table and its alias, ON is the only suggestion.
                    Assert.Equal(new[] { "ON" }, List(w));
                }
            });
        }

        [Fact]
        public void TabAfterStarWritesTheColumns_OneUndoRestoresTheStar()
        {
            Ui.Run(() =>
            {
                using (EditorWindow w = Open(new SqlIntellisense()))
                {
                    w.Type("select * from Customer");
                    // Eight Rights from Home put the caret just after the star.
                    w.Press("Escape", "Home", "Right", "Right", "Right", "Right", "Right", "Right", "Right", "Right");
                    // Tab replaces the star with Customer's columns and starts FROM on a new line.
                    w.Press("Tab");
                    Assert.Equal("SELECT  Id,Name,City" + Environment.NewLine + "FROM Customer", w.Editor.Text);

                    // One undo restores the star, so the expansion is a single undo step.
                    w.Press("Control+z");
                    Assert.Equal("SELECT * FROM Customer", w.Editor.Text);
                }
            });
        }

        [Fact]
        public void TableAfterInsertIntoWritesColumnsAndValuesWithoutAutoIncrement()
        {
            Ui.Run(() =>
            {
                using (EditorWindow w = Open(new SqlIntellisense()))
                {
                    w.Type("insert into cu");
                    w.Press("Return");
                    // The auto-increment Id is left out of both lists, VALUES repeats the column
                    // names, and the lines are joined by a bare line feed.
                    Assert.Equal("INSERT INTO Customer\n(Name,City)\nVALUES\n(Name,City)", w.Editor.Text);
                }
            });
        }

        [Fact]
        public void TSql_VariablesOfTheText_ProcedureWritesItsParameters()
        {
            Ui.Run(() =>
            {
                using (EditorWindow w = Open(new TSqlIntellisense()))
                {
                    // Variables declared in the text become suggestions after @, listed with
                    // @total first.
                    w.Editor.Text = "declare @id int, @total money\r\n";
                    w.Editor.Caret.Offset = w.Editor.Text.Length;
                    w.Type("select * from Orders where Total = @");
                    Assert.Equal(new[] { "@total", "@id" }, List(w));
                    w.Press("Down", "Return");
                    Assert.EndsWith("Total = @id", w.Editor.Text);

                    w.Editor.Text = string.Empty;
                    w.Type("exec u");
                    // The procedure name is offered as Usp_AddOrder, though the procedure is
                    // stored as usp_AddOrder.
                    Assert.Equal(new[] { "Usp_AddOrder" }, List(w));
                    w.Press("Return");
                    // Each parameter gets its own line with a default by type: 0 for int, '' for
                    // varchar, and OUTPUT for the output one.
                    Assert.Equal("EXEC Usp_AddOrder " + Environment.NewLine
                        + "     @customerId = 0,\r\n     @note = '',\r\n     @newId = 0 OUTPUT\r\n", w.Editor.Text);

                    w.Editor.Text = string.Empty;
                    // A schema-qualified table before the join still lets the next name complete
                    // to tables and views.
                    w.Type("select * from dbo.Orders join c");
                    Assert.Equal(new[] { "Customer", "CustView" }, List(w));
                }
            });
        }
    }
}
