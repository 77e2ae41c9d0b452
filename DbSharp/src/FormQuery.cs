/*
 * Hosts one SQL query tab, with the code editor in the top pane and result tabs in a bottom pane
 * that stays collapsed until a query produces output. Run captures the selected text (or the whole
 * text when nothing is selected) and runs it on a BackgroundWorker. The completion handler then
 * turns the shared fields ds and rowCount into one grid tab per returned table, a rows-affected
 * message or an error message. The remaining methods edit the selected lines (IN-list formatting,
 * indenting, commenting) or save the editor text to a file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MiveZa.CodeIntellisense;
using MiveZa.IO;
using MiveZa.DbObjects;
using MiveZa.DbProducts;
using MiveZa.WinForm.Editor;
using MiveZa.WinForm.Extensions;
using DbSharp.Controls;
using System.Text;

namespace DbSharp
{
    public class FormQuery : GuardedTabWindow
    {
        private IContainer components;
        /// <summary>
        /// Shared by all query windows and raised once per construction, never lowered, so window
        /// numbers keep growing as windows are closed.
        /// </summary>
        private static int queryCounter;
        private readonly Database db;
        private readonly DbServer server;
        private DataSet ds;

        private ToolStrip toolStrip1;
        private SplitContainer splitContainer1;
        private CodeEditor codeEditor1;
        private SqlIntellisense intellisenseControl;
        private TabControl tabControl1;
        private string queryText;
        private BackgroundWorker queryWorker;
        /// <summary>
        /// One entry per statement, filled through the out parameter of server.Query on the worker
        /// thread.
        /// </summary>
        private List<int> rowCount;
        private SaveFileDialog saveFileDialog1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormQuery));
            this.toolStrip1 = new ToolStrip();
            this.splitContainer1 = new SplitContainer();
            this.codeEditor1 = new CodeEditor();
            this.tabControl1 = new TabControl();
            this.saveFileDialog1 = new SaveFileDialog();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(749, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.codeEditor1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Size = new Size(749, 551);
            this.splitContainer1.SplitterDistance = 359;
            this.splitContainer1.TabIndex = 1;
            // 
            // codeEditor1
            // 
            this.codeEditor1.AllowDrop = true;
            this.codeEditor1.Dock = DockStyle.Fill;
            this.codeEditor1.IsReadOnly = false;
            this.codeEditor1.Location = new Point(0, 0);
            this.codeEditor1.Modified = true;
            this.codeEditor1.Name = "codeEditor1";
            this.codeEditor1.ShowVRuler = false;
            this.codeEditor1.Size = new Size(749, 359);
            this.codeEditor1.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = TabAlignment.Bottom;
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(749, 188);
            this.tabControl1.TabIndex = 3;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "sql";
            this.saveFileDialog1.Filter = "Sql File(*.sql)|*.sql|All Files(*.*)|*.*";
            // 
            // FormQuery
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(749, 576);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Font = new Font("SimSun", 9F, FontStyle.Regular, GraphicsUnit.Point,
                ((byte)(134)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormQuery";
            this.Text = "Query";
            this.Load += new EventHandler(this.FormQuery_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public FormQuery(DbServer server, Database db, string defaultTable)
        {
            InitializeComponent();

            // The result pane starts hidden; ShowResultPanel opens it only once a grid or message
            // tab exists.
            splitContainer1.Panel2Collapsed = true;
            codeEditor1.CodeChanged += codeEditor1_CodeChanged;

            codeEditor1.Light("SQL");
            codeEditor1.Focus();
            this.server = server;
            this.db = db;
            // Keywords are fetched once and cached on the Database object, so later windows for
            // the same database reuse them.
            if (this.db.Keywords == null)
                this.db.Keywords = KeyWordsHelper.GetWords(server);
            queryCounter++;
            // For example, database "Sales" on server "srv" opened as the third window gives the
            // title "Sales.srv-Query3".
            Text = String.Format("{0}.{1}-Query{2}", db.Name, server.Server, queryCounter);
            SetIntellisenseControl(defaultTable);
            FormTemplates.Instance.Server = server;
        }

        public FormQuery(DbServer server, Database db, string defaultTable, String sql)
            : this(server, db, defaultTable)
        {
            // Set after the chained constructor has already attached highlighting and intellisense
            // to the editor.
            codeEditor1.Text = sql;
        }

        public DbServer Server
        {
            get { return server; }
        }

        public string CodeText
        {
            get
            {
                if (String.IsNullOrEmpty(codeEditor1.SelectedText))
                    return codeEditor1.Text;
                return codeEditor1.SelectedText;
            }
        }

        public string FileName
        {
            get => codeEditor1.FileName;
            set
            {
                codeEditor1.FileName = value;
                // An empty name leaves the previous tab text unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    TabText = $"{server.Server} - {value}";
                }
            }
        }

        public DataSet DataSet
        {
            get { return ds; }
        }

        private void codeEditor1_CodeChanged(object sender, EventArgs e)
        {
            Modified = codeEditor1.Modified;
        }

        /// <summary>
        /// HideResultPanel disposes the previous results first. The run button stays disabled until
        /// the completion handler turns it back on.
        /// </summary>
        public void Run()
        {
            HideResultPanel();
            MainForm.Instance.RunSqlButtonEnable = false;
            queryWorker = new BackgroundWorker();
            // The text is read here on the UI thread because DoWork runs on a worker thread and
            // must not touch the editor.
            queryText = QueryText();
            queryWorker.DoWork += queryWorker_DoWork;
            queryWorker.RunWorkerCompleted += queryWorker_RunWorkerCompleted;
            queryWorker.RunWorkerAsync();
        }

        private void queryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any exception thrown here is not raised directly; it arrives as e.Error in the
            // completion handler.
            ds = server.Query(queryText, out rowCount);
        }

        private void queryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MainForm.Instance.RunSqlButtonEnable = true;
            if (e.Error != null)
            {
                // The inner exception's message is preferred. For a SqlException, "Line:n" is
                // appended only when the reported line number is positive.
                if (e.Error.InnerException != null)
                {
                    var line=0;
                    if (e.Error.InnerException is System.Data.SqlClient.SqlException)
                    {
                        line = ((System.Data.SqlClient.SqlException) e.Error.InnerException).LineNumber;
                    }

                    ShowMessageTab(
                       $"{e.Error.InnerException.Message}\r\n{(line > 0 ? "Line:" + line : "")}",
                        true);
                }
                else
                    ShowMessageTab(e.Error.Message, true);
                return;
            }

            // Table names are derived from the query text before the loop copies them into the tab
            // captions.
            QueryUtil.SetDataTableNames(ds, queryText);
            tabControl1.Controls.Clear();
            // Returned tables take precedence over row counts. For example, no tables and rowCount
            // [3, 0] produce "3 rows affected." and "0 rows affected." on two lines.
            if (ds != null && ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables.Count; i++)
                {
                    var dbDataGrid = new DbDataGrid();
                    dbDataGrid.DataTable = ds.Tables[i];
                    MixTab tab = new MixTab(dbDataGrid){Text = ds.Tables[i].TableName};
                    tabControl1.Controls.Add(tab);
                }
                ShowResultPanel();
            }
            else if (rowCount != null && rowCount.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (int r in rowCount)
                {
                    sb.AppendFormat("{0} rows affected.\r\n", r);
                }
                ShowMessageTab(sb.ToString(), false);
            }
            else
            {
                ShowMessageTab("execute success!", false);
            }
        }

        /// <summary>
        /// Appends the message to any tabs already present and opens the result pane; error text is
        /// shown in red.
        /// </summary>
        private void ShowMessageTab(string msg, bool isError)
        {
            Label label = new Label();
            label.Text = msg;
            label.ForeColor = isError ? Color.Red : SystemColors.WindowText;
            label.BackColor = SystemColors.Window;
            MixTab tab = new MixTab(label);
            tab.Text = "Message";
            tabControl1.Controls.Add(tab);
            ShowResultPanel();
        }

        private string QueryText()
        {
            if (!String.IsNullOrEmpty(codeEditor1.SelectedText))
                return codeEditor1.SelectedText;
            return codeEditor1.Text;
        }

        private void SetIntellisenseControl(string defaultTable)
        {
            CreateIntellisenseControl();
            intellisenseControl.Db = db;
            intellisenseControl.Editor = codeEditor1;
            intellisenseControl.DefaultTable = defaultTable;
        }

        /// <summary>
        /// MsSql servers get the T-SQL variant, and every other server gets the generic one.
        /// </summary>
        private void CreateIntellisenseControl()
        {
            if (server is MsSql)
            {
                intellisenseControl = new TSqlIntellisense();
            }
            else
            {
                intellisenseControl = new SqlIntellisense();
            }
        }

        private void HideResultPanel()
        {
            splitContainer1.Panel2Collapsed = true;
            // Runs backwards because disposing a TabPage removes it from the collection, which
            // would shift the indexes of the pages after it.
            for (int i = tabControl1.TabCount - 1; i >= 0; i--)
                tabControl1.TabPages[i].Dispose();
            tabControl1.Controls.Clear();
        }

        private void ShowResultPanel()
        {
            splitContainer1.Panel2Collapsed = false;
        }

        /// <summary>
        /// With no file name yet, the dialog is shown, and cancelling it leaves Modified unchanged.
        /// With a name, the file is written only when there are unsaved changes.
        /// </summary>
        protected override void SaveFile()
        {
            if(string.IsNullOrEmpty(FileName))
            {
                saveFileDialog1.Title = "Save " + TabText;
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    FileName = saveFileDialog1.FileName;
                    FileIO.WriteText(FileName, codeEditor1.Text);
                    Modified = false;
                }
            }
            else if(Modified)
            {
                FileIO.WriteText(FileName, codeEditor1.Text);
                Modified = false;
            }
        }

        /// <summary>
        /// Wraps each line as a quoted item of an SQL IN list. For example, "1\r\n2\r\n" is trimmed
        /// to "1\r\n2", which becomes " (\r\n '1',\r\n'2' \r\n)".
        /// </summary>
        public void ExecFormatIn()
        {
                var idstr = CodeText;
                if (string.IsNullOrEmpty(idstr))
                    return;
                // The undo group makes the replacement undoable in a single step.
                codeEditor1.Document.UndoStack.StartUndoGroup();
                idstr = idstr.TrimEnd('\r', '\n');
                idstr = idstr.Replace("\r\n", "',\r\n'");
                idstr = String.Format(" (\r\n '{0}' \r\n)", idstr);
                codeEditor1.Replace(idstr);
                codeEditor1.Document.UndoStack.EndUndoGroup();
        }

		/// <summary>
		/// Does nothing without a selection; otherwise adds a tab at the start of each selected
		/// line.
		/// </summary>
		public void Indent() {
			if (String.IsNullOrEmpty(codeEditor1.SelectedText)) {
				return;
			}
			codeEditor1.InsertAtLineHeader("\t");
		}

		public void Outdent() {
			if (String.IsNullOrEmpty(codeEditor1.SelectedText)) {
				return;
			}
			codeEditor1.RemoveAtLineHeadr("\t");
		}

		/// <summary>
		/// Prefixes "--", the SQL line comment marker; Uncomment strips the same prefix.
		/// </summary>
		public void Comment() {
			if (String.IsNullOrEmpty(codeEditor1.SelectedText)) {
				return;
			}
			codeEditor1.InsertAtLineHeader("--");
		}

		public void Uncomment() {
			if (String.IsNullOrEmpty(codeEditor1.SelectedText)) {
				return;
			}
			codeEditor1.RemoveAtLineHeadr("--");
		}
        private void FormQuery_Load(object sender, EventArgs e)
        {
            // Double buffering is enabled at load to reduce flicker when the form repaints.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();
        }
    }
}
