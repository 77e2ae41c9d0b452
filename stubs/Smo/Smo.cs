// Stand-in for SQL Server Management Objects (SMO), which NuGet does not serve for System.Data.SqlClient.
// Only the members MsSql.Query calls: the text runs through System.Data.SqlClient on the given connection.
using System.Data;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        private readonly SqlConnection connection;

        public ServerConnection(SqlConnection connection)
        {
            this.connection = connection;
        }

        private SqlCommand CreateCommand(string sqlCommand)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
            var cmd = connection.CreateCommand();
            cmd.CommandText = sqlCommand;
            return cmd;
        }

        public int ExecuteNonQuery(string sqlCommand)
        {
            return CreateCommand(sqlCommand).ExecuteNonQuery();
        }

        public DataSet ExecuteWithResults(string sqlCommand)
        {
            var ds = new DataSet();
            new SqlDataAdapter(CreateCommand(sqlCommand)).Fill(ds);
            return ds;
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo
{
    public class Server
    {
        public Server(ServerConnection serverConnection)
        {
            ConnectionContext = serverConnection;
        }

        public ServerConnection ConnectionContext { get; private set; }
    }
}
