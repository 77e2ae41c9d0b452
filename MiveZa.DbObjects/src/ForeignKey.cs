using System;

namespace MiveZa.DbObjects
{
    [Serializable]
    public class ForeignKey : Key
    {
        private Column parentColumn;
        private string parentColumnName;

        private Table parentTable;
        private string parentTableName;


        /// <summary>
        /// The name of column referenced by this key.
        /// </summary>
        public string ParentColumnName
        {
            get { return parentColumnName; }
            set
            {
                // Resolves against the current parent table, so the order of setting name and
                // table does not matter here.
                parentColumnName = value;
                parentColumn = FindColumn(parentColumnName, parentTable);
            }
        }

        /// <summary>
        /// The name of table referenced by this key.
        /// </summary>
        public string ParentTableName
        {
            get { return parentTableName; }
            // Setting the name alone does not load ParentTable or ParentColumn.
            set { parentTableName = value; }
        }

        /// <summary>
        /// 引用表
        /// </summary>
        public Table ParentTable
        {
            get { return parentTable; }
            set
            {
                parentTable = value;
                // Also copies the table name, and throws if the assigned table is null.
                parentTableName = parentTable.Name;
                parentColumn = FindColumn(parentColumnName, parentTable);
            }
        }

        /// <summary>
        /// 引用列
        /// </summary>
        public Column ParentColumn
        {
            // Null until both ParentColumnName and a ParentTable with a matching column are set.
            get { return parentColumn; }
        }
    }
}
