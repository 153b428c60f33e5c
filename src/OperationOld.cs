/*
 * Stores a dated client event, such as enrollment, discharge or one of three eligibility kinds, as
 * a row in the operations table through the IdObject base's named values. The properties read
 * "type", "client" and "date" from that value store, and TypeName maps the stored number to a
 * label through the lazily built Types table. Save inserts when id_ is not positive and stores the
 * new row id, so a second Save on the same object updates that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using static Sql;
using CMN;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.DomainModel.ChildCare;

public class OperationOld
:IdObject<OperationOld>
{
	/// <summary>
	/// These numbers are written to the "type" column as uint, so changing a value changes how
	/// stored rows are read.
	/// </summary>
	public enum Type 
	{
		None = 0,
		Enrolled = 1,
		Discharged = 2,
		EligibilityF = 3,
		EligibilityR = 4,
		EligibilityP = 5
		
	}
	
	public class OType 
	{
		private Type type_;
		private string name_ = "";

		public OType(string name, Type type)
 		{
			name_ = name;
			type_ = type;
		}

        public string Name
        {
            get { return name_; }
        }

		public Type Id 
		{
			get { return type_; }
		}
	}

	private static Dictionary<Type, OType> types_;

	public OperationOld()
	{
	}

	public OperationOld(Type type, uint client, DateTime date)
	{
		set("type", (uint)type);
		set("client", client);
		set("date", new DTime(date));
	}

	/// <summary>
	/// Built on first access. None has no entry, so TypeName returns an empty string for a stored 0
	/// or for any unlisted number.
	/// </summary>
	public static Dictionary<Type, OType> Types 
	{
        get
        {
            if (types_ == null)
            {
                types_ = new Dictionary<Type, OType>();
                types_.Add(Type.Enrolled, new OType("Enrolled", Type.Enrolled));
                types_.Add(Type.Discharged, new OType("Discharged", Type.Discharged));
                types_.Add(Type.EligibilityF, new OType("Eligibility F", Type.EligibilityF));
                types_.Add(Type.EligibilityR, new OType("Eligibility R", Type.EligibilityR));
                types_.Add(Type.EligibilityP, new OType("Eligibility P", Type.EligibilityP));
            }
            return types_;
        }
	}

	public string TypeName 
	{
		get 
        {
            uint tid = this.getUInt("type");
            if (!Types.ContainsKey((OperationOld.Type)tid))
            {
                return "";
            }
            else
            {
                return Types[(Type)tid].Name;
            }
        }
	}

	public Type OperationType 
	{
		get { return (Type)getUInt("type"); }
	}

	public DateTime Date 
	{
		// Date.Date drops the time of day, so events compare by calendar day.
		get { DTime dt = get("date") as DTime; return dt.Date.Date; }
		set { set("date", new DTime(value)); }
	}

	public uint Client 
	{
		get { return getUInt("client"); }
	}

	public override bool Read(IDataReader r) { return ReadAllMembers(r); }
	public override bool InitMembers(IDbConnection conn, IDbTransaction tran) {return true;}

	public static bool LoadList(uint client, IDbConnection conn, IDbTransaction tran, List_t result)
	{
		// One client's events, oldest first. The parameterless overload orders all events by
		// client, then by date.
		return LoadList(SqlMacros.QueryCommand(string.Format("select * from operations where client={0} order by date asc", client), conn, tran), result);
	}
	public static bool LoadList(IDbConnection conn, IDbTransaction tran, List_t result)
	{
		return LoadList(SqlMacros.QueryCommand(string.Format("select * from operations order by client asc, date asc"), conn, tran), result);
	}

	/// <summary>
	/// An object never saved (id_ 0) deletes nothing and still returns true.
	/// </summary>
	public bool Remove(IDbConnection conn, IDbTransaction tran, ref string err) 
	{
		bool ok = true;
		if(id_ > 0) {
			ok = ok && ExecuteOnRow(SqlMacros.QueryCommand("delete from operations where id = "+id_.ToString(), conn, tran), ref err);
		}
		return ok;
	}

	public bool Save(IDbConnection conn, IDbTransaction tran, ref string err)
	{
		if (id_ <= 0) {
			return Create(conn, tran, ref err);
		} else {
			return Update(conn, tran, ref err);
		}
	}

	public bool Update(IDbConnection conn, IDbTransaction tran, ref string err)
	{
		// Writes every current value to the row whose id is id_.
		return ExecuteOnRow(SqlMacros.QueryCommand(SqlMacros.UpdateQuery("operations", values_, id_, "id"), conn, tran), ref err);
	}
	
	/// <summary>
	/// Does nothing and returns false when the object already has an id. On success the generated
	/// key becomes id_.
	/// </summary>
	public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
	{
		bool ok = false;
		if(id_ <= 0) {
			string query = SqlMacros.InsertQuery("operations", values_, "id");
			long result = 0;
			ok = InsertRow(SqlMacros.QueryCommand(query, conn, tran), ref result, ref err);
			if(ok) {
				id_ = (uint)result;
			}
		}
		return ok;
	}
}
