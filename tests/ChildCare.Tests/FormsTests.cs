/*
 * Drives the client, payments and reports windows through their public methods against a reset
 * database and reads the results back with raw SQL. Seed adds two enrolled clients, Ann with a
 * schedule and Bob without one. Most tests create a form in a using block, call it and assert on
 * the stored rows after the block ends. The payment tests load active clients for the week of
 * Sunday Jun 7 2026 and then check stored columns and ClientPayInfo sums. The reports test reads
 * two private list boxes by reflection to select entries as a user would.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UI;
using Xunit;

namespace ChildCare.Tests
{
    // the client and payments windows, driven through their own handlers (needs DISPLAY)
    public class FormsTests
    {
        static IDbConnection Conn { get { return CMN.Adapt.Open; } }
        /// <summary>
        /// Jun 7 2026 is a Sunday, the first day of the payment week used below.
        /// </summary>
        static readonly DateTime Sun = new DateTime(2026, 6, 7);

        static object Scalar(string sql)
        {
            // Returns the first column of the first row, so counts come back as a provider-typed
            // number and are converted before comparing.
            return SqlMacros.QueryCommand(sql, Conn).ExecuteScalar();
        }

        static void Seed()
        {
            TestDb.Reset();
            TestDb.Exec("insert into clients(id,firstname,lastname,schedule) values(1,'Ann','Adams','0111110'),(2,'Bob','Brown',null);" +
                "insert into operations(client,type,date) values(1,1,'2026-01-05'),(2,1,'2026-01-05')");
        }

        [Fact]
        public void ClientMembersAndScheduleAreSaved()
        {
            Seed();
            using (var form = new ClientForm()) {
                form.AddClient(1);
                form.AddClient(2);
                // Both clients are added, but only the loaded one, Bob, is edited; Ann's row is
                // checked unchanged at the end.
                Assert.True(form.LoadClient(2));
                Assert.Equal("Brown, Bob", form.Text);
                Assert.True(form.SetMember("Address", "1 Elm St"));
                // The birth date is entered as MM/dd/yyyy and stored as Mar 4 2021.
                Assert.True(form.SetMember("DBirth", "03/04/2021"));
                Assert.True(form.SetMember("Sex", "2"));
                // An empty text is stored as NULL, not as an empty string.
                Assert.True(form.SetMember("City", ""));
                // Schedule days are indexed 0 to 6. Bob starts with no schedule, so setting 6,
                // setting 1 and clearing 1 leaves 0000001.
                Assert.True(form.SetDay(6, true));
                Assert.True(form.SetDay(1, true));
                Assert.True(form.SetDay(1, false));
            }
            Assert.Equal("1 Elm St", Scalar("select address from clients where id=2"));
            Assert.Equal(new DateTime(2021, 3, 4), Scalar("select d_birth from clients where id=2"));
            Assert.Equal(2u, Convert.ToUInt32(Scalar("select sex from clients where id=2")));
            Assert.Equal(DBNull.Value, Scalar("select city from clients where id=2"));
            Assert.Equal("0000001", Scalar("select schedule from clients where id=2"));
            Assert.Equal("Ann", Scalar("select firstname from clients where id=1"));
        }

        [Fact]
        public void NewClientIsCreatedFromAnEmptyList()
        {
            Seed();
            using (var form = new ClientForm()) {
                // NewClient works with no clients added first, and the apostrophe in O'Hara
                // survives the save, hence the '' in the query below.
                Assert.True(form.NewClient("O'Hara", "Dee"));
                Assert.Equal("O'Hara, Dee", form.Text);
                // Day 2 set alone gives 0010000.
                Assert.True(form.SetDay(2, true));
            }
            Assert.Equal("0010000", Scalar("select schedule from clients where lastname='O''Hara' and firstname='Dee'"));
        }

        [Fact]
        public void OperationsAreAddedAndRemoved()
        {
            Seed();
            using (var form = new ClientForm()) {
                Assert.True(form.LoadClient(1));
                Assert.True(form.AddOperation(OperationOld.Type.EligibilityR, new DateTime(2026, 2, 3)));
                // EligibilityR is stored as operation type 4.
                Assert.Equal(4u, Convert.ToUInt32(Scalar("select type from operations where client=1 and date='2026-02-03'")));
                var ops = new OperationOld.List_t();
                OperationOld.LoadList(1, Conn, null, ops);
                // Removing the enrolled operation leaves only the new eligibility for client 1,
                // while client 2's row stays.
                Assert.True(form.RemoveOperation(ops.Single(o => o.OperationType == OperationOld.Type.Enrolled)));
            }
            Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from operations where client=1")));
            Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from operations where client=2")));
        }

        [Fact]
        public void PictureIsReplacedFromAFile()
        {
            Seed();
            string path = Path.Combine(Path.GetTempPath(), "formstests-pic.png");
            using (var bmp = new Bitmap(30, 40)) bmp.Save(path, ImageFormat.Png);
            using (var form = new ClientForm()) {
                Assert.True(form.LoadClient(1));
                Assert.True(form.SetPicture(path));
            }
            // The saved picture keeps the file's 30 by 40 size; client 2, given none, is expected
            // to have a picture 200 wide.
            Assert.Equal(new Size(30, 40), ChildPicture.Get(1).Size);
            Assert.Equal(200, ChildPicture.Get(2).Width);
            // The same path now holds text, so the next SetPicture fails.
            File.WriteAllText(path, "not an image");
            using (var form = new ClientForm()) {
                Assert.True(form.LoadClient(1));
                Assert.False(form.SetPicture(path));
            }
            // After the failed replace client 1 has no picture, and LoadClient must still succeed
            // without one.
            Assert.Null(ChildPicture.Get(1));
            using (var form = new ClientForm())
                Assert.True(form.LoadClient(1));
        }

        [Fact]
        public void PaymentsAreAddedWithTheirMethodAndRemoved()
        {
            Seed();
            var clients = new ClientOld.List_t();
            ClientOld.LoadActiveClients(Sun, Sun.AddDays(6), Conn, clients);
            ClientOld bob = clients.Single(c => c.Id == 2);
            using (var form = new WeekPaymentsForm(Sun)) {
                // The method codes give 1 a check with number 77, 4 CAPS, 5 direct deposit and 0
                // cash with no flags.
                Assert.True(form.AddPayment(bob, Sun.AddDays(1), 12.5f, 1, "77", Sun, Sun.AddDays(6)));
                Assert.True(form.AddPayment(bob, Sun.AddDays(2), 20f, 4, "", Sun, Sun.AddDays(6)));
                // This payment runs two weeks but still overlaps the week loaded below.
                Assert.True(form.AddPayment(bob, Sun.AddDays(3), 30f, 5, "", Sun, Sun.AddDays(13)));
                Assert.True(form.AddPayment(bob, Sun.AddDays(4), 40f, 0, "", Sun, Sun.AddDays(6)));
                var pays = new WeeklyPayment.List_t();
                // This LoadList overload takes no client id and loads the week's payments.
                WeeklyPayment.LoadList(Conn, Sun, Sun.AddDays(6), pays);
                Assert.Equal(4, pays.Count);
                WeeklyPayment check = pays.Single(p => p.Amount == 12.5f);
                Assert.Equal("77", check.Cheque);
                Assert.Equal(Sun, check.DateFrom.Date);
                Assert.True(pays.Single(p => p.Amount == 20f).CAPS);
                Assert.Equal("Direct deposit", pays.Single(p => p.Amount == 30f).Direct);
                WeeklyPayment cash = pays.Single(p => p.Amount == 40f);
                Assert.True(cash.Cheque == "" && !cash.Card && !cash.Credit && !cash.CAPS && cash.Direct == "");
                // Only the check is removed, leaving Bob three payments and no row with number 77.
                Assert.True(form.RemovePayment(check));
            }
            Assert.Equal(3L, Convert.ToInt64(Scalar("select count(*) from pays where client=2")));
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from pays where cheque='77'")));
        }

        [Fact]
        public void PayerPaymentPaysThePayersPart()
        {
            Seed();
            // Cy's plan costs 150 with a co-amount of 50 from payer 7.
            TestDb.Exec("insert into clients(id,firstname,lastname) values(3,'Cy','Cole');insert into operations(client,type,date) values(3,1,'2026-06-08');" +
                "insert into plans(client,date,type,amount,coamount,payer) values(3,'2026-06-07',0,150,50,7)");
            var clients = new ClientOld.List_t();
            ClientOld.LoadActiveClients(Sun, Sun.AddDays(6), Conn, clients);
            ClientOld cy = clients.Single(c => c.Id == 3);
            using (var form = new WeekPaymentsForm(Sun)) {
                Assert.True(form.AddPayment(cy, Sun.AddDays(1), 150f, 0, "", Sun, Sun.AddDays(6)));
                // The trailing true marks the payment as the payer's, so it is stored under payer
                // 7.
                Assert.True(form.AddPayment(cy, Sun.AddDays(1), 50f, 1, "8", Sun, Sun.AddDays(6), true));
            }
            Assert.Equal(7u, Convert.ToUInt32(Scalar("select payer from pays where amount=50")));
            var info = WeeklyInvoice.ClientPayInfo.OnDate(cy, Sun);
            Assert.Equal(50f, info.WeekPayerPaid);
            // The 150 client payment and the 50 payer payment each settle their part, leaving both
            // balances at 0.
            Assert.Equal(0f, info.PayerOwn);
            Assert.Equal(150f, info.WeekClientPaid);
            Assert.Equal(0f, info.ClientOwn);
        }

        [Fact]
        public void ReportsWindowHandsTheSelectedClients()
        {
            Seed();
            var clients = new ClientOld.List_t();
            ClientOld.LoadAllClients(Conn, clients);
            using (var form = new ReportsForm(clients)) {
                // reports_ and clients_ are private, so reflection reaches the list boxes a user
                // would click.
                var reports = (ListBox)typeof(ReportsForm).GetField("reports_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                var list = (ListBox)typeof(ReportsForm).GetField("clients_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                reports.SelectedItem = reports.Items.OfType<Reports.ScheduleChanges>().Single();
                // With no client selected, the built report's filter holds none.
                Assert.Empty(form.LoadReport().Filter.SelectedClients);
                // Entry 1 of the client list is Bob Brown, and selecting it passes only him to the
                // filter.
                list.SetSelected(1, true);
                Assert.Equal("Brown", form.LoadReport().Filter.SelectedClients.Single().LastName);
            }
        }
    }
}
