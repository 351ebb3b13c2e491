// Stand-in for Oracle's ODP.NET client and an Oracle server, which can't be had here: only the
// members that OracleUtils calls. Each command goes unchanged to a MariaDB server in Oracle mode
// (stubs/oracle.sh starts it) through MySqlConnector.
namespace Oracle.ManagedDataAccess.Client
{
    using MySqlConnector;
    using System;
    using System.Data;

    public class OracleConnection : IDisposable
    {
        internal MySqlConnection connection;

        public OracleConnection(string connectionString)
        {
            connection = new MySqlConnection(connectionString);
        }

        public void Open()
        {
            connection.Open();
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }

    public class OracleCommand
    {
        private MySqlCommand command;

        public OracleCommand(string cmdText, OracleConnection connection)
        {
            command = new MySqlCommand(cmdText, connection.connection);
        }

        public CommandType CommandType
        {
            set { command.CommandType = value; }
        }

        public object ExecuteScalar()
        {
            return command.ExecuteScalar();
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }
    }
}
