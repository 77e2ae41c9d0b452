/*
 * Plain serializable record of one constraint: its name, owning table and column, and definition
 * text.
 */
using System;

namespace MiveZa.DbObjects
{
    [Serializable]
    public class Constraint
    {
        public string Name { get; set; }
        public string TableName { get; set; }
        public string ColumnName { get; set; }
        public string Definition { get; set; }
    }
}
