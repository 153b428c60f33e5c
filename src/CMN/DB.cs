/*
 * Thin static wrappers pass connections, commands and transactions on to SqlMacros and Sql, plus a
 * helper that adds a named parameter; DBItem gives a row class a default table name and member
 * reading.
 */
using System.Data;

namespace CMN
{
    public class DB
    {
        public static IDbTransaction BeginTransaction(IDbConnection conn)
        {
            return conn.BeginTransaction();
        }

        public static IDbCommand QueryCommand(string query, IDbConnection conn, IDbTransaction tran)
        {
            return SqlMacros.QueryCommand(query, conn, tran);
        }

        public static IDbCommand Select(string query, IDbConnection conn)
        {
            return SqlMacros.QueryCommand(query, conn);
        }

        // queries name the parameter '@name'
        public static void AddParam(IDbCommand cmd, string name, object value)
        {
            // The '@' is added here, so callers pass the bare name, e.g. AddParam(cmd, "uid", uid)
            // fills @uid in the query.
            IDbDataParameter p = cmd.CreateParameter();
            p.ParameterName = "@" + name;
            p.Value = value;
            cmd.Parameters.Add(p);
        }

        public static bool ExecuteOnRow(IDbCommand cmd, ref string err)
        {
            return Sql.ExecuteOnRow(cmd, ref err);
        }
    }

    // a row of the table DBTable (by default the class's name)
    public class DBItem<T> : Sql.IdObject<T> where T : DBItem<T>, new()
    {
        /// <summary>
        /// Each closed generic type gets its own copy, holding the lowercased class name, e.g. a T
        /// named Client gives "client".
        /// </summary>
        public static string DBTable = typeof(T).Name.ToLower();

        public override bool Read(IDataReader r)
        {
            return ReadAllMembers(r);
        }

        public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
        {
            return true;
        }
    }
}
