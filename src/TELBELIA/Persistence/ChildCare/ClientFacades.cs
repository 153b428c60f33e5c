/*
 * Answers single questions about a client from the database. It loads a client by id, tells
 * whether a hold or a group membership covers a date, lists a client's drop-off or pick-up
 * signatures within a span of days, and fetches pick-up persons by id. Each query is a fresh
 * command on the connection the caller passes, using named parameters. None of these classes keeps
 * state between calls; the Instance fields are only shared entry points. Stored ranges with a null
 * end (dateto) count as open-ended.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TELBELIA.DomainModel.ChildCare;

namespace TELBELIA.Persistence.ChildCare
{
    public class ClientFacade
    {
        /// <summary>
        /// Returns null when Load returns false, so callers must check the result before using it.
        /// </summary>
        public static ClientOld GetById(uint id, IDbConnection conn)
        {
            var client = new ClientOld(id);
            return client.Load(conn, null) ? client : null;
        }
    }

    // the client's holds, as ClientOld.HoldInfo keeps them
    public class ClientHoldFacade
    {
        public static readonly ClientHoldFacade Instance = new ClientHoldFacade();

        /// <summary>
        /// A hold counts when it started on or before the day and either has no end or ends on or
        /// after that day; both ends are inclusive. Only date.Date is passed, so a hold from the
        /// 3rd to the 5th covers a call made on the 5th at 18:00.
        /// </summary>
        public bool OnHold(IDbConnection conn, uint client, DateTime date)
        {
            IDbCommand cmd = CMN.DB.Select("select count(*) from " + CMN.DBItem<ClientOld.HoldInfo>.DBTable +
                " where client = @client and date <= @date and (dateto is null or dateto >= @date)", conn);
            CMN.DB.AddParam(cmd, "client", client);
            CMN.DB.AddParam(cmd, "date", date.Date);
            return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
        }
    }

    // the client's groups, as ClientOld.InGroupInfo keeps them
    public class ClientGroupFacade
    {
        public static readonly ClientGroupFacade Instance = new ClientGroupFacade();

        /// <summary>
        /// Uses the same inclusive, open-ended range test as OnHold, narrowed to one group through
        /// the gr column.
        /// </summary>
        public bool InGroup(IDbConnection conn, uint client, uint group, DateTime date)
        {
            IDbCommand cmd = CMN.DB.Select("select count(*) from " + CMN.DBItem<ClientOld.InGroupInfo>.DBTable +
                " where client = @client and gr = @gr and date <= @date and (dateto is null or dateto >= @date)", conn);
            CMN.DB.AddParam(cmd, "client", client);
            CMN.DB.AddParam(cmd, "gr", group);
            CMN.DB.AddParam(cmd, "date", date.Date);
            return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
        }
    }

    public class SignFacade
    {
        public static readonly SignFacade Instance = new SignFacade();

        // kind 0 = pick-up (sign-out), 1 = drop-off (sign-in); the days from and to included
        public List<Sign> LoadByClient(IDbConnection conn, DateTime from, DateTime to, uint client, uint kind)
        {
            // The upper bound is midnight after the to day and is exclusive. For from = Monday and
            // to = Friday the test is daterec >= Monday 00:00 and < Saturday 00:00, so a signature
            // taken at 17:45 on Friday is included. Rows come back oldest first.
            IDbCommand cmd = CMN.DB.Select("select * from signs where client = @client and kind = @kind and daterec >= @dfrom and daterec < @dto order by daterec", conn);
            CMN.DB.AddParam(cmd, "client", client);
            CMN.DB.AddParam(cmd, "kind", kind);
            CMN.DB.AddParam(cmd, "dfrom", from.Date);
            CMN.DB.AddParam(cmd, "dto", to.Date.AddDays(1));
            // A null signature or pickupperson column stays null on the Sign instead of failing
            // the conversion.
            var result = new List<Sign>();
            using (IDataReader r = cmd.ExecuteReader())
                while (r.Read())
                    result.Add(new Sign
                    {
                        Id = Convert.ToUInt32(r["id"]),
                        DateRec = Convert.ToDateTime(r["daterec"]),
                        Signature = r["signature"] == DBNull.Value ? null : r["signature"].ToString(),
                        PickupPersonId = r["pickupperson"] == DBNull.Value ? (uint?)null : Convert.ToUInt32(r["pickupperson"])
                    });
            return result;
        }
    }

    public class PickupPersonFacade
    {
        /// <summary>
        /// Returns a list, which is empty when no row has the id. IsParent is true only for a
        /// stored 1; null or any other value gives false.
        /// </summary>
        public static List<PickupPerson> LoadById(IDbConnection conn, uint id)
        {
            IDbCommand cmd = CMN.DB.Select("select * from pickuppersons where id = @id", conn);
            CMN.DB.AddParam(cmd, "id", id);
            var result = new List<PickupPerson>();
            using (IDataReader r = cmd.ExecuteReader())
                while (r.Read())
                    result.Add(new PickupPerson { Id = Convert.ToUInt32(r["id"]), Name = r["name"].ToString(), IsParent = r["isparent"] != DBNull.Value && Convert.ToUInt32(r["isparent"]) == 1 });
            return result;
        }
    }
}
