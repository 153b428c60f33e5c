/*
 * A payment row in the pays table, read and written through the IdObject base's named values. A
 * payment has the date it was made, a service range (datefrom to dateto) that WeeklyInvoice uses
 * to spread the amount over weeks, an amount, and a payer id where 0 means the client paid. The
 * LoadList overloads select by payment-date range, by one payment date, by overlapping service
 * range, or by client. The first two join clients for the names that ClientName falls back to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using static Sql;
using CMN;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.DomainModel.ChildCare;
using TELBELIA.Persistence;

public class WeeklyPayment
:IdObject<WeeklyPayment>
{
	public DateTime Date 
	{
		get { return getDate("date").Date; }
		set { set("date", new DTime(value)); }
	}

	public uint ClientId 
	{
		get { return getUInt("client"); }
	}

	public string PayDateText 
	{
		get { return DTime.ToMMddyyyy(Date); }
	}

	public string ClientName
	{
		get 
		{
			// With no client object attached, the name comes from the joined columns. For example,
			// firstname Ann and lastname Lee give "Lee, Ann".
			if (client==null) {
				return string.Format("{1}, {0}", getString("firstname"), getString("lastname")).Trim();
			} else {
				return client.FullName;
			}
		}
	}

	public ClientOld client;
	public bool Registration;
	public bool Services;

	public override bool InitMembers(IDbConnection conn, IDbTransaction tran) {return true;}

	public static bool LoadList(IDbConnection conn, DateTime from, DateTime to, List_t result)
	{
		return LoadList(SqlMacros.QueryCommand(string.Format("select p.*,c.firstname,c.lastname from pays p inner join clients c on c.id = p.client where p.date between {0} and {1}", SqlMacros.SqlValue(from), SqlMacros.SqlValue(to)), conn), result);
	}

	public static bool LoadList(IDbConnection conn, DateTime date, List_t result)
	{
		return LoadList(SqlMacros.QueryCommand(string.Format("select p.*,c.firstname,c.lastname from pays p inner join clients c on c.id = p.client where p.date = {0}", SqlMacros.SqlValue(date)), conn), result);
	}

	public static bool LoadList(IDbConnection conn, DateTime serviceDateFrom, DateTime serviceDateTo, uint client, List_t result)
	{
		// Matches one client's payments whose service range overlaps from..to, whether it starts
		// inside it, ends inside it, or spans all of it.
		return LoadList(SqlMacros.QueryCommand(string.Format("select * from pays where ((datefrom >= {0}"+
										 "  and datefrom <= {1}) "+
				                         " or (dateto >={0} "+
				                         " and dateto <= {1}) "+
				                         " or (datefrom <= {0} "+
				                         " and dateto >= {1}) "+
				                         " or (dateto >= {0} "+
				                         " and dateto <= {1})) "+
				                         " and client = {2}" ,
				                         SqlMacros.SqlValue(serviceDateFrom), SqlMacros.SqlValue(serviceDateTo), client), conn), result);
	}

	public static bool LoadList(IDbConnection conn, uint client, List_t result)
	{
		return LoadList(SqlMacros.QueryCommand(string.Format("select * from pays where client = {0}", client), conn), result);
	}

	/// <summary>
	/// Returns false for an object that was never saved, unlike OperationOld.Remove, which returns
	/// true.
	/// </summary>
	public bool Remove(IDbConnection conn, IDbTransaction tran, ref string err) 
	{
		bool ok = false;
		if(id_ > 0) {
			ok = ExecuteOnRow(SqlMacros.QueryCommand("delete from pays where id = "+id_.ToString(), conn, tran), ref err);
		}
		return ok;
	}

	/// <summary>
	/// Inserts when id_ is not positive and keeps the generated key, so a second Save updates that
	/// row.
	/// </summary>
	public bool Save(IDbConnection conn, IDbTransaction tran, ref string err)
	{
		bool ok = false;
		if (id_ <= 0) {
			string query = SqlMacros.InsertQuery("pays", DbValues, "id");
			long result = 0;
			ok = InsertRow(SqlMacros.QueryCommand(query, conn, tran), ref result, ref err);
			if (ok) {
				id_ = (uint)result;
			}
		} else {
			ok = ExecuteOnRow(SqlMacros.QueryCommand(SqlMacros.UpdateQuery("pays", DbValues, id_, "id"), conn, tran), ref err);
		}
		return ok;
	}

    public override bool Read(IDataReader r)
    {
        return ReadAllMembers(r);
    }

	public DTime DateFrom { get { return getDate("datefrom"); } }
	public DTime DateTo { get { return getDate("dateto"); } }
	public float Amount { get { return getFloat("amount"); } }
	public string Cheque { get { return getString("cheque"); } }
	public bool Card { get { return getBool("card"); } }
	public bool CAPS { get { return getBool("caps"); } }
	public bool Credit { get { return getBool("credit"); } }
	public string Direct { get { return getString("direct"); } }
	/// <summary>
	/// A missing payer value reads as 0, which WeeklyInvoice treats as a client payment.
	/// </summary>
	public uint PayerId { get { return getUInt("payer", 0); } }

	/// <summary>
	/// Payments grouped by the date they were made. WeeklyInvoice.DateDict_t.Payments uses it.
	/// </summary>
	public class DateDict_t : Dictionary<DateTime, List_t>
	{
	}

	/// <summary>
	/// Maps each payment to the part of its amount assigned to one invoice.
	/// </summary>
	public class AmountDict_t : Dictionary<WeeklyPayment, float>
	{
	}
}
