// Stand-in for the ICSharpCode.TextEditor caret: its offset, line and column, place on screen and moves.
using System;
using System.Drawing;

namespace ICSharpCode.TextEditor
{
    /// <summary>
    /// The caret of a text area. Changes of the document do not move it, except to keep it within the
    /// text.
    /// </summary>
    public class Caret
    {
        private readonly TextArea textArea;
        private int offset;

        internal Caret(TextArea textArea)
        {
            this.textArea = textArea;
            textArea.Document.Changed += (sender, e) => Offset = offset;
        }

        public event EventHandler PositionChanged;

        public int Offset
        {
            get { return offset; }
            set
            {
                value = Math.Max(0, Math.Min(value, textArea.Document.TextLength));
                if (value != offset)
                {
                    offset = value;
                    PositionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public TextLocation Position
        {
            get { return textArea.Document.OffsetToPosition(offset); }
            set { Offset = textArea.Document.PositionToOffset(value); }
        }

        public int Column
        {
            get { return Position.Column; }
            set { Position = new TextLocation(value, Position.Line); }
        }

        /// <summary>
        /// Top left corner of the caret in the text area's client coordinates.
        /// </summary>
        public Point ScreenPosition
        {
            get { return textArea.GetScreenPosition(offset); }
        }
    }
}
