/*
 * Tab window that loads all rows of one table into a read-only grid from its constructor, quoting
 * the table name through the server's FormatDbObjectWithQuot; a failed query is shown in a message
 * box and leaves the grid empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DbSharp.Controls;
using MiveZa.DbObjects;
using MiveZa.DbProducts;

namespace DbSharp
{
    /// <summary>
    /// Shows a table's rows, read through the server's Query.
    /// </summary>
    public class FormRecords : GuardedTabWindow
    {
        public FormRecords(DbServer server, Table table)
        {
            var grid = new DbDataGrid();
            Controls.Add(grid);
            try
            {
                List<int> rowCount;
                grid.DataTable = server.Query("SELECT * FROM " + server.FormatDbObjectWithQuot(table.Name), out rowCount).Tables[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, table.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
