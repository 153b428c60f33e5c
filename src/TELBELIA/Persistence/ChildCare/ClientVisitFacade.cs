/*
 * Reads and writes the visits table, and keeps loaded visits at hand by client and day.
 * ClientVisitFacade loads visits for a date range, for one client up to a date, or as counts per
 * weekday. It writes visits back either whole (Save, Delete) or one column at a time
 * (UpdateMealsValue, UpdateAfterSchool), and each write also changes the in-memory ClientVisit so
 * it matches the row. Writes run on the caller's connection and transaction. ClientVisitStorage
 * takes a loaded list and answers lookups by client and date, holding at most one visit per client
 * per calendar day.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TELBELIA.DomainModel.ChildCare;

namespace TELBELIA.Persistence.ChildCare
{
    public class ClientVisitFacade : DBMapper.BaseFacadeWC<ClientVisit>
    {
        public static readonly ClientVisitFacade Instance = new ClientVisitFacade();

        /// <summary>
        /// Shared row reader for both Load methods. A null meals column becomes "", and a null
        /// afterschool or status becomes false or 0, so those fields come back without nulls.
        /// </summary>
        static List<ClientVisit> Read(IDbCommand cmd)
        {
            var result = new List<ClientVisit>();
            using (IDataReader r = cmd.ExecuteReader())
                while (r.Read())
                    result.Add(new ClientVisit
                    {
                        Id = Convert.ToUInt32(r["id"]),
                        ClientId = Convert.ToUInt32(r["client"]),
                        Date = Convert.ToDateTime(r["date"]),
                        Meals = r["meals"] == DBNull.Value ? "" : r["meals"].ToString(),
                        Afterschool = r["afterschool"] != DBNull.Value && Convert.ToUInt32(r["afterschool"]) == 1,
                        Status = r["status"] == DBNull.Value ? 0 : Convert.ToUInt32(r["status"])
                    });
            return result;
        }

        /// <summary>
        /// Both bounds are whole days and both are inclusive (between). From Monday 15:00 to Friday
        /// 09:00 becomes Monday through Friday, which matches rows because Save stores only the
        /// calendar day.
        /// </summary>
        public List<ClientVisit> Load(IDbConnection conn, DateTime from, DateTime to)
        {
            IDbCommand cmd = CMN.DB.Select("select * from visits where date between @dfrom and @dto", conn);
            CMN.DB.AddParam(cmd, "dfrom", from.Date);
            CMN.DB.AddParam(cmd, "dto", to.Date);
            return Read(cmd);
        }

        // the client's visits up to the date
        public List<ClientVisit> LoadById(IDbConnection conn, uint client, DateTime to)
        {
            IDbCommand cmd = CMN.DB.Select("select * from visits where client = @client and date <= @dto", conn);
            CMN.DB.AddParam(cmd, "client", client);
            CMN.DB.AddParam(cmd, "dto", to.Date);
            return Read(cmd);
        }

        // visits of each client on each weekday, index 0 = Monday
        public Dictionary<uint, int[]> LoadWeekdayStatistic(IDbConnection conn, DateTime from, DateTime to)
        {
            var result = new Dictionary<uint, int[]>();
            // Counts are grouped per client and per weekday() value, and that value is used
            // directly as the index into the seven-slot array.
            IDbCommand cmd = CMN.DB.Select("select client, weekday(date) wd, count(*) n from visits where date between @dfrom and @dto group by client, weekday(date)", conn);
            CMN.DB.AddParam(cmd, "dfrom", from.Date);
            CMN.DB.AddParam(cmd, "dto", to.Date);
            using (IDataReader r = cmd.ExecuteReader())
                while (r.Read())
                {
                    uint client = Convert.ToUInt32(r["client"]);
                    if (!result.ContainsKey(client)) result[client] = new int[7];
                    // A day without visits keeps 0, and a client without visits in the range is
                    // absent from the dictionary. For example, rows (7, 0, 4) and (7, 2, 3) give
                    // result[7] = {4, 0, 3, 0, 0, 0, 0}.
                    result[client][Convert.ToInt32(r["wd"])] = Convert.ToInt32(r["n"]);
                }
            return result;
        }

        /// <summary>
        /// True only when character n of Meals is '1'. A null or too short string reads as no meal,
        /// so a large n does not throw, but a negative n does.
        /// </summary>
        public bool Meals(int n, ClientVisit v)
        {
            return v.Meals != null && v.Meals.Length > n && v.Meals[n] == '1';
        }

        public void UpdateMealsValue(int n, bool on, IDbConnection conn, IDbTransaction tran, ClientVisit v)
        {
            // Pads to at least five slots with '0' so a short or empty value can still be set. For
            // example, "11" with n = 3 and on = true becomes "11010". An n at or past the padded
            // length throws on the array index.
            char[] meals = (v.Meals ?? "").PadRight(5, '0').ToCharArray();
            meals[n] = on ? '1' : '0';
            // The row is written before the object changes, so if Update throws, the in-memory
            // visit keeps its old value.
            Update(conn, tran, v.Id, "meals", new string(meals));
            v.Meals = new string(meals);
        }

        public void UpdateAfterSchool(bool on, IDbConnection conn, IDbTransaction tran, ClientVisit v)
        {
            // Stored as 1 or 0, matching how Read turns the column back into a bool.
            Update(conn, tran, v.Id, "afterschool", on ? 1 : 0);
            v.Afterschool = on;
        }

        static void Update(IDbConnection conn, IDbTransaction tran, uint id, string field, object value)
        {
            // Updates one column of one row by id. The single-field setters use it so that
            // toggling a meal does not rewrite the rest of the visit.
            IDbCommand cmd = CMN.DB.QueryCommand("update visits set " + field + " = @value where id = @id", conn, tran);
            CMN.DB.AddParam(cmd, "value", value);
            CMN.DB.AddParam(cmd, "id", id);
            cmd.ExecuteNonQuery();
        }

        public override void Save(IDbConnection conn, IDbTransaction tran, ClientVisit v)
        {
            // Id 0 marks a new visit. The insert returns the new key through last_insert_id(), and
            // the update selects @id back. Either way ExecuteScalar yields the row's id, so v.Id
            // is set afterwards.
            IDbCommand cmd = CMN.DB.QueryCommand(v.Id == 0
                ? "insert into visits(client, date, meals, afterschool, status) values(@client, @date, @meals, @afterschool, @status); select last_insert_id()"
                : "update visits set client = @client, date = @date, meals = @meals, afterschool = @afterschool, status = @status where id = @id; select @id", conn, tran);
            CMN.DB.AddParam(cmd, "id", v.Id);
            CMN.DB.AddParam(cmd, "client", v.ClientId);
            // Only the calendar day is stored, which keeps Load's between range and
            // ClientVisitStorage's day keys in step.
            CMN.DB.AddParam(cmd, "date", v.Date.Date);
            CMN.DB.AddParam(cmd, "meals", v.Meals);
            CMN.DB.AddParam(cmd, "afterschool", v.Afterschool ? 1 : 0);
            CMN.DB.AddParam(cmd, "status", v.Status);
            v.Id = Convert.ToUInt32(cmd.ExecuteScalar());
        }

        public override void Delete(IDbConnection conn, IDbTransaction tran, ClientVisit v)
        {
            IDbCommand cmd = CMN.DB.QueryCommand("delete from visits where id = @id", conn, tran);
            CMN.DB.AddParam(cmd, "id", v.Id);
            cmd.ExecuteNonQuery();
        }
    }

    // the visits of a period, by client and date
    public class ClientVisitStorage
    {
        /// <summary>
        /// Maps client id to calendar day (time dropped) to visit. A later Add for the same client
        /// and day replaces the earlier visit.
        /// </summary>
        private Dictionary<uint, Dictionary<DateTime, ClientVisit>> visits_ = new Dictionary<uint, Dictionary<DateTime, ClientVisit>>();

        public ClientVisitStorage()
        {
        }

        public ClientVisitStorage(List<ClientVisit> visits)
        {
            foreach (ClientVisit v in visits) Add(v);
        }

        public bool HasClient(uint client)
        {
            return visits_.ContainsKey(client);
        }

        /// <summary>
        /// Returns a copy of the keys, so the storage may change while the caller iterates. The
        /// dates come in no promised order.
        /// </summary>
        public List<DateTime> Dates(uint client)
        {
            return HasClient(client) ? new List<DateTime>(visits_[client].Keys) : new List<DateTime>();
        }

        /// <summary>
        /// Returns null when the client or the day has no visit. The time of date is ignored, so
        /// 14:30 on a day finds that day's visit.
        /// </summary>
        public ClientVisit Get(uint client, DateTime date)
        {
            ClientVisit v = null;
            if (HasClient(client)) visits_[client].TryGetValue(date.Date, out v);
            return v;
        }

        public void Add(ClientVisit v)
        {
            if (!HasClient(v.ClientId)) visits_[v.ClientId] = new Dictionary<DateTime, ClientVisit>();
            visits_[v.ClientId][v.Date.Date] = v;
        }

        /// <summary>
        /// Removes by the visit's client and day, not by object identity, so it drops whatever
        /// visit is stored for that slot.
        /// </summary>
        public void Remove(ClientVisit v)
        {
            if (HasClient(v.ClientId)) visits_[v.ClientId].Remove(v.Date.Date);
        }
    }
}
