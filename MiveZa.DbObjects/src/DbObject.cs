/*
 * Base model for named database objects: keeps a name normalized to an upper-case first letter,
 * and an alias that falls back to that name.
 */
using System;

namespace MiveZa.DbObjects
{
    /// <summary>
    /// Represents a database object such as table,column,index...in model
    /// </summary>
    [Serializable]
    public class DbObject
    {
        private string alias;
        private string name;

        /// <summary>
        /// Name
        /// </summary>
        [System.ComponentModel.Description("Name")]
        [System.ComponentModel.Category("Descriptions")]
        public string Name
        {
            get { return name; }
            set
            {
                // A null or empty value is ignored and the previous name is kept, so a name cannot
                // be cleared once set.
                if (String.IsNullOrEmpty(value))
                    return;

                // Only an ASCII a to z first character is raised, e.g. "order" becomes "Order",
                // while "_id" or "éclair" stay as given; the rest of the name is untouched.
                name = value;

                //convert to a UpperFirst name
                if (name[0] >= 'a' && name[0] <= 'z')
                    name = name[0].ToString().ToUpper() + name.Substring(1);
            }
        }

        /// <summary>
        /// Alias
        /// </summary>
        [System.ComponentModel.Category("Descriptions")]
        [System.ComponentModel.Description("Alias")]
        public string Alias
        {
            get
            {
                // An empty alias counts as unset, so setting "" makes Alias return Name again.
                if (!String.IsNullOrEmpty(alias))
                    return alias;
                return name;
            }
            set { alias = value; }
        }

        /// <summary>
        /// Description
        /// </summary>
        [System.ComponentModel.Description("Friendly description")]
        [System.ComponentModel.Category("Descriptions")]
        public string Description { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
