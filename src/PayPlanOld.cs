/*
 * Reads pay plan rows from the plans table through Sql.IdObject's member getters and groups one
 * client's plans by date in DateDict_t. A billing date can then find the weekly or daily plan in
 * force in its week and any registration fee dated in that week.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

// a client's pay plan from its date on: weekly, daily (a visit) or a registration fee; CoAmount is the payer's part
public class PayPlanOld : Sql.IdObject<PayPlanOld>
{
    public enum Type
    {
        Weekly = 0,
        Daily = 1,
        Registration = 2
    }

    public uint Client { get { return getUInt("client"); } }
    public DateTime Date { get { return getDate("date").Date; } }
    public Type PlanType { get { return (Type)getUInt("type"); } }
    public float Amount { get { return getFloat("amount"); } }
    public float CoAmount { get { return getFloat("coamount"); } }
    public uint PayerId { get { return getUInt("payer"); } }

    public string FullText
    {
        get
        {
            string text = string.Format("{0} ${1:0.00}", PlanType, Amount);
            if (CoAmount > 0) text += string.Format(" + payer ${0:0.00}", CoAmount);
            return text + " from " + DTime.ToMMddyyyy(Date);
        }
    }

    public float CalcAmount(int visits)
    {
        // Daily plans charge per visit, e.g. $20 with 3 visits gives 60; weekly and registration
        // amounts stay flat whatever the visits.
        return PlanType == Type.Daily ? Amount * visits : Amount;
    }

    public float CalcCoAmount(int visits)
    {
        return PlanType == Type.Daily ? CoAmount * visits : CoAmount;
    }

    public override bool Read(IDataReader r) { return ReadAllMembers(r); }
    public override bool InitMembers(IDbConnection conn, IDbTransaction tran) { return true; }

    public static bool LoadList(IDbConnection conn, IDbTransaction tran, List_t result)
    {
        return LoadList(SqlMacros.QueryCommand("select * from plans order by client, date", conn, tran), result);
    }

    public static DateDict_t Load(uint client)
    {
        List_t list = new List_t();
        LoadList(SqlMacros.QueryCommand("select * from plans where client = " + client, CMN.Adapt.Open), list);
        DateDict_t result = new DateDict_t();
        // Dictionary.Add throws if two of the client's plans fall on the same date, since Date
        // drops the time.
        foreach (PayPlanOld p in list) result.Add(p.Date, p);
        return result;
    }

    // a client's plans by date
    public class DateDict_t : Dictionary<DateTime, PayPlanOld>
    {
        // the plan in force in the week (Sunday to Saturday) of the date
        public PayPlanOld WeekPlan(DateTime dt)
        {
            // Saturday of the date's week: DayOfWeek counts Sunday as 0, so a Wednesday (3) adds 3
            // days.
            DateTime end = dt.Date.AddDays(6 - (int)dt.DayOfWeek);
            // The latest non-registration plan dated on or before that Saturday wins, so a plan
            // starting mid-week already applies to the whole week; null when there is none.
            return Values.Where(p => p.PlanType != Type.Registration && p.Date <= end).OrderBy(p => p.Date).LastOrDefault();
        }

        // the registration fee dated in the week of the date
        public PayPlanOld Registration(DateTime dt)
        {
            // Sunday of the week; the range from start up to start + 7 days covers Sunday to
            // Saturday.
            DateTime start = dt.Date.AddDays(-(int)dt.DayOfWeek);
            return Values.FirstOrDefault(p => p.PlanType == Type.Registration && p.Date >= start && p.Date < start.AddDays(7));
        }

        public DTime FirstDate
        {
            get { return Count == 0 ? null : new DTime(Keys.Min()); }
        }
    }
}
