/*
 * Wraps DataGridView as a fill-docked, read-only view of one result, with no row adding or
 * deleting; its DataTable property reads and writes the bound DataSource.
 */
using System.Data;
using System.Windows.Forms;

namespace DbSharp.Controls
{
    /// <summary>
    /// A read-only grid of a result table.
    /// </summary>
    public class DbDataGrid : DataGridView
    {
        public DbDataGrid()
        {
            Dock = DockStyle.Fill;
            ReadOnly = true;
            AllowUserToAddRows = AllowUserToDeleteRows = false;
            BackgroundColor = System.Drawing.SystemColors.Window;
        }

        public DataTable DataTable
        {
            // Gives null when DataSource holds anything other than a DataTable.
            get { return DataSource as DataTable; }
            set { DataSource = value; }
        }
    }
}
