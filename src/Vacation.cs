/*
 * Database item types for vacation rows and per-day staff ratio rows, with typed properties read
 * from their stored members. RatioOld also upserts one staff count at a time and loads a range of
 * rows into Daily, a lookup keyed by date and then by group.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CMN;

// keeps vacation related data
public class VacationOld : DBItem<VacationOld>
{
    public int ClientId { get { return getInt("client"); } }
    public DTime Date { get { return getDate("date"); } }

    private static void init()
    {
        DBTable = "settings";
    }
}

public class RatioOld : DBItem<RatioOld>
{
    // field is 'staff10' or 'staff12'
    static bool SetStaff(DateTime dt, UInt32 group, int value, IDbConnection conn, string field, ref string err)
    {
        // The column name is formatted into the SQL text, so callers must pass only the fixed
        // names used by SetStaff10 and SetStaff12. The date and group values are bound as
        // parameters. The statement inserts a new row or, when the key already exists, updates
        // only that one column.
        string query = String.Format("insert into ratio(date,{0},gr) values(@date,@value,@gr) on duplicate key update {0}=@value", field);
        IDbTransaction tran = CMN.DB.BeginTransaction(conn);
        IDbCommand cmd = CMN.DB.QueryCommand(query, conn, tran);
        CMN.DB.AddParam(cmd, "date", dt);
        CMN.DB.AddParam(cmd, "gr", group);
        CMN.DB.AddParam(cmd, "value", value);
        bool rw = CMN.DB.ExecuteOnRow(cmd, ref err);
        // Commits only when at least one row was affected, and rolls back otherwise.
        if (rw) { tran.Commit(); return rw; }
        tran.Rollback();
        return rw;
    }

    // inserts or updates 'staff10'
    public static bool SetStaff10(DateTime dt, UInt32 group, int value, IDbConnection conn, ref string err)
    {
        return SetStaff(dt, group, value, conn, "staff10", ref err);
    }

    // inserts or updates 'staff12'
    public static bool SetStaff12(DateTime dt, UInt32 group, int value, IDbConnection conn, ref string err)
    {
        return SetStaff(dt, group, value, conn, "staff12", ref err);
    }

    public class Daily : Dictionary<DateTime /* date */, Dictionary<UInt32 /* group */, RatioOld>>
    {
        public void Add(RatioOld r)
        {
            // A second ratio for the same date and group replaces the first.
            if (!ContainsKey(r.Date))
                this[r.Date] = new Dictionary<uint, RatioOld>();
            this[r.Date][r.GroupId] = r;
        }

        public RatioOld Get(DateTime date, UInt32 group)
        {
            // A missing date or group gives null, which the report shows as an empty staff cell.
            if (!ContainsKey(date) || !this[date].ContainsKey(group)) return null;
            return this[date][group];
        }
    }

    public int Staff10 { get { return getInt("staff10"); } }
    public int Staff12 { get { return getInt("staff12"); } }
    public UInt32 GroupId { get { return getUInt("gr"); } }
    /// <summary>
    /// The time part is dropped, so keys match the midnight dates that the report steps through day
    /// by day.
    /// </summary>
    public DateTime Date { get { return getDate("date").Date; } } 


    public static bool Load(IDbConnection conn, DateTime from, DateTime to, Daily result)
    {
        // BETWEEN includes both end dates.
        IDbCommand cmd = CMN.DB.Select("select * from ratio where date between @dfrom and @dto", conn);
        CMN.DB.AddParam(cmd, "dfrom", from);
        CMN.DB.AddParam(cmd, "dto", to);
        List_t l = new List_t();
        bool rw = LoadList(cmd, l);
        // Loaded rows are added to result without clearing it. Nothing is added when loading
        // fails.
        if (rw)
            foreach (RatioOld r in l)
                result.Add(r);
        return rw;
    }

}
