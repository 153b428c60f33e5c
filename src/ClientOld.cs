/*
 * Holds one client row together with its enrollment operations, pay plans, group memberships and
 * hold periods, and answers date-based questions from them. Member names map to database columns
 * through a static dictionary built by the static constructor; Read uses it to fill fields, and
 * UpdateMember uses it through FieldName to build updates. Related data is loaded either per
 * client through InitMembers or in bulk through ClientMemberInitializer, which reads each related
 * table once and splits the rows by client id. Activity, enrollment and eligibility are found by
 * replaying operations in date order, so IsActive and the Filter methods give meaningful answers
 * only after operations have been loaded.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using static Sql;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.DomainModel.ChildCare;

using CMN;


public class ClientOld : IdObject<ClientOld>
{
    /// <summary>
    /// One hold period of a client, read from the client, date and dateto columns of the table
    /// named by DBTable.
    /// </summary>
    public class HoldInfo : CMN.DBItem<HoldInfo>
    {
        public uint ClientId
        {
            get
            {
                return getUInt("client");
            }
        }

        public DTime Date
        {
            get
            {
                return getDate("date");
            }
        }

        public DTime DateTo
        {
            get
            {
                return getDate("dateto");
            }
        }

        /// <summary>
        /// The client id is written straight into the query text, and matching rows are loaded into
        /// result.
        /// </summary>
        public static bool Load(System.Data.IDbConnection conn, CMN.DBItem<ClientOld.HoldInfo>.List_t result, uint client)
        {
            var cmd = CMN.DB.QueryCommand("select * from " + CMN.DBItem<ClientOld.HoldInfo>.DBTable + " where client=" + client.ToString(), conn, null);
            return CMN.DBItem<ClientOld.HoldInfo>.LoadList(cmd, result);
        }

        /// <summary>
        /// Reads every hold row for all clients in one query, so the bulk initializer can split
        /// them by client instead of querying once per client.
        /// </summary>
        public static bool Load(System.Data.IDbConnection conn, CMN.DBItem<ClientOld.HoldInfo>.List_t result)
        {
            var cmd = CMN.DB.QueryCommand("select * from " + CMN.DBItem<ClientOld.HoldInfo>.DBTable, conn, null);
            return CMN.DBItem<ClientOld.HoldInfo>.LoadList(cmd, result);
        }
    }

    public bool OnHold(DateTime dt)
    {
        return HoldInfoOnDate(dt) != null;
    }

    /// <summary>
    /// Returns the first hold in list order whose range contains dt. Whether the bounds count as
    /// inside depends on DTime.IsBetween. The result is null when nothing matches or when holds
    /// were never loaded.
    /// </summary>
    public HoldInfo HoldInfoOnDate(DateTime dt)
    {
        foreach (HoldInfo hi in onhold_)
        {
            if (DTime.IsBetween(dt, hi.Date, hi.DateTo))
                return hi;
        }
        return null;
    }

    /// <summary>
    /// One dated membership of a client in a group, with the group id taken from the gr column.
    /// </summary>
    public class InGroupInfo : CMN.DBItem<InGroupInfo>
    {
        public uint ClientId
        {
            get
            {
                return getUInt("client");
            }
        }

        public DTime Date
        {
            get
            {
                return getDate("date");
            }
        }

        public DTime DateTo
        {
            get
            {
                return getDate("dateto");
            }
        }

        public uint Group
        {
            get
            {
                return getUInt("gr");
            }
        }

        public static bool Load(System.Data.IDbConnection conn, CMN.DBItem<ClientOld.InGroupInfo>.List_t result, uint client)
        {
            var cmd = CMN.DB.QueryCommand("select * from " + CMN.DBItem<ClientOld.InGroupInfo>.DBTable + " where client=" + client.ToString(), conn, null);
            return CMN.DBItem<ClientOld.InGroupInfo>.LoadList(cmd, result);
        }

        public static bool Load(System.Data.IDbConnection conn, CMN.DBItem<ClientOld.InGroupInfo>.List_t result)
        {
            var cmd = CMN.DB.QueryCommand("select * from " + CMN.DBItem<ClientOld.InGroupInfo>.DBTable, conn, null);
            return CMN.DBItem<ClientOld.InGroupInfo>.LoadList(cmd, result);
        }
    }

    /// <summary>
    /// Both lists stay empty until InitMembers or ClientMemberInitializer fills them, so InGroup
    /// and OnHold answer false before loading.
    /// </summary>
    private CMN.DBItem<InGroupInfo>.List_t ingroup_ = new CMN.DBItem<InGroupInfo>.List_t();
    private CMN.DBItem<HoldInfo>.List_t onhold_ = new CMN.DBItem<HoldInfo>.List_t();

    public bool InGroup(uint group, DateTime dt)
    {
        foreach (InGroupInfo igi in ingroup_)
            if (igi.Group == group && DTime.IsBetween(dt, igi.Date, igi.DateTo))
                return true;
        return false;
    }

    /// <summary>
    /// Matches when the membership period overlaps the from–to range at any point, not only when it
    /// covers a single day.
    /// </summary>
    public bool InGroup(uint group, DateTime from, DateTime to)
    {
        foreach (InGroupInfo igi in ingroup_)
            if (igi.Group == group && DTime.HasIntersection( from,to, igi.Date, igi.DateTo))
                return true;
        return false;
    }

    public bool InGroup(uint group)
    {
        // Uses today's date with the time stripped.
        return InGroup(group, DateTime.Now.Date);
    }

    /// <summary>
    /// Checks every group that GroupFacade knows against today's date, so the order of the result
    /// follows GroupFacade.Groups.
    /// </summary>
    public List<uint> GroupsOfClient
    {
        get
        {
            List<uint> result = new List<uint>();
            foreach (TELBELIA.DomainModel.ChildCare.Group gr in TELBELIA.Persistence.ChildCare.GroupFacade.Groups)
            {
                if (InGroup(gr.Id))
                    result.Add(gr.Id);
            }
            return result;
        }
    }

    public CMN.DBItem<ClientOld.HoldInfo>.List_t OnHoldList
    {
        get { return onhold_; }
    }

    public CMN.DBItem<ClientOld.InGroupInfo>.List_t InGroupList
    {
        get { return ingroup_; }
    }

    static ClientOld()
    {
        // Must run before any instance reads or updates, because Read and FieldName depend on
        // memberFields.
        InitFieldNames();
    }

    /// <summary>
    /// Plans are keyed by their start date, as the bulk initializer shows. LoadPlans and
    /// InitMembers replace this object instead of refilling it.
    /// </summary>
    private PayPlanOld.DateDict_t plans_ = new PayPlanOld.DateDict_t();
    private BaseObject<OperationOld>.List_t operations_ = new BaseObject<OperationOld>.List_t();
    /// <summary>
    /// When this is true, ClientMemberInitializer.Initializer returns null, so LoadAllClients
    /// passes no bulk initializer.
    /// </summary>
    public static bool SlowLoading = false;

    public PayPlanOld.DateDict_t Plans { get { return plans_; } }
    public BaseObject<OperationOld>.List_t Operations { get { return operations_; } }

    /// <summary>
    /// Builds a new dictionary on every access, grouping operations by their exact Date value.
    /// Callers sort the keys themselves to walk the operations in chronological order.
    /// </summary>
    public Dictionary<DateTime, BaseObject<OperationOld>.List_t> OperDict
    {
        get
        {
            Dictionary<DateTime, BaseObject<OperationOld>.List_t> result =
                new Dictionary<DateTime, BaseObject<OperationOld>.List_t>();
            foreach (OperationOld oper in operations_)
            {
                if (!result.ContainsKey(oper.Date))
                    result.Add(oper.Date, new BaseObject<OperationOld>.List_t());
                result[oper.Date].Add(oper);
            }
            return result;
        }
    }

    public string SSNReport
    {
        get
        {
            string ssn = getString("SSN");
            // Only a nine-character value is formatted as 3-2-4, for example "123456789" becomes
            // "123-45-6789". Null and other lengths are returned unchanged.
            if (ssn != null && ssn.Length == 9)
                ssn = ssn.Substring(0, 3) + "-" + ssn.Substring(3, 2) + "-" + ssn.Substring(5);
            return ssn;
        }
    }

    public string FullName { get { return string.Format("{0}, {1}", LastName, FirstName); } }

    /// <summary>
    /// Writes one member to this client's row, then mirrors the value in memory only when
    /// ExecuteOnRow reports success. A member missing from memberFields gives an empty column name.
    /// </summary>
    public bool UpdateMember(IDbConnection conn, IDbTransaction tran, string member, object newValue, ref string err)
    {
        // "Schedule.N" edits the single character at index N of the seven-character schedule. For
        // example, with "1000000", member "Schedule.2" and value 1, the result is "10" + "1" +
        // "0000" = "1010000". N must be 0 to 6, and newValue must be a boxed int because of the
        // cast.
        if (member.StartsWith("Schedule."))
        {
            int day = Convert.ToInt32(member.Substring(9, 1));
            string schedule = getString("schedule").Replace(" ", "0");
            // A schedule shorter than seven characters is thrown away and replaced by all zeros
            // before the day is set.
            if (schedule.Length < 7) schedule = "0000000";
            schedule = schedule.Substring(0, day) + (((int)newValue == 1) ? "1" : "0") + schedule.Substring(day + 1);
            newValue = schedule;
            // The whole rebuilt string is then written to the schedule column.
            member = "schedule";
        }
        string query = string.Format("update clients set {0} = {1} where id = {2}", FieldName(member), SqlMacros.SqlValue(newValue), id_);
        if (Sql.ExecuteOnRow(SqlMacros.QueryCommand(query, conn, tran), ref err))
        {
            set(member, newValue);
            return true;
        }
        return false;
    }

    static string SqlText(string s)
    {
        // Doubles backslashes and single quotes so a name stays inside its quoted literal, for
        // example O'Neil becomes O''Neil. Null becomes an empty string.
        return (s ?? "").Replace("\\", "\\\\").Replace("'", "''");
    }

    /// <summary>
    /// Inserts a row only when id_ is 0, storing just the first and last name, and takes the new id
    /// from LAST_INSERT_ID. An exception puts its message in front of err and leads to false.
    /// </summary>
    public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        if (id_ <= 0)
        {
            try
            {
                string query = "insert into clients(firstname,lastname) values('{0}','{1}');SELECT LAST_INSERT_ID();";
                long newClientId = 0;
                if (Sql.InsertRow(SqlMacros.QueryCommand(string.Format(query, SqlText(FirstName), SqlText(LastName)), conn, tran), ref newClientId, ref err))
                {                    
                    id_ = (uint)newClientId;
                    return true;
                }
            }
            catch (Exception ex)
            {
                err = "Error: " + ex.Message + "\n" + err;
            }
        }

        return false;
    }

    public bool IsActive(DateTime dt1, DateTime dt2)
    {
        // Walks day by day from dt1 to dt2 inclusive and stops at the first active day. The time
        // of day in dt1 is kept while stepping, and dt1 later than dt2 gives false.
        for (DateTime dt = dt1; dt <= dt2; dt = dt.AddDays(1))
            if (IsActive(dt))
                return true;
        return false;
    }

    public bool IsActive(DateTime dt)
    {
        DTime[] dates = EnrollDates(dt);
        // The client is active when an enrollment on or before dt exists and there is either no
        // later discharge or a discharge dated after dt. For example, with enrollment on the 5th
        // and discharge on the 10th, the 9th is active and the 10th is not.
        return dates[0] != null && (dates[1] == null || dates[1].Date > dt);
    }

    #region Members access

    /// <summary>
    /// Maps member names used by callers to column names. FieldName returns "" for unknown names.
    /// </summary>
    private static Dictionary<string, string> memberFields;
    private static void InitFieldNames()
    {
        memberFields = new Dictionary<string, string>();
        memberFields.Add("FirstName", "firstName");
        memberFields.Add("LastName", "lastName");
        memberFields.Add("MidName", "midName");
        memberFields.Add("DBirth", "d_birth");
        memberFields.Add("Address", "address");
        memberFields.Add("City", "city");
        memberFields.Add("Room", "room");
        memberFields.Add("State", "state");
        memberFields.Add("MotherPhoneC", "MotherPhoneC");
        memberFields.Add("FatherPhoneC", "FatherPhoneC");
        memberFields.Add("MotherPhoneExtC", "MotherPhoneExtC");
        memberFields.Add("FatherPhoneExtC", "FatherPhoneExtC");
        memberFields.Add("Zip", "zip");
        memberFields.Add("County", "county");
        memberFields.Add("Sex", "sex");
        memberFields.Add("Race", "race");
        memberFields.Add("SSN", "ssn");
        memberFields.Add("Medicaid", "medicaid");
        memberFields.Add("Medicare", "medicare");
        memberFields.Add("MedicaidA", "medicaidA");
        memberFields.Add("MedicaidB", "medicaidB");
        memberFields.Add("MedicaidD", "medicaidD");
        memberFields.Add("PrivateInsurance", "privInsurance");
        memberFields.Add("Indigent", "indigent");
        memberFields.Add("PrivatePay", "privpay");
        memberFields.Add("FatherEmail", "FatherEmail");
        memberFields.Add("MotherEmail", "MotherEmail");
        memberFields.Add("EmEmail1", "EmEmail1");
        memberFields.Add("EmEmail2", "EmEmail2");
        memberFields.Add("EmName1", "emname1");
        memberFields.Add("EmPhone1H", "emphone1h");
        memberFields.Add("EmPhone1W", "emphone1w");
        memberFields.Add("EmPhoneExt1H", "emphoneext1h");
        memberFields.Add("EmPhoneExt1W", "emphoneext1w");
        memberFields.Add("EmRel1", "emrel1");
        memberFields.Add("EmName2", "emname2");
        memberFields.Add("EmPhone2H", "emphone2h");
        memberFields.Add("EmPhone2W", "emphone2w");
        memberFields.Add("EmPhoneExt2H", "emphoneext2h");
        memberFields.Add("EmPhoneExt2W", "emphoneext2w");
        memberFields.Add("EmRel2", "emrel2");
        memberFields.Add("FatherName", "FatherName");
        memberFields.Add("FatherPhoneH", "FatherPhoneH");
        memberFields.Add("FatherPhoneW", "FatherPhoneW");
        memberFields.Add("FatherPhoneExtH", "FatherPhoneExtH");
        memberFields.Add("FatherPhoneExtW", "FatherPhoneExtW");

        memberFields.Add("MotherName", "MotherName");
        memberFields.Add("MotherPhoneH", "MotherPhoneH");
        memberFields.Add("MotherPhoneW", "MotherPhoneW");
        memberFields.Add("MotherPhoneExtH", "MotherPhoneExtH");
        memberFields.Add("MotherPhoneExtW", "MotherPhoneExtW");
        memberFields.Add("allergies", "allergies");
        memberFields.Add("r_address", "r_address");
        memberFields.Add("r_city", "r_city");
        memberFields.Add("r_room", "r_room");
        memberFields.Add("r_state", "r_state");
        memberFields.Add("r_zip", "r_zip");
        memberFields.Add("r_county", "r_county");
        memberFields.Add("schedule", "schedule");
        memberFields.Add("immdate", "immdate");
        memberFields.Add("agreementdate", "agreementdate");
        memberFields.Add("livingType", "livingType");
        memberFields.Add("livingOther", "livingOther");
        memberFields.Add("code", "code");
        memberFields.Add("msg", "msg");
        memberFields.Add("note", "note");
        memberFields.Add("hospital", "hospital");
        memberFields.Add("pcp", "pcp");
        memberFields.Add("pcp_phone", "pcp_phone");

        memberFields.Add("caps", "caps");
    }

    /// <summary>
    /// Clearing the flag stores null, not 0.
    /// </summary>
    public bool IsCaps { get { return getBool("caps"); } set { if (value) @set("caps", 1); else @set("caps", null); } }

    public string RaceName
    {
        get
        {
            // Looks up the race by the stored Race id and reads its name directly from the result.
            TELBELIA.DomainModel.ChildCare.Race race = TELBELIA.Persistence.ChildCare.RaceFacade.GetById(getUInt("Race"));
            return race.Name;
        }
    }

    public string RaceShortName
    {
        get
        {
            TELBELIA.DomainModel.ChildCare.Race race = TELBELIA.Persistence.ChildCare.RaceFacade.GetById(getUInt("Race"));
            return race.Abbreviation;
        }
    }

    public string AgeInfo
    {
        get
        {
            // Joins the two values from AgeMonths with a dot and then removes ".0". For example,
            // [3, 0] gives "3.0" and then "3", while [3, 5] stays "3.5".
            int[] ageInMonths = DTime.AgeMonths(DateTime.Now.Date, getDate("DBirth"));
            return string.Format("{0}.{1}", ageInMonths[0], ageInMonths[1]).Replace(".0", "");
        }
    }

    public string BirthdayInfo
    {
        get
        {
            return DTime.ToMMddyyyy(getDate("DBirth"), "/");
        }
    }

    /// <summary>
    /// Counts whole years and subtracts one when the birthday has not yet come round in dt's year.
    /// For example, a person born on 15 June and checked on 14 June ten years later gets 10 − 1 =
    /// 9. A missing birth date gives 0.
    /// </summary>
    public int AgeOnDate(DateTime dt)
    {
        DTime birthday = @get("DBirth") as DTime;
        if (birthday == null)
            return 0;
        int age = dt.Year - birthday.Date.Year;
        return dt.Date < birthday.Date.AddYears(age) ? age - 1 : age;
    }

    public override IMembers getIMember(string member, object val)
    {
        // No member objects are provided, so this always answers null.
        return null;
    }

    public static string FieldName(string memberName)
    {
        return memberFields.ContainsKey(memberName) ? memberFields[memberName] : "";
    }

    public string CountyName
    {
        get
        {
            TELBELIA.DomainModel.ChildCare.County county = TELBELIA.Persistence.ChildCare.CountyFacade.GetById(getUInt("County"));
            // A county id that is not found gives an empty string.
            if (county != null)
                return county.Name;
            return String.Empty;
        }
    }

    public string LivingArrangementText
    {
        get
        {
            uint livingType = getUInt("livingType");
            TELBELIA.DomainModel.ChildCare.LivingArrangement livingArrangement = TELBELIA.Persistence.ChildCare.LivingArrangementFacade.GetById(livingType);
            string result = (livingArrangement == null) ? String.Empty : livingArrangement.Name;
            // Only living type 4 with non-empty livingOther text gets that text appended in
            // brackets, for example a name "X" with "aunt" becomes "X[aunt]".
            if (livingType == 4 && getString("livingOther").Length > 0)
                result = string.Format("{0}[{1}]", result, getString("livingOther"));
            return result;
        }
    }

    public override bool Read(IDataReader r)
    {
        // Fills only the members listed in memberFields.
        return ReadMembers(r, memberFields);
    }

    public string CurrentPlanText
    {
        get
        {
            // Uses the plan that Plans.WeekPlan selects for today. When there is none, the text is
            // empty.
            PayPlanOld plan = Plans.WeekPlan(DateTime.Now.Date);
            return plan != null ? plan.FullText : "";
        }
    }

    public string CurrentGroupText
    {
        get
        {
            return TELBELIA.Persistence.ChildCare.GroupFacade.FindName(GroupsOfClient);
        }
    }

    public string CurrentHoldText
    {
        get
        {
            // Shows the hold period covering today, or an empty string when there is none.
            HoldInfo hi = HoldInfoOnDate(DateTime.Now.Date);
            return hi != null ? DTime.IntervalText(hi.Date, hi.DateTo) : "";
        }
    }

    public string CurrentPlanDate
    {
        get
        {
            PayPlanOld plan = Plans.WeekPlan(DateTime.Now.Date);
            return plan != null ? DTime.ToMMddyyyy(plan.Date, "/") : "";
        }
    }

    public DTime FirstPlanDate
    {
        get
        {
            // Sorts the plan dates and returns the earliest one, or null when no plans are loaded.
            List<DateTime> dates = new List<DateTime>(plans_.Keys);
            dates.Sort();
            if (dates.Count > 0)
                return new DTime(dates[0]);
            return null;
        }
    }

    /// <summary>
    /// Replays operations in ascending date order and returns [start, end]. An Enrolled operation
    /// on or before dt sets start and clears end; a Discharged operation on or before dt sets end.
    /// For example, enrolled on the 1st, discharged on the 5th, enrolled on the 8th, checked on the
    /// 10th gives [8th, null]. Operations on the same date are taken in list order.
    /// </summary>
    public DTime[] EnrollDates(DateTime dt)
    {
        DTime[] result = new DTime[2];
        Dictionary<DateTime, BaseObject<OperationOld>.List_t> odict = OperDict;
        List<DateTime> dates = new List<DateTime>(odict.Keys);
        dates.Sort();
        for (int i = 0; i < dates.Count; i++)
            foreach (OperationOld oper in odict[dates[i]])
            {
                if (oper.Date <= dt && oper.OperationType == OperationOld.Type.Enrolled)
                {
                    result[1] = null;
                    result[0] = new DTime(oper.Date);
                }
                if (oper.OperationType == OperationOld.Type.Discharged && oper.Date <= dt)
                {
                    result[1] = new DTime(oper.Date);
                }
            }
        return result;
    }

    /// <summary>
    /// Returns the type of the last F, R or P eligibility operation on or before dt, or None when
    /// there is none. On equal dates the later entry in the list wins.
    /// </summary>
    public OperationOld.Type Eligibility(DateTime dt)
    {
        OperationOld.Type result = OperationOld.Type.None;
        Dictionary<DateTime, BaseObject<OperationOld>.List_t> odict = OperDict;
        List<DateTime> dates = new List<DateTime>(odict.Keys);
        dates.Sort();
        for (int i = 0; i < dates.Count; i++)
            foreach (OperationOld oper in odict[dates[i]])
            {
                if (oper.Date <= dt && (oper.OperationType == OperationOld.Type.EligibilityF ||
                    oper.OperationType == OperationOld.Type.EligibilityR ||
                    oper.OperationType == OperationOld.Type.EligibilityP))
                    result = oper.OperationType;
            }
        return result;
    }

    /// <summary>
    /// Same replay as Eligibility, but returns the operation itself, or null.
    /// </summary>
    public OperationOld EligibilityOperation(DateTime dt)
    {
        OperationOld result = null;
        Dictionary<DateTime, BaseObject<OperationOld>.List_t> odict = OperDict;
        List<DateTime> dates = new List<DateTime>(odict.Keys);
        dates.Sort();
        for (int i = 0; i < dates.Count; i++)
            foreach (OperationOld oper in odict[dates[i]])
            {
                if (oper.Date <= dt && (oper.OperationType == OperationOld.Type.EligibilityF ||
                    oper.OperationType == OperationOld.Type.EligibilityR ||
                    oper.OperationType == OperationOld.Type.EligibilityP))
                    result = oper;
            }
        return result;
    }
    #endregion

    #region ChildMembers
    /// <summary>
    /// Replaces plans_ with a freshly loaded dictionary and reports true whatever was loaded.
    /// </summary>
    public bool LoadPlans()
    {
        plans_ = PayPlanOld.Load(this.Id);
        return true;
    }

    /// <summary>
    /// Operations go into a temporary list first. Groups and holds load only when the previous step
    /// succeeded. Plans and operations are copied in only when every step succeeded, so on failure
    /// plans_ and operations_ stay empty.
    /// </summary>
    public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
    {
        plans_.Clear(); operations_.Clear();
        BaseObject<OperationOld>.List_t ops_tmp = new BaseObject<OperationOld>.List_t();
        bool bRes = OperationOld.LoadList(this.Id, conn, tran, ops_tmp);
        bRes = bRes ? ClientOld.InGroupInfo.Load(conn, ingroup_, this.Id) : bRes;
        bRes = bRes ? ClientOld.HoldInfo.Load(conn, onhold_, this.Id) : bRes;
        if (bRes)
        {
            plans_ = PayPlanOld.Load(this.Id);
            foreach (OperationOld oper in ops_tmp)
                operations_.Add(oper);
        }
        return bRes;
    }
    public string FirstName { get { return getString("FirstName"); } set { @set("FirstName", value); } }
    public string LastName { get { return getString("LastName"); } set { @set("LastName", value); } }
    public string MidName { get { return getString("MidName"); } set { @set("MidName", value); } }
    public string SSN { get { return getString("SSN"); } set { @set("SSN", value); } }
    public uint RaceId { get { return getUInt("Race"); } set { @set("Race", value); } }
    public uint SexId { get { return getUInt("Sex"); } set { @set("Sex", value); } }
    public DateTime? DBirth { get { DTime d = getDate("DBirth"); return d != null ? d.Value.Date : (DateTime?)null; } set { @set("DBirth", value.HasValue ? new DTime(value.Value) : null); } }

    /// <summary>
    /// Loads related data for a whole list of clients with one query per table, instead of one set
    /// of queries per client.
    /// </summary>
    public class ClientMemberInitializer : MemberInitializer<ClientOld>
    {
        static ClientMemberInitializer initializer_ = null;
        /// <summary>
        /// Created once on first use. It is withheld while SlowLoading is true.
        /// </summary>
        public static ClientMemberInitializer Initializer { get { return (SlowLoading) ? null : (initializer_ ?? (initializer_ = new ClientMemberInitializer())); } }

        /// <summary>
        /// Reads every operation, group membership, hold and plan, then groups each set by client
        /// id. Every client in tmp has its four collections cleared and refilled, so a client with
        /// no rows ends with empty collections. A failed load throws instead of returning false.
        /// </summary>
        public override void InitList(IDbConnection conn, IDbTransaction tran, List<ClientOld> tmp, List<ClientOld> results)
        {
            BaseObject<OperationOld>.List_t ops_all = new BaseObject<OperationOld>.List_t();
            CMN.DBItem<ClientOld.InGroupInfo>.List_t groups_all = new CMN.DBItem<ClientOld.InGroupInfo>.List_t();
            CMN.DBItem<ClientOld.HoldInfo>.List_t onHold_all = new CMN.DBItem<ClientOld.HoldInfo>.List_t();
            BaseObject<PayPlanOld>.List_t plans_all = new BaseObject<PayPlanOld>.List_t();
            bool bRes = OperationOld.LoadList(conn, tran, ops_all);
            bRes = bRes ? ClientOld.InGroupInfo.Load(conn, groups_all) : bRes;
            bRes = bRes ? ClientOld.HoldInfo.Load(conn, onHold_all) : bRes;
            // Plans are loaded without the transaction, unlike the other three loads.
            bRes = bRes ? PayPlanOld.LoadList(conn, null, plans_all) : bRes;
            if (bRes)
            {
                Dictionary<uint, List<OperationOld>> odict = ops_all.GroupBy(x => x.Client).ToDictionary(x => x.Key, x => x.ToList());
                Dictionary<uint, List<PayPlanOld>> pdict = plans_all.GroupBy(x => x.Client).ToDictionary(x => x.Key, x => x.ToList());
                Dictionary<uint, List<HoldInfo>> holddict = onHold_all.GroupBy(x => x.ClientId).ToDictionary(x => x.Key, x => x.ToList());
                Dictionary<uint, List<InGroupInfo>> groupdict = groups_all.GroupBy(x => x.ClientId).ToDictionary(x => x.Key, x => x.ToList());
                tmp.ForEach(x =>
                {
                    x.operations_.Clear(); if (odict.ContainsKey(x.Id)) x.operations_.AddRange(odict[x.Id]);
                    x.plans_.Clear();
                    if (pdict.ContainsKey(x.Id)) foreach (PayPlanOld plan in pdict[x.Id]) x.plans_.Add(plan.Date, plan);
                    x.onhold_.Clear(); if (holddict.ContainsKey(x.Id)) x.onhold_.AddRange(holddict[x.Id]);
                    x.ingroup_.Clear(); if (groupdict.ContainsKey(x.Id)) x.ingroup_.AddRange(groupdict[x.Id]);
                    // Clients are added to results in the same order as tmp.
                    results.Add(x);
                });
            }
            else throw new Exception("Can't load client's data");
        }
    }
    #endregion
    #region constructors
    public ClientOld(uint id)
    {
        id_ = id;
    }

    public ClientOld(string lastName, string firstName)
    {
        LastName = lastName;
        FirstName = firstName;
    }

    public ClientOld()
    {
    }
    #endregion
    public string Code { get { return getString("code"); } set { @set("code", value); } }
    public string Schedule { get { return getString("schedule"); } set { @set("schedule", value); } }

    public string FatherName { get { return getString("FatherName"); } set { @set("FatherName", value); } }
    public string MotherName { get { return getString("MotherName"); } set { @set("MotherName", value); } }

    #region LoadFromDB
    public bool Load(IDbConnection conn, IDbTransaction tran)
    {
        // Returns false without querying when the id is 0.
        if (id_ <= 0)
            return false;
        return Sql.LoadOne<ClientOld>(SqlMacros.QueryCommand("select * from clients where id=" + id_.ToString(), conn, tran), this);
    }

    /// <summary>
    /// Loads all clients with the bulk initializer, then keeps those active on at least one day of
    /// the range. The return value reflects only the load, so true with an empty list means no
    /// client was active.
    /// </summary>
    public static bool LoadActiveClients(DateTime from, DateTime to, IDbConnection conn, BaseObject<ClientOld>.List_t results)
    {
        results.Clear();
        BaseObject<ClientOld>.List_t tmp = new BaseObject<ClientOld>.List_t();
        bool bRes = LoadAllClients(conn, tmp);
        if (bRes)
            FilterActive(tmp, results, from, to);
        return bRes;
    }

    public static bool LoadActiveClients(DateTime day, IDbConnection conn, BaseObject<ClientOld>.List_t results)
    {
        results.Clear();
        BaseObject<ClientOld>.List_t tmp = new BaseObject<ClientOld>.List_t();
        bool bRes = LoadAllClients(conn, tmp);
        if (bRes)
            FilterActive(tmp, results, day);
        return bRes;
    }

    public static void FilterActive(BaseObject<ClientOld>.List_t source, BaseObject<ClientOld>.List_t results, DateTime day)
    {
        // A futureDays of 0 checks the same day twice.
        FilterActive(source, results, day, 0);
    }

    /// <summary>
    /// Keeps a client active on day or on day plus futureDays. Matches are appended, and results is
    /// not cleared first.
    /// </summary>
    public static void FilterActive(BaseObject<ClientOld>.List_t source, BaseObject<ClientOld>.List_t results, DateTime day, int futureDays)
    {
        foreach (ClientOld c in source)
            if (c.IsActive(day) || c.IsActive(day.AddDays(futureDays)))
                results.Add(c);
    }

    /// <summary>
    /// Appends every client not active on day.
    /// </summary>
    public static void FilterInActive(BaseObject<ClientOld>.List_t source, BaseObject<ClientOld>.List_t results, DateTime day)
    {
        foreach (ClientOld c in source)
            if (!c.IsActive(day))
                results.Add(c);
    }

    public bool IsActiveNow { get { return IsActive(DateTime.Now.Date); } }

    /// <summary>
    /// Uses the day-by-day range check of IsActive(from, to) for each client.
    /// </summary>
    public static void FilterActive(BaseObject<ClientOld>.List_t source, BaseObject<ClientOld>.List_t results, DateTime from, DateTime to)
    {
        foreach (ClientOld c in source)
            if (c.IsActive(from, to))
                results.Add(c);
    }

    /// <summary>
    /// Sorts clients by last name and then first name. When SlowLoading is true, the initializer
    /// passed is null.
    /// </summary>
    public static bool LoadAllClients(IDbConnection conn, BaseObject<ClientOld>.List_t results)
    {
        results.Clear();
        return BaseObject<ClientOld>.LoadList(SqlMacros.QueryCommand("select * from clients order by lastname,firstname", conn, null), results, ClientMemberInitializer.Initializer);
    }
    #endregion
}
