// Stand-in for the ADODB COM interop, whose Jet provider exists only on Windows.
// Only the members Access.GetAutoIncColumnIndex calls; opening a recordset reports that Jet is missing, so there
// is never an open one to close.
using System;

namespace ADODB
{
    public enum CursorTypeEnum
    {
        adOpenStatic = 3
    }

    public enum LockTypeEnum
    {
        adLockOptimistic = 3
    }

    public interface Recordset
    {
        Fields Fields { get; }
        void Open(object source, object activeConnection, CursorTypeEnum cursorType, LockTypeEnum lockType, int options);
        void Close();
    }

    public class RecordsetClass : Recordset
    {
        public Fields Fields { get; private set; }

        public void Open(object source, object activeConnection, CursorTypeEnum cursorType, LockTypeEnum lockType, int options)
        {
            throw new PlatformNotSupportedException("The Jet OLE DB provider (ADODB) is only available on Windows.");
        }

        public void Close()
        {
        }
    }

    public interface Fields
    {
        int Count { get; }
        Field this[object index] { get; }
    }

    public interface Field
    {
        Properties Properties { get; }
    }

    public interface Properties
    {
        Property this[object index] { get; }
    }

    public interface Property
    {
        object Value { get; }
    }
}
