/*
 * Holds shared helpers: a lazily made XSLT code generator, a lazily filled list of supported
 * database kinds, and a reader for one named item of a connection string.
 */
using System.Collections.Generic;
using MiveZa.CodeGenerator;
using MiveZa.Data;
using System.Text.RegularExpressions;

namespace MiveZa.DbProducts
{
    /// <summary>
    /// Utility.
    /// </summary>
    public static class Utility
    {
        private static IGenerator generator;
        private static List<KeyValuePair<string, string>> supportDb;

        /// <summary>
        /// Gets the code generator.
        /// </summary>
        /// <value>The code generator.</value>
        public static IGenerator CodeGenerator
        {
            get
            {
                // The generator is created on first read, and the same instance is returned
                // afterwards.
                if (generator == null)
                {
                    generator = new XsltGenerator();
                }
                return generator;
            }
        }

        public static List<KeyValuePair<string,string>> SupportDb
        {
            get
            {
                if (supportDb == null)
                {
                    // Each pair is a display name and an ADO.NET provider invariant name; the list
                    // is filled once and the same list is returned later, so a change by one
                    // caller is seen by all.
                    supportDb = new List<KeyValuePair<string, string>>();
                    supportDb.Add(new KeyValuePair<string, string>("SQL Server", "System.Data.SqlClient"));
                    supportDb.Add(new KeyValuePair<string, string>("Oracle", "System.Data.OracleClient"));
                    supportDb.Add(new KeyValuePair<string, string>("MySQL", "MySql.Data.MySqlClient"));
                    supportDb.Add(new KeyValuePair<string, string>("Access", "System.Data.Oledb"));
                }
                return supportDb;
            }
        }

        /// <summary>
        /// Gets the item value from connection string.
        /// </summary>
        /// <returns>The item value from connection string.</returns>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="itemName">Item name.</param>
        public static string GetItemValueFromConnectionString(string connectionString, string itemName)
        {
            // A semicolon is appended so the last item also ends in one, which the pattern needs.
            if(!connectionString.EndsWith(";"))
            {
                connectionString += ";";
            }
            // The value is the shortest text after the name, an equals sign and optional spaces,
            // up to the next semicolon, and the match ignores case. For Server=h;Database=shop and
            // the name database, the result is shop.
            string pattern = string.Format(@"{0}\s*=\s*(?<key>.*?);", itemName);
            var re = new Regex(pattern,RegexOptions.IgnoreCase);
            var match = re.Match(connectionString);
            // With no match the named group's Value is the empty string, so an absent item also
            // yields empty text.
            if(match!=null)
            {
                return match.Groups["key"].Value;
            }
            return string.Empty;
        }
    }
}//end namespace
