/*
 * Builds a printrecords row from a kind, an id and a code; Create stamps it with the current time
 * and inserts it within the caller's transaction, keeping the generated id.
 */
using System;
using System.Data;

// a note that a document of a kind (and id or code) was printed
public class PrintRecord : Sql.IdObject<PrintRecord>
{
    public PrintRecord()
    {
    }

    public PrintRecord(string type, uint printId, string printCode)
    {
        set("type", type);
        set("printid", printId);
        set("printcode", printCode);
    }

    public string Type { get { return getString("type"); } }
    public uint PrintId { get { return getUInt("printid"); } }
    public string PrintCode { get { return getString("printcode"); } }

    public override bool Read(IDataReader r) { return ReadAllMembers(r); }
    public override bool InitMembers(IDbConnection conn, IDbTransaction tran) { return true; }

    public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        set("date", new DTime(DateTime.Now));
        long id = 0;
        bool ok = Sql.InsertRow(SqlMacros.QueryCommand(SqlMacros.InsertQuery("printrecords", values_, "id"), conn, tran), ref id, ref err);
        // The id is stored only when the insert succeeds, so a failed insert leaves the object's
        // id unchanged.
        if (ok) id_ = (uint)id;
        return ok;
    }
}
