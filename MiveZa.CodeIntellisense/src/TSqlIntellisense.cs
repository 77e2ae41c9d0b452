/*
 * Adds T-SQL prompting on top of the SQL rules. These checks run first: '@' variables already used
 * in the text, procedures after EXEC, and user functions after 'dbo.'. Everything else falls
 * through to the base lookup. Choosing a procedure inserts its name followed by one 'name = value'
 * line per parameter. Other selections complete as in the base class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MiveZa.DbObjects;
using System.Text.RegularExpressions;
using MiveZa.WinForm.Editor.IntellisenseControl;

namespace MiveZa.CodeIntellisense
{
  public class TSqlIntellisense : SqlIntellisense
  {
    private const string RegexVariables = @"\s+({0})\s+";
    const string RegexUncompletedVariables = @"@\w*$";
    const string RegexExecute = @"(exec|execute)\s+\w*$";
    const string RegexFunc = @"dbo.\w*$";

    /// <summary>
    /// Set by the EXEC branch of the current lookup and reset at the start of each one;
    /// CompleteText reads it to decide whether to expand parameters.
    /// </summary>
    private bool gotoProc;

    protected override IList<SqlIntellisenseBoxItem> GetPromptItems(string sql)
    {
      gotoProc = false;

      if (Regex.IsMatch(sql, RegexUncompletedVariables, RegexOptions.IgnoreCase | RegexOptions.RightToLeft))
      {
        return ShowVariables(sql);
      }

      if (Regex.IsMatch(sql, RegexExecute, RegexOptions.IgnoreCase | RegexOptions.RightToLeft))
      {
        gotoProc = true;
        return promptData.GetItems(SqlPromptType.Procedure);
      }

      if (Regex.IsMatch(sql, RegexFunc, RegexOptions.IgnoreCase | RegexOptions.RightToLeft))
      {
        return promptData.GetItems(SqlPromptType.UserFunction);
      }

      return base.GetPromptItems(sql);
    }
    
    private static IList<SqlIntellisenseBoxItem> ShowVariables(string sql)
    {
      string s = Regex.Match(sql, RegexUncompletedVariables, RegexOptions.IgnoreCase | RegexOptions.RightToLeft).Value;
      string var = s.Length == 1 ? @"@\w+" : s + @"\w*";
      List<SqlIntellisenseBoxItem> r = new List<SqlIntellisenseBoxItem>();
      MatchCollection matches = Regex.Matches(sql, string.Format(RegexVariables, var),
       RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
      foreach (Match m in matches)
      {
        bool found = false;
        foreach (SqlIntellisenseBoxItem item in r)
        {
          if (item.Text == m.Result("$1"))
          {
            found = true;
            break;
          }
        }

        if (!found) r.Add(new SqlIntellisenseBoxItem() { Text = m.Result("$1"), ImageIndex = SqlIntellisenseBox.GetImageIndex(SqlPromptType.Variables) });
      }

      return r;
    }

    protected override string GetLastWord(string str)
    {
      Regex regEx = new Regex(RegexUncompletedVariables, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);

      // The '@' stays in the returned word, so completion replaces the whole variable, e.g. 'set
      // @to' gives '@to'.
      string searchWord = regEx.Match(str).Value;
      if (! string.IsNullOrEmpty(searchWord)) return searchWord;

      return base.GetLastWord(str);
    }

    protected override void CompleteText()
    {
      // The chosen name is matched case-insensitively against the database's procedures. If none
      // matches, or this is not an EXEC lookup, the base completion runs.
      if (gotoProc)
      {
        Database db = promptData.Db;
        ProgramScript proc = null;
        foreach (ProgramScript p in db.Procedures)
        {
          if (string.Compare(p.Name, codeBox.Text, true) == 0)
          {
            proc = p;
            break;
          }
        }

        if (proc != null)
        {
          StringBuilder sb = new StringBuilder();
          sb.AppendLine();
          int index = 0;
          foreach (SpParameter para in proc.Parameters)
          {
            
            // Example: GetUser with @id int and @name varchar output inserts 'GetUser ', a line
            // break, then '     @id = 0,' and '     @name = '' OUTPUT'. No comma follows the last
            // line.
            sb.AppendFormat("     {0} = {1}{2}{3}\r\n", para.Name, 
              IsValueType(para.DataType) ? "0" : "''",
              ( para.Direction == System.Data.ParameterDirection.InputOutput || para.Direction == System.Data.ParameterDirection.Output) ? " OUTPUT" : "",
              index != proc.Parameters.Count -1 ? "," : "");
            index++;
          }

          InsertCompleteText( string.Format("{0} {1}", proc.Name, sb));
          codeBox.Hide();
          return;
        }
      
      }
      base.CompleteText();
    }

    /// <summary>
    /// Substring checks cover names like bigint, decimal or smallmoney, which get 0; bit and byte
    /// must match exactly; anything else gets ''.
    /// </summary>
    private static bool IsValueType(string dataType)
    {
      dataType = dataType.ToLower();
      return dataType.Contains("int") || dataType.Contains("dec") 
        || dataType.Contains("float") || dataType.Contains("double") 
        || dataType.Contains("money") || dataType == "bit"
        || dataType == "byte";
    }
  }
}
