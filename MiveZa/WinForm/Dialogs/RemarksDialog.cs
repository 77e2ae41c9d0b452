using System.Drawing;
using System.Windows.Forms;

namespace MiveZa.WinForm.Dialogs
{
    /// <summary>
    /// Edits a remark on one line or several.
    /// </summary>
    public class RemarksDialog : Form
    {
        /// <summary>
        /// Anchored on all sides so the box follows the form height that MultiLine sets.
        /// </summary>
        private readonly TextBox txtRemarks = new TextBox { Name = "txtRemarks", Location = new Point(12, 12), Size = new Size(336, 120), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom };

        public RemarksDialog()
        {
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 175);
            var anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Named so MultiLine can find it again through Controls["btnOK"].
            var btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 142), Anchor = anchor };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 142), Anchor = anchor };
            Controls.AddRange(new Control[] { txtRemarks, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public bool MultiLine
        {
            get { return txtRemarks.Multiline; }
            set
            {
                txtRemarks.Multiline = value;
                // In multi-line mode Enter must insert a line break, so OK stops being the accept
                // button.
                AcceptButton = value ? null : Controls["btnOK"] as IButtonControl;
                // 175 leaves room for the tall text box; 75 fits one line above the
                // bottom-anchored buttons.
                ClientSize = new Size(ClientSize.Width, value ? 175 : 75);
            }
        }

        public string Remarks
        {
            get { return txtRemarks.Text; }
            set { txtRemarks.Text = value; }
        }
    }
}
