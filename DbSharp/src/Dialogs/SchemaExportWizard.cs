/*
 * Dialog that writes the checked tables' column lists into one HTML file, named .doc or .html.
 * Each given table starts checked. Export needs a file name. For each checked Table it then
 * appends a heading, the description and a bordered table built by FormTableSchema.GetSchemaTable,
 * writes the text through FileIO.WriteText and closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using MiveZa.DbObjects;
using MiveZa.IO;

namespace DbSharp.Dialogs
{
    /// <summary>
    /// Writes the chosen tables' columns to a document Word opens (HTML).
    /// </summary>
    public class SchemaExportWizard : Form
    {
        private readonly CheckedListBox listTables = new CheckedListBox { Name = "listTables", Location = new Point(12, 12), Size = new Size(336, 200), CheckOnClick = true };
        private readonly TextBox txtFile = new TextBox { Name = "txtFile", Location = new Point(12, 222), Width = 300 };

        public SchemaExportWizard(List<Table> tables)
        {
            Text = "Export schema";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 285);
            var btnBrowse = new Button { Text = "...", Location = new Point(318, 221), Width = 30 };
            var btnOK = new Button { Name = "btnOK", Text = "Export", Location = new Point(192, 252) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 252) };
            Controls.AddRange(new Control[] { listTables, txtFile, btnBrowse, btnOK, btnCancel });
            CancelButton = btnCancel;
            foreach (var table in tables)
            {
                // Tables are added as objects, so the list shows their ToString and btnOK_Click
                // casts the checked items back to Table.
                listTables.Items.Add(table, true);
            }
            btnBrowse.Click += btnBrowse_Click;
            btnOK.Click += btnOK_Click;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Choosing .doc only names the file; the content written is HTML either way.
            using (var dialog = new SaveFileDialog { Filter = "Word(*.doc)|*.doc|HTML(*.html)|*.html", DefaultExt = "doc" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtFile.Text = dialog.FileName;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtFile.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Choose the file to write.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>Schema</title></head><body>");
            foreach (Table table in listTables.CheckedItems)
            {
                // The header row's tr opens here and is closed by the first data row or by the
                // final "</tr></table>".
                html.AppendFormat("<h2>{0}</h2><p>{1}</p><table border=\"1\" cellspacing=\"0\"><tr>", WebUtility.HtmlEncode(table.Name), WebUtility.HtmlEncode(table.Description));
                var schema = FormTableSchema.GetSchemaTable(table);
                foreach (DataColumn col in schema.Columns)
                {
                    html.AppendFormat("<th>{0}</th>", col.ColumnName);
                }
                foreach (DataRow row in schema.Rows)
                {
                    // Each data row closes the previous tr and opens its own, so a table with no
                    // columns gives just the header row.
                    html.Append("</tr><tr>");
                    foreach (var value in row.ItemArray)
                    {
                        // ItemArray returns DBNull for empty cells, and its ToString gives an
                        // empty string, so those cells print blank.
                        html.AppendFormat("<td>{0}</td>", WebUtility.HtmlEncode(value.ToString()));
                    }
                }
                html.Append("</tr></table>");
            }
            FileIO.WriteText(txtFile.Text.Trim(), html.Append("</body></html>").ToString());
            DialogResult = DialogResult.OK;
        }
    }
}
