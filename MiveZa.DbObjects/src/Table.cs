using System;
using System.Collections.Generic;

namespace MiveZa.DbObjects
{
    /// <summary>
    /// Represents a table in model.
    /// </summary>
    [Serializable]
    public class Table : DbObject
    {
        /// <summary>
        /// Script to create the table.
        /// </summary>
        public string Script { get; set; }
        
        /// <summary>
        /// Columns of the table.
        /// </summary>
        [System.ComponentModel.Category("Columns")]
        public List<Column> Columns { get; set; }

        /// <summary>
        /// Foreign keys of the table.
        /// </summary>
        public List<ForeignKey> ForeignKeys { get; set; }
        /// <summary>
        /// Indexes of the table.
        /// </summary>
        public List<Index> Index { get; set; }

        /// <summary>
        /// TableConstraint
        /// </summary>
        public List<Constraint> Constraints { get; set; }

        /// <summary>
        /// Gets columns separated by ","
        /// </summary>
        /// <returns></returns>
        public string GetColumnString()
        {
            // Returns an empty string when Columns is null; an empty list also gives "".
            if (Columns == null)
                return string.Empty;
            var  cols=new string[Columns.Count];
            var i = 0;
            // Column names are joined in list order with no spaces, for example "Id,Name,Price".
            foreach (var column in Columns)
            {
                // A null column element would throw here.
                cols[i]=column.Name;
                i += 1;
            }
            return string.Join(",", cols);
        }
    }
}
