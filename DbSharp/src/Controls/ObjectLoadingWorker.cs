/*
 * Loads one tree node's contents on a background thread and binds them to the tree when done. The
 * constructor runs on the UI thread: it records the node's image key, its level and the object
 * kind the tree assigns it, then swaps in the "loading" image. OnDoWork chooses by level what to
 * fetch into the server or the Database. OnRunWorkerCompleted restores the image, shows any error
 * in a message box, and otherwise rebinds the matching part of the tree, calls
 * form.BindContextMenu and expands the node if asked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MiveZa.DbObjects;
using MiveZa.DbProducts;

namespace DbSharp.Controls
{
    /// <summary>
    /// Loads a server's databases, a database's objects or one folder's kind of them, off the UI thread while the node shows the
    /// "loading" image, then binds them to the tree.
    /// </summary>
    public class ObjectLoadingWorker : BackgroundWorker
    {
        private readonly FormDBs form;
        private readonly DbServerTree tree;
        private readonly TreeNode node;
        private readonly DbServer server;
        private readonly Database db;
        private readonly bool expand;
        private readonly FilterSettings filter;
        private readonly string imageKey;
        private readonly int level;
        private readonly DbObjectType kind;

        public ObjectLoadingWorker(FormDBs form, DbServerTree tree, TreeNode node, DbServer server, Database db, bool expand, FilterSettings filter)
        {
            this.form = form;
            this.tree = tree;
            this.node = node;
            this.server = server;
            this.db = db;
            this.expand = expand;
            this.filter = filter;
            // Level and kind are captured here, on the UI thread, so OnDoWork works from these
            // fields instead of reading the TreeNode on the worker thread.
            imageKey = node.ImageKey;
            level = node.Level;
            kind = tree.GetDbObjectTypeOfNode(node);
            node.ImageKey = node.SelectedImageKey = "loading";
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            base.OnDoWork(e);
            if (level == DbServerTree.DB_SERVER_NODE_LEVEL)
            {
                // Nothing is stored on the node here; on completion RefreshServer rebuilds the
                // server's part of the tree.
                server.GetDatabases();
                return;
            }
            // A database node loads every kind; a folder node only its own.
            var all = level == DbServerTree.DB_NODE_LEVEL;
            if (all || kind == DbObjectType.Table)
            {
                db.Tables = server.GetTables(TableItemOptions.Column);
            }
            // A kind the server does not support is skipped, so the Database keeps whatever list
            // it already held for it.
            if ((all || kind == DbObjectType.View) && server.SupportView)
            {
                db.Views = server.GetViews();
            }
            if ((all || kind == DbObjectType.Procedure) && server.SupportSP)
            {
                db.Procedures = server.GetProcedures();
            }
            if ((all || kind == DbObjectType.Function) && server.SupportUDF)
            {
                db.Functions = server.GetFunctions();
            }
        }

        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            // The image is restored first, so a failed load does not leave the node showing
            // "loading".
            node.ImageKey = node.SelectedImageKey = imageKey;
            tree.HideLoadingPicture(node);
            // An exception thrown in OnDoWork arrives here as e.Error; the tree is then left as it
            // was and the node is not expanded.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, node.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // Binding follows the same split as OnDoWork: the server level refreshes the
                // server, the database level binds every kind, and any deeper level binds only the
                // folder's kind.
                if (level == DbServerTree.DB_SERVER_NODE_LEVEL)
                {
                    tree.RefreshServer(server);
                }
                else if (level == DbServerTree.DB_NODE_LEVEL)
                {
                    tree.BindDbObjectNodes(node, db, filter);
                }
                else
                {
                    tree.BindSpecialDbObjectsNodes(node, db, filter);
                }
                form.BindContextMenu();
                if (expand)
                {
                    node.Expand();
                }
            }
            base.OnRunWorkerCompleted(e);
        }
    }
}
