/*
 * Serves the small lookup tables (groups, races, counties, living arrangements, sexes) from
 * memory. On first use, each facade loads its whole table through LookupTable.Load, ordered by id,
 * and keeps it in a static field for the life of the process. Rows changed in the database
 * afterwards are not seen. Lookups by id scan the cached list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TELBELIA.DomainModel.ChildCare;

namespace TELBELIA.Persistence.ChildCare
{
    // reads the rows of the lookup tables, once
    class LookupTable
    {
        /// <summary>
        /// Builds its own command through SqlMacros.QueryCommand on CMN.Adapt.Open instead of
        /// taking a connection from the caller. The read delegate maps one row to one item.
        /// </summary>
        public static List<T> Load<T>(string table, Func<IDataReader, T> read)
        {
            var result = new List<T>();
            using (IDataReader r = SqlMacros.QueryCommand("select * from " + table + " order by id", CMN.Adapt.Open).ExecuteReader())
                while (r.Read()) result.Add(read(r));
            return result;
        }
    }

    public class GroupFacade
    {
        private static List<Group> groups_;

        public static List<Group> Groups
        {
            get { return groups_ ?? (groups_ = LookupTable.Load("grps", r => new Group { Id = Convert.ToUInt32(r["id"]), Name = r["name"].ToString() })); }
        }

        // stands for all groups
        public static Group NullValue = new Group { Id = 0, Name = "All groups" };

        /// <summary>
        /// An id missing from the loaded list gives an empty name rather than null.
        /// </summary>
        public static string FindName(uint id)
        {
            Group g = Groups.FirstOrDefault(x => x.Id == id);
            return g != null ? g.Name : "";
        }

        /// <summary>
        /// Names are joined in the order of ids. An unknown id still adds an empty entry, so {2, 9}
        /// with 9 unknown gives the name of 2 followed by ", ".
        /// </summary>
        public static string FindName(List<uint> ids)
        {
            return string.Join(", ", ids.Select(FindName));
        }
    }

    public class RaceFacade
    {
        private static List<Race> races_;

        public static Race GetById(uint id)
        {
            // An unknown id gives a fresh Race with Id 0 and empty Name and Abbreviation instead
            // of null, so callers can print it without a check.
            races_ = races_ ?? LookupTable.Load("races", r => new Race { Id = Convert.ToUInt32(r["id"]), Name = r["name"].ToString(), Abbreviation = r["abbreviation"].ToString() });
            return races_.FirstOrDefault(x => x.Id == id) ?? new Race { Name = "", Abbreviation = "" };
        }
    }

    public class CountyFacade
    {
        private static List<County> counties_;

        public static County GetById(uint id)
        {
            // Unlike RaceFacade, an unknown id returns null here. Find performs the same lookup
            // under another name.
            counties_ = counties_ ?? LookupTable.Load("counties", r => new County { Id = Convert.ToUInt32(r["id"]), Name = r["name"].ToString() });
            return counties_.FirstOrDefault(x => x.Id == id);
        }

        public static County Find(uint id)
        {
            return GetById(id);
        }
    }

    public class LivingArrangementFacade
    {
        private static List<LivingArrangement> values_;

        public static LivingArrangement GetById(uint id)
        {
            // An unknown id returns null.
            values_ = values_ ?? LookupTable.Load("livingarrangements", r => new LivingArrangement { Id = Convert.ToUInt32(r["id"]), Name = r["name"].ToString() });
            return values_.FirstOrDefault(x => x.Id == id);
        }
    }

    public class SexFacade
    {
        private static List<Sex> values_;

        public static List<Sex> Values
        {
            get { return values_ ?? (values_ = LookupTable.Load("sex", r => new Sex { Id = Convert.ToUInt32(r["id"]), Name = r["name"].ToString() })); }
        }
    }
}
