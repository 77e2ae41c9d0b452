using System;
using System.Collections.Generic;

namespace MiveZa.DbObjects
{
    
    /// <summary>
    /// Represents a database view in model.
    /// </summary>
    [Serializable]
    public class View : DbObject
    {
        /// <summary>
        /// Columns of the view.
        /// </summary>
        public List<Column> Columns { get; set; }
    }
}
