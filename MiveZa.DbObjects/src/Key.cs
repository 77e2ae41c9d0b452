namespace MiveZa.DbObjects
{
    /// <summary>
    /// Represents a database key in model.
    /// </summary>
    [System.Serializable]
    public class Key : DbObject
    {
        /// <summary>
        /// Column is derived from ColumnName and Table, and it is resolved only when Table is
        /// assigned.
        /// </summary>
        private Column column;
        private string columnName;
        private Table table;

        /// <summary>
        /// Column in which the key is defined.
        /// </summary>
        public Column Column
        {
            get { return column; }
        }

        /// <summary>
        /// Column name in which the key is defined;
        /// </summary>
        public string ColumnName
        {
            // Changing ColumnName after Table has been set does not update Column; assign Table
            // again to refresh it.
            get { return columnName; }
            set { columnName = value; }
        }

        /// <summary>
        /// Table in which the key is defined.
        /// </summary>
        public Table Table
        {
            get { return table; }
            set
            {
                table = value;
                column = FindColumn(columnName, table);
            }
        }

        /// <summary>
        /// Table name in which the key is defined.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Matching ignores case. Returns null on a missing name, a null table, or no match, and
        /// throws if table.Columns is null.
        /// </summary>
        protected static Column FindColumn(string columnName, Table table)
        {
            if (string.IsNullOrEmpty(columnName) || table == null)
                return null;

            foreach (Column column in table.Columns)
            {
                if (string.Compare(column.Name, columnName, true) == 0)
                    return column;
            }
            return null;
        }
    }
}
