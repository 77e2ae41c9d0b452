using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiveZa.WinForm.Editor.IntellisenseControl
{
    /// <summary>
    /// The completion list: each item is drawn with its image from ImageList before its text.
    /// </summary>
    public class IntellisenseBox : ListBox
    {
        private const int MaxVisibleItems = 10;

        public IntellisenseBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            IntegralHeight = false;
        }

        public ImageList ImageList { get; set; }

        private int ImageWidth
        {
            get { return ImageList == null ? 0 : ImageList.ImageSize.Width; }
        }

        /// <summary>
        /// Fits the width to the longest item and the height to the items, at most ten rows.
        /// </summary>
        public void AdjustSize()
        {
            int width = 0;
            foreach (object item in Items)
            {
                width = Math.Max(width, TextRenderer.MeasureText(item.ToString(), Font).Width);
            }

            Width = ImageWidth + width + SystemInformation.VerticalScrollBarWidth + 8;
            Height = ItemHeight * Math.Min(Items.Count, MaxVisibleItems) + 4;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
            {
                return;
            }

            IntellisenseBoxItem item = (IntellisenseBoxItem)Items[e.Index];
            if (ImageList != null && item.ImageIndex >= 0 && item.ImageIndex < ImageList.Images.Count)
            {
                ImageList.Draw(e.Graphics, e.Bounds.Left, e.Bounds.Top, item.ImageIndex);
            }

            TextRenderer.DrawText(e.Graphics, item.Text, e.Font, new Point(e.Bounds.Left + ImageWidth + 2, e.Bounds.Top), e.ForeColor);
        }
    }
}
