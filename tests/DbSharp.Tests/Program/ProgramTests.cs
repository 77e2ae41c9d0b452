/*
 * Drives the running program through its menus, node context menus, toolbar buttons, keys and
 * dialogs. It checks the results in the tree, the open tabs, the database and files. All tests
 * share one ProgramFixture, so state carries over: most tests register the server again, adding a
 * node each time, and server counts are compared before and after rather than fixed. Being in the
 * X keyboard collection, the class runs in sequence with the other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DbSharp.Controls;
using DbSharp.Dialogs;
using DbSharp.Dialogs.SettingItems;
using MiveZa.DbProducts;
using MiveZa.WinForm.Dialogs;
using MiveZa.WinForm.Editor;
using Xunit;

namespace DbSharp.Tests.Program
{
    /// <summary>
    /// The program's jobs, done through its own windows as MainForm joins them.
    /// </summary>
    [Collection("X keyboard")]
    public class ProgramTests : IClassFixture<ProgramFixture>
    {
        private readonly ProgramFixture app;

        public ProgramTests(ProgramFixture app)
        {
            this.app = app;
        }

        private static void ClickMenu(string text) => Ui.Click(MainForm.Instance.MainMenuStrip, text);

        /// <summary>
        /// A cast rather than as, so a different active window throws InvalidCastException instead
        /// of giving null.
        /// </summary>
        private static T ActiveTab<T>() where T : Form => (T)MainForm.Instance.ActiveWindow;

        private static void ClickNodeMenu(TreeNode node, string item) => Ui.Click(node.ContextMenuStrip, item);

        /// <summary>
        /// The condition checked is that tabControl1 holds at least one page.
        /// </summary>
        private static FormQuery RunQuery(FormQuery query)
        {
            var results = Ui.Find<TabControl>(query, "tabControl1");
            ClickMenu("&Run");
            Ui.Pump(() => results.TabCount > 0);
            return query;
        }

        /// <summary>
        /// The first control of the first result page is a grid for rows; otherwise its Text holds
        /// the row count or the error.
        /// </summary>
        private static Control Result(FormQuery query) => Ui.Find<TabControl>(query, "tabControl1").TabPages[0].Controls[0];

        private static Control RunQueryResult(FormQuery query) => Result(RunQuery(query));

        /// <summary>
        /// Reads Settings.Default.SqlDir by reflection, finding the type by name in the program's
        /// assembly.
        /// </summary>
        private static object SqlDir()
        {
            var settings = typeof(MainForm).Assembly.GetType("DbSharp.Properties.Settings");
            return settings.GetProperty("SqlDir").GetValue(settings.GetProperty("Default").GetValue(null));
        }

        private static DbDataGrid Grid(Form form) => form.Controls.OfType<DbDataGrid>().Single();

        private static CodeEditor Editor(FormQuery query) => Ui.Find<CodeEditor>(query, "codeEditor1");

        [Fact]
        public void RegisteredServerShowsItsDatabasesAndIsKeptForTheNextStart()
        {
            Ui.Run(() =>
            {
                // Zero because the fixture deleted the registry before the count was taken, so
                // servers registered by other tests do not change it.
                Assert.Equal(0, app.StartServers);
                var server = app.Register();
                Assert.Contains(server.Nodes.Cast<TreeNode>(), n => n.Text == app.Db.Name);
                Assert.NotNull(server.ContextMenuStrip);

                // A second start of the panel reads the registry file.
                var restarted = new FormDBs();
                using (var host = new Form())
                {
                    host.Controls.Add(restarted);
                    host.Show();
                    restarted.Show();
                    var tree = Ui.Find<DbServerTree>(restarted, "dbTree1");
                    // The second panel must list as many servers as the live one, which holds only
                    // if each registration reached the registry file.
                    Ui.Pump(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count == app.Servers.Nodes.Count);
                    Assert.Equal(server.Text, tree.Nodes[0].LastNode.Text);
                    tree.SelectedNode = tree.Nodes[0].LastNode;
                    // Refresh on the reloaded server node must list the test database again.
                    ClickNodeMenu(tree.SelectedNode, "refershFToolStripMenuItem");
                    Assert.Contains(tree.SelectedNode.Nodes.Cast<TreeNode>(), n => n.Text == app.Db.Name);
                }
            });
        }

        [Fact]
        public void EmptyHostOrWrongPasswordIsToldAndTheDialogStaysOpen()
        {
            Ui.Run(() =>
            {
                // Message texts are collected here and checked once the dialog is closed.
                var told = new List<string>();
                var before = app.Servers.Nodes.Count;
                Ui.OnDialog<DbRegister>(dialog =>
                {
                    var first = Ui.AnswerMessageBox(DialogResult.OK);
                    // An empty host is refused with a Register server message, and a real host
                    // with a wrong password gives Connection failed. Neither closes the dialog.
                    ProgramFixture.Fill(dialog, "", "dbsharp", "x");
                    Ui.Pump(() => first() != null);
                    var second = Ui.AnswerMessageBox(DialogResult.OK);
                    ProgramFixture.Fill(dialog, "localhost", "dbsharp", "wrong password");
                    Ui.Pump(() => second() != null);
                    told.Add(first());
                    told.Add(second());
                    Assert.True(dialog.Visible);
                    // Cancel ends the dialog, and the server count must stay as before.
                    dialog.DialogResult = DialogResult.Cancel;
                });
                Ui.Click(Ui.Find<ToolStrip>(FormDBs.Instance, "toolStrip1"), "btnReg");
                Assert.Contains("Register server", told[0]);
                Assert.Contains("Connection failed", told[1]);
                Assert.Equal(before, app.Servers.Nodes.Count);
            });
        }

        [Fact]
        public void ModifyRefreshAndRemoveWorkOnAServerRegisteredInTheSession()
        {
            Ui.Run(() =>
            {
                // Two servers are registered, so removing the later one must leave kept as the
                // very same node at its index.
                var kept = app.Register();
                var server = app.Register();
                app.Tree.SelectedNode = server;
                Ui.OnDialog<DbRegister>(dialog =>
                {
                    // Modify opens the register dialog already filled with the saved user.
                    Assert.Equal("dbsharp", Ui.Find<TextBox>(dialog, "txtUser").Text);
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                ClickNodeMenu(server, "menuModifyDB");
                // The node is read again from the selection after modify and after refresh; Level
                // 1 shows the selection is still a server directly under the root.
                server = app.Tree.SelectedNode;
                Assert.Contains(server.Nodes.Cast<TreeNode>(), n => n.Text == app.Db.Name);

                ClickNodeMenu(server, "refershFToolStripMenuItem");
                server = app.Tree.SelectedNode;
                Assert.Equal(1, server.Level);

                var count = app.Servers.Nodes.Count;
                // Yes answers the removal confirmation; the registry file must then hold one
                // server fewer.
                Ui.AnswerMessageBox(DialogResult.Yes);
                ClickNodeMenu(server, "menuRemoveDB");
                Assert.Equal(count - 1, app.Servers.Nodes.Count);
                Assert.Equal(count - 1, Repository.LoadDbList(Common.DbRegDir).Count);
                Assert.Same(kept, app.Servers.Nodes[kept.Index]);
            });
        }

        [Fact]
        public void DatabaseLoadsItsObjectsWithColumnsAndParameters()
        {
            Ui.Run(() =>
            {
                var db = app.SelectDb(app.Register());
                // A database node has these four groups in this order, and the indexes below rely
                // on it.
                Assert.Equal(new[] { "Tables", "Views", "Procedures", "Functions" }, db.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Id,Customer", string.Join(",", db.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Orders").Nodes.Cast<TreeNode>().Select(n => n.Text)));
                Assert.Equal("Order_view", db.Nodes[1].Nodes[0].Text);
                // Procedure nodes list parameters and then a return node; the function with no
                // parameters shows only its return node, int(11).
                Assert.Equal("c,new_id,return int", string.Join(",", db.Nodes[2].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text)));
                Assert.Equal("return int(11)", db.Nodes[3].Nodes[0].Nodes[0].Text);
                Assert.NotNull(db.ContextMenuStrip);
                Assert.NotNull(db.Nodes[0].Nodes[0].ContextMenuStrip);
            });
        }

        [Fact]
        public void FilterAndRemoveFilter()
        {
            Ui.Run(() =>
            {
                var tables = app.Select(app.SelectDb(app.Register()), "Tables");
                // ORD in upper case matches Orders but not Customers, so matching ignores case;
                // removing the filter brings back both tables.
                Ui.OnDialog<FilterDialog>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtKeyword").Text = "ORD";
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                Ui.Click(Ui.Find<ToolStrip>(FormDBs.Instance, "toolStrip1"), "btnFilter");
                Assert.Equal("Orders", tables.Nodes.Cast<TreeNode>().Single().Text);

                ClickNodeMenu(tables, "menuRemoveFilter");
                Assert.Equal(2, tables.Nodes.Count);
            });
        }

        [Fact]
        public void CtrlCCopiesANodesNameAndDeleteDropsATableAfterConfirmation()
        {
            Ui.Run(() =>
            {
                app.Db.Run("CREATE TABLE scratch(id INT)");
                var db = app.SelectDb(app.Register());
                var table = app.Select(db, "Tables", "Scratch");
                // OnKeyDown is protected, so it is called by reflection to send keys straight to
                // the tree.
                var keyDown = typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                keyDown.Invoke(app.Tree, new object[] { new KeyEventArgs(Keys.Control | Keys.C) });
                Assert.Equal("Scratch", Clipboard.GetText());

                // Delete asks first. Yes removes the node, leaving its TreeView null, and drops
                // the table. information_schema returns COUNT(*) as a 64-bit value, hence 0L.
                var asked = Ui.AnswerMessageBox(DialogResult.Yes);
                keyDown.Invoke(app.Tree, new object[] { new KeyEventArgs(Keys.Delete) });
                Assert.Contains("Warning", asked());
                Assert.Null(table.TreeView);
                Assert.Equal(0L, app.Db.Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'dbsharp_ui' AND table_name = 'scratch'"));

                // Delete on the root, which is no database object, removes nothing and keeps the
                // root selected.
                app.Tree.SelectedNode = app.Servers;
                keyDown.Invoke(app.Tree, new object[] { new KeyEventArgs(Keys.Delete) });
                Assert.Same(app.Servers, app.Tree.SelectedNode);
            });
        }

        [Fact]
        public void TableMenuGivesDescriptionSchemaRecordsScriptsAndExports()
        {
            Ui.Run(() =>
            {
                var db = app.SelectDb(app.Register());
                var customers = app.Select(db, "Tables", "Customers");
                // The remarks dialog writes the table comment, which is then read back from the
                // server.
                Ui.OnDialog<RemarksDialog>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtRemarks").Text = "who buys";
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                ClickNodeMenu(customers, "menuDesp");
                Assert.Equal("who buys", app.Db.Scalar("SELECT table_comment FROM information_schema.tables WHERE table_schema = 'dbsharp_ui' AND table_name = 'customers'"));

                var orders = app.Select(db, "Tables", "Orders");
                ClickNodeMenu(orders, "menuScheme");
                // The schema tab has one row per column of orders: id and customer.
                Assert.Equal(2, Grid(ActiveTab<FormTableSchema>()).DataTable.Rows.Count);
                ClickNodeMenu(orders, "menuRecords");
                Assert.Equal("ann", Grid(ActiveTab<FormRecords>()).DataTable.Rows[0]["customer"]);

                ClickNodeMenu(orders, "menuSqlInsert");
                Assert.Contains("INSERT INTO `Orders`", Editor(ActiveTab<FormQuery>()).Text);
                ClickNodeMenu(orders, "menuCreateTable");
                Assert.Contains("COMMENT = 'the orders'", Editor(ActiveTab<FormQuery>()).Text);

                // The condition limits the export to bob's row, giving one INSERT with id 2; the
                // text must match exactly, including the line break.
                Ui.OnDialog<DataAsInsertWizard>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtCondition").Text = "customer = 'bob'";
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                ClickNodeMenu(orders, "menuExportDataScript");
                Assert.Equal("INSERT INTO Orders(id,customer) \r\nVALUES(2, 'bob');", Editor(ActiveTab<FormQuery>()).Text.Trim());

                var file = Path.GetTempFileName();
                // The schema export writes HTML with a heading per table, its comment, and each
                // column comment in a cell.
                Ui.OnDialog<SchemaExportWizard>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtFile").Text = file;
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                ClickNodeMenu(db, "menuExportSchema");
                var html = File.ReadAllText(file);
                File.Delete(file);
                Assert.Contains("<h2>Orders</h2><p>the orders</p>", html);
                Assert.Contains("<td>who ordered</td>", html);
            });
        }

        [Fact]
        public void ViewAndProgramMenusOpenScriptAndModifyThem()
        {
            Ui.Run(() =>
            {
                var db = app.SelectDb(app.Register());
                var view = app.Select(db, "Views", "Order_view");
                ClickNodeMenu(view, "menuOpenView");
                // Opening the view gives a query tab, and running it shows both orders rows.
                var opened = RunQueryResult(ActiveTab<FormQuery>());
                Assert.Equal(2, ((DbDataGrid)opened).DataTable.Rows.Count);

                ClickNodeMenu(view, "menuScript");
                Assert.Contains("VIEW `order_view` AS select", Editor(ActiveTab<FormQuery>()).Text);
                var procedure = app.Select(db, "Procedures", "Add_order");
                ClickNodeMenu(procedure, "menuModifySp");
                Assert.StartsWith("ALTER", Editor(ActiveTab<FormQuery>()).Text);
                ClickNodeMenu(procedure, "menuNewScript");
                Assert.Contains(AppSettings.Author, Editor(ActiveTab<FormQuery>()).Text);

                // later is created outside the program, and refreshing from a table node reloads
                // the whole Tables group to orders, customers and later. It is dropped again
                // because FilterAndRemoveFilter expects two tables.
                app.Db.Run("CREATE TABLE later(id INT)");
                ClickNodeMenu(app.Select(db, "Tables", "Orders"), "menuRefreshTable");
                Ui.Pump(() => db.Nodes[0].Nodes.Count == 3 && !app.Tree.IsOnLoading(db.Nodes[0]));
                app.Db.Run("DROP TABLE later");
            });
        }

        [Fact]
        public void QueryTabShowsRowsRowsAffectedAndErrors()
        {
            Ui.Run(() =>
            {
                app.SelectDb(app.Register());
                ClickMenu("&New query");
                var query = ActiveTab<FormQuery>();
                Editor(query).Text = "SELECT id, customer FROM orders ORDER BY id";
                // The result page is named after the queried table.
                Assert.Equal("orders", Ui.Find<TabControl>(RunQuery(query), "tabControl1").TabPages[0].Text);
                Assert.Equal(2, ((DbDataGrid)Result(query)).DataTable.Rows.Count);

                Editor(query).Text = "UPDATE orders SET customer = 'ann' WHERE id = 1";
                Assert.Equal("1 rows affected.", Result(RunQuery(query)).Text.Trim());

                Editor(query).Text = "SELEKT 1";
                var error = Result(RunQuery(query));
                // Errors show the server's message in red.
                Assert.Contains("SQL syntax", error.Text);
                Assert.Equal(System.Drawing.Color.Red, error.ForeColor);
            });
        }

        [Fact]
        public void QueryTabSavesOpensAndEditsItsLines()
        {
            Ui.Run(() =>
            {
                app.SelectDb(app.Register());
                ClickMenu("&New query");
                var query = ActiveTab<FormQuery>();
                var editor = Editor(query);
                // Worked run: with both lines selected, Comment gives --a and --b; Uncomment
                // restores them and Indent adds a tab to each. Outdent restores them again, and
                // Format IN turns the lines into a parenthesised list of quoted items.
                editor.Text = "a\r\nb\r\n";
                editor.TextArea.Select(0, editor.Text.Length);
                ClickMenu("&Comment");
                Assert.Equal("--a\r\n--b\r\n", editor.Text);
                ClickMenu("&Uncomment");
                ClickMenu("&Indent");
                Assert.Equal("\ta\r\n\tb\r\n", editor.Text);
                ClickMenu("&Outdent");
                ClickMenu("Format &IN");
                Assert.Equal(" (\r\n 'a',\r\n'b' \r\n)\r\n", editor.Text);

                var file = Path.GetTempFileName();
                query.FileName = file;
                Assert.True(query.Modified);
                // Save writes the editor text to FileName and clears Modified.
                ClickMenu("&Save");
                Assert.False(query.Modified);
                Assert.Equal(editor.Text, File.ReadAllText(file));
                editor.Text += "--";
                // The appended -- marks the tab modified, so closing asks first. The reopened text
                // ending in -- shows that Yes saved the file before the tab closed.
                var asked = Ui.AnswerMessageBox(DialogResult.Yes);
                ClickMenu("&Close tab");
                Assert.NotNull(asked());
                Assert.True(query.IsDisposed);

                FormDBs.Instance.OpenQuery(file);
                File.Delete(file);
                Assert.Equal(" (\r\n 'a',\r\n'b' \r\n)\r\n--", Editor(ActiveTab<FormQuery>()).Text);
                // The tab title ends with the name of the opened file.
                Assert.EndsWith(Path.GetFileName(file), ActiveTab<FormQuery>().Text);
            });
        }

        [Fact]
        public void ClosedPanelLosesItsViewCheckAndComesBackFromTheViewMenu()
        {
            Ui.Run(() =>
            {
                // The first item of the View menu tracks the panel: Close hides the panel and
                // unchecks the item, and Databases shows it and checks the item again.
                var item = MainForm.Instance.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "&View").DropDownItems[0] as ToolStripMenuItem;
                FormDBs.Instance.Close();
                Assert.False(FormDBs.Instance.Visible);
                Assert.False(item.Checked);
                ClickMenu("&Databases");
                Assert.True(FormDBs.Instance.Visible && item.Checked);
            });
        }

        [Fact]
        public void TemplatesOfTheQuerysServerOpenOnDoubleClick()
        {
            Ui.Run(() =>
            {
                app.SelectDb(app.Register());
                ClickMenu("&New query");
                var list = FormTemplates.Instance.Controls.OfType<ListBox>().Single();
                // If CreateView.txt is missing, IndexOf gives -1 and nothing is selected.
                // OnDoubleClick is protected, so reflection fires it.
                list.SelectedIndex = list.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("CreateView.txt");
                typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                Assert.Contains("CREATE VIEW", Editor(ActiveTab<FormQuery>()).Text);
                Assert.EndsWith("CreateView.txt", ActiveTab<FormQuery>().Text);
            });
        }

        [Fact]
        public void OptionsKeepTheSqlFolderOnOkOnly()
        {
            Ui.Run(() =>
            {
                var dir = Path.GetTempPath();
                // The Options dialog is matched by its title. OK must store the typed folder in
                // the settings, and Cancel must keep the earlier one.
                Ui.OnDialog<Form>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtPath").Text = dir;
                    dialog.DialogResult = DialogResult.OK;
                }, f => f.Text == "Options");
                ClickMenu("&Options...");
                Assert.Equal(dir, SqlDir());
                Ui.OnDialog<Form>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtPath").Text = "elsewhere";
                    dialog.DialogResult = DialogResult.Cancel;
                }, f => f.Text == "Options");
                ClickMenu("&Options...");
                Assert.Equal(dir, SqlDir());
            });
        }
    }
}
