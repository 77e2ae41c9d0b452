/*
 * Tab window listing a table's columns in a read-only grid. GetSchemaTable builds an eight-column
 * string DataTable from Table.Columns, and the schema export uses it too. Setting Table rebinds
 * the grid.
 */
using System.Data;
using DbSharp.Controls;
using MiveZa.DbObjects;

namespace DbSharp
{
    /// <summary>
    /// Shows a table's columns with their type, nullability, key, identity, default and description.
    /// </summary>
    public class FormTableSchema : GuardedTabWindow
    {
        private readonly DbDataGrid grid = new DbDataGrid();

        public FormTableSchema()
        {
            Controls.Add(grid);
        }

        public Table Table
        {
            set { grid.DataTable = GetSchemaTable(value); }
        }

        public static DataTable GetSchemaTable(Table table)
        {
            var schema = new DataTable(table.Name);
            foreach (var name in new[] { "No", "Name", "Type", "Null", "Key", "Identity", "Default", "Description" })
            {
                schema.Columns.Add(name);
            }
            foreach (var col in table.Columns)
            {
                // Type prefers ColumnType and falls back to DataType when it is null; a true flag
                // becomes "Y" or "PK", and a false flag leaves the cell empty.
                schema.Rows.Add(col.No, col.Name, col.ColumnType ?? col.DataType, col.Nullable ? "Y" : "", col.IsPrimaryKey ? "PK" : "",
                    col.AutoIncrement ? "Y" : "", col.DefaultValue, col.Description);
            }
            return schema;
        }
    }
}
