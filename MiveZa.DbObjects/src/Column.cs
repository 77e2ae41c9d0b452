using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace MiveZa.DbObjects
{
    [Serializable]
    public class Column : DbObject
    {
        /// <summary>
        /// Captures the text inside a pair of parentheses that wraps the whole value, where the
        /// parentheses inside are balanced.
        /// </summary>
        private const string RegexDefValue = @"^\(((?>[^()]+|\((?<d>)|\)(?<-d>))*(?(d)(?!)))\)$";

        private bool auto;

        private string def;

        private string type;

        public int No { get; set; }
        public string ColumnType { get; set; }

        /// <summary>
        /// Database data type of this column
        /// </summary>
        public string DataType
        {
            get { return type; }
            set
            {
                type = value;
                // A match at index 0 is ignored, so "identity" alone is not treated as
                // auto-increment. The match is case-sensitive, and a null value throws.
                if (type.IndexOf("identity") > 0)
                {
                    // Keeps only the first word, for example "int identity(1,1)" becomes "int"
                    // with auto-increment set. Setting a type without "identity" does not reset
                    // the flag.
                    type = type.Split(' ')[0];
                    auto = true;
                }
            }
        }

        /// <summary>
        /// Auto Increment
        /// </summary>
        public bool AutoIncrement
        {
            get { return auto; }
            set { auto = value; }
        }

        /// <summary>
        /// 是否为主键
        /// </summary>
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// Value of the default value.
        /// </summary>
        public string DefaultValue
        {
            get { return def; }
            set { def = formatDefaultValue(value); }
        }

        /// <summary>
        /// Length of the column.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Allow null.
        /// </summary>
        public bool Nullable { get; set; }

        /// <summary>
        /// Precision (number of digits)
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// Scale (number of digits to the right of the decimal)
        /// </summary>
        public int Scale { get; set; }

        /// <summary>
        /// Unwraps nested parentheses repeatedly, for example "((0))" becomes "(0)" and then "0",
        /// and "(getdate())" becomes "getdate()". "(a)+(b)" is not wrapped as a whole, so it is
        /// kept. A null value throws.
        /// </summary>
        private string formatDefaultValue(string value)
        {
            while (Regex.IsMatch(value, RegexDefValue))
                value = Regex.Match(value, RegexDefValue).Result("$1");
            return value;
        }
    }
}
