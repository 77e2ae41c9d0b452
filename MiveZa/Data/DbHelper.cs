using System.Data;
using System.Data.Common;

namespace MiveZa.Data
{
    /// <summary>
    /// Runs SQL text through the ADO.NET provider registered under a provider name.
    /// </summary>
    public class DbHelper
    {
        private readonly string connectionString;

        public DbHelper(string providerName, string connectionString)
        {
            // GetFactory throws when the provider name is not registered.
            DbProvider = DbProviderFactories.GetFactory(providerName);
            // The string is fixed at construction; a changed connection string needs a new
            // DbHelper.
            this.connectionString = connectionString;
        }

        public DbProviderFactory DbProvider { get; private set; }

        /// <summary>
        /// The caller owns the open connection and must dispose it.
        /// </summary>
        public DbConnection GetOpenedConnection()
        {
            var conn = DbProvider.CreateConnection();
            conn.ConnectionString = connectionString;
            conn.Open();
            return conn;
        }

        private DbCommand CreateCommand(DbConnection conn, string sql)
        {
            var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        /// <summary>
        /// The connection closes with the reader.
        /// </summary>
        public DbDataReader ExecuteReader(string sql)
        {
            var conn = GetOpenedConnection();
            try
            {
                // CloseConnection ties the connection to the reader, so disposing the reader
                // closes it.
                return CreateCommand(conn, sql).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // When the command fails no reader exists to close the connection, so it is
                // disposed here.
                conn.Dispose();
                throw;
            }
        }

        public DataSet ExecuteDataSet(string sql)
        {
            using (var conn = GetOpenedConnection())
            {
                var adapter = DbProvider.CreateDataAdapter();
                adapter.SelectCommand = CreateCommand(conn, sql);
                var ds = new DataSet();
                // Fill reads all rows before the connection is disposed, so the DataSet stays
                // usable afterwards.
                adapter.Fill(ds);
                return ds;
            }
        }

        public int ExecuteNonQuery(string sql)
        {
            using (var conn = GetOpenedConnection())
            {
                return CreateCommand(conn, sql).ExecuteNonQuery();
            }
        }

        public int ExecuteNonQuery(DbTransaction transaction, string sql)
        {
            // Runs on the transaction's connection and leaves it open; committing is the caller's
            // job.
            var cmd = CreateCommand(transaction.Connection, sql);
            cmd.Transaction = transaction;
            return cmd.ExecuteNonQuery();
        }

        public object ExecuteScalar(string sql)
        {
            using (var conn = GetOpenedConnection())
            {
                return CreateCommand(conn, sql).ExecuteScalar();
            }
        }
    }
}
