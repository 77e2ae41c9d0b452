namespace DbSharp
{
    partial class FormDBs
    {		
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDBs));
            this.contextMenuServer = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuRemoveDB = new System.Windows.Forms.ToolStripMenuItem();
            this.menuModifyDB = new System.Windows.Forms.ToolStripMenuItem();
            this.refershFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnReg = new System.Windows.Forms.ToolStripButton();
            this.toolRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnFilter = new System.Windows.Forms.ToolStripButton();
            this.toolSchema = new System.Windows.Forms.ToolStripButton();
            this.contextMenuTable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuScheme = new System.Windows.Forms.ToolStripMenuItem();
            this.menuNewTable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAlterTable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRecords = new System.Windows.Forms.ToolStripMenuItem();
            this.menuNewQuery = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStatements = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSqlInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSqlUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSqlSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuCreateTable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSP = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSpInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSpUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSpSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSpPaging = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExportDataScript = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuDesp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDelTable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRefreshTable = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuDb = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuQuery = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExportSchema = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRefreshDb = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRefreshScript = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuNewScript = new System.Windows.Forms.ToolStripMenuItem();
            this.menuModifySp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOpenView = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDelSp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuScript = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuDir = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuNewObjInDir = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRefreshDir = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRemoveFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dbTree1 = new DbSharp.Controls.DbServerTree();
            this.contextMenuServer.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.contextMenuTable.SuspendLayout();
            this.contextMenuDb.SuspendLayout();
            this.menuRefreshScript.SuspendLayout();
            this.contextMenuDir.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuServer
            // 
            this.contextMenuServer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuRemoveDB,
            this.menuModifyDB,
            this.refershFToolStripMenuItem});
            this.contextMenuServer.Name = "contextMenuServer";
            resources.ApplyResources(this.contextMenuServer, "contextMenuServer");
            // 
            // menuRemoveDB
            // 
            this.menuRemoveDB.Name = "menuRemoveDB";
            resources.ApplyResources(this.menuRemoveDB, "menuRemoveDB");
            this.menuRemoveDB.Click += new System.EventHandler(this.menuRemoveDB_Click);
            // 
            // menuModifyDB
            // 
            this.menuModifyDB.Name = "menuModifyDB";
            resources.ApplyResources(this.menuModifyDB, "menuModifyDB");
            this.menuModifyDB.Click += new System.EventHandler(this.menuModifyDB_Click);
            // 
            // refershFToolStripMenuItem
            // 
            this.refershFToolStripMenuItem.Name = "refershFToolStripMenuItem";
            resources.ApplyResources(this.refershFToolStripMenuItem, "refershFToolStripMenuItem");
            this.refershFToolStripMenuItem.Click += new System.EventHandler(this.refershFToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnReg,
            this.toolRefresh,
            this.btnFilter,
            this.toolSchema});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnReg
            // 
            this.btnReg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnReg.Image = global::DbSharp.Properties.Resources.addserver;
            resources.ApplyResources(this.btnReg, "btnReg");
            this.btnReg.Name = "btnReg";
            this.btnReg.Click += new System.EventHandler(this.btnReg_Click);
            // 
            // toolRefresh
            // 
            this.toolRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolRefresh.Image = global::DbSharp.Properties.Resources.refresh;
            resources.ApplyResources(this.toolRefresh, "toolRefresh");
            this.toolRefresh.Name = "toolRefresh";
            this.toolRefresh.Click += new System.EventHandler(this.toolRefresh_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnFilter.Image = global::DbSharp.Properties.Resources.filter;
            resources.ApplyResources(this.btnFilter, "btnFilter");
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // toolSchema
            // 
            this.toolSchema.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolSchema.Image = global::DbSharp.Properties.Resources.word;
            resources.ApplyResources(this.toolSchema, "toolSchema");
            this.toolSchema.Name = "toolSchema";
            this.toolSchema.Click += new System.EventHandler(this.toolSchema_Click);
            // 
            // contextMenuTable
            // 
            this.contextMenuTable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuScheme,
            this.menuNewTable,
            this.menuAlterTable,
            this.menuRecords,
            this.menuNewQuery,
            this.toolStripSeparator1,
            this.menuStatements,
            this.menuSP,
            this.menuExportDataScript,
            this.toolStripSeparator2,
            this.menuDesp,
            this.menuDelTable,
            this.menuRefreshTable});
            this.contextMenuTable.Name = "contextMenuServer";
            resources.ApplyResources(this.contextMenuTable, "contextMenuTable");
            // 
            // menuScheme
            // 
            this.menuScheme.Name = "menuScheme";
            resources.ApplyResources(this.menuScheme, "menuScheme");
            this.menuScheme.Click += new System.EventHandler(this.menuScheme_Click);
            // 
            // menuNewTable
            // 
            this.menuNewTable.Name = "menuNewTable";
            resources.ApplyResources(this.menuNewTable, "menuNewTable");
            this.menuNewTable.Click += new System.EventHandler(this.menuNewTable_Click);
            // 
            // menuAlterTable
            // 
            this.menuAlterTable.Name = "menuAlterTable";
            resources.ApplyResources(this.menuAlterTable, "menuAlterTable");
            this.menuAlterTable.Click += new System.EventHandler(this.menuAlterTable_Click);
            // 
            // menuRecords
            // 
            this.menuRecords.Name = "menuRecords";
            resources.ApplyResources(this.menuRecords, "menuRecords");
            this.menuRecords.Click += new System.EventHandler(this.menuRecords_Click);
            // 
            // menuNewQuery
            // 
            this.menuNewQuery.Name = "menuNewQuery";
            resources.ApplyResources(this.menuNewQuery, "menuNewQuery");
            this.menuNewQuery.Click += new System.EventHandler(this.menuNewQuery_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuStatements
            // 
            this.menuStatements.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSqlInsert,
            this.menuSqlUpdate,
            this.menuSqlSelect,
            this.toolStripSeparator3,
            this.menuCreateTable});
            this.menuStatements.Name = "menuStatements";
            resources.ApplyResources(this.menuStatements, "menuStatements");
            // 
            // menuSqlInsert
            // 
            this.menuSqlInsert.Name = "menuSqlInsert";
            resources.ApplyResources(this.menuSqlInsert, "menuSqlInsert");
            this.menuSqlInsert.Click += new System.EventHandler(this.menuSqlInsert_Click);
            // 
            // menuSqlUpdate
            // 
            this.menuSqlUpdate.Name = "menuSqlUpdate";
            resources.ApplyResources(this.menuSqlUpdate, "menuSqlUpdate");
            this.menuSqlUpdate.Click += new System.EventHandler(this.menuSqlUpdate_Click);
            // 
            // menuSqlSelect
            // 
            this.menuSqlSelect.Name = "menuSqlSelect";
            resources.ApplyResources(this.menuSqlSelect, "menuSqlSelect");
            this.menuSqlSelect.Click += new System.EventHandler(this.menuSqlSelect_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // menuCreateTable
            // 
            this.menuCreateTable.Name = "menuCreateTable";
            resources.ApplyResources(this.menuCreateTable, "menuCreateTable");
            this.menuCreateTable.Click += new System.EventHandler(this.menuCreateTable_Click);
            // 
            // menuSP
            // 
            this.menuSP.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSpInsert,
            this.menuSpUpdate,
            this.menuSpSelect,
            this.menuSpPaging});
            this.menuSP.Name = "menuSP";
            resources.ApplyResources(this.menuSP, "menuSP");
            // 
            // menuSpInsert
            // 
            this.menuSpInsert.Name = "menuSpInsert";
            resources.ApplyResources(this.menuSpInsert, "menuSpInsert");
            this.menuSpInsert.Click += new System.EventHandler(this.menuSpInsert_Click);
            // 
            // menuSpUpdate
            // 
            this.menuSpUpdate.Name = "menuSpUpdate";
            resources.ApplyResources(this.menuSpUpdate, "menuSpUpdate");
            this.menuSpUpdate.Click += new System.EventHandler(this.menuSpUpdate_Click);
            // 
            // menuSpSelect
            // 
            this.menuSpSelect.Name = "menuSpSelect";
            resources.ApplyResources(this.menuSpSelect, "menuSpSelect");
            this.menuSpSelect.Click += new System.EventHandler(this.menuSpSelect_Click);
            // 
            // menuSpPaging
            // 
            this.menuSpPaging.Name = "menuSpPaging";
            resources.ApplyResources(this.menuSpPaging, "menuSpPaging");
            this.menuSpPaging.Click += new System.EventHandler(this.menuSpPaging_Click);
            // 
            // menuExportDataScript
            // 
            this.menuExportDataScript.Name = "menuExportDataScript";
            resources.ApplyResources(this.menuExportDataScript, "menuExportDataScript");
            this.menuExportDataScript.Click += new System.EventHandler(this.menuExportDataScript_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // menuDesp
            // 
            this.menuDesp.Name = "menuDesp";
            resources.ApplyResources(this.menuDesp, "menuDesp");
            this.menuDesp.Click += new System.EventHandler(this.menuDesp_Click);
            // 
            // menuDelTable
            // 
            this.menuDelTable.Name = "menuDelTable";
            resources.ApplyResources(this.menuDelTable, "menuDelTable");
            this.menuDelTable.Click += new System.EventHandler(this.menuDelTable_Click);
            // 
            // menuRefreshTable
            // 
            this.menuRefreshTable.Name = "menuRefreshTable";
            resources.ApplyResources(this.menuRefreshTable, "menuRefreshTable");
            this.menuRefreshTable.Click += new System.EventHandler(this.menuRefreshObject_Click);
            // 
            // contextMenuDb
            // 
            this.contextMenuDb.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuQuery,
            this.menuExportSchema,
            this.menuRefreshDb});
            this.contextMenuDb.Name = "contextMenuServer";
            resources.ApplyResources(this.contextMenuDb, "contextMenuDb");
            // 
            // menuQuery
            // 
            this.menuQuery.Name = "menuQuery";
            resources.ApplyResources(this.menuQuery, "menuQuery");
            this.menuQuery.Click += new System.EventHandler(this.menuQuery_Click);
            // 
            // menuExportSchema
            // 
            this.menuExportSchema.Name = "menuExportSchema";
            resources.ApplyResources(this.menuExportSchema, "menuExportSchema");
            this.menuExportSchema.Click += new System.EventHandler(this.menuExportSchema_Click);
            // 
            // menuRefreshDb
            // 
            this.menuRefreshDb.Name = "menuRefreshDb";
            resources.ApplyResources(this.menuRefreshDb, "menuRefreshDb");
            this.menuRefreshDb.Click += new System.EventHandler(this.menuRefreshDb_Click);
            // 
            // menuRefreshScript
            // 
            this.menuRefreshScript.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuNewScript,
            this.menuModifySp,
            this.menuOpenView,
            this.menuDelSp,
            this.menuScript,
            this.refreshToolStripMenuItem});
            this.menuRefreshScript.Name = "contextMenuServer";
            resources.ApplyResources(this.menuRefreshScript, "menuRefreshScript");
            // 
            // menuNewScript
            // 
            this.menuNewScript.Name = "menuNewScript";
            resources.ApplyResources(this.menuNewScript, "menuNewScript");
            this.menuNewScript.Click += new System.EventHandler(this.menuNewScript_Click);
            // 
            // menuModifySp
            // 
            this.menuModifySp.Name = "menuModifySp";
            resources.ApplyResources(this.menuModifySp, "menuModifySp");
            this.menuModifySp.Click += new System.EventHandler(this.menuModifySp_Click);
            // 
            // menuOpenView
            // 
            this.menuOpenView.Name = "menuOpenView";
            resources.ApplyResources(this.menuOpenView, "menuOpenView");
            this.menuOpenView.Click += new System.EventHandler(this.menuOpenView_Click);
            // 
            // menuDelSp
            // 
            this.menuDelSp.Name = "menuDelSp";
            resources.ApplyResources(this.menuDelSp, "menuDelSp");
            this.menuDelSp.Click += new System.EventHandler(this.menuDelSp_Click);
            // 
            // menuScript
            // 
            this.menuScript.Name = "menuScript";
            resources.ApplyResources(this.menuScript, "menuScript");
            this.menuScript.Click += new System.EventHandler(this.menuScript_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.menuRefreshObject_Click);
            // 
            // contextMenuDir
            // 
            this.contextMenuDir.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuNewObjInDir,
            this.menuRefreshDir,
            this.menuFilter,
            this.menuRemoveFilter});
            this.contextMenuDir.Name = "contextMenuServer";
            resources.ApplyResources(this.contextMenuDir, "contextMenuDir");
            // 
            // menuNewObjInDir
            // 
            this.menuNewObjInDir.Name = "menuNewObjInDir";
            resources.ApplyResources(this.menuNewObjInDir, "menuNewObjInDir");
            this.menuNewObjInDir.Click += new System.EventHandler(this.menuNewObjInDir_Click);
            // 
            // menuRefreshDir
            // 
            this.menuRefreshDir.Name = "menuRefreshDir";
            resources.ApplyResources(this.menuRefreshDir, "menuRefreshDir");
            this.menuRefreshDir.Click += new System.EventHandler(this.menuRefreshDir_Click);
            // 
            // menuFilter
            // 
            this.menuFilter.Name = "menuFilter";
            resources.ApplyResources(this.menuFilter, "menuFilter");
            this.menuFilter.Click += new System.EventHandler(this.menuFilter_Click);
            // 
            // menuRemoveFilter
            // 
            this.menuRemoveFilter.Name = "menuRemoveFilter";
            resources.ApplyResources(this.menuRemoveFilter, "menuRemoveFilter");
            this.menuRemoveFilter.Click += new System.EventHandler(this.menuRemoveFilter_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dbTree1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // dbTree1
            // 
            resources.ApplyResources(this.dbTree1, "dbTree1");
            this.dbTree1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.dbTree1.LineColor = System.Drawing.Color.DarkGray;
            this.dbTree1.Name = "dbTree1";
            this.dbTree1.ShowNodeToolTips = true;
            this.dbTree1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.dbTree1_ItemDrag);
            this.dbTree1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.dbTree1_AfterSelect);
            this.dbTree1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.dbTree1_NodeMouseClick);
            this.dbTree1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.dbTree1_NodeMouseDoubleClick);
            this.dbTree1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dbTree1_KeyDown);
            // 
            // FormDBs
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FormDBs";
            this.Load += new System.EventHandler(this.FormDBs_Load);
            this.contextMenuServer.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuTable.ResumeLayout(false);
            this.contextMenuDb.ResumeLayout(false);
            this.menuRefreshScript.ResumeLayout(false);
            this.contextMenuDir.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolRefresh;
        private System.Windows.Forms.ToolStripButton toolSchema;
        private System.Windows.Forms.ContextMenuStrip contextMenuTable;
        private System.Windows.Forms.ToolStripMenuItem menuScheme;
        private System.Windows.Forms.ToolStripMenuItem menuSP;
        private System.Windows.Forms.ToolStripMenuItem menuStatements;
        private System.Windows.Forms.ToolStripMenuItem menuSqlInsert;
        private System.Windows.Forms.ToolStripMenuItem menuSqlUpdate;
        private System.Windows.Forms.ToolStripMenuItem menuSqlSelect;
        private System.Windows.Forms.ContextMenuStrip contextMenuServer;
        private System.Windows.Forms.ToolStripMenuItem menuRemoveDB;
        private System.Windows.Forms.ToolStripMenuItem menuModifyDB;
        private System.Windows.Forms.ToolStripMenuItem menuRecords;
        private System.Windows.Forms.ContextMenuStrip contextMenuDb;
        private System.Windows.Forms.ToolStripMenuItem menuQuery;
        private System.Windows.Forms.ToolStripMenuItem menuNewQuery;
        private System.Windows.Forms.ToolStripMenuItem menuSpInsert;
        private System.Windows.Forms.ToolStripMenuItem menuSpUpdate;
        private System.Windows.Forms.ToolStripMenuItem menuSpSelect;
        private System.Windows.Forms.ToolStripMenuItem menuSpPaging;
        private System.Windows.Forms.ToolStripMenuItem menuCreateTable;
        private System.Windows.Forms.ToolStripMenuItem menuAlterTable;
        private System.Windows.Forms.ToolStripMenuItem menuExportDataScript;
        private System.Windows.Forms.ToolStripMenuItem menuExportSchema;
        private System.Windows.Forms.ContextMenuStrip menuRefreshScript;
        private System.Windows.Forms.ToolStripMenuItem menuModifySp;
        private System.Windows.Forms.ToolStripMenuItem menuDelSp;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem menuDelTable;
        private System.Windows.Forms.ToolStripButton btnReg;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem menuDesp;
        private System.Windows.Forms.ToolStripMenuItem menuRefreshDb;
        private System.Windows.Forms.ToolStripMenuItem menuRefreshTable;
        private System.Windows.Forms.ContextMenuStrip contextMenuDir;
        private System.Windows.Forms.ToolStripMenuItem menuNewObjInDir;
        private System.Windows.Forms.ToolStripMenuItem menuRefreshDir;
        private System.Windows.Forms.ToolStripMenuItem refershFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuNewScript;
        private System.Windows.Forms.ToolStripMenuItem menuNewTable;
        private System.Windows.Forms.ToolStripMenuItem menuOpenView;
        private System.Windows.Forms.ToolStripMenuItem menuScript;
        private System.Windows.Forms.Panel panel1;
        private Controls.DbServerTree dbTree1;
        private System.Windows.Forms.ToolStripButton btnFilter;
        private System.Windows.Forms.ToolStripMenuItem menuFilter;
        private System.Windows.Forms.ToolStripMenuItem menuRemoveFilter;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
    }
}
