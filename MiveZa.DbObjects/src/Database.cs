/*
 * Holds a database's name, provider, connection string and its tables, views, procedures and
 * functions as a serializable model. Name and ProviderName reject blank values. Each collection
 * getter creates an empty list on first read, so callers can add to it without a null check.
 */
using System;
using System.Collections.Generic;

namespace MiveZa.DbObjects
{
    [Serializable]
    public class Database 
    {
        string dbProviderName;
        List<ProgramScript> functions;
        string name;
        List<ProgramScript> procedures;
        List<Table> tables;
        List<View> views;

        public string Name
        {
            get { return name; }
            set
            {
                // Throws for null, empty or whitespace-only input such as "  ", and the old name
                // is kept; Trim is used only for the test, so " db " is stored as given.
                if (value == null || String.IsNullOrEmpty(value.Trim()))
                    throw new ArgumentNullException("value");

                name = value;
            }
        }

        public string ProviderName
        {
            get { return dbProviderName; }
            set
            {
                if (value == null || String.IsNullOrEmpty(value.Trim()))
                    throw new ArgumentNullException("value");

                dbProviderName = value;
            }
        }

        public string ConnectionString { get; set; }

        public List<Table> Tables
        {
            // Creates the list on first read and keeps it, so repeated reads return the same
            // instance; assigning null makes the next read create a fresh empty list.
            get { return tables ?? (tables = new List<Table>()); }
            set { tables = value; }
        }

        public List<View> Views
        {
            get { return views ?? (views = new List<View>()); }
            set { views = value; }
        }

        public List<ProgramScript> Procedures
        {
            get { return procedures ?? (procedures = new List<ProgramScript>()); }
            set { procedures = value; }
        }

        public List<ProgramScript> Functions
        {
            get { return functions ?? (functions = new List<ProgramScript>()); }
            set { functions = value; }
        }

        public string Description { get; set; }
        public List<string> Keywords { get; set; }
    }
}
