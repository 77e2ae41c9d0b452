/*
 * Starts the program with no saved servers and a database of its own. It lets tests register the
 * MariaDB server through the toolbar dialog and pick nodes in the server tree. The constructor
 * deletes the registry file before showing MainForm, then counts the server nodes under the single
 * root into StartServers, which therefore begins at zero. Dispose closes the form, deletes the
 * file the tests wrote and drops the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DbSharp.Controls;
using DbSharp.Dialogs;
using MySql.Data.MySqlClient;

namespace DbSharp.Tests.Program
{
    /// <summary>
    /// The program started on an empty registry, with a MariaDB database of its own to browse.
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        /// <summary>
        /// Two tables give filtering something to leave out; the view, procedure and function fill
        /// the tree's other groups.
        /// </summary>
        public readonly TestDb Db = new TestDb("dbsharp_ui",
            "CREATE TABLE orders(id INT AUTO_INCREMENT PRIMARY KEY, customer VARCHAR(40) COMMENT 'who ordered') COMMENT 'the orders'",
            "CREATE TABLE customers(id INT PRIMARY KEY, name VARCHAR(40))",
            "INSERT INTO orders(customer) VALUES('ann'), ('bob')",
            "CREATE VIEW order_view AS SELECT id, customer FROM orders",
            "CREATE PROCEDURE add_order(IN c VARCHAR(40), OUT new_id INT) BEGIN INSERT INTO orders(customer) VALUES(c); SET new_id = LAST_INSERT_ID(); END",
            "CREATE FUNCTION order_count() RETURNS INT RETURN (SELECT COUNT(*) FROM orders)");

        public ProgramFixture()
        {
            File.Delete(Common.DbRegDir);
            Ui.Run(() =>
            {
                MainForm.Instance.Show();
                Tree = Ui.Find<DbServerTree>(FormDBs.Instance, "dbTree1");
                Ui.Pump(() => Tree.Nodes.Count == 1);
                StartServers = Tree.Nodes[0].Nodes.Count;
            });
        }

        public DbServerTree Tree { get; private set; }

        public int StartServers { get; private set; }

        public TreeNode Servers => Tree.Nodes[0];

        /// <summary>Registers the MariaDB server through the toolbar's Register button and its dialog.</summary>
        public TreeNode Register()
        {
            var fields = new MySqlConnectionStringBuilder(TestDb.ServerConnectionString);
            // The DbRegister handler is set before btnReg is clicked. The new server is taken as
            // the root's last child.
            Ui.OnDialog<DbRegister>(dialog => Fill(dialog, fields.Server, fields.UserID, fields.Password));
            Ui.Click(Ui.Find<ToolStrip>(FormDBs.Instance, "toolStrip1"), "btnReg");
            return Servers.LastNode;
        }

        public static void Fill(DbRegister dialog, string host, string user, string password)
        {
            Ui.Find<ComboBox>(dialog, "cmbType").SelectedIndex = 2;
            Ui.Find<TextBox>(dialog, "txtServer").Text = host;
            Ui.Find<TextBox>(dialog, "txtUser").Text = user;
            Ui.Find<TextBox>(dialog, "txtPassword").Text = password;
            Ui.Find<Button>(dialog, "btnOK").PerformClick();
        }

        /// <summary>Selects the test database's node of a server and waits for its objects to load.</summary>
        public TreeNode SelectDb(TreeNode server)
        {
            var node = server.Nodes.Cast<TreeNode>().Single(n => n.Text == Db.Name);
            Tree.SelectedNode = node;
            // The node counts as loaded once it has children and the tree no longer reports it
            // loading.
            Ui.Pump(() => node.Nodes.Count > 0 && !Tree.IsOnLoading(node));
            return node;
        }

        /// <summary>
        /// Follows node texts one level per entry, each needing exactly one match, and selects the
        /// last node without waiting for it to load.
        /// </summary>
        public TreeNode Select(TreeNode parent, params string[] path)
        {
            foreach (var text in path)
                parent = parent.Nodes.Cast<TreeNode>().Single(n => n.Text == text);
            Tree.SelectedNode = parent;
            return parent;
        }

        public void Dispose()
        {
            // The form goes first, then the registry file it saved, then the database.
            Ui.Run(() => MainForm.Instance.Dispose());
            File.Delete(Common.DbRegDir);
            Db.Dispose();
        }
    }
}
