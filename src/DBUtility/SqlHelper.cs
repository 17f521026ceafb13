/*
 * Each call opens, uses and disposes its own connection, with the connection string, command type,
 * text and optional parameters all coming from the caller, usually with SqlConnString.
 * PrepareCommand builds and opens the command before the public method runs it. No state but that
 * read-only string is shared, and no transaction spans two calls.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility
{
    /// <summary>
    /// Runs one command on its own connection through System.Data.SqlClient; the connection
    /// string is App.config's "SqlConnString".
    /// </summary>
    public abstract class SqlHelper
    {
        /// <summary>
        /// Read once, when SqlHelper is first used. If App.config lacks the entry, the indexer
        /// returns null, the type initializer throws, and every later call fails.
        /// </summary>
        public static readonly string SqlConnString = ConfigurationManager.ConnectionStrings["SqlConnString"].ConnectionString;

        public static DataTable GetDataDateTable(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand cmd = PrepareCommand(conn, cmdType, cmdText, commandParameters))
            using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
            {
                DataTable dt = new DataTable();
                adapter.Fill(dt);
                return dt;
            }
        }

        public static int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand cmd = PrepareCommand(conn, cmdType, cmdText, commandParameters))
            {
                // Gives the rows affected as the server counts them, or -1 for statements that
                // report none.
                return cmd.ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand cmd = PrepareCommand(conn, cmdType, cmdText, commandParameters))
            {
                // Gives null if the query returns no rows, and DBNull.Value if the first cell is
                // NULL.
                return cmd.ExecuteScalar();
            }
        }

        private static SqlCommand PrepareCommand(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] commandParameters)
        {
            SqlCommand cmd = new SqlCommand(cmdText, conn);
            cmd.CommandType = cmdType;
            if (commandParameters != null)
            {
                cmd.Parameters.AddRange(commandParameters);
            }
            conn.Open();
            return cmd;
        }
    }
}
