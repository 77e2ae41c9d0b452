// Stand-in for the ICSharpCode.TextEditor document: the text, its lines, and an undo stack whose groups undo in one step.
using System;
using System.Collections.Generic;

namespace ICSharpCode.TextEditor
{
    /// <summary>
    /// A line and a column (both from 0) in a document.
    /// </summary>
    public struct TextLocation
    {
        public TextLocation(int column, int line)
        {
            Column = column;
            Line = line;
        }

        public int Column { get; }

        public int Line { get; }
    }

    /// <summary>
    /// The text of an editor. Lines end with "\n"; a "\r" before it belongs to the line break.
    /// </summary>
    public class TextDocument
    {
        private string text = string.Empty;

        public TextDocument()
        {
            UndoStack = new UndoStack(this);
        }

        /// <summary>
        /// Raised after every change of the text, undo included.
        /// </summary>
        public event EventHandler Changed;

        public string TextContent
        {
            get { return text; }
        }

        public int TextLength
        {
            get { return text.Length; }
        }

        public int LineCount
        {
            get { return OffsetToPosition(text.Length).Line + 1; }
        }

        public UndoStack UndoStack { get; }

        public void Insert(int offset, string s)
        {
            Replace(offset, 0, s);
        }

        public void Remove(int offset, int length)
        {
            Replace(offset, length, string.Empty);
        }

        public void Replace(int offset, int length, string s)
        {
            UndoStack.Push(text);
            SetText(text.Remove(offset, length).Insert(offset, s));
        }

        internal void SetText(string value)
        {
            text = value;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public TextLocation OffsetToPosition(int offset)
        {
            int line = 0;
            int lineStart = 0;
            for (int i = text.IndexOf('\n'); i >= 0 && i < offset; i = text.IndexOf('\n', i + 1))
            {
                line++;
                lineStart = i + 1;
            }

            return new TextLocation(offset - lineStart, line);
        }

        /// <summary>
        /// The column is kept within its line, so a position past the line's end gives the end.
        /// </summary>
        public int PositionToOffset(TextLocation position)
        {
            int start = GetLineStart(position.Line);
            return start + Math.Max(0, Math.Min(position.Column, GetLineEnd(position.Line) - start));
        }

        public int GetLineStart(int line)
        {
            int offset = 0;
            for (int i = 0; i < line; i++)
            {
                int end = text.IndexOf('\n', offset);
                if (end < 0)
                {
                    break;
                }

                offset = end + 1;
            }

            return offset;
        }

        /// <summary>
        /// Offset of the line's end, before its line break.
        /// </summary>
        public int GetLineEnd(int line)
        {
            int start = GetLineStart(line);
            int end = text.IndexOf('\n', start);
            if (end < 0)
            {
                return text.Length;
            }

            return end > start && text[end - 1] == '\r' ? end - 1 : end;
        }
    }

    /// <summary>
    /// The document's earlier texts, newest on top. All changes between StartUndoGroup and
    /// EndUndoGroup undo in one step.
    /// </summary>
    public class UndoStack
    {
        private readonly TextDocument document;
        private readonly Stack<string> texts = new Stack<string>();
        private int groupDepth;
        private bool groupRecorded;

        internal UndoStack(TextDocument document)
        {
            this.document = document;
        }

        public void StartUndoGroup()
        {
            if (groupDepth++ == 0)
            {
                groupRecorded = false;
            }
        }

        public void EndUndoGroup()
        {
            groupDepth--;
        }

        /// <summary>
        /// Keeps the text before a change; inside a group only the text before its first change.
        /// </summary>
        internal void Push(string text)
        {
            if (groupDepth > 0)
            {
                if (groupRecorded)
                {
                    return;
                }

                groupRecorded = true;
            }

            texts.Push(text);
        }

        public void Undo()
        {
            if (texts.Count > 0)
            {
                document.SetText(texts.Pop());
            }
        }
    }
}
