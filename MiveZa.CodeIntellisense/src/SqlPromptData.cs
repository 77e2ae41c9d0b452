/*
 * Holds completion candidates for one database: item lists per prompt type and column lists per
 * table. AddDbObject and AddColumns fill them, and callers read them back by type or by table
 * name. Column lookups lowercase the table name, so columns only match when stored under lowercase
 * keys. GetColumnsOfTable instead reads the Database object directly.
 */
using System;
using System.Collections.Generic;
using MiveZa.DbObjects;

namespace MiveZa.CodeIntellisense
{
    public class SqlPromptData
    {
        /// <summary>
        /// Column items keyed by table name exactly as passed to AddColumns.
        /// </summary>
        private readonly Dictionary<string, IList<SqlIntellisenseBoxItem>> columns = new Dictionary<string, IList<SqlIntellisenseBoxItem>>();

        private readonly Dictionary<SqlPromptType, IList<SqlIntellisenseBoxItem>> dbObjects =
            new Dictionary<SqlPromptType, IList<SqlIntellisenseBoxItem>>();

        public SqlPromptData(Database db)
        {
            Db = db;
        }

        public Database Db { get; private set; }

        /// <summary>
        /// Replaces any list already held for the type rather than merging with it, so the last
        /// call wins.
        /// </summary>
        internal void AddDbObject(SqlPromptType type, IList<SqlIntellisenseBoxItem> items)
        {
            if (dbObjects.ContainsKey(type))
            {
                dbObjects.Remove(type);
            }

            dbObjects.Add(type, items);
        }

        internal void AddColumns(string table, IList<SqlIntellisenseBoxItem> cols)
        {
            if (columns.ContainsKey(table))
            {
                columns.Remove(table);
            }

            columns.Add(table, cols);
        }

        /// <summary>
        /// Returns fresh copies that carry the column icon index, leaving the stored items
        /// untouched. An unknown table gives an empty list, and a null name throws on ToLower.
        /// </summary>
        public IList<SqlIntellisenseBoxItem> GetColumns(string table)
        {
            var results = new List<SqlIntellisenseBoxItem>();
            if (columns.ContainsKey(table.ToLower()))
            {
                foreach (var c in columns[table.ToLower()])
                {
                    var item = new SqlIntellisenseBoxItem(c.Text, c.TooltipText, SqlIntellisenseBox.GetImageIndex(SqlPromptType.Column));
                    results.Add(item);
                }
            }

            return results;
        }

        /// <summary>
        /// Case-insensitive linear scan of Db.Tables; returns the first match's columns, or null
        /// when none matches.
        /// </summary>
        public IList<Column> GetColumnsOfTable(string table)
        {
            foreach (var t in Db.Tables)
            {
                if (string.Compare(t.Name, table, true) == 0)
                {
                    return t.Columns;
                }
            }

            return null;
        }

        public IList<SqlIntellisenseBoxItem> GetColumnItemsOfTable(string table)
        {
            return GetColumnItems(new[] { table });
        }

        /// <summary>
        /// Collects the columns of each listed table in order, skipping unknown names. Null input
        /// yields null, while an empty array yields an empty list.
        /// </summary>
        public IList<SqlIntellisenseBoxItem> GetColumnItems(string[] tables)
        {
            if (tables == null)
            {
                return null;
            }

            var results = new List<SqlIntellisenseBoxItem>();

            foreach (var table in tables)
            {
                if (columns.ContainsKey(table.ToLower()))
                {
                    foreach (var c in columns[table.ToLower()])
                    {
                        // Unlike GetColumns, this sets the icon on the stored items themselves and
                        // returns those same instances.
                        c.ImageIndex = SqlIntellisenseBox.GetImageIndex(SqlPromptType.Column);
                        results.Add(c);
                    }
                }
            }

            return results;
        }

        public List<SqlIntellisenseBoxItem> GetItems(SqlPromptType pTypes)
        {
            // A combined flag value becomes a comma-separated name list, e.g. Table|View gives
            // "Table, View". That list is split and each name parsed back into a single flag
            // below.
            var value = pTypes.ToString();
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            var results = new List<SqlIntellisenseBoxItem>();

            var arr = value.Split(',');
            var types = new SqlPromptType[arr.Length];
            var i = 0;
            foreach (var n in arr)
            {
                types[i] = (SqlPromptType)Enum.Parse(typeof(SqlPromptType), n);
                i++;
            }

            // Items are appended category by category as the dictionary is enumerated; a type
            // whose list is null adds nothing.
            foreach (var valuePair in dbObjects)
            {
                foreach (var t in types)
                {
                    if (valuePair.Key == t && valuePair.Value != null)
                    {
                        foreach (var item in valuePair.Value)
                        {
                            results.Add(item);
                        }
                    }
                }
            }

            return results;
        }
    }
}
