using System.ComponentModel;

namespace MiveZa.DbObjects
{
    /// <summary>
    /// Enum of DbObjectType
    /// </summary>
    public enum DbObjectType
    {
        /// <summary>
        /// Unknown Type.
        /// </summary>
        Unknown,
        /// <summary>
        /// Table Type.
        /// </summary>
        Table,
        /// <summary>
        /// View Type.
        /// </summary>
        View,
        /// <summary>
        /// Procedure Type.
        /// </summary>
        Procedure,
        /// <summary>
        /// Function Type.
        /// </summary>
        Function
    }

    /// <summary>
    /// Enum of TableRelationType
    /// </summary>
    public enum TableRelationType
    {
        /// <summary>
        /// None
        /// </summary>
        [Description("none")]
        None,

        /// <summary>
        /// One to One
        /// </summary>
        [Description("one-to-one")]
        One2One,

        /// <summary>
        /// One to Many
        /// </summary>
        [Description("one-to-many")]
        One2Many,

        /// <summary>
        /// Many to Many
        /// </summary>
        [Description("many-to-many")]
        Many2Many
    }
}
