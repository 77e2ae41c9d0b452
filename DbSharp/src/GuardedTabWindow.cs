using System;
using System.Windows.Forms;

namespace DbSharp
{
    /// <summary>
    /// A window shown in a tab of the main window; closing it while modified asks to save it first.
    /// </summary>
    public class GuardedTabWindow : Form
    {
        private string tabText;
        private bool modified;

        /// <summary>
        /// Raised when TabText or Modified changes, so the tab can show it.
        /// </summary>
        public event EventHandler TabTextChanged;

        /// <summary>
        /// The tab's caption; the window's Text until set.
        /// </summary>
        public string TabText
        {
            get { return tabText ?? Text; }
            set
            {
                tabText = value;
                OnTabTextChanged();
            }
        }

        public bool Modified
        {
            get { return modified; }
            set
            {
                modified = value;
                OnTabTextChanged();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            OnTabTextChanged();
        }

        private void OnTabTextChanged()
        {
            if (TabTextChanged != null)
            {
                TabTextChanged(this, EventArgs.Empty);
            }
        }

        internal void Save()
        {
            SaveFile();
        }

        protected virtual void SaveFile()
        {
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!Modified || e.Cancel)
            {
                return;
            }
            switch (MessageBox.Show(string.Format("Save changes to {0}?", TabText), Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    SaveFile();
                    e.Cancel = Modified;
                    break;
                case DialogResult.Cancel:
                    e.Cancel = true;
                    break;
            }
        }
    }
}
