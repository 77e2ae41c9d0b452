/*
 * Shows a hierarchy of database servers in a TreeView: one root node, then servers at level 1,
 * databases at 2, object folders at 3, tables, views, procedures and functions at 4, and columns
 * or parameters at 5. Setting Servers rebuilds the server and database nodes; the Bind methods
 * later fill a database or folder from a Database object, keeping only names that
 * FilterHelper.SatisfyFilter accepts. Node kinds are recognized from Level and the folder text
 * constants, and many public methods act on SelectedNode. A node whose ImageKey is "loading" gets
 * a PictureBox marker laid over it during owner drawing, tracked in pictureCache and loadingNodes
 * until HideLoadingPicture is called.
 */
namespace DbSharp.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using DbSharp.Properties;
    using MiveZa.DbObjects;
    using MiveZa.DbProducts;
    using MiveZa.Extensions.Collections;

    public class DbServerTree : TreeView
    {
        /// <summary>
        /// Table/Column/SP/View/Function/
        /// </summary>
        public const int COLUMN_NODE_LEVEL = 5;

        /// <summary>
        /// Dataname
        /// </summary>
        public const int DB_NODE_LEVEL = 2;

        /// <summary>
        /// Level of the Tables, Views, Procedures and Functions folders; TreeNode.Level counts the
        /// root as 0.
        /// </summary>
        public const int DB_OBJECT_Folder_NODE_LEVEL = 3;

        /// <summary>
        /// Level of single tables, views, procedures and functions, checked by IsTableNode and
        /// IsViewNode.
        /// </summary>
        public const int DB_OBJECT_NODE_LEVEL = 4;

        /// <summary>
        /// Servername
        /// </summary>
        public const int DB_SERVER_NODE_LEVEL = 1;

        /// <summary>
        /// GetDbObjectTypeOfNode and BindObjectNodes recognize a folder by its text alone, so any
        /// node with one of these four texts, at any level, is treated as that folder.
        /// </summary>
        public const string FUNC_NODE_TEXT = "Functions";

        public const string PROCS_NODE_TEXT = "Procedures";

        public const string TABLES_NODE_TEXT = "Tables";

        public const string VIEWS_NODE_TEXT = "Views";

        /// <summary>
        /// Root node text, read once through Common.GetLocalText when the type is first used.
        /// </summary>
        private static readonly string dbListNodeText = Common.GetLocalText("DatabaseList");
        /// <summary>
        /// Path handed to Repository.SaveDbList in RemoveCurrentServer; it stays null until
        /// DbListFilePath is set.
        /// </summary>
        private string dbListFilePath;
        /// <summary>
        /// Pixels reserved for a node icon; the loading marker is placed this far, plus SPACE_IL,
        /// left of the node's label so it sits over the icon.
        /// </summary>
        private const int ImageWidth = 16;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Nodes whose marker OnDrawNode has positioned; a node is added on every draw, so it can
        /// appear many times, and HideLoadingPicture removes all copies. Each entry has a matching
        /// pictureCache entry, which showLoadingNodes relies on.
        /// </summary>
        private readonly List<TreeNode> loadingNodes = new List<TreeNode>();
        /// <summary>
        /// One marker PictureBox per loading node, created on first draw and reused until its load ends.
        /// </summary>
        private readonly SynchronizedDictionary<TreeNode, PictureBox> pictureCache =
            new SynchronizedDictionary<TreeNode, PictureBox>();

        /// <summary>
        /// RemoveCurrentServer removes from this list by the server node's position under the root,
        /// so its order has to match those nodes.
        /// </summary>
        private List<DbServer> servers;

        private const int SPACE_IL = 3;

        /// <summary>
        /// OwnerDrawAll routes every node through OnDrawNode, where the loading marker is laid over
        /// it.
        /// </summary>
        public DbServerTree()
        {
            this.InitializeComponent();
            this.ShowNodeToolTips = true;
            // Clicking with any mouse button, the right one included, selects the node, so the
            // SelectedNode-based methods act on the node that was clicked.
            this.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.DbTree_NodeMouseClick);
            // Set after InitializeComponent, so these values replace the ones it assigned, such as
            // its black LineColor.
            this.ImageList = this.imageList1;
            this.LineColor = SystemColors.GrayText;
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
        }

        /// <summary>
        /// Write-only; each assignment rebuilds all server nodes from the new list.
        /// </summary>
        public List<DbServer> Servers
        {
            set
            {
                this.servers = value;
                this.Binding();
            }
        }

        public string DbListFilePath
        {
            set
            {
                this.dbListFilePath = value;
            }
        }

        #region Events

        private void DbTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            SelectedNode = e.Node;
        }

        /// <summary>
        /// Collapsing hides the markers under e.Node; other loading nodes are repainted because
        /// rows may have moved.
        /// </summary>
        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            this.showLoadingNodes(e.Node, false);
        }

        /// <summary>
        /// Markers under e.Node are shown again, but only for nodes still loading.
        /// </summary>
        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            this.showLoadingNodes(e.Node, true);
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // The system draws the node itself; only the marker overlay is added here.
            e.DrawDefault = true;
            base.OnDrawNode(e);
            if(this.IsOnLoading(e.Node))
            {
                PictureBox picture;
                // A marker is created once per node, added to this control's Controls, then reused
                // on every later draw.
                if(!this.pictureCache.ContainsKey(e.Node))
                {
                    picture = new PictureBox();
                    picture.SizeMode = PictureBoxSizeMode.AutoSize;
                    picture.Image = Resources.loading2;
                    this.Controls.Add(picture);
                    this.pictureCache.Add(e.Node, picture);
                }
                PictureBox pictureBox = this.pictureCache[e.Node];
                pictureBox.Top = e.Node.Bounds.Top;
                // For a label starting at x = 60 the marker's left edge is 60 - 16 - 3 = 41, over
                // the icon.
                pictureBox.Left = e.Node.Bounds.Left - ImageWidth - SPACE_IL;
                pictureBox.Show();
                // Added on each draw, not once.
                this.loadingNodes.Add(e.Node);
            }
        }
        #endregion

        /// <summary>
        /// E.g. Server "db1" and Version "5.7" give "db1(5.7)"; a null or empty Version gives just
        /// "db1".
        /// </summary>
        private static string FormatServerNodeText(DbServer db)
        {
            if(!string.IsNullOrEmpty(db.Version))
            {
                return string.Format("{0}({1})", db.Server, db.Version);
            }
            return db.Server;
        }

        /// <summary>
        /// Creates the root on the first call, then replaces all its server children; a null list
        /// leaves the root with no children.
        /// </summary>
        private void Binding()
        {
            if(Nodes.Count == 0)
            {
                Nodes.Add(dbListNodeText);
            }
            Nodes[0].Nodes.Clear();
            if(this.servers == null)
            {
                return;
            }
            foreach(DbServer db in this.servers)
            {
                Nodes[0].Nodes.Add(this.CreateServerNode(db));
            }
            Nodes[0].Expand();
        }

        /// <summary>
        /// Needs the root from an earlier Binding. Only the tree changes, not the servers list, so
        /// the list must be kept in step elsewhere for RemoveCurrentServer's index lookup.
        /// </summary>
        public void AddServer(DbServer server)
        {
            Nodes[0].Nodes.Add(this.CreateServerNode(server));
        }

        /// <summary>
        /// Each name in InnerDBs becomes a gray database node; its folders are added later by
        /// BindDbObjectNodes, which switches the icon to "db".
        /// </summary>
        private TreeNode CreateServerNode(DbServer server)
        {
            TreeNode nodeDB = new TreeNode();
            nodeDB.Text = FormatServerNodeText(server);
            nodeDB.Tag = server;
            nodeDB.ImageKey = nodeDB.SelectedImageKey = "server";
            int i = 0;
            foreach(string dbName in server.InnerDBs)
            {
                this.BindDbNode(nodeDB, server, dbName, i);
                i++;
            }
            nodeDB.Expand();
            return nodeDB;
        }

        private void BindDbNode(TreeNode nodeServer, DbServer server, string dbName, int i)
        {
            // The Database tag carries only the name; its objects are not loaded here.
            Database db = new Database();
            db.Name = dbName;

            TreeNode nodeDB = new TreeNode(dbName);
            nodeDB.Tag = db;
            nodeDB.ImageKey = nodeDB.SelectedImageKey = "dbgray";
            nodeServer.Nodes.Add(nodeDB);
        }

        /// <summary>
        /// Does nothing unless a server node is selected, and SelectedNode must not be null. The
        /// new node goes back in the same slot, so order still matches the servers list, and is
        /// reselected.
        /// </summary>
        public void RefreshServer(DbServer server)
        {
            if(SelectedNode.Level == DB_SERVER_NODE_LEVEL)
            {
                int index = SelectedNode.Index;
                SelectedNode.Remove();
                TreeNode newServerNode = this.CreateServerNode(server);
                Nodes[0].Nodes.Insert(index, newServerNode);
                SelectedNode = newServerNode;
            }
        }

        /// <summary>
        /// Chooses the refill by the selected node's text; any other selected node is left
        /// unchanged.
        /// </summary>
        public void BindObjectNodes(Database db, FilterSettings filter)
        {
            switch(SelectedNode.Text)
            {
                case TABLES_NODE_TEXT:
                    this.BindTableNodes(SelectedNode, db, filter);
                    break;

                case VIEWS_NODE_TEXT:
                    this.BindViewNodes(SelectedNode, db, filter);
                    break;

                case PROCS_NODE_TEXT:
                    this.BindSpNodes(SelectedNode, db, filter);
                    break;

                case FUNC_NODE_TEXT:
                    this.BindFunctionNodes(SelectedNode, db, filter);
                    break;
            }
        }

        /// <summary>
        /// Clears the folder, then adds each table that passes the filter, with one child per
        /// column. A non-nullable int column described as id gets the tooltip "int not null" and
        /// "id" on a new line; primary keys get the "pk" icon.
        /// </summary>
        public void BindTableNodes(TreeNode nodeDir, Database db, FilterSettings filter)
        {
            nodeDir.Nodes.Clear();
            foreach(Table table in db.Tables)
            {
                if(FilterHelper.SatisfyFilter(table.Name, filter))
                {
                    TreeNode tableNode = new TreeNode(table.Name);
                    // Only table nodes carry their object in Tag; view, procedure, function and
                    // column nodes don't.
                    tableNode.Tag = table;
                    tableNode.ToolTipText = table.Description;
                    tableNode.ImageKey = tableNode.SelectedImageKey = "table";
                    nodeDir.Nodes.Add(tableNode);
                    foreach(Column column in table.Columns)
                    {
                        TreeNode columnNode = new TreeNode(column.Name);
                        columnNode.ToolTipText = string.Format("{0} {1}\n{2}", column.ColumnType,
                            column.Nullable ? "null" : "not null", column.Description);
                        columnNode.ImageKey = columnNode.SelectedImageKey = column.IsPrimaryKey ? "pk" : "column";
                        tableNode.Nodes.Add(columnNode);
                    }
                }
            }
        }

        /// <summary>
        /// View nodes get no Tag and no children.
        /// </summary>
        public void BindViewNodes(TreeNode nodeDir, Database db, FilterSettings filter)
        {
            nodeDir.Nodes.Clear();
            foreach(MiveZa.DbObjects.View view in db.Views)
            {
                if(FilterHelper.SatisfyFilter(view.Name, filter))
                {
                    TreeNode nodeView = new TreeNode(view.Name);
                    nodeView.ImageKey = nodeView.SelectedImageKey = "view";
                    nodeDir.Nodes.Add(nodeView);
                }
            }
        }

        public void BindSpNodes(TreeNode nodeDir, Database db, FilterSettings filter)
        {
            nodeDir.Nodes.Clear();
            foreach(ProgramScript sp in db.Procedures)
            {
                if(FilterHelper.SatisfyFilter(sp.Name, filter))
                {
                    TreeNode nodeSP = new TreeNode(sp.Name);
                    nodeSP.ImageKey = nodeSP.SelectedImageKey = "proc";
                    nodeDir.Nodes.Add(nodeSP);
                    this.appendParameterNodes(sp, nodeSP);
                }
            }
        }

        /// <summary>
        /// Parameter icons use the ParameterDirection name, matching the Input, Output, InputOutput
        /// and ReturnValue image keys. ReturnValue parameters are skipped and the return is shown
        /// once from ReturnType instead, e.g. "return int"; a null Parameters list is allowed.
        /// </summary>
        private void appendParameterNodes(ProgramScript sp, TreeNode nodeSP)
        {
            if(sp.Parameters != null)
            {
                foreach(SpParameter para in sp.Parameters)
                {
                    if(para.Direction == ParameterDirection.ReturnValue)
                    {
                        continue;
                    }
                    var pNode = new TreeNode();
                    pNode.Text = para.Name;
                    pNode.ImageKey = pNode.SelectedImageKey = para.Direction.ToString();
                    nodeSP.Nodes.Add(pNode);
                }
            }
            if (!string.IsNullOrEmpty(sp.ReturnType))
            {
                var returnNode = new TreeNode();
                returnNode.Text = string.Format("return {0}", sp.ReturnType);
                returnNode.ImageKey = returnNode.SelectedImageKey = ParameterDirection.ReturnValue.ToString();
                nodeSP.Nodes.Add(returnNode);
            }
        }

        /// <summary>
        /// Works like BindSpNodes, but over Functions and with the "func" icon.
        /// </summary>
        public void BindFunctionNodes(TreeNode nodeDir, Database db, FilterSettings filter)
        {
            nodeDir.Nodes.Clear();
            foreach(ProgramScript sp in db.Functions)
            {
                if(FilterHelper.SatisfyFilter(sp.Name, filter))
                {
                    TreeNode nodeFunc = new TreeNode(sp.Name);
                    nodeFunc.ImageKey = nodeFunc.SelectedImageKey = "func";
                    nodeDir.Nodes.Add(nodeFunc);
                    this.appendParameterNodes(sp, nodeFunc);
                }
            }
        }

        public void BindDbObjectNodes(TreeNode nodeDB, Database db)
        {
            // Passes default(FilterSettings); FilterHelper.SatisfyFilter decides what that value
            // lets through.
            this.BindDbObjectNodes(nodeDB, db, default(FilterSettings));
        }

        /// <summary>
        /// Adds a folder only for a non-null, non-empty collection, in the order Tables, Views,
        /// Procedures, Functions, and keeps the folder even when the filter hides all its items.
        /// Existing children of nodeDB are not cleared first.
        /// </summary>
        public void BindDbObjectNodes(TreeNode nodeDB, Database db, FilterSettings filter)
        {
            if(db.Tables != null && db.Tables.Count > 0)
            {
                TreeNode nodeTable = nodeDB.Nodes.Add(TABLES_NODE_TEXT);
                this.BindTableNodes(nodeTable, db, filter);
            }
            if(db.Views != null && db.Views.Count > 0)
            {
                TreeNode nodeView = nodeDB.Nodes.Add(VIEWS_NODE_TEXT);
                this.BindViewNodes(nodeView, db, filter);
            }
            if(db.Procedures != null && db.Procedures.Count > 0)
            {
                TreeNode nodeSP = nodeDB.Nodes.Add(PROCS_NODE_TEXT);
                this.BindSpNodes(nodeSP, db, filter);
            }
            if(db.Functions != null && db.Functions.Count > 0)
            {
                TreeNode nodeFunc = nodeDB.Nodes.Add(FUNC_NODE_TEXT);
                this.BindFunctionNodes(nodeFunc, db, filter);
            }
            // Replaces the "dbgray" icon that BindDbNode set.
            nodeDB.ImageKey = nodeDB.SelectedImageKey = "db";
        }

        /// <summary>
        /// Refills just the given folder, whose kind comes from its text. If that collection is now
        /// null or empty, no Bind method runs, so the folder keeps its old children.
        /// </summary>
        public void BindSpecialDbObjectsNodes(TreeNode folderNode, Database db, FilterSettings filter)
        {
            DbObjectType dbType = this.GetDbObjectTypeOfNode(folderNode);
            if(dbType == DbObjectType.Table && (db.Tables != null) && (db.Tables.Count > 0))
            {
                this.BindTableNodes(folderNode, db, filter);
            }
            else if(dbType == DbObjectType.View && (db.Views != null) && (db.Views.Count > 0))
            {
                this.BindViewNodes(folderNode, db, filter);
            }
            else if(dbType == DbObjectType.Procedure && (db.Procedures != null) && (db.Procedures.Count > 0))
            {
                this.BindSpNodes(folderNode, db, filter);
            }
            else if(dbType == DbObjectType.Function && (db.Functions != null) && (db.Functions.Count > 0))
            {
                this.BindFunctionNodes(folderNode, db, filter);
            }
        }

        /// <summary>
        /// Finds the selected server's position among the root's children, removes the same index
        /// from servers, saves the list to dbListFilePath, then removes the node.
        /// </summary>
        public void RemoveCurrentServer()
        {
            if(SelectedNode != null && SelectedNode.Level == DB_SERVER_NODE_LEVEL)
            {
                int i = 0;
                foreach(TreeNode node in Nodes[0].Nodes)
                {
                    if(node == SelectedNode)
                    {
                        this.servers.RemoveAt(i);
                        Repository.SaveDbList(this.servers,this. dbListFilePath);
                        node.Remove();
                        break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Does not check the selected node's level; whichever node is selected gets the server
        /// text and tag.
        /// </summary>
        public void ModifyCurrentServer(DbServer server)
        {
            SelectedNode.Text = FormatServerNodeText(server);
            SelectedNode.Tag = server;
        }

        /// <summary>
        /// Level is tested first, and a level-4 node always has a parent.
        /// </summary>
        public bool IsTableNode(TreeNode node)
        {
            return node.Level == DB_OBJECT_NODE_LEVEL &&
                   node.Parent.Text == TABLES_NODE_TEXT;
        }

        public bool IsViewNode(TreeNode node)
        {
            return node.Level == DB_OBJECT_NODE_LEVEL &&
                   node.Parent.Text == VIEWS_NODE_TEXT;
        }

        /// <summary>
        /// True for children of table nodes, that is, level-5 column nodes.
        /// </summary>
        public bool IsColumnNode(TreeNode node)
        {
            return node.Parent != null && this.IsTableNode(node.Parent);
        }

        /// <summary>
        /// Matches by text only, whatever the node's level; any other text gives Unknown.
        /// </summary>
        public DbObjectType GetDbObjectTypeOfNode(TreeNode node)
        {
            switch(node.Text)
            {
                case TABLES_NODE_TEXT:
                    return DbObjectType.Table;

                case VIEWS_NODE_TEXT:
                    return DbObjectType.View;

                case PROCS_NODE_TEXT:
                    return DbObjectType.Procedure;

                case FUNC_NODE_TEXT:
                    return DbObjectType.Function;
            }
            return DbObjectType.Unknown;
        }

        /// <summary>
        /// A node counts as loading only while its ImageKey is "loading".
        /// </summary>
        public bool IsOnLoading(TreeNode node)
        {
            return node.ImageKey == "loading";
        }

        /// <summary>
        /// Disposes the marker if there is one, and removes the node from loadingNodes.
        /// </summary>
        public void HideLoadingPicture(TreeNode node)
        {
            // Disposing the PictureBox removes it from the tree's Controls. The node's ImageKey
            // must also change from "loading", or the next draw creates a new marker.
            if(this.pictureCache.ContainsKey(node))
            {
                this.pictureCache[node].Dispose();
                this.pictureCache.Remove(node);
            }
            this.loadingNodes.RemoveAll(n => n == node);
        }

        #region private Method

        /// <summary>
        /// True when b is a itself or one of a's ancestors, found by walking Parent links up to the
        /// root.
        /// </summary>
        private static bool IsSubOf(TreeNode a, TreeNode b)
        {
            for(TreeNode node = a; node != null; node = node.Parent)
            {
                if(node == b)
                {
                    return true;
                }
            }
            return false;
        }

        private void showLoadingNodes(TreeNode eventNode, bool show)
        {
            // Only nodes in loadingNodes have markers, so the pictureCache lookup below finds one
            // for each.
            foreach(TreeNode node in this.loadingNodes)
            {
                if(IsSubOf(node, eventNode))
                {
                    this.pictureCache[node].Visible = show && this.IsOnLoading(node);
                    continue;
                }
                // Nodes outside the expanded or collapsed subtree may have shifted, so their area
                // is invalidated and OnDrawNode moves their marker on repaint.
                Invalidate(node.Bounds);
            }
        }

        #endregion private Method

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(DbServerTree));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "folder");
            this.imageList1.Images.SetKeyName(1, "server");
            this.imageList1.Images.SetKeyName(2, "db");
            this.imageList1.Images.SetKeyName(3, "dbgray");
            this.imageList1.Images.SetKeyName(4, "table");
            this.imageList1.Images.SetKeyName(5, "column");
            this.imageList1.Images.SetKeyName(6, "pk");
            this.imageList1.Images.SetKeyName(7, "fk");
            this.imageList1.Images.SetKeyName(8, "view");
            this.imageList1.Images.SetKeyName(9, "proc");
            this.imageList1.Images.SetKeyName(10, "func");
            this.imageList1.Images.SetKeyName(11, "oracle");
            this.imageList1.Images.SetKeyName(12, "sqlserver");
            this.imageList1.Images.SetKeyName(13, "sqlserver2005");
            this.imageList1.Images.SetKeyName(14, "sqlserver2008");
            this.imageList1.Images.SetKeyName(15, "mysql");
            this.imageList1.Images.SetKeyName(16, "postgre");
            this.imageList1.Images.SetKeyName(17, "sqlite");
            this.imageList1.Images.SetKeyName(18, "access");
            this.imageList1.Images.SetKeyName(19, "loading");
            this.imageList1.Images.SetKeyName(20, "ReturnValue");
            this.imageList1.Images.SetKeyName(21, "Input");
            this.imageList1.Images.SetKeyName(22, "Output");
            this.imageList1.Images.SetKeyName(23, "InputOutput");
            this.LineColor = System.Drawing.Color.Black;
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
