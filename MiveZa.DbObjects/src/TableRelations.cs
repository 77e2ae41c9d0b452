/*
 * Links a master table and column to a detail table and column, and a subclass adds a second
 * master and its columns for many-to-many links.
 */
using System;

namespace MiveZa.DbObjects
{
    [Serializable]
    public class TableRelation
    {
        public string Master { get; set; }

        public string MasterColumn { get; set; }

        public string Detail { get; set; }

        public string DetailColumn { get; set; }
    }

    [Serializable]
    public class Many2ManyTableRelation : TableRelation
    {
        public string Master2 { get; set; }

        public string Master2Column { get; set; }

        public string Detail2Column { get; set; }
    }
}
