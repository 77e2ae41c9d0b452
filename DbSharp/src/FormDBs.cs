/*
 * Shows registered database servers in a tree, reads the registry list on a background worker,
 * then attaches one of five context menus to each node according to its depth and, for objects,
 * the text of the folder holding it. Selecting a node walks up the tree to find its Database and
 * DbServer, switches that server to the database, and starts an ObjectLoadingWorker for nodes
 * still empty. Most menu handlers build SQL through ScriptHelper from the selected node's Tag or
 * text and open it in a new FormQuery tab via NewQuery. The fields currentConnection and currentDb
 * are shared state set from the selection, so handlers depend on a node having been selected
 * first. Object filters are stored per folder node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Text;

using MiveZa.IO;
using MiveZa.Data;
using MiveZa.DbObjects;
using MiveZa.DbProducts;
using MiveZa.WinForm.Editor;
using MiveZa.WinForm.Dialogs;
using DbSharp.Dialogs;
using DbSharp.Controls;
using DbSharp.Properties;

using System.ComponentModel;
using MiveZa.Extensions.Collections;

namespace DbSharp
{
    public partial class FormDBs : FloatDockPanel
    {
        /// <summary>
        /// Server of the current selection, set by getDbServer and by menuModifyDB_Click; while it
        /// is null toolRefresh_Click does nothing.
        /// </summary>
        DbServer currentConnection;
        /// <summary>
        /// Database found above the selected node by getDb; null when the selection is above
        /// database level, which toolSchema_Click and filterObjects check for.
        /// </summary>
        Database currentDb;
        static FormDBs instance;
        BackgroundWorker loadWorker;
        /// <summary>
        /// Registered servers filled by loadWorker_DoWork; menuModifyDB_Click assumes their
        /// positions match the order of server nodes under the root, and btnReg_Click appends to
        /// both together.
        /// </summary>
        List<DbServer> servers = null;
        public FormDBs()
        {
            InitializeComponent();
            // The tree receives the same registry path that loadWorker_DoWork and refreshServer
            // use.
            dbTree1.DbListFilePath = Common.DbRegDir;
        }

        /// <summary>
        /// A new form is created when none exists or the last one was disposed, so a closed panel
        /// is replaced rather than handed out again.
        /// </summary>
        public static FormDBs Instance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                {
                    instance = new FormDBs();
                }
                return instance;
            }
        }

        /// <summary>
        /// The registry is read off the UI thread; the tree is filled only in the completion
        /// handler, which runs back on the thread that started the worker.
        /// </summary>
        private void FormDBs_Load(object sender, EventArgs e)
        {
            loadWorker = new BackgroundWorker();
            loadWorker.DoWork += new DoWorkEventHandler(loadWorker_DoWork);
            loadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadWorker_RunWorkerCompleted);
            loadWorker.RunWorkerAsync();
        }

        void loadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // An error is reported, but the tree is still assigned servers and menus are still
            // bound afterwards.
            if (e.Error != null)
                MessageBox.Show(e.Error.Message, Common.DbRegDir, MessageBoxButtons.OK, MessageBoxIcon.Error);
            dbTree1.Servers = servers;
            // Binding starts at the root's children, so every server node and all nodes below it
            // that exist at this point get a menu.
            BindContextMenu(dbTree1.Nodes[0].Nodes);
        }

        void loadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // A null result becomes an empty list so later code such as btnReg_Click can add to
            // it.
            servers = Repository.LoadDbList(Common.DbRegDir) ?? new List<DbServer>();
        }

        /// <summary>
        /// The recursive overload only touches descendants, so the selected node itself gets the
        /// database menu here, once it is a database node with children and has no menu yet.
        /// </summary>
        public void BindContextMenu()
        {
            BindContextMenu(dbTree1.SelectedNode.Nodes);
            if (dbTree1.SelectedNode.Level == DbServerTree.DB_NODE_LEVEL && dbTree1.SelectedNode.ContextMenuStrip == null && dbTree1.SelectedNode.Nodes.Count>0)
            {
                dbTree1.SelectedNode.ContextMenuStrip = contextMenuDb;
            }
         }

        /// <summary>
        /// Walks the subtree depth first and picks a menu from each node's Level; object nodes are
        /// matched by their parent folder's text, so children of a folder named anything other than
        /// the four listed get no menu.
        /// </summary>
        private void BindContextMenu(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                switch (node.Level)
                {
                    case DbServerTree.DB_SERVER_NODE_LEVEL:
                        node.ContextMenuStrip = contextMenuServer;
                        break;
                    case DbServerTree.DB_NODE_LEVEL:
                        // A database whose objects are not loaded keeps no menu; the public
                        // overload attaches one after nodes appear.
                        if (node.Nodes.Count > 0)
                        {
                            node.ContextMenuStrip = contextMenuDb;
                        }
                        break;
                    case DbServerTree.DB_OBJECT_Folder_NODE_LEVEL:
                        node.ContextMenuStrip = contextMenuDir;
                        break;
                    case DbServerTree.DB_OBJECT_NODE_LEVEL:
                        // Views, procedures and functions share one menu, whose item texts and
                        // visibility are adjusted in setContextStripMenus.
                        switch (node.Parent.Text)
                        {
                            case "Tables":
                                node.ContextMenuStrip = contextMenuTable;
                                break;
                            case "Views":
                            case "Procedures":
                            case "Functions":
                                node.ContextMenuStrip = menuRefreshScript;
                                break;
                        }
                        break;
                }
                BindContextMenu(node.Nodes);
            }
        }

        private void btnReg_Click(object sender, EventArgs e)
        {
            DbRegister dlg = new DbRegister();
            dlg.RepostoryFile = Common.DbRegDir;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The new server is appended to the list and the tree, keeping both in the same
                // order, so its node is the root's LastNode.
                servers.Add(dlg.DbServer);
                dbTree1.AddServer(dlg.DbServer);
                dbTree1.Nodes[0].LastNode.ContextMenuStrip = contextMenuServer;
                BindContextMenu(dbTree1.Nodes[0].LastNode.Nodes);
            }
        }

        private void toolSchema_Click(object sender, EventArgs e)
        {
            if (currentDb != null)
                new SchemaExportWizard(currentDb.Tables).ShowDialog();
        }

        private void toolRefresh_Click(object sender, EventArgs e)
        {

            // With a server node selected the whole server is read again; otherwise the children
            // are cleared so BindDbOjects, which only loads empty nodes, reloads them.
            if (currentConnection == null)
                return;
            if (dbTree1.SelectedNode.Level == DbServerTree.DB_SERVER_NODE_LEVEL)
            {
                refreshServer();
                return;
            }
            dbTree1.SelectedNode.Nodes.Clear();
            BindDbOjects(dbTree1.SelectedNode);
        }

        private void menuRemoveDB_Click(object sender, EventArgs e)
        {

            // The kind argument is an empty string and the node text is the name; the dialog
            // defaults to No.
            if (MessageBox.Show(String.Format(Common.GetLocalText("delConfirm"), "", dbTree1.SelectedNode.Text),
                Common.GetLocalText("warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
                == DialogResult.Yes)
            {
                dbTree1.RemoveCurrentServer();
            }
        }

        private void menuModifyDB_Click(object sender, EventArgs e)
        {
            // Finds the selected node's position among the root's children and edits servers at
            // that index; for example, the third server node gives idx 2.
            int i = 0, idx = 0;
            foreach (TreeNode node in dbTree1.Nodes[0].Nodes)
            {
                if (node == dbTree1.SelectedNode)
                {
                    idx = i;
                    break;
                }
                i++;
            }

            DbRegister dlg = new DbRegister();
            dlg.RepostoryFile = Common.DbRegDir;
            dlg.DbServer = servers[idx];
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                servers[idx] = dlg.DbServer;
                dbTree1.ModifyCurrentServer(dlg.DbServer);
                // The entry kept in servers, not a copy, so refreshServer saves its refreshed databases.
                currentConnection = dlg.DbServer;

                refreshServer();
            }
        }

        private void refershFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            refreshServer();
        }

        private void refreshServer()
        {

            // The steps run in this order: fetch the database list, persist the registry, then
            // rebuild the server's nodes. The rebuilt nodes carry no menus, so the menus are bound
            // again afterwards. A server read back from the registry file connects on its first
            // ChangeDB, so that call comes first.
            currentConnection.ChangeDB(currentConnection.DefaultDB);
            currentConnection.GetDatabases();
            Repository.SaveDbList(servers, Common.DbRegDir);
            dbTree1.RefreshServer(currentConnection);
            // Assumes the selected node is still the server node, as it is for the server menu and
            // for toolRefresh_Click, which only calls this on a server node.
            dbTree1.SelectedNode.ContextMenuStrip = contextMenuServer;
            BindContextMenu(dbTree1.SelectedNode.Nodes);
        }

        /// <summary>
        /// Climbs parents up to database level; when the selection is above that level the loop
        /// does not run and currentDb is null unless the selected node's own Tag is a Database.
        /// </summary>
        private void getDb()
        {
            TreeNode node = dbTree1.SelectedNode;
            while (node.Level > DbServerTree.DB_NODE_LEVEL)
                node = node.Parent;
            currentDb = node.Tag as Database;

        }

        /// <summary>
        /// currentDb is resolved first, then the server is switched to that database before being
        /// stored. When no DbServer is found it returns early, leaving currentConnection at its
        /// previous value while currentDb has already been updated.
        /// </summary>
        private void getDbServer()
        {
            getDb();
            TreeNode node = dbTree1.SelectedNode;
            while(node.Level>DbServerTree.DB_SERVER_NODE_LEVEL)
            node = node.Parent;
            DbServer server = node.Tag as DbServer;
            if (server == null)
                return;
            if (currentDb != null)
                server.ChangeDB(currentDb.Name);
            currentConnection = server; 
        }

        private void dbTree1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Order matters: BindDbOjects hands currentConnection and currentDb to the loader, and
            // setContextStripMenus reads currentConnection.SupportSP.
            getDbServer();
            BindDbOjects(e.Node);
            setContextStripMenus(dbTree1.SelectedNode);

        }

        private void BindDbOjects(TreeNode node)
        {
            // Loads only nodes from server level up to, but not including, object level that have
            // no children and are not already loading, so repeated clicks do not start a second
            // load; refresh handlers clear children first to pass this test.
            if ((node.Level >=DbServerTree.DB_SERVER_NODE_LEVEL && node.Level < DbServerTree.DB_OBJECT_NODE_LEVEL) && node.Nodes.Count == 0 && !dbTree1.IsOnLoading(node))
            {
                // The boolean argument is always true, since this branch requires zero children;
                // nodeFilter is looked up for the selected node, not for node.
                ObjectLoadingWorker loader = new ObjectLoadingWorker(this, dbTree1, node, CurrentConnection, CurrentDatabase,
                    node.Nodes.Count == 0, nodeFilter);
                loader.RunWorkerAsync();
            }
        }

        private void dbTree1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            BindDbOjects(e.Node);
        }

        private void setContextStripMenus(TreeNode node)
        {
            switch (node.Level)
            {
                case DbServerTree.DB_OBJECT_NODE_LEVEL:
                    if (node.Parent.Text == "Tables")
                    {
                        // Stored-procedure generation is enabled only for servers reporting SP
                        // support.
                        menuSP.Enabled = currentConnection.SupportSP;
                    }
                    else
                    {
                        // The resource key is the folder name minus its last letter, lowercased:
                        // "Procedures" gives "procedure", "Views" gives "view"; "(&N)" is appended
                        // to the formatted text.
                        menuNewScript.Text = string.Format(Common.GetLocalText("newObject"), 
                            Common.GetLocalText(node.Parent.Text.Substring(0, node.Parent.Text.Length-1).ToLower())) + "(&N)";
                        menuOpenView.Visible = dbTree1.IsViewNode(node);
                    }
                    break;
                case DbServerTree.DB_OBJECT_Folder_NODE_LEVEL:
                    menuNewObjInDir.Text = string.Format(Common.GetLocalText("newObject"),
                        Common.GetLocalText(node.Text.Substring(0, node.Text.Length - 1).ToLower())) + "(&N)";
                    // Remove-filter is enabled only when a filter is stored for this exact folder
                    // node.
                    menuRemoveFilter.Enabled = filters.ContainsKey(node);
                    break;
            }
            // The filter button works only on folder nodes that already have children.
            btnFilter.Enabled = node.Level == DbServerTree.DB_OBJECT_Folder_NODE_LEVEL && node.Nodes.Count > 0;
        }

        private void dbTree1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right-click moves the selection first, so AfterSelect resolves the connection
                // before any menu item handler reads SelectedNode.
                dbTree1.SelectedNode = e.Node;
                if(e.Node.Level == DbServerTree.DB_NODE_LEVEL)
                    contextMenuDb.Enabled = e.Node.Nodes.Count > 0;
            }
        }

        private void dbTree1_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Control && e.KeyCode == Keys.C)
            {
                if(dbTree1.SelectedNode != null)
                    Clipboard.SetText(dbTree1.SelectedNode.Text);
                return;
            }
            // Delete goes through DropObject, which ignores nodes whose parent is not one of the
            // four object folders.
            if (e.KeyCode == Keys.Delete)
            {
                DropObject();   
            }
        }

        private void DropObject()
        {
            // The object type comes from the folder's text; on a node without a parent the switch
            // matches nothing.
            switch (dbTree1.SelectedNode.Parent?.Text)
            {
                case "Tables":
                    DropObject(dbTree1.SelectedNode.Text, DbObjectType.Table);
                    break;
                case "Views":
                    DropObject(dbTree1.SelectedNode.Text, DbObjectType.View);
                    break;
                case "Procedures":
                    DropObject(dbTree1.SelectedNode.Text, DbObjectType.Procedure);
                    break;
                case "Functions":
                    DropObject(dbTree1.SelectedNode.Text, DbObjectType.Function);
                    break;
            }
        }

        private void dbTree1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            string dragText = node.Text;
            // Dragging a table gives a SELECT over its columns, e.g. table Orders yields "SELECT
            // <columns> \nFROM Orders"; any other node drags its plain text.
            if (dbTree1.IsTableNode(node))
            {
                Table t = node.Tag as Table;
                dragText = string.Format("SELECT {0} \nFROM {1}", t.GetColumnString(), dragText);
            }

            dbTree1.DoDragDrop(dragText, DragDropEffects.Copy); 
        }

        private void menuQuery_Click(object sender, EventArgs e)
        {
            NewQuery(string.Empty);
        }

        private void menuExportSchema_Click(object sender, EventArgs e)
        {
            new SchemaExportWizard(currentDb.Tables).ShowDialog();
        }

        private void menuRefreshDb_Click(object sender, EventArgs e)
        {
            // Clearing children first lets BindDbOjects pass its empty-node check and reload the
            // database.
            dbTree1.SelectedNode.Nodes.Clear();
            BindDbOjects(dbTree1.SelectedNode);
        }

        private void menuNewTable_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateNewObjectStatement(currentConnection, DbObjectType.Table, null);
            NewQuery(statement);
        }

        private void menuNewObjInDir_Click(object sender, EventArgs e)
        {
            // The type comes from the folder node itself; the author name is passed only for
            // procedures and functions.
            DbObjectType type = dbTree1.GetDbObjectTypeOfNode(dbTree1.SelectedNode);
            string statement = ScriptHelper.GenerateNewObjectStatement(currentConnection, type,
                type == DbObjectType.Procedure || type == DbObjectType.Function ? AppSettings.Author : null);
            NewQuery(statement);
        }

        private void menuNewScript_Click(object sender, EventArgs e)
        {
            // Here the selection is an object, so the type is taken from its parent folder.
            DbObjectType type = dbTree1.GetDbObjectTypeOfNode(dbTree1.SelectedNode.Parent);
            string statement = ScriptHelper.GenerateNewObjectStatement(currentConnection, type,
                type == DbObjectType.Procedure || type == DbObjectType.Function ? AppSettings.Author : null);
            NewQuery(statement);
        }

        private void menuRefreshDir_Click(object sender, EventArgs e)
        {
            dbTree1.SelectedNode.Nodes.Clear();
            BindDbOjects(dbTree1.SelectedNode);
        }

        /// <summary>
        /// Reloads the folder the selected object stands in.
        /// </summary>
        private void menuRefreshObject_Click(object sender, EventArgs e)
        {
            // Moving the selection to the folder makes menuRefreshDir_Click clear and reload the
            // folder, since BindDbOjects does nothing at object level.
            dbTree1.SelectedNode = dbTree1.SelectedNode.Parent;
            menuRefreshDir_Click(sender, e);
        }


        private void menuScheme_Click(object sender, EventArgs e)
        {
            Table table = dbTree1.SelectedNode.Tag as Table;
            FormTableSchema frm = new FormTableSchema();
            frm.Text = table.Name;
            frm.Table = table;
            MainForm.Instance.NewTab(frm);
        }

        private void menuRecords_Click(object sender, EventArgs e)
        {

            Table table = dbTree1.SelectedNode.Tag as Table;
            FormRecords frm = new FormRecords(currentConnection, table);
            frm.Text = table.Name;
            MainForm.Instance.NewTab(frm);
        }
        /// <summary>
        /// Each query tab receives currentConnection.Copy(), switched to the resolved database when
        /// there is one, rather than currentConnection itself.
        /// </summary>
        DbServer newConnection()
        {
            DbServer dbServer = currentConnection.Copy();
            if(currentDb != null)
                dbServer.ChangeDB(currentDb.Name);
            return dbServer;
        }
        public FormQuery NewQuery(string statement)
        {
            // The selected node's text is passed as an object name only for table or view nodes.
            bool select = dbTree1.IsTableNode(dbTree1.SelectedNode) || dbTree1.IsViewNode(dbTree1.SelectedNode);

            FormQuery frm = new FormQuery(newConnection(), currentDb, select ? dbTree1.SelectedNode.Text : null, statement);
            frm.Modified = false;
            MainForm.Instance.NewTab(frm);
            // The form is returned so menuOpenView_Click can run it right away.
            return frm;
        }

        public void OpenQuery(string fileName)
        {
            string content = FileIO.ReadText(fileName, Encoding.Default);
            // Unlike NewQuery, only table nodes pass their name.
            bool select = dbTree1.IsTableNode(dbTree1.SelectedNode);
            FormQuery frm = new FormQuery(newConnection(), currentDb, select ? dbTree1.SelectedNode.Text : null, content);
            frm.Modified = false;
            // The title joins server and file name, e.g. server "db01" and file "report.sql" give
            // "db01 - report.sql".
            frm.Text = string.Format("{0} - {1}", CurrentConnection.Server, Path.GetFileName(fileName));
            frm.FileName = fileName;
            MainForm.Instance.NewTab(frm);
        }

        private void menuNewQuery_Click(object sender, EventArgs e)
        {
            NewQuery(null);
        }

        private void menuCreateTable_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateCreateTableStatement(currentConnection, dbTree1.SelectedNode.Tag as Table);
            NewQuery(statement);
        }

        private void menuAlterTable_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateAlterTableStatement(currentConnection, dbTree1.SelectedNode.Tag as Table);
            NewQuery(statement);
        }

        private void menuSqlInsert_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateDML(currentConnection, dbTree1.SelectedNode.Tag as Table, SqlCommandType.Insert);
            NewQuery(statement);
        }

        private void menuSqlUpdate_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateDML(currentConnection, dbTree1.SelectedNode.Tag as Table, SqlCommandType.Update);
            NewQuery(statement);
        }

        private void menuSqlSelect_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateDML(currentConnection, dbTree1.SelectedNode.Tag as Table, SqlCommandType.Select);
            NewQuery(statement);
        }



        private void menuSpInsert_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateSP(currentConnection, dbTree1.SelectedNode.Tag as Table, SqlCommandType.Insert,AppSettings.Author);
            NewQuery(statement);
        }

        private void menuSpUpdate_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateSP(currentConnection, dbTree1.SelectedNode.Tag as Table, SqlCommandType.Update, AppSettings.Author);
            NewQuery(statement);
        }

        private void menuSpSelect_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateSP(currentConnection, dbTree1.SelectedNode.Tag as Table, SqlCommandType.Select,AppSettings.Author);
            NewQuery(statement);
        }

        private void menuSpPaging_Click(object sender, EventArgs e)
        {
            string statement = ScriptHelper.GenerateSP(currentConnection, dbTree1.SelectedNode.Tag as Table, SqlCommandType.Paging, AppSettings.Author);
            NewQuery(statement);
        }

        private void menuExportDataScript_Click(object sender, EventArgs e)
        {
            DataAsInsertWizard dlg = new DataAsInsertWizard(dbTree1.SelectedNode.Text, currentConnection);
            // A script is opened only when the wizard closes with OK.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                NewQuery(dlg.Script);
            }
        }

        private void menuDelTable_Click(object sender, EventArgs e)
        {
            DropObject();
        }

        private void menuDesp_Click(object sender, EventArgs e)
        {
            RemarksDialog dlg = new RemarksDialog();
            dlg.MultiLine = false;
            Table table = dbTree1.SelectedNode.Tag as Table;
            dlg.Text = table.Name;
            dlg.Remarks = table.Description;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The description is written to the database first; only then is the same text
                // stored on the Table object and as the node's tooltip.
                currentConnection.UpdateTableDescription(table.Name, dlg.Remarks);
                table.Description = dbTree1.SelectedNode.ToolTipText = dlg.Remarks;
            }
        }

        private void menuOpenView_Click(object sender, EventArgs e)
        {
            // Builds a query for the first 100 rows of the view, with an empty string as the third
            // argument, and runs it immediately.
            string statement = ScriptHelper.GenerateSelectTopSql(currentConnection, dbTree1.SelectedNode.Text,"",100);
            FormQuery frm = NewQuery(statement);
            frm.Run();
        }

        private void menuScript_Click(object sender, EventArgs e)
        {
            DbObjectType type = dbTree1.GetDbObjectTypeOfNode(dbTree1.SelectedNode.Parent);
            string statement = ScriptHelper.GetObjectCreateScript(currentConnection, dbTree1.SelectedNode.Text,type);
            NewQuery(statement);
        }

        private void DropObject(string name, DbObjectType type)
        {
            // The object kind text comes from the enum name lowercased, e.g. DbObjectType.View
            // gives the key "view"; the dialog defaults to No.
            if (MessageBox.Show(String.Format(Common.GetLocalText("delConfirm"), Common.GetLocalText(Enum.GetName(typeof(DbObjectType), type).ToLower()), name),
                Common.GetLocalText("warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
                == DialogResult.Yes)
            {
                currentConnection.DropObject(name, type);
                // The node is removed only after the drop call returns, so an exception from it
                // leaves the node in place.
                dbTree1.SelectedNode.Remove();
            }
        }

        private void menuModifySp_Click(object sender, EventArgs e)
        {
            DbObjectType type = dbTree1.GetDbObjectTypeOfNode(dbTree1.SelectedNode.Parent);
            string statement = ScriptHelper.GetObjectAlterScript(currentConnection, dbTree1.SelectedNode.Text, type);
            NewQuery(statement);
        }

        private void menuDelSp_Click(object sender, EventArgs e)
        {
            DropObject();
        }

        public DbServer CurrentConnection
        {
            get { return currentConnection; }
        }

        public Database CurrentDatabase
        {
            get
            {
                return currentDb;
            }
        }

        /// <summary>
        /// Keyed by the folder's TreeNode object, so a filter belongs to that node instance.
        /// </summary>
        readonly SynchronizedDictionary<TreeNode, FilterSettings> filters = new SynchronizedDictionary<TreeNode,FilterSettings>();
        FilterSettings nodeFilter{
            get {
                // With no stored filter a fresh FilterSettings is returned without being stored.
                return filters.ContainsKey(dbTree1.SelectedNode) ? filters[dbTree1.SelectedNode] : new FilterSettings();
            }
            set {
                // Replaces the stored filter of the selected node or adds one.
                if (filters.ContainsKey(dbTree1.SelectedNode))
                {
                    filters[dbTree1.SelectedNode] = value;
                    return;
                }
                filters.Add(dbTree1.SelectedNode, value);
            }
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            filterObjects();
        }

        private void filterObjects()
        {
            if (currentDb != null)
            {
                // Suggestions always contain table names, plus the names of the selected folder's
                // kind: on "Views" they are tables and views, on "Tables" only tables.
                List<string> keywords = new List<string>();
                currentDb.Tables.ForEach(m => keywords.Add(m.Name));
                if (dbTree1.SelectedNode.Text == "Views")
                {
                    currentDb.Views.ForEach(m => keywords.Add(m.Name));
                }else if (dbTree1.SelectedNode.Text == "Procedures")
                {
                    currentDb.Procedures.ForEach(m => keywords.Add(m.Name));
                }
                else if (dbTree1.SelectedNode.Text == "Functions")
                {
                    currentDb.Functions.ForEach(m => keywords.Add(m.Name));
                }
                FilterDialog dlg = new FilterDialog {FilterSettings= nodeFilter, SuggestionItems = keywords.ToArray() };
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // After OK the folder is rebuilt with the filter, its new children get menus,
                    // and it is expanded.
                    nodeFilter = dlg.FilterSettings;
                    dbTree1.BindObjectNodes(currentDb, nodeFilter);
                    BindContextMenu(dbTree1.SelectedNode.Nodes);
                    dbTree1.SelectedNode.Expand();
                    menuRemoveFilter.Enabled = true;
                }
            }
        }

        private void menuFilter_Click(object sender, EventArgs e)
        {
            filterObjects();
        }

        private void menuRemoveFilter_Click(object sender, EventArgs e)
        {
            // The filter is removed before rebinding, so nodeFilter returns an empty
            // FilterSettings and the folder is rebuilt unfiltered.
            filters.Remove(dbTree1.SelectedNode);
            dbTree1.BindSpecialDbObjectsNodes(dbTree1.SelectedNode, currentDb, nodeFilter);
            BindContextMenu(dbTree1.SelectedNode.Nodes);
            menuRemoveFilter.Enabled = false;
        }

        protected override void UncheckedMainMenu()
        {
            MainForm.Instance.UncheckMenu(this);
        }
    }

}
