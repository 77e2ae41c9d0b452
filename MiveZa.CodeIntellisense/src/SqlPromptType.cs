/*
 * Categories of completion items as bit flags, so several can be combined into one value and
 * decoded by GetItems.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design;
using System.Drawing.Text;
using System.Windows.Forms;

namespace MiveZa.CodeIntellisense
{
    [Flags]
    public enum SqlPromptType
    {
        None = 0,
        Keyword = 1,
        SysFunction = 2,
        Table = 4,
        Column = 8,
        View = 16,
        Procedure = 32,
        UserFunction = 64,
        Variables = 128
    }
}
