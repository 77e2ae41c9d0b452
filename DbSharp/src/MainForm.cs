/*
 * Main window built entirely in code: a menu, a toolbar, a left host panel holding the docked
 * FormDBs and FormTemplates panels beside a splitter, and a TabControl whose pages carry their
 * window in Tag. UpdateCommands enables the commands and runs on tab switches, tab changes,
 * RunSqlButtonEnable and each Application.Idle. Commands call FormDBs, the active FormQuery or the
 * active GuardedTabWindow. Closing the window closes each tab's window in turn, and the window
 * stays open if one of them refuses.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DbSharp.Dialogs.SettingItems;
using DbSharp.Properties;

namespace DbSharp
{
    /// <summary>
    /// The main window: the database and template panels docked on the left, a tab for each window on the right.
    /// </summary>
    public class MainForm : Form
    {
        private static MainForm instance;

        private readonly Panel dockHost = new Panel { Dock = DockStyle.Left, Width = 280 };
        private readonly Splitter splitter = new Splitter { Dock = DockStyle.Left };
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly OpenFileDialog openFileDialog = new OpenFileDialog { Filter = "Sql File(*.sql)|*.sql|All Files(*.*)|*.*" };
        private ToolStripMenuItem menuNewQuery, menuOpen, menuSave, menuCloseTab, menuRun, menuEdit, menuDatabases, menuTemplates;
        private ToolStripButton btnNewQuery, btnOpen, btnSave, btnRun;
        /// <summary>
        /// Set through RunSqlButtonEnable; Run is enabled only while this is true and a query tab
        /// is active.
        /// </summary>
        private bool runEnabled = true;

        public MainForm()
        {
            Text = "DbSharp";
            ClientSize = new Size(1000, 700);
            // WinForms docks controls in reverse order of addition, so the menu lands at the top,
            // the toolbar below it, then the host at the left, then the splitter, and the tabs
            // take the space that remains.
            Controls.Add(tabs);
            Controls.Add(splitter);
            Controls.Add(dockHost);
            Controls.Add(CreateToolBar());
            Controls.Add(CreateMenu());
            tabs.SelectedIndexChanged += delegate { UpdateCommands(); };
            DockPanel(FormTemplates.Instance, DockStyle.Bottom);
            DockPanel(FormDBs.Instance, DockStyle.Fill);
            // Idle keeps the command states current after any change; the handler is removed on
            // dispose because Application.Idle is a static event that would otherwise keep this
            // form referenced.
            Application.Idle += Application_Idle;
            Disposed += delegate { Application.Idle -= Application_Idle; };
        }

        public static MainForm Instance
        {
            get
            {
                // A disposed main form is replaced by a new one on the next access.
                if (instance == null || instance.IsDisposed)
                {
                    instance = new MainForm();
                }
                return instance;
            }
        }

        /// <summary>
        /// Turns the Run command off while a query runs.
        /// </summary>
        public bool RunSqlButtonEnable
        {
            set
            {
                runEnabled = value;
                UpdateCommands();
            }
        }

        /// <summary>
        /// The window of the selected tab.
        /// </summary>
        public Form ActiveWindow
        {
            // NewTab stores each page's window in its Tag.
            get { return tabs.SelectedTab == null ? null : tabs.SelectedTab.Tag as Form; }
        }

        private FormQuery ActiveQuery
        {
            get { return ActiveWindow as FormQuery; }
        }

        #region layout

        private MenuStrip CreateMenu()
        {
            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            menuNewQuery = AddItem(file, "&New query", Keys.Control | Keys.N, NewQuery);
            menuOpen = AddItem(file, "&Open...", Keys.Control | Keys.O, Open);
            // Save and Close tab act on ActiveWindow directly, and UpdateCommands disables them
            // when no fitting window is active.
            menuSave = AddItem(file, "&Save", Keys.Control | Keys.S, delegate { ((GuardedTabWindow)ActiveWindow).Save(); });
            menuCloseTab = AddItem(file, "&Close tab", Keys.Control | Keys.W, delegate { ActiveWindow.Close(); });
            file.DropDownItems.Add(new ToolStripSeparator());
            AddItem(file, "E&xit", Keys.None, delegate { Close(); });

            menuEdit = new ToolStripMenuItem("&Edit");
            AddItem(menuEdit, "Format &IN", Keys.None, delegate { ActiveQuery.ExecFormatIn(); });
            AddItem(menuEdit, "&Indent", Keys.None, delegate { ActiveQuery.Indent(); });
            AddItem(menuEdit, "&Outdent", Keys.None, delegate { ActiveQuery.Outdent(); });
            AddItem(menuEdit, "&Comment", Keys.None, delegate { ActiveQuery.Comment(); });
            AddItem(menuEdit, "&Uncomment", Keys.None, delegate { ActiveQuery.Uncomment(); });

            var query = new ToolStripMenuItem("&Query");
            menuRun = AddItem(query, "&Run", Keys.F5, delegate { ActiveQuery.Run(); });

            var view = new ToolStripMenuItem("&View");
            menuDatabases = AddItem(view, "&Databases", Keys.None, delegate { TogglePanel(FormDBs.Instance, menuDatabases); });
            menuTemplates = AddItem(view, "&Templates", Keys.None, delegate { TogglePanel(FormTemplates.Instance, menuTemplates); });
            // The constructor docks and shows both panels, so their View items start checked.
            menuDatabases.Checked = menuTemplates.Checked = true;

            var tools = new ToolStripMenuItem("&Tools");
            AddItem(tools, "&Options...", Keys.None, ShowOptions);

            menu.Items.AddRange(new ToolStripItem[] { file, menuEdit, query, view, tools });
            MainMenuStrip = menu;
            return menu;
        }

        private static ToolStripMenuItem AddItem(ToolStripMenuItem parent, string text, Keys keys, EventHandler click)
        {
            var item = new ToolStripMenuItem(text, null, click) { ShortcutKeys = keys };
            parent.DropDownItems.Add(item);
            return item;
        }

        private ToolStrip CreateToolBar()
        {
            var bar = new ToolStrip();
            btnNewQuery = new ToolStripButton("New query", null, NewQuery);
            btnOpen = new ToolStripButton("Open", null, Open);
            // Save and Run forward to the menu items, so each command has one handler.
            btnSave = new ToolStripButton("Save", null, delegate { menuSave.PerformClick(); });
            btnRun = new ToolStripButton("Run", null, delegate { menuRun.PerformClick(); });
            bar.Items.AddRange(new ToolStripItem[] { btnNewQuery, btnOpen, btnSave, new ToolStripSeparator(), btnRun });
            return bar;
        }

        private void DockPanel(FloatDockPanel panel, DockStyle dock)
        {
            panel.Dock = dock;
            // Only the bottom panel gets a fixed height, 200 pixels.
            if (dock == DockStyle.Bottom)
            {
                panel.Height = 200;
            }
            dockHost.Controls.Add(panel);
            panel.Show();
        }

        #endregion

        #region panels and tabs

        /// <summary>
        /// Shows a window in a tab of its own, captioned with its TabText.
        /// </summary>
        public void NewTab(Form window)
        {
            // The form stops being top-level so it can sit inside a TabPage, and it loses its
            // border to fill the page.
            window.TopLevel = false;
            window.FormBorderStyle = FormBorderStyle.None;
            window.Dock = DockStyle.Fill;
            var page = new TabPage(window.Text) { Tag = window };
            var guarded = window as GuardedTabWindow;
            if (guarded != null)
            {
                // A modified window's caption gains " *": a TabText of Query1 shows as "Query1 *".
                // The page starts with the plain TabText.
                guarded.TabTextChanged += delegate { page.Text = guarded.TabText + (guarded.Modified ? " *" : ""); };
                page.Text = guarded.TabText;
            }
            window.FormClosed += delegate
            {
                // The window leaves its page first, so focus moves to the tabs while the page is still there.
                page.Controls.Remove(window);
                tabs.TabPages.Remove(page);
                page.Dispose();
                if (tabs.TabCount == 0)
                {
                    // Mono leaves the last index selected, and an empty TabControl then fails on focus.
                    tabs.SelectedIndex = -1;
                }
                UpdateCommands();
            };
            page.Controls.Add(window);
            tabs.TabPages.Add(page);
            window.Show();
            // UpdateCommands is also called directly, since selecting the page raises
            // SelectedIndexChanged only when the selection actually changes.
            tabs.SelectedTab = page;
            UpdateCommands();
        }

        /// <summary>
        /// Clears the View menu's check of a panel that was closed.
        /// </summary>
        public void UncheckMenu(FloatDockPanel panel)
        {
            (panel is FormDBs ? menuDatabases : menuTemplates).Checked = false;
            // The host and splitter hide only when both panels are unchecked, so the tabs then
            // take the full width.
            dockHost.Visible = splitter.Visible = menuDatabases.Checked || menuTemplates.Checked;
        }

        private void TogglePanel(FloatDockPanel panel, ToolStripMenuItem item)
        {
            // A checked item means the panel is showing, so it is hidden and unchecked; otherwise
            // the item is checked, the host returns and the panel shows.
            if (item.Checked)
            {
                panel.Hide();
                UncheckMenu(panel);
                return;
            }
            item.Checked = true;
            dockHost.Visible = splitter.Visible = true;
            panel.Show();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Each tab's window may ask to save; one that stays open keeps the program open.
            foreach (TabPage page in tabs.TabPages.Cast<TabPage>().ToList())
            {
                ((Form)page.Tag).Close();
                // A page still present means its window cancelled closing; the loop stops there
                // and leaves later tabs open. The pages are copied to a list first because each
                // FormClosed removes its page.
                if (tabs.TabPages.Contains(page))
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        #endregion

        #region commands

        private void NewQuery(object sender, EventArgs e)
        {
            // A new query starts with empty text.
            FormDBs.Instance.NewQuery(string.Empty);
        }

        private void Open(object sender, EventArgs e)
        {
            // The dialog opens in the SqlDir setting each time.
            openFileDialog.InitialDirectory = Settings.Default.SqlDir;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                FormDBs.Instance.OpenQuery(openFileDialog.FileName);
            }
        }

        private void ShowOptions(object sender, EventArgs e)
        {
            using (var dialog = new Form { Text = "Options", ClientSize = new Size(360, 120), FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterParent })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(190, 86) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 86) };
                // DbOptionsControl.Instance is shared, so it is lent to this dialog and removed
                // before disposal, which would otherwise dispose it along with the dialog.
                var options = DbOptionsControl.Instance;
                options.Dock = DockStyle.Top;
                options.Visible = true;
                dialog.Controls.AddRange(new Control[] { options, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The folder reaches the setting when its box is validated.
                    dialog.ValidateChildren();
                    Settings.Default.Save();
                }
                else
                {
                    // Cancel reloads the saved settings, dropping whatever the options control
                    // changed in memory.
                    Settings.Default.Reload();
                }
                dialog.Controls.Remove(options);
            }
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            UpdateCommands();
        }

        /// <summary>
        /// A query needs a database chosen in the tree; saving and closing need a tab; editing and running a query tab.
        /// </summary>
        private void UpdateCommands()
        {
            // Returns until CreateMenu has assigned the items that the lines below dereference.
            if (menuNewQuery == null)
            {
                return;
            }
            // New query and Open both need FormDBs to have a current database.
            menuNewQuery.Enabled = menuOpen.Enabled = btnNewQuery.Enabled = btnOpen.Enabled = FormDBs.Instance.CurrentDatabase != null;
            menuSave.Enabled = btnSave.Enabled = ActiveWindow is GuardedTabWindow;
            menuCloseTab.Enabled = ActiveWindow != null;
            menuEdit.Enabled = ActiveQuery != null;
            menuRun.Enabled = btnRun.Enabled = ActiveQuery != null && runEnabled;
        }

        #endregion
    }
}
