/*
 * Extends a table model with lists of related tables: extended types, one-to-many details and
 * many-to-many details. Each list begins empty and can be replaced or cleared.
 */
using System.Collections.Generic;

namespace MiveZa.DbObjects
{
    /// <summary>
    /// 表示一个数据库表模型
    /// </summary>
    public class TableMeta : Table
    {
        private List<TableRelation> detailTables = new List<TableRelation>();
        private List<TableRelation> extendedTables = new List<TableRelation>();

        private List<TableRelation> many2manyDetailTables = new List<TableRelation>();

        public TableMeta()
        {
        }

        /// <summary>
        /// Copies only Name, Description and Columns, and the Columns list is shared rather than
        /// copied, so a column added through either object shows in both. Alias, Script, keys,
        /// indexes and constraints are not carried over.
        /// </summary>
        public TableMeta(Table table)
        {
            Name = table.Name;
            Description = table.Description;
            Columns = table.Columns;
        }

        /// <summary>
        /// 扩展类型表
        /// </summary>
        public List<TableRelation> ExtendedTables
        {
            get { return extendedTables; }
            set { extendedTables = value; }
        }

        /// <summary>
        /// 一对多详细表
        /// </summary>
        public List<TableRelation> DetailTables
        {
            get { return detailTables; }
            set { detailTables = value; }
        }

        public List<TableRelation> Many2ManyDetailTables
        {
            get { return many2manyDetailTables; }
            set { many2manyDetailTables = value; }
        }

        /// <summary>
        /// Needs all three lists to be non-null; after a setter has assigned null, this throws
        /// NullReferenceException.
        /// </summary>
        public void ClearRelationalTables()
        {
            extendedTables.Clear();
            detailTables.Clear();
            many2manyDetailTables.Clear();
        }
    }
}
