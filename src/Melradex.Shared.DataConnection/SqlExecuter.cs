using System;
using System.Data;
using MySqlConnector;

namespace Melradex.Shared.DataConnection
{
    public enum DatabaseType
    {
        MSSQL,
        MySql,
        Oracle,
        AdaptiveServerAnywhere,
        Postgres
    }

    /// <summary>
    /// The database the session is connected to.
    /// </summary>
    public class ConnectionInfo
    {
        public DatabaseType DBMS = DatabaseType.MySql;
    }

    /// <summary>
    /// Runs the SQL of the rule repository and the data dictionary on the session's one connection.
    /// Arguments are bound in order to the parameters @p0, @p1, ...
    /// </summary>
    public class SqlExecuter
    {
        private static readonly SqlExecuter m_Instance = new SqlExecuter();
        private readonly ConnectionInfo m_ConnectionInfo = new ConnectionInfo();
        private MySqlConnection m_Connection;

        public static SqlExecuter Instance
        {
            get { return m_Instance; }
        }

        public ConnectionInfo ConnectionInfo
        {
            get { return m_ConnectionInfo; }
        }

        /// <summary>
        /// Opens the connection given by the connection string; throws when the server refuses it.
        /// </summary>
        public void Connect(string sConnString)
        {
            MySqlConnection objConnection = new MySqlConnection(sConnString);
            objConnection.Open();
            if (m_Connection != null)
            {
                m_Connection.Dispose();
            }
            m_Connection = objConnection;
        }

        public DataTable Query(string sSql, params object[] args)
        {
            DataTable dtResult = new DataTable();
            using (MySqlCommand objCommand = CreateCommand(sSql, args))
            using (MySqlDataAdapter objAdapter = new MySqlDataAdapter(objCommand))
            {
                objAdapter.Fill(dtResult);
            }
            return dtResult;
        }

        /// <returns>the number of rows the statement matched</returns>
        public int InsertOrUpdate(string sSql, params object[] args)
        {
            using (MySqlCommand objCommand = CreateCommand(sSql, args))
            {
                return objCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Takes the next id from the counter table; ids of user rules start above the system rule range.
        /// </summary>
        public long GetNextID(ref string sErr)
        {
            try
            {
                InsertOrUpdate("update id_counter set last_id = last_insert_id(last_id + 1)");
                return Convert.ToInt64(Query("select last_insert_id()").Rows[0][0]);
            }
            catch (Exception Err)
            {
                sErr = Err.Message;
                return -1;
            }
        }

        private MySqlCommand CreateCommand(string sSql, object[] args)
        {
            if (m_Connection == null)
            {
                throw new InvalidOperationException("No database connection is open.");
            }
            MySqlCommand objCommand = new MySqlCommand(sSql, m_Connection);
            for (int i = 0; i < args.Length; i++)
            {
                objCommand.Parameters.AddWithValue("@p" + i, args[i]);
            }
            return objCommand;
        }
    }
}
