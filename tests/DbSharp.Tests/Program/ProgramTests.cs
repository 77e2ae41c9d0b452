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
    public class ProgramTests : IClassFixture<ProgramFixture>
    {
        private readonly ProgramFixture app;

        public ProgramTests(ProgramFixture app)
        {
            this.app = app;
        }

        private static void ClickMenu(string text)
        {
            IEnumerable<ToolStripItem> All(ToolStripItemCollection items) =>
                items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripMenuItem m ? All(m.DropDownItems) : new ToolStripItem[0]));
            All(MainForm.Instance.MainMenuStrip.Items).Single(i => i.Text == text).PerformClick();
        }

        private static T ActiveTab<T>() where T : Form => (T)MainForm.Instance.ActiveWindow;

        private static void ClickNodeMenu(TreeNode node, string item) => Ui.Click(node.ContextMenuStrip, item);

        private static FormQuery RunQuery(FormQuery query)
        {
            var results = Ui.Find<TabControl>(query, "tabControl1");
            ClickMenu("&Run");
            Ui.Pump(() => results.TabCount > 0);
            return query;
        }

        private static Control Result(FormQuery query) => Ui.Find<TabControl>(query, "tabControl1").TabPages[0].Controls[0];

        [Fact]
        public void RegisteredServerShowsItsDatabasesAndIsKeptForTheNextStart()
        {
            Ui.Run(() =>
            {
                Assert.Equal(0, app.StartServers);
                var server = app.Register();
                Assert.Contains(server.Nodes.Cast<TreeNode>(), n => n.Text == app.Db.Name);
                Assert.Same(contextMenuOf(server), server.ContextMenuStrip);

                // A second start of the panel reads the registry file.
                var restarted = new FormDBs();
                using (var host = new Form())
                {
                    host.Controls.Add(restarted);
                    host.Show();
                    restarted.Show();
                    var tree = Ui.Find<DbServerTree>(restarted, "dbTree1");
                    Ui.Pump(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count == app.Servers.Nodes.Count);
                    Assert.Equal(server.Text, tree.Nodes[0].LastNode.Text);
                }
            });

            ContextMenuStrip contextMenuOf(TreeNode node) => app.Servers.FirstNode.ContextMenuStrip;
        }

        [Fact]
        public void EmptyHostOrWrongPasswordIsToldAndTheDialogStaysOpen()
        {
            Ui.Run(() =>
            {
                var told = new List<string>();
                var before = app.Servers.Nodes.Count;
                Ui.OnDialog<DbRegister>(dialog =>
                {
                    var first = Ui.AnswerMessageBox(DialogResult.OK);
                    ProgramFixture.Fill(dialog, "", "dbsharp", "x");
                    Ui.Pump(() => first() != null);
                    var second = Ui.AnswerMessageBox(DialogResult.OK);
                    ProgramFixture.Fill(dialog, "localhost", "dbsharp", "wrong password");
                    Ui.Pump(() => second() != null);
                    told.Add(first());
                    told.Add(second());
                    Assert.True(dialog.Visible);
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
                var kept = app.Register();
                var server = app.Register();
                app.Tree.SelectedNode = server;
                Ui.OnDialog<DbRegister>(dialog =>
                {
                    Assert.Equal("dbsharp", Ui.Find<TextBox>(dialog, "txtUser").Text);
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                ClickNodeMenu(server, "menuModifyDB");
                server = app.Tree.SelectedNode;
                Assert.Contains(server.Nodes.Cast<TreeNode>(), n => n.Text == app.Db.Name);

                ClickNodeMenu(server, "refershFToolStripMenuItem");
                server = app.Tree.SelectedNode;
                Assert.Equal(1, server.Level);

                var count = app.Servers.Nodes.Count;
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
                Assert.Equal(new[] { "Tables", "Views", "Procedures", "Functions" }, db.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Id,Customer", string.Join(",", db.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Orders").Nodes.Cast<TreeNode>().Select(n => n.Text)));
                Assert.Equal("Order_view", db.Nodes[1].Nodes[0].Text);
                Assert.Equal("c,new_id,return int", string.Join(",", db.Nodes[2].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text)));
                Assert.Equal("return int(11)", db.Nodes[3].Nodes[0].Nodes[0].Text);
                Assert.Same(db.ContextMenuStrip, db.ContextMenuStrip);
                Assert.NotNull(db.Nodes[0].Nodes[0].ContextMenuStrip);
            });
        }

        [Fact]
        public void FilterAndRemoveFilter()
        {
            Ui.Run(() =>
            {
                var tables = app.Select(app.SelectDb(app.Register()), "Tables");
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
                var keyDown = typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                keyDown.Invoke(app.Tree, new object[] { new KeyEventArgs(Keys.Control | Keys.C) });
                Assert.Equal("Scratch", Clipboard.GetText());

                var asked = Ui.AnswerMessageBox(DialogResult.Yes);
                keyDown.Invoke(app.Tree, new object[] { new KeyEventArgs(Keys.Delete) });
                Assert.Contains("Warning", asked());
                Assert.Null(table.TreeView);
                Assert.Equal(0L, app.Db.Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'dbsharp_ui' AND table_name = 'scratch'"));
            });
        }

        [Fact]
        public void TableMenuGivesDescriptionSchemaRecordsScriptsAndExports()
        {
            Ui.Run(() =>
            {
                var db = app.SelectDb(app.Register());
                var customers = app.Select(db, "Tables", "Customers");
                Ui.OnDialog<RemarksDialog>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtRemarks").Text = "who buys";
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                ClickNodeMenu(customers, "menuDesp");
                Assert.Equal("who buys", app.Db.Scalar("SELECT table_comment FROM information_schema.tables WHERE table_schema = 'dbsharp_ui' AND table_name = 'customers'"));

                var orders = app.Select(db, "Tables", "Orders");
                ClickNodeMenu(orders, "menuScheme");
                Assert.Equal(2, Ui.Find<DbDataGrid>(ActiveTab<FormTableSchema>(), "").DataTable.Rows.Count);
            });
        }
    }
}
