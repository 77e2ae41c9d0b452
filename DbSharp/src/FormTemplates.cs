/*
 * Docked panel listing the SQL template files for the current server's class and opening one on
 * double-click. Instance hands out one shared panel and makes a new one after disposal. Setting
 * Server reloads the list from the SqlTemplates folder beside the program, in a subfolder named
 * after the server's runtime class. A double-click opens the chosen file as a query only while
 * FormDBs has a current database, and closing the panel clears its View menu check.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MiveZa.DbProducts;

namespace DbSharp
{
    /// <summary>
    /// Lists the SQL templates of the current query's server class; a double-click opens one in a query tab.
    /// </summary>
    public class FormTemplates : FloatDockPanel
    {
        private static FormTemplates instance;
        private readonly ListBox listTemplates = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public FormTemplates()
        {
            Text = "Templates";
            Controls.Add(listTemplates);
            listTemplates.DoubleClick += listTemplates_DoubleClick;
        }

        public static FormTemplates Instance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                {
                    instance = new FormTemplates();
                }
                return instance;
            }
        }

        /// <summary>
        /// Lists the files under SqlTemplates\&lt;server class name&gt; beside the program.
        /// </summary>
        public DbServer Server
        {
            set
            {
                listTemplates.Items.Clear();
                // For a server whose class is X the folder is <program folder>\SqlTemplates\X; a
                // missing folder leaves the list empty.
                var dir = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlTemplates"), value.GetType().Name);
                if (Directory.Exists(dir))
                {
                    foreach (var file in Directory.GetFiles(dir))
                    {
                        listTemplates.Items.Add(new TemplateItem(file));
                    }
                }
            }
        }

        private void listTemplates_DoubleClick(object sender, EventArgs e)
        {
            var item = listTemplates.SelectedItem as TemplateItem;
            if (item != null && FormDBs.Instance.CurrentDatabase != null)
            {
                FormDBs.Instance.OpenQuery(item.Path);
            }
        }

        protected override void UncheckedMainMenu()
        {
            MainForm.Instance.UncheckMenu(this);
        }

        private class TemplateItem
        {
            public TemplateItem(string path)
            {
                Path = path;
            }

            public string Path { get; private set; }

            public override string ToString()
            {
                // The list shows the file name alone, while Path keeps the full path that
                // OpenQuery receives.
                return System.IO.Path.GetFileName(Path);
            }
        }
    }
}
