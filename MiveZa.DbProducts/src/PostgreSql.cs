/*
 * Declares an internal PostgreSql class with only an empty constructor.
 */
namespace MiveZa.DbProducts
{
	class PostgreSql
	{
		public PostgreSql()
		{
		}
	}
}
