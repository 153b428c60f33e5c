/*
 * Connects to the local MariaDB, and rebuilds the childcare_test database from db/schema.sql,
 * found by walking up from the current directory. Tests run one at a time, because Reset drops the
 * database they all share.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChildCare.Tests
{
    // a fresh database childcare_test made from db/schema.sql, on the MariaDB that scripts/setup.sh starts
    public static class TestDb
    {
        static TestDb()
        {
            CMN.DBUtils.Server = "localhost";
            CMN.DBUtils.UserId = "childcare";
            CMN.DBUtils.Password = "childcare";
        }

        public static void Reset()
        {
            string dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "db", "schema.sql"))) dir = Path.GetDirectoryName(dir);
            // The database is dropped and rebuilt from the schema text in one batch, then made the
            // default.
            Exec("drop database if exists childcare_test; create database childcare_test; use childcare_test;\n" + File.ReadAllText(Path.Combine(dir, "db", "schema.sql")));
            CMN.DBUtils.DataBase = "childcare_test";
        }

        public static void Exec(string sql)
        {
            SqlMacros.QueryCommand(sql, CMN.Adapt.Open).ExecuteNonQuery();
        }
    }
}
