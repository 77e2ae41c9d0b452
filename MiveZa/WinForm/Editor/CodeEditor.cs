using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.TextEditor;

namespace MiveZa.WinForm.Editor
{
    /// <summary>
    /// Code editor with keyword colouring, a modified flag, line-prefix commands (comment, indent) and
    /// text dropped at the caret.
    /// </summary>
    public class CodeEditor : TextEditorControl
    {
        private const string SqlKeywords = "ADD ALL ALTER AND AS ASC BEGIN BETWEEN BY CASE CHECK COLUMN CONSTRAINT CREATE "
            + "CROSS DECLARE DEFAULT DELETE DESC DISTINCT DROP ELSE END EXEC EXECUTE EXISTS FOREIGN FROM FULL FUNCTION "
            + "GROUP HAVING IF IN INDEX INNER INSERT INTO IS JOIN KEY LEFT LIKE LIMIT NOT NULL ON OR ORDER OUTER "
            + "OUTPUT PRIMARY PROCEDURE REFERENCES RETURN RETURNS RIGHT SELECT SET TABLE THEN TOP TRUNCATE UNION "
            + "UNIQUE UPDATE VALUES VIEW WHEN WHERE WHILE WITH";

        public CodeEditor()
        {
            Document.Changed += (sender, e) =>
            {
                Modified = true;
                CodeChanged?.Invoke(this, EventArgs.Empty);
            };
            TextArea.DragEnter += TextArea_DragEnter;
            TextArea.DragDrop += TextArea_DragDrop;
        }

        /// <summary>
        /// Raised after every change of the text.
        /// </summary>
        public event EventHandler CodeChanged;

        /// <summary>
        /// Set by every change of the text; only the owner clears it.
        /// </summary>
        public bool Modified { get; set; }

        public string FileName { get; set; }

        public TextArea TextArea
        {
            get { return ActiveTextAreaControl.TextArea; }
        }

        public Caret Caret
        {
            get { return TextArea.Caret; }
        }

        public string SelectedText
        {
            get { return TextArea.SelectedText; }
        }

        public string TextBeforeCaret
        {
            get { return Text.Substring(0, Caret.Offset); }
        }

        public string TextAfterCaret
        {
            get { return Text.Substring(Caret.Offset); }
        }

        /// <summary>
        /// Drops reach the text area, so it takes the same setting.
        /// </summary>
        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set
            {
                base.AllowDrop = value;
                TextArea.AllowDrop = value;
            }
        }

        /// <summary>
        /// Colours the keywords of the language; "SQL" is the one known, any other colours none.
        /// </summary>
        public void Light(string language)
        {
            TextArea.Keywords = language == "SQL"
                ? new HashSet<string>(SqlKeywords.Split(' '), StringComparer.OrdinalIgnoreCase)
                : null;
            TextArea.Invalidate();
        }

        public void Remove(int offset, int length)
        {
            Document.Remove(offset, length);
        }

        /// <summary>
        /// Replaces the selection, or the whole text when nothing is selected, and puts the caret after
        /// the new text.
        /// </summary>
        public void Replace(string text)
        {
            int start = TextArea.SelectionLength > 0 ? TextArea.SelectionStart : 0;
            int length = TextArea.SelectionLength > 0 ? TextArea.SelectionLength : Document.TextLength;
            Document.Replace(start, length, text);
            Caret.Offset = start + text.Length;
        }

        /// <summary>
        /// Puts s at the start of each selected line.
        /// </summary>
        public void InsertAtLineHeader(string s)
        {
            ChangeSelectedLines(line => Document.Insert(Document.GetLineStart(line), s));
        }

        /// <summary>
        /// Removes s from the start of each selected line that starts with it.
        /// </summary>
        public void RemoveAtLineHeadr(string s)
        {
            ChangeSelectedLines(line =>
            {
                int start = Document.GetLineStart(line);
                if (string.CompareOrdinal(Text, start, s, 0, s.Length) == 0)
                {
                    Document.Remove(start, s.Length);
                }
            });
        }

        /// <summary>
        /// Changes each line the selection touches (a selection ending at a line's start leaves that line
        /// out) as one undo step, then selects those lines whole.
        /// </summary>
        private void ChangeSelectedLines(Action<int> change)
        {
            int first = Document.OffsetToPosition(TextArea.SelectionStart).Line;
            TextLocation end = Document.OffsetToPosition(TextArea.SelectionStart + TextArea.SelectionLength);
            int last = end.Column == 0 && end.Line > first ? end.Line - 1 : end.Line;
            Document.UndoStack.StartUndoGroup();
            for (int line = first; line <= last; line++)
            {
                change(line);
            }

            Document.UndoStack.EndUndoGroup();
            int start = Document.GetLineStart(first);
            TextArea.Select(start, Document.GetLineEnd(last) - start);
        }

        private void TextArea_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void TextArea_DragDrop(object sender, DragEventArgs e)
        {
            TextArea.InsertString((string)e.Data.GetData(DataFormats.Text));
        }
    }
}
