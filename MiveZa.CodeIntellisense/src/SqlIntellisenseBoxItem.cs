/*
 * A popup list entry for SQL prompts: setting its prompt type also sets the icon, and its tooltip
 * is built from the database object stored in Tag.
 */
using System.Text;
using MiveZa.DbObjects;
using MiveZa.WinForm.Editor.IntellisenseControl;
using System.Windows.Forms;

namespace MiveZa.CodeIntellisense
{
  public class SqlIntellisenseBoxItem : IntellisenseBoxItem
  {
    SqlPromptType sqlPromptType;

    public SqlIntellisenseBoxItem()
      : base() { }

    public SqlIntellisenseBoxItem(string text, string tooltipText, int index)
      : base(text, tooltipText, index) { }


    public SqlPromptType SqlPromptType
    {
      get { return sqlPromptType; }
      set
      {
        sqlPromptType = value;
        ImageIndex = SqlIntellisenseBox.GetImageIndex(sqlPromptType);
      }
    }


    public string TooltipText
    {
      get
      {
        // A table or column gives its description. A routine gives its parameter list: @a int and
        // @b varchar yield ' @a int,\r\n @b varchar'. Any other Tag gives an empty string.
        if (Tag is Table) return (Tag as Table).Description;
        if (Tag is Column) return (Tag as Column).Description;
        if (Tag is ProgramScript)
        {
          ProgramScript fun = Tag as ProgramScript;
          StringBuilder sb = new StringBuilder();
          int counter = 0;
          foreach (SpParameter para in fun.Parameters)
          {
            sb.AppendFormat("{0} {1} {2}", (counter > 0 ? ",\r\n" : ""), para.Name, para.DataType);
            counter++;
          }
          return sb.ToString();
        }

        return string.Empty;
      }
    }
  }
}
