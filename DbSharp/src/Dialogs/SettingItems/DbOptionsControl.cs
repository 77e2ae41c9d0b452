/*
 * Settings page for choosing a folder: the text box is bound to Settings.Default.SqlDir, and
 * clicking it opens a folder browser that writes the chosen path back into the box. Instance hands
 * out one shared copy and recreates it once disposed.
 */
using System;
using System.Windows.Forms;
using DbSharp.Properties;
using MiveZa.DbProducts ;
using Common = DbSharp.Common ;

namespace DbSharp.Dialogs.SettingItems
{
    public partial class DbOptionsControl : UserControl
    {
        public DbOptionsControl()
        {
            InitializeComponent();
            txtPath.DataBindings.Add("Text", Settings.Default, "SqlDir");
        }

        private static DbOptionsControl instance = null;


        public static DbOptionsControl Instance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                {
                    instance = new DbOptionsControl();
                    instance.Dock = DockStyle.Fill;
                }
                // Hidden on every access, including reuse of an existing copy.
                instance.Visible = false;
                return instance;
            }
        }

        private void txtPath_MouseClick(object sender, MouseEventArgs e)
        {
            // The browser opens at the current path only if that folder exists.
            if (!string.IsNullOrEmpty(txtPath.Text.Trim()) && System.IO.Directory.Exists(txtPath.Text.Trim()))
                folderBrowserDialog1.SelectedPath = txtPath.Text.Trim();
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                txtPath.Text = folderBrowserDialog1.SelectedPath;
        }
    }
}
