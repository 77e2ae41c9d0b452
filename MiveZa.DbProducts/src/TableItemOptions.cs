/*
 * Bit flags choosing which table parts to read; All is 1|2|4.
 */
namespace MiveZa.DbProducts
{
    [System.Flags]
    public enum TableItemOptions
    {
        None = 0,
        Column = 1,
        ForeignKey = 2,
        Index = 4,
        All = 7,
    }
}
