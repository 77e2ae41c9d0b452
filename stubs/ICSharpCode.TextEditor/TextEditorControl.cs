// Stand-in for the ICSharpCode.TextEditor editor control: one document shown and edited in one text area.
using System.Drawing;
using System.Windows.Forms;

namespace ICSharpCode.TextEditor
{
    public class TextEditorControl : UserControl
    {
        public TextEditorControl()
        {
            Document = new TextDocument();
            ActiveTextAreaControl = new TextAreaControl(this) { Dock = DockStyle.Fill };
            Controls.Add(ActiveTextAreaControl);
            Font = new Font(FontFamily.GenericMonospace, 10f);
        }

        public TextDocument Document { get; }

        public TextAreaControl ActiveTextAreaControl { get; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Draws a line after the 80th column.
        /// </summary>
        public bool ShowVRuler { get; set; }

        public override string Text
        {
            get { return Document.TextContent; }
            set { Document.Replace(0, Document.TextLength, value ?? string.Empty); }
        }
    }

    /// <summary>
    /// Holds the editor's text area.
    /// </summary>
    public class TextAreaControl : Panel
    {
        public TextAreaControl(TextEditorControl editor)
        {
            TextArea = new TextArea(editor) { Dock = DockStyle.Fill };
            Controls.Add(TextArea);
        }

        public TextArea TextArea { get; }
    }
}
