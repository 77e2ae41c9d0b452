/*
 * Dialog that builds a DbServer from its fields and stores it in the registry file. The type list
 * holds the DbTypes.DbTypeList pairs, and each type change enables only the fields that provider
 * uses. OnLoad copies a given DbServer into the fields. OK asks DbServerFactory.CreateInstance for
 * a server, reports an exception or a null result and stays open. Otherwise it keeps the edited
 * server's Id or makes a new GUID, replaces or appends the entry with that Id, saves the list and
 * returns the new server in DbServer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MiveZa.DbProducts;

namespace DbSharp.Dialogs
{
    /// <summary>
    /// Registers a server, or edits the one given: OK connects to it and saves it in the registry file.
    /// </summary>
    public class DbRegister : Form
    {
        /// <summary>
        /// Items are KeyValuePair&lt;Type, string&gt; entries shown by their Value; ServerType
        /// casts the selected item back to take its Key.
        /// </summary>
        private readonly ComboBox cmbType = new ComboBox { Name = "cmbType", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Value", Width = 220 };
        private readonly TextBox txtServer = new TextBox { Name = "txtServer", Width = 190 };
        private readonly Button btnBrowse = new Button { Text = "...", Width = 26 };
        /// <summary>
        /// The port range is 0 to 65535; TypeChanged sets it to Constants.MY_SQL_PORT for the
        /// Constants.MySqlProviderName provider and to 0 for any other.
        /// </summary>
        private readonly NumericUpDown numPort = new NumericUpDown { Name = "numPort", Maximum = 65535, Width = 80 };
        private readonly CheckBox chkWindows = new CheckBox { Name = "chkWindows", Text = "Windows authentication", AutoSize = true };
        private readonly TextBox txtUser = new TextBox { Name = "txtUser", Width = 220 };
        private readonly TextBox txtPassword = new TextBox { Name = "txtPassword", Width = 220, UseSystemPasswordChar = true };
        private readonly Button btnOK = new Button { Name = "btnOK", Text = "OK" };

        public DbRegister()
        {
            Text = "Register server";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 235);
            // Each of the six rows puts its label at x 12 and its control at x 100, 30 pixels
            // below the row before: Type at 12, Server at 42, Port at 72, and so on down to
            // Password at 162.
            var top = 12;
            foreach (var row in new[] { Tuple.Create("Type", (Control)cmbType), Tuple.Create("Server", (Control)txtServer), Tuple.Create("Port", (Control)numPort),
                Tuple.Create("", (Control)chkWindows), Tuple.Create("User", (Control)txtUser), Tuple.Create("Password", (Control)txtPassword) })
            {
                Controls.Add(new Label { Text = row.Item1, Location = new Point(12, top + 3), AutoSize = true });
                row.Item2.Location = new Point(100, top);
                Controls.Add(row.Item2);
                top += 30;
            }
            // The browse button sits at the right end of the Server row, which starts at y 42.
            btnBrowse.Location = new Point(294, 41);
            btnOK.Location = new Point(170, 200);
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(255, 200) };
            Controls.AddRange(new Control[] { btnBrowse, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            foreach (var type in DbTypes.DbTypeList)
            {
                cmbType.Items.Add(type);
            }
            cmbType.SelectedIndexChanged += delegate { TypeChanged(); };
            chkWindows.CheckedChanged += delegate { txtUser.Enabled = txtPassword.Enabled = !chkWindows.Checked; };
            btnBrowse.Click += btnBrowse_Click;
            btnOK.Click += btnOK_Click;
            // Moving the selection from none to index 0 raises SelectedIndexChanged, so
            // TypeChanged sets the fields for the first type before the dialog shows.
            cmbType.SelectedIndex = 0;
        }

        /// <summary>
        /// The file the servers are registered in.
        /// </summary>
        public string RepostoryFile { get; set; }

        /// <summary>
        /// The server to edit; after OK, the server made from the fields.
        /// </summary>
        public DbServer DbServer { get; set; }

        private Type ServerType
        {
            get { return ((KeyValuePair<Type, string>)cmbType.SelectedItem).Key; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DbServer == null)
            {
                return;
            }
            // The index is set first because it runs TypeChanged, which resets the port and the
            // check; the stored values are written after it. A type missing from DbTypeList gives
            // -1, which clears the selection.
            cmbType.SelectedIndex = DbTypes.DbTypeList.FindIndex(t => t.Key == DbServer.GetType());
            txtServer.Text = DbServer.Server;
            numPort.Value = DbServer.Port;
            chkWindows.Checked = DbServer.WindowsAuthentication;
            txtUser.Text = DbServer.UserId;
            txtPassword.Text = DbServer.Password;
        }

        /// <summary>
        /// MySQL takes a port, SQL Server Windows authentication, Access a file and its password only.
        /// </summary>
        private void TypeChanged()
        {
            var provider = DbTypes.GetProviderName(ServerType);
            numPort.Enabled = provider == Constants.MySqlProviderName;
            numPort.Value = numPort.Enabled ? Constants.MY_SQL_PORT : 0;
            chkWindows.Enabled = provider == Constants.MsSqlProviderName;
            // The check is kept only while the box stays enabled, so leaving the
            // Constants.MsSqlProviderName provider clears Windows authentication.
            chkWindows.Checked &= chkWindows.Enabled;
            btnBrowse.Visible = provider == Constants.OleDbProviderName;
            // User is disabled for the OleDb provider, where the browse button shows, and under
            // Windows authentication; txtPassword is set only by the CheckedChanged handler.
            txtUser.Enabled = !btnBrowse.Visible && !chkWindows.Checked;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = Constants.ACCESS_FILTER })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtServer.Text = dialog.FileName;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            var host = txtServer.Text.Trim();
            // Only the host is required, and an empty one stops before any connection attempt.
            if (host.Length == 0)
            {
                MessageBox.Show(this, "Enter the server, or the Access file.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DbServer server;
            try
            {
                Cursor = Cursors.WaitCursor;
                // The finally block restores the cursor whether the creation succeeds or throws.
                server = DbServerFactory.CreateInstance(DbTypes.GetProviderName(ServerType), host, (int)numPort.Value,
                    chkWindows.Checked, txtUser.Text, txtPassword.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Connection failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            // A null server without an exception is reported as a wrong file, with a message
            // naming Constants.ACCESS_EXTENSION.
            if (server == null)
            {
                MessageBox.Show(this, "An Access database is a " + Constants.ACCESS_EXTENSION + " file.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // An edit keeps the original Id, so the entry below is replaced, not duplicated; a new
            // registration, or an edited server with a null Id, gets a fresh GUID.
            server.Id = DbServer != null && DbServer.Id != null ? DbServer.Id : Guid.NewGuid().ToString();
            // A null list from LoadDbList becomes an empty one, so the first registration saves a
            // list of one.
            var servers = Repository.LoadDbList(RepostoryFile) ?? new List<DbServer>();
            var index = servers.FindIndex(s => s.Id == server.Id);
            if (index < 0)
            {
                servers.Add(server);
            }
            else
            {
                servers[index] = server;
            }
            Repository.SaveDbList(servers, RepostoryFile);
            DbServer = server;
            DialogResult = DialogResult.OK;
        }
    }
}
