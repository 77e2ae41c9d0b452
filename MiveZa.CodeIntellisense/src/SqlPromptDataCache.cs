/*
 * Builds one SqlPromptData per Database and keeps it in a static dictionary, so completion data is
 * assembled on first request and reused afterwards. AddDb turns keywords, tables, views,
 * procedures and functions into items stored by type. It also registers each table's columns under
 * the table's lowercased name, so the lowercase lookups in SqlPromptData find them.
 */
using System.Collections.Generic;
using MiveZa.DbObjects;

namespace MiveZa.CodeIntellisense
{
    class SqlPromptDataCache
    {
        private static readonly Dictionary<Database, SqlPromptData> cache = new Dictionary<Database, SqlPromptData>();

        public static SqlPromptData GetData(Database db)
        {
            // Only the first request for a database builds its data; later calls return the stored
            // object unchanged, even if the database's objects have changed since.
            if (!cache.ContainsKey(db))
            {
                AddDb(db);
            }

            return cache[db];
        }

        private static void AddDb(Database db)
        {
            var data = new SqlPromptData(db);
            cache.Add(db, data);
            // A non-null keyword collection is stored even when empty, whereas tables, views and
            // procedures are stored only when they have entries.
            if (db.Keywords != null)
            {
                var items = new List<SqlIntellisenseBoxItem>();
                foreach (var k in db.Keywords)
                {
                    items.Add(new SqlIntellisenseBoxItem { Text = k, SqlPromptType = SqlPromptType.Keyword });
                }

                data.AddDbObject(SqlPromptType.Keyword, items);
            }

            if (db.Tables != null && db.Tables.Count > 0)
            {
                var items = new List<SqlIntellisenseBoxItem>(db.Tables.Count);
                foreach (var t in db.Tables)
                {
                    SqlIntellisenseBoxItem item = new SqlIntellisenseBoxItem { Text = t.Name, SqlPromptType = SqlPromptType.Table, Tag = t };
                    items.Add(item);
                    // Columns are registered only while walking tables, so views get no column
                    // lists.
                    AddColumnData(t, data);
                }

                data.AddDbObject(SqlPromptType.Table, items);
            }

            if (db.Views != null && db.Views.Count > 0)
            {
                var items = new List<SqlIntellisenseBoxItem>(db.Views.Count);
                foreach (var t in db.Views)
                {
                    var item = new SqlIntellisenseBoxItem { Text = t.Name, SqlPromptType = SqlPromptType.View, Tag = t };
                    items.Add(item);
                }

                data.AddDbObject(SqlPromptType.View, items);
            }

            if (db.Procedures != null && db.Procedures.Count > 0)
            {
                var items = new List<SqlIntellisenseBoxItem>(db.Procedures.Count);
                foreach (var t in db.Procedures)
                {
                    var item = new SqlIntellisenseBoxItem { Text = t.Name, SqlPromptType = SqlPromptType.Procedure, Tag = t };
                    items.Add(item);
                }

                data.AddDbObject(SqlPromptType.Procedure, items);
            }

            // Functions are read without a null check, so db.Functions must be set. The list is
            // stored even when empty and is filed under UserFunction; no SysFunction or Variables
            // lists are added here.
            var funcs = new List<SqlIntellisenseBoxItem>(db.Functions.Count);
            foreach (var t in db.Functions)
            {
                var item = new SqlIntellisenseBoxItem { Text = t.Name, SqlPromptType = SqlPromptType.UserFunction, Tag = t };
                funcs.Add(item);
            }

            data.AddDbObject(SqlPromptType.UserFunction, funcs);
        }

        private static void AddColumnData(Table table, SqlPromptData data)
        {
            var items = new List<SqlIntellisenseBoxItem>();
            foreach (var c in table.Columns)
            {
                var item = new SqlIntellisenseBoxItem { Text = c.Name, SqlPromptType = SqlPromptType.Column, Tag = c };
                items.Add(item);
            }

            // Lowercasing the key matches the lowercase lookups in GetColumns and GetColumnItems.
            data.AddColumns(table.Name.ToLower(), items);
        }
    }
}
