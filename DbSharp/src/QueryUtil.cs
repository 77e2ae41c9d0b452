using System.Data;
using System.Text.RegularExpressions;

namespace DbSharp
{
    public static class QueryUtil
    {
        /// <summary>
        /// Names each result table after the table its statement reads, in order; a name already taken stays unused.
        /// </summary>
        public static void SetDataTableNames(DataSet ds, string sql)
        {
            if (ds == null)
            {
                return;
            }
            var matches = Regex.Matches(sql, @"\bfrom\s+([\w\.\[\]`""]+)", RegexOptions.IgnoreCase);
            for (var i = 0; i < ds.Tables.Count && i < matches.Count; i++)
            {
                var name = matches[i].Groups[1].Value.Trim('[', ']', '`', '"');
                if (!ds.Tables.Contains(name))
                {
                    ds.Tables[i].TableName = name;
                }
            }
        }
    }
}
