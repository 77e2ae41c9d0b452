/*
 * Modal dialog that edits a folder filter's keyword. Each read of FilterSettings builds a new
 * FilterSettings holding the trimmed text. Writing it puts the given keyword in the box, and a
 * null value clears the box. SuggestionItems replaces the box's autocomplete list, and OK and
 * Cancel close the dialog through their DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;
using DbSharp.Controls;

namespace DbSharp.Dialogs
{
    /// <summary>
    /// Asks for the keyword a folder's names must contain, suggesting the names it knows.
    /// </summary>
    public class FilterDialog : Form
    {
        private readonly TextBox txtKeyword = new TextBox
        {
            Name = "txtKeyword",
            Location = new Point(12, 12),
            Width = 276,
            AutoCompleteMode = AutoCompleteMode.SuggestAppend,
            AutoCompleteSource = AutoCompleteSource.CustomSource
        };

        public FilterDialog()
        {
            Text = "Filter";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 75);
            var btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(132, 42) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(213, 42) };
            Controls.AddRange(new Control[] { txtKeyword, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public FilterSettings FilterSettings
        {
            // Each read builds a fresh object, so changing it does not change the box; an
            // all-blank entry yields an empty keyword, which FilterHelper treats as no filter.
            get { return new FilterSettings { Keyword = txtKeyword.Text.Trim() }; }
            set { txtKeyword.Text = value == null ? null : value.Keyword; }
        }

        public string[] SuggestionItems
        {
            set
            {
                txtKeyword.AutoCompleteCustomSource.Clear();
                txtKeyword.AutoCompleteCustomSource.AddRange(value);
            }
        }
    }
}
