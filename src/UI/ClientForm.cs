/*
 * Edits one client at a time and steps through the ids handed in by AddClient or created with New.
 * LoadClient reads the client and fills the member grid, the seven weekday boxes, the operations
 * list and the picture. Member edits, day boxes, and operation adds and removes each write through
 * Run, which wraps one job in a transaction on Adapt.Open and shows its message when the job
 * fails. Operation changes reload the client so the list matches the database, and most actions go
 * through IfClient, so they do nothing until a client is loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using CMN;
using Reports;

namespace UI
{
    // a client's record: its members, weekday schedule, operations, picture and reports; moves through the listed clients
    public class ClientForm : Form
    {
        /// <summary>
        /// A database step for Run: it returns whether to commit, and on false leaves in err the
        /// text shown to the user.
        /// </summary>
        delegate bool Job(IDbConnection conn, IDbTransaction tran, ref string err);

        /// <summary>
        /// Members whose grid text SetMember parses as an en-US date and stores as a DTime.
        /// </summary>
        static readonly string[] dates_ = { "DBirth", "immdate", "agreementdate" };
        /// <summary>
        /// Members whose grid text SetMember converts to an unsigned number; every other member is
        /// stored as the typed string.
        /// </summary>
        static readonly string[] numbers_ = { "County", "Sex", "Race", "indigent", "privpay", "r_county", "livingType", "caps" };
        /// <summary>
        /// Labels of the weekday boxes, index 0 Sunday, matching the character positions LoadClient
        /// reads from the schedule and the day number SetDay writes.
        /// </summary>
        static readonly string[] days_ = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

        List<uint> ids_ = new List<uint>();
        /// <summary>
        /// Null until the first successful LoadClient, which is what IfClient checks.
        /// </summary>
        ClientOld client_;
        DataGridView members_ = Grid("Member", "Value");
        DataGridView operations_ = Grid("Operation", "Date");
        CheckBox[] schedule_ = new CheckBox[7];
        ComboBox opType_ = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", Width = 110 };
        DateTimePicker opDate_ = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        PictureBox picture_ = new PictureBox { Dock = DockStyle.Top, Height = 220, SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };

        public ClientForm()
        {
            Text = "Client";
            Size = new Size(1200, 760);
            StartPosition = FormStartPosition.CenterParent;
            members_.Columns[0].ReadOnly = true;
            // The typed value is written at once; when parsing or saving fails, the cell is set
            // back to the stored value, so the grid never keeps text that was not saved.
            members_.CellEndEdit += (s, e) => {
                if (e.RowIndex >= 0 && !SetMember((string)members_[0, e.RowIndex].Value, Convert.ToString(members_[1, e.RowIndex].Value)))
                    members_[1, e.RowIndex].Value = Show(client_.get((string)members_[0, e.RowIndex].Value));
            };
            operations_.ReadOnly = true;

            var days = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30 };
            for (int i = 0; i < 7; i++) {
                int day = i;
                schedule_[i] = new CheckBox { Text = days_[i], AutoSize = true };
                // When Click fires the box has already changed, so Checked is the wanted state; if
                // saving fails the box is toggled back.
                schedule_[i].Click += (s, e) => IfClient(() => { if (!SetDay(day, schedule_[day].Checked)) schedule_[day].Checked = !schedule_[day].Checked; });
                days.Controls.Add(schedule_[i]);
            }
            opType_.Items.AddRange(OperationOld.Types.Values.ToArray());
            opType_.SelectedIndex = 0;
            var opBar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            opBar.Controls.AddRange(new Control[] { opType_, opDate_,
                Button("Add", () => IfClient(() => AddOperation(((OperationOld.OType)opType_.SelectedItem).Id, opDate_.Value.Date))),
                Button("Remove", () => { var o = operations_.CurrentRow?.Tag as OperationOld; if (o != null) RemoveOperation(o); }) });
            var pic = Button("Picture...", () => IfClient(() => {
                var dlg = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif" };
                if (dlg.ShowDialog(this) == DialogResult.OK && !SetPicture(dlg.FileName)) MessageBox.Show(this, "Not an image: " + dlg.FileName);
            }));
            pic.Dock = DockStyle.Top;
            var right = new Panel { Dock = DockStyle.Right, Width = 440 };
            // Docked controls are laid out from the last added to the first, so the picture and
            // its button take the top, the bar the bottom, and the operations grid, added first,
            // fills the rest.
            right.Controls.AddRange(new Control[] { operations_, opBar, days, pic, picture_ });

            var tools = new ToolStrip();
            tools.Items.Add("< Previous", null, (s, e) => Step(-1));
            tools.Items.Add("Next >", null, (s, e) => Step(1));
            tools.Items.Add("New", null, (s, e) => { string[] names = AskNames(); if (names != null) NewClient(names[0], names[1]); });
            tools.Items.Add(new ToolStripSeparator());
            tools.Items.Add("Child Information", null, (s, e) => IfClient(() => new ChildInformationReport(client_).Preview()));
            tools.Items.Add("Emergency Information", null, (s, e) => IfClient(() => new EmergencyInformationReport(client_).Preview()));
            tools.Items.Add("Client Emergency Information", null, (s, e) => IfClient(() => new ClientEmergencyInformation(client_).Preview()));
            tools.Items.Add("Schedule Changes", null, (s, e) => IfClient(() => new ScheduleChanges(client_).Preview()));
            tools.Items.Add("Balance", null, (s, e) => IfClient(() => {
                using (var ask = new Utils.Dialog.AskDateInterval())
                    if (ask.ShowDialog(this) == DialogResult.OK) new BalanceReport(client_, ask.From, ask.To).Preview();
            }));
            Controls.AddRange(new Control[] { members_, right, tools });
        }

        static DataGridView Grid(params string[] columns)
        {
            var g = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            foreach (string c in columns) g.Columns.Add(c, c);
            return g;
        }

        static Button Button(string text, Action click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += (s, e) => click();
            return b;
        }

        static string Show(object value)
        {
            // Stored and typed values are compared through this one text form, so a DTime reads
            // the way SetMember expects it typed back, and null becomes an empty string.
            return value is DTime ? DTime.ToMMddyyyy((DTime)value, "/") : Convert.ToString(value);
        }

        bool Run(Job job)
        {
            // Commits only when the job returns true; otherwise it rolls back and shows err, and
            // the false result lets the caller undo its control.
            IDbConnection conn = Adapt.Open;
            IDbTransaction tran = DB.BeginTransaction(conn);
            string err = "";
            if (job(conn, tran, ref err)) {
                tran.Commit();
                return true;
            }
            tran.Rollback();
            MessageBox.Show(this, err);
            return false;
        }

        void IfClient(Action action)
        {
            if (client_ != null) action();
        }

        void Step(int delta)
        {
            // E.g. ids 5, 8, 9 with client 8 loaded: Next loads 9, and Next again stays on 9. If
            // the client is not in ids_, IndexOf gives -1, so Next goes to index 0 and Previous to
            // -2, which is ignored.
            int i = client_ == null ? -1 : ids_.IndexOf(client_.Id) + delta;
            if (i >= 0 && i < ids_.Count) LoadClient(ids_[i]);
        }

        public void AddClient(uint id)
        {
            ids_.Add(id);
        }

        public bool LoadClient(uint id)
        {
            // Ends a pending cell edit first, so its CellEndEdit saves to the client still shown
            // before client_ is replaced.
            members_.EndEdit();
            var c = new ClientOld(id);
            // On a failed load the form keeps the previous client and its controls.
            if (!c.Load(Adapt.Open, null))
                return false;
            client_ = c;
            Text = c.FullName;
            members_.Rows.Clear();
            foreach (var kv in c.DbValues)
                if (kv.Key != "schedule") members_.Rows.Add(kv.Key, Show(kv.Value));
            string days = c.Schedule;
            // Box i is checked when character i is '1', e.g. "0111110" checks Mon to Fri; a
            // shorter string leaves the missing days unchecked.
            for (int i = 0; i < 7; i++) schedule_[i].Checked = days.Length > i && days[i] == '1';
            operations_.Rows.Clear();
            foreach (OperationOld o in c.Operations)
                operations_.Rows[operations_.Rows.Add(o.TypeName, DTime.ToMMddyyyy(o.Date))].Tag = o;
            picture_.Image = ChildPicture.Get(id);
            return true;
        }

        // a member's text as typed in the grid: dates as MM/dd/yyyy, numbers as numbers, empty as null
        public bool SetMember(string member, string text)
        {
            object value = text;
            try {
                // Blank text clears the member; a date such as 3/4/2020 reads as March 4; a
                // negative, fractional or too large number makes Convert throw, which is reported
                // and returns false without saving.
                if (text.Trim().Length == 0) value = null;
                else if (dates_.Contains(member)) value = new DTime(DateTime.Parse(text, CultureInfo.GetCultureInfo("en-US")).Date);
                else if (numbers_.Contains(member)) value = Convert.ToUInt32(text.Trim());
            } catch (Exception ex) {
                MessageBox.Show(this, member + ": " + ex.Message);
                return false;
            }
            // Text equal to the stored value needs no write, e.g. a cell left unchanged or left
            // blank on a null member.
            if (Show(value) == Show(client_.get(member)))
                return true;
            return Run((IDbConnection conn, IDbTransaction tran, ref string err) => client_.UpdateMember(conn, tran, member, value, ref err));
        }

        // day: 0 Sunday ... 6 Saturday
        public bool SetDay(int day, bool on)
        {
            // The member is named Schedule. followed by the day number, and is set to 1 or 0.
            return Run((IDbConnection conn, IDbTransaction tran, ref string err) => client_.UpdateMember(conn, tran, "Schedule." + day, on ? 1 : 0, ref err));
        }

        public bool NewClient(string lastName, string firstName)
        {
            var c = new ClientOld(lastName, firstName);
            if (!Run((IDbConnection conn, IDbTransaction tran, ref string err) => c.Create(conn, tran, ref err)))
                return false;
            // The new id joins the browse list so Previous and Next reach it.
            ids_.Add(c.Id);
            return LoadClient(c.Id);
        }

        public bool AddOperation(OperationOld.Type type, DateTime date)
        {
            var o = new OperationOld(type, client_.Id, date);
            // The client is reloaded only after a committed save, so the list shows what the
            // database now holds.
            return Run((IDbConnection conn, IDbTransaction tran, ref string err) => o.Save(conn, tran, ref err)) && LoadClient(client_.Id);
        }

        public bool RemoveOperation(OperationOld o)
        {
            return Run((IDbConnection conn, IDbTransaction tran, ref string err) => o.Remove(conn, tran, ref err)) && LoadClient(client_.Id);
        }

        public bool SetPicture(string path)
        {
            // The shown picture changes only after the save succeeds; on false the caller reports
            // the file as not an image.
            if (!ChildPicture.Save(client_.Id, path))
                return false;
            picture_.Image = ChildPicture.Get(client_.Id);
            return true;
        }

        static string[] AskNames()
        {
            var last = new TextBox { Left = 90, Top = 10, Width = 180 };
            var first = new TextBox { Left = 90, Top = 40, Width = 180 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 195, Top = 75 };
            var f = new Form { Text = "New Client", ClientSize = new Size(285, 110), FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent, AcceptButton = ok };
            f.Controls.AddRange(new Control[] { new Label { Text = "Last name", Left = 10, Top = 13, Width = 75 }, last,
                new Label { Text = "First name", Left = 10, Top = 43, Width = 75 }, first, ok });
            // Null when the dialog closes without OK or the last name is blank; the first name may
            // be empty, and both are trimmed.
            return f.ShowDialog() == DialogResult.OK && last.Text.Trim().Length > 0 ? new[] { last.Text.Trim(), first.Text.Trim() } : null;
        }
    }
}
