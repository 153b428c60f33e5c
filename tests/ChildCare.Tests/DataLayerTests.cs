/*
 * Checks the data layer against a small seeded database. Each test resets it, inserts rows with
 * raw SQL, loads them through the ClientOld, facade and storage types, and asserts the dates,
 * flags and sums they derive. The shared Seed builds one client whose enrollment, hold,
 * eligibility, group and plan rows put an edge on each date rule. It returns that client as loaded
 * by LoadAllClients. ClientOld.SlowLoading is a static switch, so the test that turns it on
 * restores it in a finally block. The last test needs no rows and checks date helpers and SQL
 * literal formatting.
 */
using System;
using System.Data;
using System.Linq;
using TELBELIA.DomainModel.ChildCare;
using TELBELIA.Persistence.ChildCare;
using Xunit;

namespace ChildCare.Tests
{
    public class DataLayerTests
    {
        /// <summary>
        /// A getter, so each use evaluates CMN.Adapt.Open again rather than holding one connection
        /// in a field.
        /// </summary>
        static IDbConnection Conn { get { return CMN.Adapt.Open; } }
        /// <summary>
        /// Jan 5 2026 is a Monday and the seeded enrollment day, so most expected dates below are
        /// offsets from it.
        /// </summary>
        static readonly DateTime Mon = new DateTime(2026, 1, 5);

        // client 1 enrolled Jan 5 in group 2, on hold Jan 12-16, eligibility F then R, discharged Feb 2
        static ClientOld Seed()
        {
            // Reset comes first so the fixed ids in the inserts below (client 1, payer 7) start
            // from the same state in every test.
            TestDb.Reset();
            // 'O''Neil' is the SQL-escaped quote that later reads back as O'Neil. The operation
            // rows give type 1 enrolled, 3 and 4 the two eligibilities and 2 the discharge, which
            // the Eligibility and IsActive assertions rely on.
            TestDb.Exec("insert into clients(id,firstname,lastname,d_birth,schedule) values(1,'Ann','O''Neil','2022-03-10','0111110');" +
                "insert into operations(client,type,date) values(1,1,'2026-01-05'),(1,3,'2026-01-05'),(1,4,'2026-01-20'),(1,2,'2026-02-02');" +
                "insert into ingroupinfo(client,gr,date,dateto) values(1,2,'2026-01-05',null);" +
                "insert into holdinfo(client,date,dateto) values(1,'2026-01-12','2026-01-16');" +
                "insert into plans(client,date,type,amount,coamount,payer) values(1,'2026-01-04',1,30,10,7),(1,'2026-01-06',2,25,0,null)");
            var list = new ClientOld.List_t();
            // LoadAllClients reports success as a bool and fills the caller's list; Single then
            // also proves the seed made exactly one client.
            Assert.True(ClientOld.LoadAllClients(Conn, list));
            return list.Single();
        }

        [Fact]
        public void ClientRulesOnBothLoadingPaths()
        {
            ClientOld fast = Seed();
            // SlowLoading is static, so it must be switched back even when the load fails, or
            // later tests would run on the slow path too.
            ClientOld.SlowLoading = true;
            var slow = new ClientOld.List_t();
            try { Assert.True(ClientOld.LoadActiveClients(Mon, Mon.AddDays(6), Conn, slow)); } finally { ClientOld.SlowLoading = false; }
            // The same checks run on the client from each loading path, so the two paths must
            // agree on every derived value.
            foreach (ClientOld c in new[] { fast, slow.Single() })
            {
                Assert.Equal("O'Neil, Ann", c.FullName);
                Assert.False(c.IsActive(Mon.AddDays(-1)));
                Assert.True(c.IsActive(Mon));
                // Feb 2 is the discharge date, and the client already counts as inactive on that
                // day.
                Assert.False(c.IsActive(new DateTime(2026, 2, 2)));
                // The second entry of EnrollDates is the discharge, read here with a cutoff after
                // it.
                Assert.Equal(new DateTime(2026, 2, 2), c.EnrollDates(new DateTime(2026, 3, 1))[1].Date);
                // Eligibility F holds from Jan 5 up to Jan 19; R takes over on its own date, Jan
                // 20.
                Assert.Equal(OperationOld.Type.EligibilityF, c.Eligibility(new DateTime(2026, 1, 19)));
                Assert.Equal(OperationOld.Type.EligibilityR, c.Eligibility(new DateTime(2026, 1, 20)));
                // Jan 4 comes before every operation, so no eligibility applies.
                Assert.Equal(OperationOld.Type.None, c.Eligibility(new DateTime(2026, 1, 4)));
                // The hold's end date is inclusive: Jan 16 is on hold, Jan 17 is not.
                Assert.True(c.OnHold(new DateTime(2026, 1, 16)));
                Assert.False(c.OnHold(new DateTime(2026, 1, 17)));
                Assert.True(c.InGroup(2, Mon));
                Assert.False(c.InGroup(2, Mon.AddDays(-1)));
                // The range Jan 2 to Jan 5 touches the group start on its last day, so it counts
                // even though Jan 2 alone does not.
                Assert.True(c.InGroup(2, Mon.AddDays(-3), Mon));
                // Born Mar 10 2022: on Mar 1 2026 the child is still 3, and by Mar 11 is 4.
                Assert.Equal(3, c.AgeOnDate(new DateTime(2026, 3, 1)));
                Assert.Equal(4, c.AgeOnDate(new DateTime(2026, 3, 11)));
                Assert.Equal(2, c.Plans.Count);
            }
            // The facades query the rows directly instead of the loaded object, and the hold's
            // start day Jan 12 is inclusive.
            Assert.True(ClientHoldFacade.Instance.OnHold(Conn, 1, new DateTime(2026, 1, 12)));
            Assert.False(ClientHoldFacade.Instance.OnHold(Conn, 1, new DateTime(2026, 1, 11)));
            Assert.True(ClientGroupFacade.Instance.InGroup(Conn, 1, 2, Mon));
            Assert.False(ClientGroupFacade.Instance.InGroup(Conn, 1, 3, Mon));
            // The expected name for the client's only group, 2, is Toddlers.
            Assert.Equal("Toddlers", GroupFacade.FindName(fast.GroupsOfClient));
        }

        [Fact]
        public void RatiosAndVacations()
        {
            Seed();
            string err = "";
            // err is passed by ref and doubles as the failure message of each assertion.
            Assert.True(RatioOld.SetStaff10(Mon, 2, 1, Conn, ref err), err);
            // A second write for the same day and group replaces the first, so the loaded Staff10
            // is 3, not 1.
            Assert.True(RatioOld.SetStaff10(Mon, 2, 3, Conn, ref err), err);
            Assert.True(RatioOld.SetStaff12(Mon, 2, 2, Conn, ref err), err);
            var ratios = new RatioOld.Daily();
            Assert.True(RatioOld.Load(Conn, Mon, Mon, ratios));
            Assert.Equal(3, ratios.Get(Mon, 2).Staff10);
            Assert.Equal(2, ratios.Get(Mon, 2).Staff12);

            TestDb.Exec("insert into vacations(client,date) values(1,'2026-01-07')");
            var vac = new VacationOld.List_t();
            // LoadList takes the result of a raw select rather than a connection.
            Assert.True(VacationOld.LoadList(CMN.DB.Select("select * from vacations", Conn), vac));
            Assert.Equal(Mon.AddDays(2), vac.Single().Date.Date);
        }

        [Fact]
        public void VisitsSignsAndPickupPersons()
        {
            Seed();
            // The facade is cast to DBMapper.BaseFacadeWC<ClientVisit> to reach its Save and
            // Delete members.
            var f = ClientVisitFacade.Instance;
            var v = new ClientVisit { Date = Mon, ClientId = 1, Meals = "11110" };
            // The save and both meal updates share one transaction and become visible together at
            // Commit.
            IDbTransaction tran = CMN.DB.BeginTransaction(Conn);
            ((DBMapper.BaseFacadeWC<ClientVisit>)f).Save(Conn, tran, v);
            // Meals is a flag string indexed from 0: setting index 4 turns 11110 into 11111, and
            // clearing index 0 then gives 01111, as asserted below.
            f.UpdateMealsValue(4, true, Conn, tran, v);
            f.UpdateMealsValue(0, false, Conn, tran, v);
            f.UpdateAfterSchool(true, Conn, tran, v);
            tran.Commit();
            ((DBMapper.BaseFacadeWC<ClientVisit>)f).Save(Conn, null, new ClientVisit { Date = Mon.AddDays(7), ClientId = 1, Meals = "11110" });
            // The load covers Jan 5 to Jan 11 only, so the second visit on Jan 12 stays out of the
            // storage and Dates(1) holds a single day.
            var storage = new ClientVisitStorage(f.Load(Conn, Mon, Mon.AddDays(6)));
            ClientVisit back = storage.Get(1, Mon);
            Assert.Equal("01111", back.Meals);
            Assert.True(back.Afterschool && !f.Meals(0, back) && f.Meals(4, back));
            Assert.Single(storage.Dates(1));
            // Both visits are expected from LoadById with Jan 12 as its date.
            Assert.Equal(2, f.LoadById(Conn, 1, Mon.AddDays(7)).Count);
            // Over two weeks both visits fall on Mondays, so the entry under 1 counts 2 in its
            // first slot and 0 elsewhere.
            Assert.Equal(new[] { 2, 0, 0, 0, 0, 0, 0 }, f.LoadWeekdayStatistic(Conn, Mon, Mon.AddDays(13))[1]);
            ((DBMapper.BaseFacadeWC<ClientVisit>)f).Delete(Conn, null, back);
            // Delete changes only the table, so the storage is updated by hand to stay in step.
            storage.Remove(back);
            Assert.Null(storage.Get(1, Mon));
            Assert.Empty(f.Load(Conn, Mon, Mon));

            // Of the three signs only the 17:05 one is kind 0 within Jan 5 to Jan 9; the 08:00 row
            // has kind 1 and the Jan 10 row is past the range.
            TestDb.Exec("insert into pickuppersons(id,client,name,isparent) values(3,1,'Joe',1);" +
                "insert into signs(client,daterec,kind,signature,pickupperson) values(1,'2026-01-09 17:05:00',0,'AAAA',3),(1,'2026-01-09 08:00:00',1,null,null),(1,'2026-01-10 09:00:00',0,null,null)");
            var signs = SignFacade.Instance.LoadByClient(Conn, Mon, Mon.AddDays(4), 1, 0);
            // A 17:05 record on the range's last day is returned, so the end date covers the whole
            // of Jan 9.
            Assert.Equal(new DateTime(2026, 1, 9, 17, 5, 0), signs.Single().DateRec);
            Assert.True(PickupPersonFacade.LoadById(Conn, signs.Single().PickupPersonId.Value).Single().IsParent);
        }

        [Fact]
        public void InvoicesSpreadPaymentsOverTheirWeeks()
        {
            // The seed's plans (30 with a co-amount of 10 paid by 7, then 25 from Jan 6) supply
            // the dues asserted below.
            ClientOld c = Seed();
            TestDb.Exec("insert into visits(client,date,meals) values(1,'2026-01-05','11110'),(1,'2026-01-06','11110'),(1,'2026-01-12','11110');" +
                "insert into pays(client,date,amount,datefrom,dateto,payer) values(1,'2026-01-12',100,'2026-01-04','2026-01-17',null),(1,'2026-01-09',20,'2026-01-04','2026-01-10',7)");
            var info = WeeklyInvoice.ClientPayInfo.OnDate(c, new DateTime(2026, 1, 11));
            WeeklyInvoice w1 = info.Invoices.Get(Mon), w2 = info.Invoices.Get(Mon.AddDays(7));
            Assert.Equal(2, info.Invoices.Count);
            Assert.Equal(25 + 2 * 30, w1.DueClient);
            Assert.Equal(2 * 10, w1.DuePayer);
            // Week 1's client due of 85 is covered first, leaving 100 - 85 = 15 for week 2.
            Assert.Equal(85, w1.PaidClient);
            Assert.Equal(20, w1.PaidPayer);
            Assert.Equal(30, w2.DueClient);
            Assert.Equal(15, w2.PaidClient);
            // The client owes 85 + 30 = 115 against 100 paid, so the balance is -15.
            Assert.Equal(-15, info.ClientOwn);
            Assert.Equal(-10, info.PayerOwn);
            Assert.Equal(100, info.ClientPaid);
            Assert.Equal(30, info.WeekClientDue);
            Assert.Equal(15, info.WeekClientPaid);
            Assert.Single(info.Own);
            var inRange = new WeeklyPayment.List_t();
            Assert.True(WeeklyPayment.LoadList(Conn, Mon.AddDays(1), Mon.AddDays(2), 1, inRange));
            // LoadList with a client id returns payments whose span overlaps Jan 6 to Jan 7, not
            // only those inside it.
            Assert.Equal(2, inRange.Count); // both cover the range from before it to after it
            // This payment runs Wednesday Jan 14 to Monday Jan 19, crossing into the week that
            // starts Jan 19.
            TestDb.Exec("insert into pays(client,date,amount,datefrom,dateto) values(1,'2026-01-14',60,'2026-01-14','2026-01-19')"); // Wednesday to Monday
            // 30 of the 60 is expected to fall on the week holding Jan 19.
            Assert.Equal(30, WeeklyInvoice.ClientPayInfo.OnDate(c, new DateTime(2026, 1, 18)).Invoices.Get(new DateTime(2026, 1, 19)).PaidClient);
        }

        [Fact]
        public void DatesAndSqlValues()
        {
            // DTime is built straight from a DateTime through a conversion.
            DTime d = new DateTime(2026, 1, 5, 14, 3, 9);
            Assert.Equal("01/05/2026", DTime.ToMMddyyyy(d));
            Assert.Equal("", DTime.ToMMddyyyy(null, "/"));
            Assert.Equal("'2026-01-05 14:03:09'", SqlMacros.SqlValue(d));
            // Both the quote and the backslash are escaped with a backslash inside the quoted
            // literal.
            Assert.Equal("'O\\'Neil \\\\'", SqlMacros.SqlValue("O'Neil \\"));
            Assert.Equal("null", SqlMacros.SqlValue(null));
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under de-DE 12.5 would print as 12,5, so this proves SqlValue formats floats
            // culture-independently; the finally restores the thread's culture for later tests.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // a decimal comma
            try { Assert.Equal("12.5", SqlMacros.SqlValue(12.5f)); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal("2:00 PM", DTime.ToPM_AM_Time(TimeSpan.FromHours(14)));
            // A day before the fourth birthday gives 3 years and 11 months.
            Assert.Equal(new[] { 3, 11 }, DTime.AgeMonths(new DateTime(2026, 3, 9), new DateTime(2022, 3, 10)));
            // A null end leaves the interval open, and the start day itself is inside it.
            Assert.True(DTime.IsBetween(Mon, Mon, null));
            Assert.False(DTime.IsBetween(Mon, Mon.AddDays(1), null));
            // Ranges sharing only Jan 11 intersect, so both ends are inclusive; starting a day
            // later they do not.
            Assert.True(DTime.HasIntersection(Mon, Mon.AddDays(6), Mon.AddDays(6), null));
            Assert.False(DTime.HasIntersection(Mon, Mon.AddDays(6), Mon.AddDays(7), null));
            // The config string is Base64 text split on ';', and '=' inside a part is kept.
            Assert.Equal(new[] { "h", "u", "p=w" }, CMN.DBAccessConfig.AccessString(Str.Base64Encode("h;u;p=w")));
        }
    }
}
