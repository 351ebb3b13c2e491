// Stand-in for ODP.NET and an Oracle server, which can't be had here: the members that OracleUtils
// calls hand each command to MariaDB in Oracle mode (oracle.sh) through MySqlConnector.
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
