/*
 * Dialog that scripts rows of one table as INSERT statements. On OK, ScriptHelper builds a SELECT
 * limited to the chosen row count and filtered by the typed condition. The server runs it, the
 * result table is renamed after the source table, and ScriptHelper turns it into the Script text.
 * Any failure is shown and keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MiveZa.DbProducts;

namespace DbSharp.Dialogs
{
    /// <summary>
    /// Scripts the rows of a table that meet a condition as INSERT statements.
    /// </summary>
    public class DataAsInsertWizard : Form
    {
        private readonly string table;
        private readonly DbServer server;
        private readonly TextBox txtCondition = new TextBox { Name = "txtCondition", Location = new Point(100, 12), Width = 250 };
        /// <summary>
        /// The row limit runs from 1 to 1,000,000 and starts at 100; its decimal Value is cast to
        /// int for the SELECT.
        /// </summary>
        private readonly NumericUpDown numRows = new NumericUpDown { Name = "numRows", Location = new Point(100, 42), Minimum = 1, Maximum = 1000000, Value = 100 };

        public DataAsInsertWizard(string table, DbServer server)
        {
            this.table = table;
            this.server = server;
            Text = "Export data as insert: " + table;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(362, 108);
            var btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(194, 75) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 75) };
            Controls.AddRange(new Control[] { new Label { Text = "Condition", Location = new Point(12, 15), AutoSize = true }, txtCondition,
                new Label { Text = "Rows", Location = new Point(12, 45), AutoSize = true }, numRows, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            // OK has no DialogResult of its own, so the dialog closes only when btnOK_Click sets
            // one after a successful script.
            btnOK.Click += btnOK_Click;
        }

        /// <summary>
        /// The INSERT statements, after OK.
        /// </summary>
        public string Script { get; private set; }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                List<int> rowCount;
                var sql = ScriptHelper.GenerateSelectTopSql(server, table, txtCondition.Text.Trim(), (int)numRows.Value);
                var data = server.Query(sql, out rowCount).Tables[0];
                data.TableName = table;
                Script = ScriptHelper.ScriptDataAsInsertStatements(server, data);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // On failure Script and DialogResult stay unset, so the user can change the
                // condition and try again.
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
