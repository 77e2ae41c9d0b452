// Stand-in for the DAO COM interop (Windows Jet engine), which has no engine on this platform.
// Only the members Access.UpdateTableDescription calls; opening a database reports that Jet is missing.
using System;

namespace dao
{
    public enum DataTypeEnum
    {
        dbText = 10
    }

    public interface DBEngine
    {
        Database OpenDatabase(string name, object options, object readOnly, object connect);
    }

    public class DBEngineClass : DBEngine
    {
        public Database OpenDatabase(string name, object options, object readOnly, object connect)
        {
            throw new PlatformNotSupportedException("The Jet engine (DAO) is only available on Windows.");
        }
    }

    public interface Database
    {
        TableDefs TableDefs { get; }
        void Close();
    }

    public interface TableDefs
    {
        int Count { get; }
        TableDef this[object item] { get; }
    }

    public interface TableDef
    {
        string Name { get; }
        Properties Properties { get; }
        Property CreateProperty(object name, object type, object value, object ddl);
    }

    public interface Properties
    {
        int Count { get; }
        Property this[object item] { get; }
        void Delete(string name);
        void Append(object obj);
        void Refresh();
    }

    public interface Property
    {
        string Name { get; }
        object Value { get; set; }
    }
}
