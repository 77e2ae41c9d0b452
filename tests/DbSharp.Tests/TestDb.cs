using System;
using MiveZa.DbProducts;
using MySql.Data.MySqlClient;

namespace DbSharp.Tests
{
    /// <summary>
    /// A MariaDB database of a test's own, made fresh from the statements given, on the server that DBSHARP_MYSQL
    /// names (a connection string without a database; localhost by default).
    /// </summary>
    public sealed class TestDb : IDisposable
    {
        public static readonly string ServerConnectionString =
            Environment.GetEnvironmentVariable("DBSHARP_MYSQL") ?? "server=localhost;user id=dbsharp;password=dbsharp;";

        public TestDb(string name, params string[] statements)
        {
            Name = name;
            Run("DROP DATABASE IF EXISTS " + name, "CREATE DATABASE " + name);
            Run(statements);
        }

        public string Name { get; }

        public string ConnectionString => ServerConnectionString + "database=" + Name + ";";

        /// <summary>A MySql server class made from fields as the program makes it, switched to this database.</summary>
        public DbServer NewServer()
        {
            var fields = new MySqlConnectionStringBuilder(ServerConnectionString);
            var server = DbServerFactory.CreateInstance(Constants.MySqlProviderName, fields.Server, (int)fields.Port, false, fields.UserID, fields.Password);
            server.ChangeDB(Name);
            return server;
        }

        /// <summary>Runs each statement in this database (server-wide ones, such as DROP DATABASE, too).</summary>
        public void Run(params string[] statements)
        {
            using (var conn = new MySqlConnection(ServerConnectionString + "Allow User Variables=true;"))
            {
                conn.Open();
                foreach (var statement in statements)
                {
                    if (!statement.EndsWith("DATABASE " + Name) && !statement.EndsWith("EXISTS " + Name))
                        conn.ChangeDatabase(Name);
                    new MySqlCommand(statement, conn).ExecuteNonQuery();
                }
            }
        }

        public object Scalar(string sql)
        {
            using (var conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                return new MySqlCommand(sql, conn).ExecuteScalar();
            }
        }

        public void Dispose()
        {
            Run("DROP DATABASE IF EXISTS " + Name);
        }
    }
}
