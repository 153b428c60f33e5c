/*
 * Keeps one MySqlConnection for the whole program, built from the DBUtils settings on the first
 * read of Open and reopened on any later read that finds it not open, so every caller of Open
 * shares the same connection object.
 */
using System.Data;
using MySqlConnector;

namespace CMN
{
    // the program's one shared connection to the database of DBUtils
    public class Adapt
    {
        private static MySqlConnection conn_;

        public static IDbConnection Open
        {
            get
            {
                if (conn_ == null)
                {
                    var csb = new MySqlConnectionStringBuilder
                    {
                        Server = DBUtils.Server,
                        UserID = DBUtils.UserId,
                        Password = DBUtils.Password,
                        Database = DBUtils.DataBase,
                        IgnoreCommandTransaction = true
                    };
                    conn_ = new MySqlConnection(csb.ConnectionString);
                }
                // A connection in any state other than Open is closed first, so that Open can be
                // called on it again; the caller always gets it open.
                if (conn_.State != ConnectionState.Open)
                {
                    conn_.Close();
                    conn_.Open();
                }
                return conn_;
            }
        }
    }
}
