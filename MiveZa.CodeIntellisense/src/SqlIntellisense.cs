/*
 * Drives SQL autocompletion in a text editor. When a key is released, it reads the text before the
 * caret and matches regular expressions against its end to choose what to suggest: keywords,
 * tables and views, or columns. The matching items are filtered and shown in a popup list under
 * the caret. The UncompletedText getter writes the word being typed into a shared field that the
 * popup filter and the text replacement read later, so a lookup has to run before any completion.
 * Separately, a caret placed just after '*' in 'select * from T' arms a Tab handler that swaps the
 * star for T's column list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using MiveZa.DbObjects;
using System.Text.RegularExpressions;
using System.Collections;
using MiveZa.WinForm.Editor.IntellisenseControl;
using System.Windows.Forms;
using ICSharpCode.TextEditor;

namespace MiveZa.CodeIntellisense
{
  public class SqlIntellisense : IntellisenseBase
  {
    #region Regular Expressions

    /// <summary>
    /// RightToLeft makes each search start at the end of the text, so a match is the one nearest
    /// the caret, which is what the '$'-anchored patterns below rely on.
    /// </summary>
    protected const RegexOptions CommonRegexOption = RegexOptions.IgnoreCase | RegexOptions.RightToLeft;
    /// <summary>
    /// Takes the word just before the caret, keeping a trailing '.' or '='. For example, 'select
    /// a.' gives 'a.'. If a comma and spaces come last, it takes the word before them as well:
    /// 'select id, ' gives 'id, '.
    /// </summary>
    const string LastWordReg = @"(\w+(\.|=)?$)|(\w+\s*,\s*\w*$)";
    protected const string RegexColumn = @"(select|set|where|and|or)\s+\w*$";
    protected const string RegexColumnOfTable = @"(\s+|=)(\w+)\.\w*$";
    protected const string RegexJoinTables = @"from\s+(\w+)|join\s+(\w+)";
    protected const string RegexMultiTalbes = @"from(.+,.+)where";
    /// <summary>
    /// Naming positions where an alias is expected: after AS, after 'from T ', 'update T ', 'join T
    /// ', or after ', T '.
    /// </summary>
    protected const string RegexNone = @"((as\s+)|((from|update|join)\s+\w+\s+)|(,\s*\w+\s+))\w*$";
    protected const string RegexOn = @"join\s+\w+\s+o\w*$";
    protected const string RegexSingleTable = @"from\s+(\w+)\s+where";
    /// <summary>
    /// The second alternative covers a further table in a comma list, e.g. 'from Users, Ord'.
    /// </summary>
    protected const string RegexTable = @"(from|delete|update|join|insert into)\s+\w*$|from(\s|\w)+,\s*\w*$";
    protected const string RegexUpdateTable = @"update\s+(\w+)\s+set";
    protected const string RegexWhere = @"from\s+\w+\s+w\w*$";
    protected const string RegexExpendColumnsForInsert = @"insert into\s+\w+$";
    /// <summary>
    /// This is tested against '*' plus the text after the caret, so '$' requires the table name to
    /// be the last thing in the document.
    /// </summary>
    protected const string RegexStar = @"\*\s+from\s+(\w+)$";
    
    #endregion

    #region Fields
    /// <summary>
    /// IntellisenseBox to list all items
    /// </summary>
    protected IntellisenseBox codeBox;
    /// <summary>
    /// Set by the Tab key-down that expanded columns and cleared by the key-up that follows it,
    /// which closes the undo group.
    /// </summary>
    private bool columnsExpended;
    /// <summary>
    /// Default table.
    /// </summary>
    protected string defaultTable;
    /// <summary>
    /// items need only be filtered, but donot to be searched again from the whole items
    /// </summary>
    protected IList<SqlIntellisenseBoxItem> filteredItems;

    /// <summary>
    /// Set when tables and views were offered; CompleteText then checks for INSERT INTO to build a
    /// column template.
    /// </summary>
    private bool gotoTable;
    protected IList<string> keywords;

    /// <summary>
    /// show tool tips
    /// </summary>
    protected Label lblTooltip;

    protected Font tooltipLableFont = new Font(FontFamily.GenericSerif, 9);

    /// <summary>
    /// Last key handled by DoKeyUp; Space does not complete right after Backspace or Ctrl.
    /// </summary>
    protected Keys prevKeyCode;

    /// <summary>
    /// record the search word in the previous time
    /// </summary>
    protected string prevWord;

    /// <summary>
    /// Db objects for sql prompt, such as tables, keywords, views etc.
    /// each server,database has one sql prompt data.
    /// </summary>
    protected SqlPromptData promptData;

    /// <summary>
    /// Table named in 'select * from T' while the caret sits after the star; it is emptied on every
    /// caret move, so Tab expands only while the caret stays there.
    /// </summary>
    string toExpendColumnsTable;

    /// <summary>
    /// Set when only keywords were offered in a naming position; Space then does not accept the
    /// selection, so typing an alias is not overwritten. Cleared before each new lookup.
    /// </summary>
    private bool uncertain;

    /// <summary>
    /// The uncompleted word whose positin is before the cursor
    /// </summary>
    protected string uncompletedText;

    #endregion

    #region Properties

    public Database Db
    {
      // Lookups read promptData, so a database must be assigned before typing triggers
      // GetPromptItems.
      set { promptData = SqlPromptDataCache.GetData(value); }
    }

    public Font TooltipLableFont
    {
      get { return tooltipLableFont; }
      set
      {
        tooltipLableFont = value;
        if (lblTooltip != null) lblTooltip.Font = tooltipLableFont;
      }
    }

    public string DefaultTable
    {
      set { defaultTable = value; }
    }

    /// <summary>
    /// The tooltip label exists only after an editor is assigned, and the caret and key handlers
    /// below use it without a null check.
    /// </summary>
    public override MiveZa.WinForm.Editor.CodeEditor Editor
    {
      set
      {
        base.Editor = value;
        if (value != null)
        {
          lblTooltip = new Label()
            {
              BackColor = SystemColors.Info, 
              Font = tooltipLableFont, 
              BorderStyle = BorderStyle.FixedSingle, 
              AutoSize = true
            };
          editor.ActiveTextAreaControl.TextArea.Controls.Add(lblTooltip);
          lblTooltip.Hide();

          editor.Caret.PositionChanged += Caret_PositionChanged;
          editor.TextArea.PreviewKeyDown += TextArea_PreviewKeyDown;
          editor.TextArea.KeyUp += TextArea_KeyUp;
        }
      }
    }

    /// <summary>
    /// Get the uncompleted string before the current cursor.
    /// </summary>
    string UncompletedText
    {
      // Both branches take the last word of the text before the caret; as a side effect they
      // overwrite uncompletedText, which ShowPromptBox and InsertCompleteText rely on.
      get
      {
        if (editor.ActiveTextAreaControl.TextArea.Caret.Offset == editor.Text.Length)
        {
          uncompletedText = GetLastWord(editor.Text);
        }
        else
        {
          uncompletedText = editor.Text.Substring(0, editor.ActiveTextAreaControl.TextArea.Caret.Offset);
          uncompletedText = GetLastWord(uncompletedText);
        }

        return uncompletedText;
      }
    }
    #endregion

    /// <summary>
    /// After a Tab expansion, deletes the one character before the caret and steps the caret back.
    /// It then closes the undo group opened on key-down, so expansion and cleanup undo together.
    /// </summary>
    void TextArea_KeyUp(object sender, KeyEventArgs e)
    {
      if (columnsExpended)
      {
        editor.Remove(editor.Caret.Offset - 1, 1);
        editor.Caret.Position = editor.Document.OffsetToPosition(editor.Caret.Offset - 1);
        editor.Document.UndoStack.EndUndoGroup();

        columnsExpended = false;
      }
    }

    /// <summary>
    /// Opens an undo group that TextArea_KeyUp closes once the key is released.
    /// </summary>
    void TextArea_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      if (e.KeyCode == Keys.Tab && !string.IsNullOrEmpty(toExpendColumnsTable))
      {
        editor.Document.UndoStack.StartUndoGroup();

        ExpendColumns();

        columnsExpended = true;
      }
    }

    /// <summary>
    /// Runs on every caret move. When the character before the caret is '*' and the text after it
    /// reads ' from T' up to the end, it records T and shows the Tab hint.
    /// </summary>
    void Caret_PositionChanged(object sender, EventArgs e)
    {
      lblTooltip.Hide();
      toExpendColumnsTable = string.Empty;
      if (string.IsNullOrEmpty(editor.Text) || editor.Caret.Offset == 0) return;
      string str = "*" + editor.TextAfterCaret;

      if (editor.Text[editor.Caret.Offset - 1] == '*' && Regex.IsMatch(str, RegexStar, RegexOptions.IgnoreCase | RegexOptions.Compiled))
      {
        toExpendColumnsTable = Regex.Match(str, RegexStar, RegexOptions.IgnoreCase | RegexOptions.Compiled).Result("$1");
        ShowTipAtCaret("Press Tab to expend columns.");
      }
    }

    /// <summary>
    /// Displays message as tips at the position pointed by text cursor.
    /// </summary>
    /// <param name="message"></param>
    protected void ShowTipAtCaret(string message)
    {
      lblTooltip.Text = message;
      lblTooltip.Location = editor.Caret.ScreenPosition;
      lblTooltip.Top += editor.Font.Height;
      lblTooltip.Show();
    }

    #region Key Event Hanlings

    /// <summary>
    /// Excute commands on key down
    /// </summary>
    protected override void DoKeyDown(object sender, KeyEventArgs e)
    {
      // While the list is open, Space accepts the selection unless uncertain is set or the
      // previous key was Backspace or Ctrl. Other non-character keys except Tab, Return and Shift
      // close the list.
      if (codeBox != null && codeBox.Visible)
      {
        if (e.KeyCode == Keys.Space && !uncertain && 
          prevKeyCode != Keys.Back && prevKeyCode != Keys.ControlKey)
        {
          CompleteText();
          if (uncertain) uncertain = false;
          return;
        }
        else if (!IsChracterOrNumberKey(e.KeyValue)
         && e.KeyCode != Keys.Tab &&  e.KeyCode != Keys.Return
         && !e.Shift)
        {
          //assume user is not inputting sql,hide promptbox
          codeBox.Hide();
        }
      }
    }

    /// <summary>
    /// Moves the selection with Up and Down, wrapping at both ends, and with Home and End. It
    /// returns false when the key was used, so DoKeyUp stops, and true for any other key so the
    /// lookup continues.
    /// </summary>
    bool DoWithPromptBox(KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Up:
          if (codeBox.SelectedIndex > 0) codeBox.SelectedIndex--;
          else codeBox.SelectedIndex = codeBox.Items.Count - 1;
          return false;
        case Keys.Down:
          if (codeBox.SelectedIndex < codeBox.Items.Count - 1) codeBox.SelectedIndex++;
          else codeBox.SelectedIndex = 0;
          return false;
        case Keys.Home:
          codeBox.SelectedIndex = 0;
          return false;
        case Keys.End:
          codeBox.SelectedIndex = codeBox.Items.Count - 1;
          return false;
        default:
          return true;
      }
    }

    /// <summary>
    /// True for the period, comma and plus/equals keys; these trigger a lookup such as columns
    /// after 'alias.'.
    /// </summary>
    public static bool IsSqlOperator(int keyValue)
    {
      if (keyValue == (int)Keys.OemPeriod ||keyValue == (int)Keys.Oemcomma || keyValue == (int)Keys.Oemplus)
      {
        return true;
      }

      return false;
    }


    protected override void DoKeyUp(object sender, KeyEventArgs e)
    {
      base.DoKeyUp(sender, e);
      // Ignores Ctrl combinations and non-character keys other than navigation, Return and the SQL
      // operator keys.
      if (e.Control || (!IsChracterOrNumberKey(e.KeyValue)
          && e.KeyCode != Keys.Return && e.KeyCode != Keys.Up 
          && e.KeyCode != Keys.Down && e.KeyCode != Keys.Home
          && e.KeyCode != Keys.End && !IsSqlOperator(e.KeyValue)))
      {
        e.Handled = true;
        return;
      }

      if (codeBox != null && codeBox.Visible)
      {
        if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
        {
          CompleteText();
          return;
        }
        else if (!DoWithPromptBox(e)) return;
      }

      // Nothing typed before the caret means there is nothing to complete, so an open list is
      // closed.
      if (string.IsNullOrEmpty(UncompletedText))
      {
        if (codeBox != null && codeBox.Visible) codeBox.Hide();
        return;
      }

      prevKeyCode = e.KeyCode;

      // Backspace updates the stored word but does not start a new lookup.
      if (prevKeyCode == Keys.Back) return;

      TextArea textArea = sender as TextArea;
      uncertain = false;
      // Resets uncertain so only the branch chosen in this lookup can set it, then takes
      // suggestions from the text up to the caret.
      filteredItems = GetPromptItems(editor.Text.Substring(0, textArea.Caret.Offset));

      ShowPromptBox(textArea);
    }
    #endregion

    /// <summary>
    /// Joins the table's column names with commas, e.g. 'Id,Name' followed by a line break. It
    /// deletes the '*' just before the caret and inserts that text in its place; nothing happens if
    /// no columns are found.
    /// </summary>
    protected void ExpendColumns()
    {
      IList<SqlIntellisenseBoxItem> colItems = promptData.GetColumnItemsOfTable(toExpendColumnsTable);
      if (colItems != null)
      {
        int i = 0;
        StringBuilder sb = new StringBuilder();
        foreach (SqlIntellisenseBoxItem item in colItems)
        {
          if (i > 0) sb.Append(",");
          sb.Append(item.Text);
          i++;
        }
        sb.AppendLine();
        editor.Remove(editor.Caret.Offset - 1,1);//remove star
        editor.TextArea.InsertString(sb.ToString());
      }
    }

    /// <summary>
    /// Case-insensitive prefix test of s against the current uncompleted word.
    /// </summary>
    protected bool BeginWith(string s)
    {
      return (s.ToLower().StartsWith(uncompletedText.ToLower()));
    }

    protected virtual string GetLastWord(string str)
    {
      Regex regEx = new Regex(LastWordReg, CommonRegexOption);

      return regEx.Match(str).Value;
    }

    protected virtual void CompleteText()
    {
      string sqlItemText = codeBox.Text;
      // After 'insert into T' where a table was picked, it builds 'T\n(cols)\nVALUES\n(cols)' from
      // the non-auto-increment columns. For example, Users with Id (auto), Name and Age gives
      // 'Users\n(Name,Age)\nVALUES\n(Name,Age)'.
      if (gotoTable && Regex.IsMatch(editor.TextBeforeCaret, RegexExpendColumnsForInsert, CommonRegexOption))
      {
        IList<Column> cols = promptData.GetColumnsOfTable(sqlItemText);
        StringBuilder sb = new StringBuilder();
        int counter = 0;
        foreach (Column c in cols)
        {
          if (!c.AutoIncrement)
          {
            if (counter > 0) sb.Append(",");
            sb.Append(c.Name);
            counter++;
          }
        }
        sqlItemText = string.Format("{0}\n({1})\nVALUES\n({1})", sqlItemText, sb.ToString());
      }
      InsertCompleteText(sqlItemText);

      codeBox.Hide();
    }

    protected void InsertCompleteText(string text)
    {
      // For 'a.na' only 'na' is replaced, so the alias and dot stay in the text.
      if (uncompletedText.Contains("."))
      {
        uncompletedText = uncompletedText.Substring(uncompletedText.IndexOf('.') + 1);
      }

      Caret caret = editor.ActiveTextAreaControl.TextArea.Caret;

      if (!string.IsNullOrEmpty(uncompletedText))
      {
        // Replaces the typed prefix with the full text and moves the caret to its end, on its last
        // line when the text has several.
        editor.Document.Replace(caret.Offset - uncompletedText.Length, uncompletedText.Length, text);
        // Example: prefix 'us' before caret offset 10 and text 'Users' replace offsets 8–9, and
        // the caret moves to 10 + 5 − 2 = 13.
        caret.Position = editor.Document.OffsetToPosition(caret.Offset + text.Length - uncompletedText.Length);
      }
      else
      {
        editor.Document.Insert(caret.Offset, text);
        // With no prefix the text goes in at the caret, and the caret advances by columns on the
        // same line.
        caret.Column += text.Length;
      }
      uncompletedText = string.Empty;
    }

    #region Show Prompt Box

    private void ShowPromptBox(TextArea textArea)
    {
      // The list box is created once, on the first lookup, and reused afterwards; it is also
      // handed to the base class through intellisenseBox.
      if (codeBox != null)
      {
        codeBox.Hide();
      }
      else
      {
        codeBox = new SqlIntellisenseBox();
        intellisenseBox = codeBox;

        textArea.Controls.Add(codeBox);
        codeBox.MouseDoubleClick += codeList_MouseDoubleClick;
        codeBox.SelectedIndexChanged += codeList_SelectedIndexChanged;
        codeBox.VisibleChanged += codeList_VisibleChanged;
      }

      // After 'id, na' only the part after the comma, 'na', is used as the filter.
      if (uncompletedText.Contains(","))
      {
        uncompletedText = uncompletedText.Substring(uncompletedText.IndexOf(',') + 1).Trim();
      }

      codeBox.Hide();
      (codeBox as SqlIntellisenseBox).FilterItems(uncompletedText, filteredItems);
      // When the filter leaves no items, the list stays hidden.
      if (codeBox.Items.Count == 0)
      {
        return;
      }

      

      codeBox.Location = editor.ActiveTextAreaControl.TextArea.Caret.ScreenPosition;
      codeBox.Top += textArea.Font.Height;

      codeBox.SelectedIndex = 0;
      codeBox.Show();
    }

    void codeList_VisibleChanged(object sender, EventArgs e)
    {
      if (!codeBox.Visible) lblTooltip.Hide();
    }

    void codeList_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (codeBox.SelectedIndex < 0)
      {
        lblTooltip.Hide();
        return;
      }

      SqlIntellisenseBoxItem promptItem = codeBox.Items[codeBox.SelectedIndex] as SqlIntellisenseBoxItem;
      if (!string.IsNullOrEmpty(promptItem.TooltipText))
      {
        lblTooltip.Text = promptItem.TooltipText;
        lblTooltip.Left = codeBox.Right + 4;
        // The tooltip is placed right of the list, level with the selected row, by multiplying the
        // row index by the item height.
        lblTooltip.Top = codeBox.Top + codeBox.ItemHeight*codeBox.SelectedIndex;
        lblTooltip.Visible = true;
      }
      else lblTooltip.Hide();
    }

    private void codeList_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      CompleteText();
    }

    #endregion

    #region Get Prompt Items

    /// <summary>
    /// Tries the patterns in a fixed order and returns the first that matches: 'from T where', then
    /// 'update T set', then the comma list in 'from a, b where' split and trimmed. Otherwise it
    /// returns every FROM or JOIN table, nearest the end first. It returns null when none match.
    /// </summary>
    protected static string[] GetTableNames(string sql)
    {
      Match match;
      match = Regex.Match(sql, RegexSingleTable, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
      if (match.Success)
      {
        return new string[] { match.Result("$1") };
      }

      match = Regex.Match(sql, RegexUpdateTable, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
      if (match.Success)
      {
        return new string[] { match.Result("$1") };
      }

      match = Regex.Match(sql, RegexMultiTalbes, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
      if (match.Success)
      {
        string[] tables = match.Result("$1").Trim().Split(',');
        for (int i = 0; i < tables.Length; i++)
        {
          tables[i] = tables[i].Trim();
        }

        return tables;
      }

      // For 'select na from Users' only this step matches, giving the single entry 'Users'.
      MatchCollection mathcCollection = Regex.Matches(sql, RegexJoinTables, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
      if (mathcCollection.Count == 0) return null;

      string[] names = new string[mathcCollection.Count];
      int counter = 0;
      foreach (Match m in mathcCollection)
      {
        names[counter] = m.Result("$1$2");
        counter++;
      }

      return names;
    }

    /// <summary>
    /// Looks for 'from/join T alias', then ', T alias', then 'T as alias', and returns T from the
    /// first match.
    /// </summary>
    protected static string GetTableNameByAlias(string sql, string tableAlias)
    {
      string regEx = string.Format(@"(from|join)\s+(\w+)\s+{0}\s*", tableAlias);
      Match match = Regex.Match(sql, regEx, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
      if (match.Success)
      {
        return match.Result("$2");
      }

      regEx = string.Format(@",\s*(\w+)\s+{0}\s*", tableAlias);
      match = Regex.Match(sql, regEx, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);

      if (match.Success) return match.Result("$1");

      regEx = string.Format(@"\s+(\w+)\s+as\s+{0}\s*", tableAlias);
      match = Regex.Match(sql, regEx, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);

      if (match.Success) return match.Result("$1");
      // When no pattern matches, the word itself is returned, so a real table name typed before
      // the dot, as in 'Users.', resolves to itself.
      return tableAlias;
    }

    /// <summary>
    /// The checks run in order and the first match decides. The WHERE and ON cases must come before
    /// RegexNone, since 'from T w' and 'join T o' also match it. RegexNone must come before
    /// RegexTable and the column checks.
    /// </summary>
    protected virtual IList<SqlIntellisenseBoxItem> GetPromptItems(string sql)
    {
      List<SqlIntellisenseBoxItem> suggestions;

      // 'from Users w' offers keywords plus WHERE.
      if (Regex.IsMatch(sql, RegexWhere, RegexOptions.IgnoreCase | RegexOptions.RightToLeft))
      {
        suggestions = promptData.GetItems(SqlPromptType.Keyword);
        suggestions.Add(new SqlIntellisenseBoxItem("WHERE", null, SqlIntellisenseBox.GetImageIndex(SqlPromptType.Keyword)));
        return suggestions;
      }

      if (Regex.IsMatch(sql, RegexOn, RegexOptions.IgnoreCase | RegexOptions.RightToLeft))
      {
        return GetListWithSingleKeyWord("ON");
      }

      // For 'from Users ' keywords are offered but marked uncertain, so Space types a plain space
      // after an alias instead of accepting a keyword.
      if (Regex.IsMatch(sql, RegexNone, RegexOptions.IgnoreCase | RegexOptions.RightToLeft))
      {
        uncertain = true;
        return promptData.GetItems(SqlPromptType.Keyword);
      }

      if (Regex.IsMatch(sql, RegexTable, RegexOptions.IgnoreCase | RegexOptions.RightToLeft))
      {
        gotoTable = true;
        return promptData.GetItems(SqlPromptType.Table | SqlPromptType.View);
      }

      // After 'x.' the word x is resolved through aliases and that table's columns are offered.
      Match match = Regex.Match(sql, RegexColumnOfTable, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
      if (match.Success)
      {
        string alias = match.Result("$2");
        string tableName = GetTableNameByAlias(sql, alias);
        if (!string.IsNullOrEmpty(tableName))
        {
          return promptData.GetColumnItemsOfTable(tableName);
        }
        else
        {
          return null;
        }
      }

      if (Regex.IsMatch(sql, RegexColumn, RegexOptions.IgnoreCase | RegexOptions.RightToLeft))
      {
        // Tables are searched in the whole editor text, not just before the caret, so 'select na'
        // still finds a FROM clause typed further on.
        string[] tables = GetTableNames(editor.Text);
        if (tables != null && tables.Length > 0)
        {
          return promptData.GetColumnItems(tables);
        }
        else if (!string.IsNullOrEmpty(defaultTable))
        {
          // Without a FROM, UPDATE or JOIN, the default table supplies the columns.
          return promptData.GetColumns(defaultTable);
        }
        else
        {
          return null;
        }
      }

      return promptData.GetItems(SqlPromptType.Keyword);
    }

    /// <summary>
    /// Builds a one-item keyword list with an empty tooltip, used for the ON suggestion.
    /// </summary>
    protected static List<SqlIntellisenseBoxItem> GetListWithSingleKeyWord(string word)
    {
      List<SqlIntellisenseBoxItem> r = new List<SqlIntellisenseBoxItem>();
      SqlIntellisenseBoxItem item = new SqlIntellisenseBoxItem(word, string.Empty,
       SqlIntellisenseBox.GetImageIndex(SqlPromptType.Keyword));
      r.Add(item);
      return r;
    }

    #endregion
  }
}
