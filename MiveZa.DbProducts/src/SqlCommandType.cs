/*
 * Names four kinds of SQL statement: insert, update, select and paging.
 */
namespace MiveZa.DbProducts
{
    public enum SqlCommandType
    {
        Insert = 0,
        Update = 1,
        Select = 2,
        Paging = 3,
    }
}
