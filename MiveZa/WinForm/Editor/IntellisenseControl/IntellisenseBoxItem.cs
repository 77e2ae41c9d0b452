namespace MiveZa.WinForm.Editor.IntellisenseControl
{
    /// <summary>
    /// An entry of the completion list.
    /// </summary>
    public class IntellisenseBoxItem
    {
        public IntellisenseBoxItem()
        {
        }

        /// <summary>
        /// The tooltip text is not kept: a subclass supplies its own tooltip.
        /// </summary>
        public IntellisenseBoxItem(string text, string tooltipText, int imageIndex)
        {
            Text = text;
            ImageIndex = imageIndex;
        }

        public string Text { get; set; }

        public int ImageIndex { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// The list shows and returns this text.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
