/*
 * Every call opens its own connection from the given connection string and runs one command of the
 * given type and text. The using block closes the connection when the call ends, also on an
 * exception. ExecuteScalar returns the first column of the first row, ExecuteNonQuery the number
 * of affected rows.
 */
namespace EvveLix
{
    using Oracle.ManagedDataAccess.Client;
    using System;
    using System.Data;

    // Runs SQL on the Oracle database that the ORACLE_CONNECTION setting names.
    public static class OracleUtils
    {
        /// <summary>
        /// Read once, when the class is first used; null if the variable is unset.
        /// </summary>
        public static string ConnectionString = Environment.GetEnvironmentVariable("ORACLE_CONNECTION");

        public static object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText)
        {
            return Execute(connectionString, cmdType, cmdText, cmd => cmd.ExecuteScalar());
        }

        public static int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText)
        {
            return (int)Execute(connectionString, cmdType, cmdText, cmd => cmd.ExecuteNonQuery());
        }

        private static object Execute(string connectionString, CommandType cmdType, string cmdText, Func<OracleCommand, object> run)
        {
            using (OracleConnection connection = new OracleConnection(connectionString))
            {
                connection.Open();
                return run(new OracleCommand(cmdText, connection) { CommandType = cmdType });
            }
        }
    }
}
