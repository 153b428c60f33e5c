/*
 * Runs the configuration start-up, the attendance form and the weekly sign report against a test
 * database that TestDb resets before each database test. The form test reaches private controls
 * and handlers through reflection by their field and method names, so renaming them breaks these
 * tests. Each test inserts its own clients, operations and group records and asserts what the code
 * reads back.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using TELBELIA.Persistence.ChildCare;
using Xunit;

namespace ChildCare.Tests
{
    public class AttendanceTests
    {
        [Fact]
        public void StartReadsItsSettings()
        {
            // The settings are written to a temp folder that is the working folder only while
            // Reconfig and Init read it; finally restores the old one.
            string dir = Path.Combine(Path.GetTempPath(), "childcare-start"), cwd = Environment.CurrentDirectory;
            Directory.CreateDirectory(dir);
            // The access value is the base64 of server;user;password, so UserId must come out as
            // the second field.
            File.WriteAllText(Path.Combine(dir, "config.cfg"), "access=" + Str.Base64Encode("localhost;childcare;childcare") + "\ndatabase=childcare_test\nVisitedBGColor=#102030\n");
            // Two companies are listed; the assertion expects the one whose id equals the database
            // name.
            File.WriteAllText(Path.Combine(dir, "settings.xml"), "<Settings><Company id=\"other\" name=\"Other\" /><Company id=\"childcare_test\" name=\"Test Center\" phone=\"555\" /></Settings>");
            try
            {
                Environment.CurrentDirectory = dir;
                Global.Config.Path = "";
                Global.Config.Reconfig();
                Company.Init();
            }
            finally { Environment.CurrentDirectory = cwd; }
            Assert.Equal("childcare_test", CMN.DBUtils.DataBase);
            Assert.Equal("childcare", CMN.DBUtils.UserId);
            Assert.Equal("Test Center", Company.Name);
            // The blue part of #102030 is 0x30.
            Assert.Equal(0x30, Global.Config.VisitedBGColor.B);
        }

        static object Field(Form f, string name)
        {
            // A wrong name makes GetField return null, so the test fails with a null reference.
            return f.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        }

        static void Call(Form f, string name, params object[] args)
        {
            f.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, args);
        }

        [Fact]
        public void GridRecordsVisitsByKeysAndChangesMeals()
        {
            TestDb.Reset();
            // Both clients have a Monday to Friday schedule and an operation on Jan 1; Ann is in
            // group 1, and Bob is in group 4 with a visit on Jan 5.
            TestDb.Exec("insert into clients(id,firstname,lastname,schedule) values(1,'Ann','Adams','0111110'),(2,'Bob','Brown','0111110');" +
                "insert into operations(client,type,date) values(1,1,'2026-01-01'),(2,1,'2026-01-01');" +
                "insert into ingroupinfo(client,gr,date) values(1,1,'2026-01-01'),(2,4,'2026-01-01');" +
                "insert into visits(client,date,meals) values(2,'2026-01-05','11110')");
            using (var form = new UI.AttendanceForm1(new DateTime(2026, 1, 1), new DateTime(2026, 1, 31)))
            {
                form.Show();
                var grid = (DataGridView)Field(form, "gvTable");
                var clients = (ClientOld.List_t)Field(form, "clients_");
                Assert.Equal(2, clients.Count);
                var group = (ComboBox)Field(form, "cobGroup");
                group.SelectedIndex = 4;                      // Pre-K
                Assert.Equal("Brown", ((ClientOld.List_t)Field(form, "clients_"))[0].LastName);
                Assert.Equal("Total:1", ((Label)Field(form, "lblCount")).Text);
                group.SelectedIndex = 3;                      // Preschool: nobody, so no row to report on
                // The report handlers run with an empty client list; the test passes if none of
                // them throws.
                foreach (string button in new[] { "toolStripButton8_Click", "toolStripButton9_Click", "toolStripButton11_Click" })
                    Call(form, button, null, EventArgs.Empty);
                group.SelectedIndex = 0;                      // all groups

                int row = ((ClientOld.List_t)Field(form, "clients_")).FindIndex(c => c.Id == 1);
                // Columns run one per day from Day1Col, so the offset is the day number minus one.
                grid.CurrentCell = grid.Rows[row].Cells[(int)Field(form, "Day1Col") + 5];   // January 6th
                Call(form, "gvTable_KeyPress", grid, new KeyPressEventArgs(' '));           // no visit to delete: nothing is left open
                // Any other key records a visit, which must come out with meals 11110.
                Call(form, "gvTable_KeyPress", grid, new KeyPressEventArgs('x'));
                var visits = ClientVisitFacade.Instance.Load(CMN.Adapt.Open, new DateTime(2026, 1, 6), new DateTime(2026, 1, 6));
                Assert.Equal("11110", Assert.Single(visits).Meals);

                ((CheckBox)Field(form, "chkMeals4")).Checked = true;
                ((CheckBox)Field(form, "chkAfterSchool")).Checked = true;
                // Ticking the boxes must reach the stored visit with no further call, turning on
                // its last meal flag.
                var v = ClientVisitFacade.Instance.Load(CMN.Adapt.Open, new DateTime(2026, 1, 6), new DateTime(2026, 1, 6))[0];
                Assert.True(v.Meals == "11111" && v.Afterschool);

                // A space now deletes the visit recorded above.
                Call(form, "gvTable_KeyPress", grid, new KeyPressEventArgs(' '));
                Assert.Empty(ClientVisitFacade.Instance.Load(CMN.Adapt.Open, new DateTime(2026, 1, 6), new DateTime(2026, 1, 6)));
            }
        }

        [Fact]
        public void WeeklySignListTakesTheGroupsActiveClients()
        {
            TestDb.Reset();
            TestDb.Exec("insert into clients(id,firstname,lastname) values(1,'Ann','Adams'),(2,'Bob','Brown'),(3,'Cid','Clark');" +
                "insert into operations(client,type,date) values(1,1,'2026-01-01'),(2,1,'2026-01-01'),(3,1,'2025-01-01'),(3,2,'2025-06-01');" +
                "insert into ingroupinfo(client,gr,date) values(1,1,'2026-01-01'),(2,4,'2026-01-01'),(3,4,'2025-01-01')");
            // Jan 7 2026 is a Wednesday, so the sheet covers Monday Jan 5 to Friday Jan 9.
            var rep = new Reports.WeeklySignInReport(new DateTime(2026, 1, 7), GroupFacade.Groups.Find(g => g.Id == 4));
            Assert.True(rep.Preload(CMN.Adapt.Open));
            // clients_ is a private field of the CheckInReport base, so it is read through that
            // type.
            var clients = (ClientOld.List_t)typeof(Reports.CheckInReport).GetField("clients_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rep);
            // Ann is left out by group, and Clark, whose operations are all in 2025, is expected
            // not to count as active.
            Assert.Equal("Brown", Assert.Single(clients).LastName);
        }
    }
}
