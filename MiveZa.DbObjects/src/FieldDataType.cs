/*
 * Describes one data type with its maximum length, precision and scale and a default length.
 */
using System;

namespace MiveZa.DbObjects
{
    [Serializable]
    public class FieldDataType
    {
        public string DataType { get; set; }
        public int MaxLength { get; set; }
        public int MaxPrecision { get; set; }
        public int MaxScale { get; set; }
        public int DefaultLength { get; set; }
    }
}
