/*
 * Shows SQL completion candidates in a list box. The constructor loads seven icons into an
 * ImageList, and GetImageIndex maps a prompt type to a position in that list. FilterItems refills
 * the visible items from a candidate list by case-insensitive prefix, then resizes the box.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MiveZa.WinForm.Editor.IntellisenseControl;
using ICSharpCode.TextEditor;

namespace MiveZa.CodeIntellisense
{
    public class SqlIntellisenseBox : IntellisenseBox
    {
        /// <summary>
        /// Upper bound on shown matches; FilterItems stops scanning once this many items have been
        /// added, so later matches are dropped.
        /// </summary>
        private const int MaxOptions = 30;

        private readonly ImageList images;

        public SqlIntellisenseBox()
            : base()
        {
            // Insertion order fixes each icon's index, from Keyword at 0 through Variable at 6.
            // GetImageIndex hard-codes the same positions, so reordering these lines needs a
            // matching change there.
            images = new ImageList();
            images.Images.Add("Keyword", Sql.sqltext);
            images.Images.Add("Table", Sql.table);
            images.Images.Add("View", Sql.view);
            images.Images.Add("Column", Sql.column);
            images.Images.Add("Proc", Sql.procs);
            images.Images.Add("Function", Sql.func);
            images.Images.Add("Variable", Sql.var);

            ImageList = images;
            // Two pixels above the font height leave room around each row's text.
            ItemHeight = Font.Height + 2;
        }

        internal static int GetImageIndex(SqlPromptType type)
        {
            switch (type)
            {
                case SqlPromptType.Keyword:
                    return 0;
                case SqlPromptType.Table:
                    return 1;
                case SqlPromptType.View:
                    return 2;
                case SqlPromptType.Column:
                    return 3;
                case SqlPromptType.Procedure:
                    return 4;
                case SqlPromptType.UserFunction:
                    return 5;
                // System and user functions share the function icon at index 5.
                case SqlPromptType.SysFunction:
                    return 5;
                case SqlPromptType.Variables:
                    return 6;
                default:
                    //default keyword
                    return 0;
            }
        }

        public void FilterItems(string key, IList<SqlIntellisenseBoxItem> items)
        {
            Items.Clear();
            // A null list leaves the box empty and returns before AdjustSize, so the size stays as
            // it was.
            if (items == null)
            {
                return;
            }

            // For a qualified name only the part after the first dot is matched, e.g. "dbo.Cus"
            // becomes "cus".
            if (key.Contains("."))
            {
                key = key.Substring(key.IndexOf('.') + 1);
            }

            key = key.ToLower();
            var count = 0;
            foreach (var item in items)
            {
                if (count == MaxOptions)
                {
                    break;
                }

                // Matching is a case-insensitive prefix test, applied in the candidates' own
                // order.
                if (item.Text.ToLower().StartsWith(key))
                {
                    Items.Add(item);
                    count++;
                }
            }

            AdjustSize();
        }
    }
}
