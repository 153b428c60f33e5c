/*
 * Shows a month-style attendance grid: one row per client, one column per day from from_ to to_, a
 * Total column, and a one-row footer of per-day sums. The constructor builds the columns with
 * MakeTable, and Load calls RefreshClients. That loads clients, visits and staff ratios from the
 * database, filters clients into clients_, works out planned days, and then FillVisits paints the
 * cells and the sums. Double-clicks and key presses add or delete visits in their own transactions
 * and then redraw. The meal and after-school check boxes edit the visit under the current cell.
 * blockSignals_ mutes row highlighting and check-box writes while the grid or the boxes are being
 * refilled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Diagnostics;
using System.IO;
using static Sql;
using CMN;
using TELBELIA.Persistence;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.DomainModel;
using TELBELIA.DomainModel.ChildCare;
using Utils;
using Reports;
using Common;

namespace UI
{
    public partial class AttendanceForm1 : Form
    {
        /// <summary>
        /// Inclusive bounds of the shown range; each day column maps to one date between from_.Date
        /// and to_.Date.
        /// </summary>
        DateTime from_;
        DateTime to_;
        /// <summary>
        /// clients_ is the filtered list bound to gvTable, so grid row i always stands for
        /// clients_[i]; allClients_ holds every loaded client and is the source FillClients filters
        /// from.
        /// </summary>
        ClientOld.List_t clients_ = new ClientOld.List_t();
        ClientOld.List_t allClients_ = new ClientOld.List_t();

        /// <summary>
        /// Starting width of each day column; AdjustTable later recomputes day widths from the form
        /// width.
        /// </summary>
        int colWidth = 17;
        ClientVisitStorage visits_ = new ClientVisitStorage();
        /// <summary>
        /// Built in the constructor so that array position i holds the box whose Tag is "i";
        /// RefreshMeals relies on this when it compares chkMeals[i] with meals[i].
        /// </summary>
        System.Windows.Forms.CheckBox[] chkMeals;
        /// <summary>
        /// Column indexes fixed by MakeTable: Day1Col is the first day column in both grids,
        /// TotalCol the per-client total in gvTable, FooterTotalCol the grand total in gvFooter.
        /// </summary>
        int Day1Col;
        int TotalCol;
        int FooterTotalCol;
        /// <summary>
        /// Scratch counters rebuilt by CalcSum: clientcount is keyed by client Id, daycount by the
        /// day-of-month number (dt.Day), not by the full date.
        /// </summary>
        Dictionary<uint, int> clientcount = new Dictionary<uint, int>();
        Dictionary<int, int> daycount = new Dictionary<int, int>();
        /// <summary>
        /// Client Id to the dates its weekly schedule marks as planned; clients with no planned day
        /// in the range get no entry.
        /// </summary>
        Dictionary<uint, HashSet<DateTime>> planned_ = new Dictionary<uint, HashSet<DateTime>>();
        Font bigBoldFont;
        /// <summary>
        /// While true, SelectRow, UnselectRow and checkBox1_CheckedChanged do nothing, so
        /// programmatic grid or check-box changes are not written back.
        /// </summary>
        bool blockSignals_ = false;
        /// <summary>
        /// Staff counts per date and group, loaded for the whole range by RefreshClients and
        /// reloaded per day by the staff buttons.
        /// </summary>
        RatioOld.Daily ratios_ = new RatioOld.Daily();
        /// <summary>
        /// Milliseconds spent inside DrawCell, summed per call and reset at the start of each
        /// RefreshClients.
        /// </summary>
        double drawCellTime;

        /// <summary>
        /// Backing field for BoldFont; created on first use and then reused for every bold cell.
        /// </summary>
        Font boldFont_;

        /// <summary>
        /// from_ and to_ must be set before MakeTable, because it creates one column per date in
        /// that range. InitializeComponent must run first so the meal boxes exist when chkMeals is
        /// built.
        /// </summary>
        public AttendanceForm1(DateTime from, DateTime to)
        {
            InitializeComponent();

            from_ = from;
            to_ = to;
            chkMeals = new CheckBox[] {chkMeals0,chkMeals1,chkMeals2,chkMeals3,chkMeals4};
            toolStrip1.Items.Add("Reports", null, (s, e) => new ReportsForm(clients_).ShowDialog());
            // Opens the client editor with every loaded client queued, positioned on the first
            // one; with no clients it opens without loading one. The grid is reloaded afterwards
            // either way.
            toolStrip1.Items.Add("Clients", null, (s, e) => { var form = new ClientForm(); allClients_.ForEach(c => form.AddClient(c.Id)); if (allClients_.Count == 0 || form.LoadClient(allClients_[0].Id)) form.ShowDialog(); RefreshClients(); });
            MakeTable();
            Text = string.Format("{0}-{1}",DTime.ToMMddyyyy(from_,"/"),DTime.ToMMddyyyy(to_,"/"));
            // The null group is added before the real groups, so it is the first choice in the
            // combo.
            cobGroup.Items.Add(GroupFacade.NullValue);
            cobGroup.Items.AddRange(GroupFacade.Groups.ToArray()); 
            cobGroup.ValueMember = "Id";
            cobGroup.DisplayMember = "Name";
        }

        /// <summary>
        /// Counts visits per client and per day, ignoring a visit when a real group (Id &gt; 0) is
        /// selected and the client is not in it on that date. Example: a client in the group with
        /// visits on the 3rd and 4th gives clientcount 2, adds 1 to daycount[3] and daycount[4],
        /// and adds 2 to total. A day key is created at 0 before the filters, so a day whose visits
        /// are all filtered out still shows 0.
        /// </summary>
        void CalcSum()
        {
            var group = cobGroup.SelectedItem as Group;
            clientcount.Clear();
            daycount.Clear();
            int total = 0;
            foreach(ClientOld c in clients_) {
                clientcount[c.Id] = 0;
                if(!visits_.HasClient(c.Id)) {
                    continue;
                }
                foreach(DateTime dt in visits_.Dates(c.Id)) {
                    if(!daycount.ContainsKey(dt.Day)) {
                        daycount[dt.Day] = 0;
                    }
                    ClientVisit v = GetVisit(c,dt);
                    if(v==null) {
                        continue;
                    }
                    if(group != null && group.Id > 0 && !c.InGroup(group.Id,dt)) {
                        continue;
                    }
                    clientcount[c.Id]++;
                    daycount[dt.Day]++;
                    total++;
                }
            }

            // Writes per-client totals by row index, which matches clients_ order because clients_
            // is the grid's DataSource.
            for(int i=0;i<clients_.Count;i++) {
                int cnt = clientcount.ContainsKey(clients_[i].Id) ? clientcount[clients_[i].Id] : 0;
                gvTable.Rows[i].Cells[TotalCol].Value = cnt;
            }

            // Every date in the range gets a footer value, with 0 where no visit was counted; the
            // lookup uses only the day-of-month.
            for (DateTime dt = from_.Date; dt <= to_.Date; dt=dt.AddDays(1)) {
                int col = FindCellColumn(dt);
                int cnt = daycount.ContainsKey(dt.Day) ? daycount[dt.Day] : 0;
                gvFooter.Rows[0].Cells[col].Value = cnt;
            }
            gvFooter.Rows[0].Cells[FooterTotalCol].Value = total;
        }

        /// <summary>
        /// Adds matching columns to gvTable and gvFooter in the same order: Group, Last Name, First
        /// Name, one per day, Total. Column indexes therefore mean the same thing in both grids,
        /// and the footer cells line up under the table.
        /// </summary>
        void MakeTable()
        {
            gvTable.RowHeadersVisible = false;
            gvFooter.RowHeadersVisible = false;
            gvTable.EnableHeadersVisualStyles = false;
            gvFooter.EnableHeadersVisualStyles = false;
            int groupColWidth =  50;
            int totalColWidth = 40;
            colWidth = 17;

            Width = Global.Screen.Width;
            Height = Global.Screen.Height;


            gvTable.AutoGenerateColumns = false;
            gvFooter.AutoGenerateColumns = false;
            bigBoldFont = gvTable.Font;
            bigBoldFont = new Font(bigBoldFont.FontFamily,bigBoldFont.Size+6,FontStyle.Bold,bigBoldFont.Unit,bigBoldFont.GdiCharSet);


            // Named "cGroup" but unbound (empty DataPropertyName); FillClients fills it by hand
            // and the double-click handler looks it up by this name.
            DataGridViewColumn col0 = new DataGridViewTextBoxColumn();
            col0.HeaderText = "Group";
            col0.Name = "cGroup";
            col0.DataPropertyName = "";
            col0.ReadOnly = true;
			col0.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            col0.Width = groupColWidth;
            gvTable.Columns.Add(col0);
            col0 = new DataGridViewTextBoxColumn();
            col0.HeaderText = "";
            col0.ReadOnly = true;
			col0.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            col0.Width = groupColWidth;
            gvFooter.Columns.Add(col0);


            DataGridViewColumn col1 = new DataGridViewTextBoxColumn();
            col1.HeaderText = "Last Name"; 
            col1.Name = "LastName";
            col1.DataPropertyName = "LastName";
            col1.ReadOnly = true;
			col1.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            gvTable.Columns.Add(col1);
            col1 = new DataGridViewTextBoxColumn();
            col1.ReadOnly = true;
            gvFooter.Columns.Add(col1);

            DataGridViewColumn col2 = new DataGridViewTextBoxColumn();
            col2.HeaderText = "First Name"; 
            col2.Name = "FirstName";
            col2.DataPropertyName = "FirstName";
            col2.ReadOnly = true;
			col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            gvTable.Columns.Add(col2);
            col2 = new DataGridViewTextBoxColumn();
            col2.ReadOnly = true;
            gvFooter.Columns.Add(col2);

            // col2 here is the footer's First Name column; its index equals the table's because
            // both grids received the same columns in the same order, so Day1Col is 3.
            Day1Col = col2.Index + 1;

            // Each day column is named "day1", "day2" and so on; AdjustTable finds day columns by
            // the "day" prefix. Example: a range of the 1st to the 30th yields day columns 3..32
            // and puts Total at 33.
            int dayNo = 1;
            for(DateTime dt=from_;dt<=to_;dt=dt.AddDays(1)) {
                DataGridViewColumn c = new DataGridViewTextBoxColumn();
                c.ReadOnly = true;
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                c.Width = colWidth;
                c.MinimumWidth = colWidth;
                c.Name = "day" + dayNo.ToString();
                c.HeaderText = dt.Day.ToString();
                c.HeaderCell.Style.Font = new Font("Arial",7);
                if (dt.DayOfWeek == System.DayOfWeek.Saturday || dt.DayOfWeek == System.DayOfWeek.Sunday) {
                    c.DefaultCellStyle.BackColor = Color.Pink;
                    c.HeaderCell.Style.BackColor = Color.Pink;
                }
                gvTable.Columns.Add(c);
                c = new DataGridViewTextBoxColumn();
                c.HeaderText = dt.Day.ToString();
                c.ReadOnly = true;
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                c.Width = colWidth;
                c.MinimumWidth = colWidth;
                c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                if (dt.DayOfWeek == System.DayOfWeek.Saturday || dt.DayOfWeek == System.DayOfWeek.Sunday) {
                    c.DefaultCellStyle.BackColor = Color.Pink;
                    c.HeaderCell.Style.BackColor = Color.Pink;
                }
                gvFooter.Columns.Add(c);
                dayNo++;
            } 
            // The footer has exactly one row; cell 2 (under First Name) carries the caption, and
            // CalcSum fills the day and total cells of row 0.
            int row = gvFooter.Rows.Add();
            gvFooter.Rows[row].Cells[2].Value = "Day Sum:";
            DataGridViewColumn col = new DataGridViewTextBoxColumn();
            col.HeaderText = "Total";
            col.ReadOnly = true;
			col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            col.Width = totalColWidth;
            col.MinimumWidth = totalColWidth;
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col.DefaultCellStyle.BackColor = Color.AliceBlue;
            col.Name = "Total";
            gvTable.Columns.Add(col);
            TotalCol = col.Index;

            col = new DataGridViewTextBoxColumn();
            col.ReadOnly = true;
			col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            col.Width = totalColWidth;
            col.MinimumWidth = totalColWidth;
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col.DefaultCellStyle.BackColor = Color.AliceBlue;
            gvFooter.Columns.Add(col);
            FooterTotalCol = col.Index;
        }

        /// <summary>
        /// Selects the cell in column col on the row of clientId; does nothing if that client is
        /// not in clients_.
        /// </summary>
        void SelectClient(uint clientId,int col) {
            for(int i=0;i<clients_.Count;i++) {
                if(clients_[i].Id == clientId) {
                    gvTable.Rows[i].Cells[col].Selected = true;
                    break;
                } 
            }
        }

        /// <summary>
        /// Reloads everything for the range in a fixed order: all clients, visits, then ratios
        /// (skipped when the client load reported failure). FillClients then filters, planned days
        /// are rebuilt, and FillVisits repaints. planned_ must be rebuilt before FillVisits,
        /// because DrawCell reads it.
        /// </summary>
        void RefreshClients() {
            DateTime started = DateTime.Now;
            drawCellTime = 0;
            var old = Cursor;
            Cursor = Cursors.WaitCursor;
            clients_ = new ClientOld.List_t();
            allClients_ = new ClientOld.List_t();
            ClientOld.List_t otherClients = new ClientOld.List_t();
            bool ok = ClientOld.LoadAllClients(Adapt.Open,allClients_);
            visits_ = new ClientVisitStorage(ClientVisitFacade.Instance.Load(Adapt.Open,from_,to_));
            ratios_.Clear();
            ok = ok ? RatioOld.Load(Adapt.Open,from_,to_,ratios_) : ok;
            FillClients();
            planned_.Clear();
            // The schedule is read as seven characters indexed by DayOfWeek, Sunday = 0, and a '1'
            // marks that weekday as planned. Example: "0111110" plans Monday to Friday. A string
            // of any other length plans nothing for that client.
            for(int i=0;i<clients_.Count;i++) {
                string sched = clients_[i].getString("schedule");
                ClientOld clt = clients_[i];
                List<DateTime> plannedDays = new List<DateTime>();
                for (DateTime schDt=from_.Date;schDt<=to_.Date;schDt=schDt.AddDays(1)) {
                    if (sched.Length != 7) 
                        continue;
                    if (sched[(int)schDt.DayOfWeek] == '1') {
                        plannedDays.Add(schDt);
                    }
                }
                if (plannedDays.Any())
                    planned_[clt.Id] = new HashSet<DateTime>(plannedDays);
            }
            FillVisits(); 
            Cursor = old;
            var spent = (DateTime.Now-started).TotalMilliseconds;
        }

        /// <summary>
        /// Signals are blocked during the first load so the CellEnter events raised while binding
        /// rows do not highlight rows.
        /// </summary>
        private void AttendanceForm1_Load(object sender, EventArgs e)
        {
            blockSignals_ = true;
            RefreshClients(); 
            blockSignals_ = false;
        }

        /// <summary>
        /// Keeps clients active in the range (or every client when AllClients is checked) and, with
        /// a real group selected, only those in that group at some point of the range. It sets
        /// blockSignals_ back to false on exit whatever the caller had set, so a caller's later
        /// steps run with signals enabled.
        /// </summary>
        void FillClients()
        {
            blockSignals_ = true;
            DateTime nw = DateTime.Now;
            var selgrp = cobGroup.SelectedItem as Group;
            clients_ = new ClientOld.List_t();
            foreach (ClientOld c in allClients_) {
                if (chkAllClients.Checked || c.IsActive(from_,to_)) {
                    if (selgrp != null && selgrp.Id > 0 && !c.InGroup(selgrp.Id,from_,to_)) {
                        continue;
                    }

                    clients_.Add(c);
                }
            }
            // Rebinding recreates the rows, so the group names below must be written after this
            // line, and the first three footer widths are copied so the day columns line up.
            gvTable.DataSource = clients_;
            gvFooter.Columns[0].Width = gvTable.Columns[0].Width;
            gvFooter.Columns[1].Width = gvTable.Columns[1].Width;
            gvFooter.Columns[2].Width = gvTable.Columns[2].Width;
            for(int i=0;i<clients_.Count;i++) {
                ClientOld c = clients_[i];
                gvTable.Rows[i].Cells["cGroup"].Value = GroupFacade.FindName(c.GroupsOfClient);
            }

            AdjustTable();
            lblCount.Text = "Total:"+clients_.Count.ToString();
            blockSignals_ = false;
        }


        /// <summary>
        /// Maps a date to its grid column, or -1 outside the range. Example: with from_ on the 1st
        /// and Day1Col 3, the 5th gives 4 + 3 = 7.
        /// </summary>
        int FindCellColumn(DateTime date) 
        {
            if (date >= from_ && date <= to_)
                return (date.Date - from_.Date).Days + Day1Col;
            return -1;
        }

        /// <summary>
        /// Inverse of FindCellColumn; returns null for the name columns and also for Total, since
        /// Total's offset from Day1Col lands one day past to_.
        /// </summary>
        DTime FindDate(int col) 
        {
            DTime dt = null;
            if(col >= Day1Col) {
                DateTime d = from_.AddDays(col-Day1Col).Date;
                if(d <= to_.Date) {
                    dt = new DTime(d);
                }
            }
            return dt;
        }

        /// <summary>
        /// Paints before summing; both read the current clients_, visits_ and selected group.
        /// </summary>
        void FillVisits() {
            DrawCells();
            CalcSum();
        }

        private void gvTable_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void visitsToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void calculateSumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CalcSum();
        }

        private void gvTable_ColumnDividerDoubleClick(object sender, DataGridViewColumnDividerDoubleClickEventArgs e)
        {

        }

        /// <summary>
        /// A null client yields null, so callers with a bad row index get "no visit" instead of an
        /// exception.
        /// </summary>
        ClientVisit GetVisit(ClientOld client,DateTime dt) 
        {
            if (client == null)
                return null;
                return visits_.Get(client.Id,dt);
        }

        /// <summary>
        /// Out-of-range rows (including -1 for headers) resolve to a null client and hence a null
        /// visit.
        /// </summary>
        ClientVisit GetVisit(int row,DateTime dt) 
        {
            ClientOld client = row >= 0 && row < clients_.Count ? clients_[row] : null;
            return GetVisit(client,dt);
        }

        /// <summary>
        /// Double-clicking a name, group or row-header cell opens the client editor for all shown
        /// clients, then reloads and reselects that client. Double-clicking a day cell applies the
        /// current ActionType to that client and date.
        /// </summary>
        private void gvTable_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if(e.RowIndex >= 0 && e.RowIndex < clients_.Count) {
                var client = clients_[e.RowIndex];
                if(e.ColumnIndex < 0 || gvTable.Columns[e.ColumnIndex].Name == "FirstName"
                    || gvTable.Columns[e.ColumnIndex].Name == "LastName" || gvTable.Columns[e.ColumnIndex].Name == "cGroup") {
                    var form = new ClientForm();
                    foreach(var c in clients_) {
                        form.AddClient(c.Id);
                    }
                    if(form.LoadClient(client.Id)) {
                        form.ShowDialog();
                        RefreshClients();
                        SelectClient(client.Id, e.ColumnIndex);
                    }
                    return;
                } else {
                    // FindDate is null for the Total column, so double-clicks there are ignored.
                    DTime dt = FindDate(e.ColumnIndex);
                    if(dt == null || dt.Date < from_.Date || dt.Date > to_.Date)
                        return;
                    // Neither adding nor deleting is allowed on a date the client is on hold.
                    if(client.OnHold(dt.Date)) { // this date is on hold
                        MessageBox.Show("Client is on hold this date");
                        return;
                    }

                    var v = GetVisit(e.RowIndex,dt.Date);

                    switch(ActionType) {
                        case "VISIT":
                        {
                            SetVisit(e.RowIndex,e.ColumnIndex,clients_[e.RowIndex],v);
                            RefreshMeals();
                        }
                        break;
                        case "DEL":
                        {
                            if(v != null) {
                                DeleteVisit(e.RowIndex,e.ColumnIndex,v);
                                RefreshMeals();
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Blanks a cell and paints it white; used after a visit is removed, because DrawCell
        /// leaves cells with nothing to show untouched.
        /// </summary>
        void ClearCell(int row,int col)
        {
            gvTable.Rows[row].Cells[col].Value = "";
            gvTable.Rows[row].Cells[col].Style.BackColor = Color.White;
        }

        /// <summary>
        /// Only a stored visit (Id &gt; 0) is deleted in a transaction; a visit with no Id is only
        /// dropped from the cache. If the delete fails, it rolls back, shows the error and leaves
        /// the cache and cell as they were. A null visit just recalculates the sums.
        /// </summary>
        void DeleteVisit(int row,int col,ClientVisit v)
        {
            IDbConnection cnn = Adapt.Open;
            IDbTransaction trans = (v != null && v.Id > 0) ? DB.BeginTransaction(cnn) : null;

            if (v != null) {
                if(v.Id > 0) {
                        try {
                            ClientVisitFacade.Instance.Delete(cnn,trans,v);
                            trans.Commit();
                        } catch (Exception e) {
                            trans.Rollback();
                            MessageBox.Show(e.Message);
                            return;
                        }
                }
            } 
            // The cache and cell change only after a successful commit, so the grid never shows a
            // removed visit that is still stored.
            if(v != null) {
                visits_.Remove(v);
                ClearCell(row,col);
            }
            CalcSum();
        }

        /// <summary>
        /// Reads the selected group once and repaints every day cell of every shown client.
        /// </summary>
        void DrawCells()
        {
            Group group = cobGroup.SelectedItem as Group;
            for(int row=0;row<clients_.Count;row++) {
                if(clients_[row] == null) {
                    continue;
                }
                for(DateTime dt=from_.Date;dt<=to_.Date;dt=dt.AddDays(1)) {
                    DrawCell(row,dt,group);
                }
            }
        }

        /// <summary>
        /// Does nothing for non-day columns, since FindDate returns null there.
        /// </summary>
        void DrawCell(int row,int col) 
        {
            var dt = FindDate(col);
            if(dt != null) {
                DrawCell(row,dt.Date);
            }
        }

        void DrawCell(int row,DateTime dt) 
        {
            DrawCell(row,dt,cobGroup.SelectedItem as Group);
        }

        private Font BoldFont => boldFont_ ?? (boldFont_ = new Font(gvTable.Font, FontStyle.Bold));

        /// <summary>
        /// Chooses one look per cell in priority order. On hold shows "G" on salmon. A visit shows
        /// "A" (bold) for after school or "X", orange when Status is 1. A planned day with no visit
        /// shows a blank on the canceled colors. A weekend with no visit is pink. A non-blank mark
        /// on a date when the client is outside the selected group, or inactive, becomes a red
        /// "ERR".
        /// </summary>
        void DrawCell(int row,DateTime dt,Group group) {
            if(row < 0 || row >= clients_.Count) {
                return;
            }
            DateTime nw = DateTime.Now;
            int col = FindCellColumn(dt);
            ClientOld client = clients_[row];
            if(client == null)
                return;
            bool not_in_group = (group != null && group.Id > 0 && !client.InGroup(group.Id,dt));
            if(!not_in_group) {
                not_in_group = !client.IsActive(dt);
            }

            ClientVisit v = visits_.Get(client.Id,dt);

            bool vplanned = planned_.ContainsKey(client.Id) && planned_[client.Id].Contains(dt);
            bool onhold = client.OnHold(dt.Date);
            // Cells with no visit, hold or plan are left as they are; clearing them is ClearCell's
            // job.
            if(v == null && !onhold && !vplanned) 
                return;

            var cell = gvTable.Rows[row].Cells[col] as DataGridViewTextBoxCell;
            if(cell == null)
                return;
            string sgn = "";
            Color back = Color.White;
            Color fore = Color.Black;
            bool bold = false;
            if (onhold) {
                sgn = "G";
                back = Color.Salmon;
                fore = Global.Config.CanceledFColor;
            } else if(v != null) {
                sgn = v.Afterschool ? "A" : "X";
                bold = v.Afterschool;
                back =  v.Status == 1 ? Color.Orange : Global.Config.PlannedBGColor;
                fore = v.Status == 1 ? Color.White : Global.Config.PlannedFColor;
            } else if (vplanned) {
                sgn = " ";
                back = Global.Config.CanceledBGColor;
                fore = Global.Config.CanceledFColor;
            } else if(dt.Date.DayOfWeek == System.DayOfWeek.Saturday || dt.Date.DayOfWeek == System.DayOfWeek.Sunday) {
                back = Color.Pink;
            }

            // Trim makes the planned-only blank exempt, so only "G", "X" or "A" can turn into
            // "ERR".
            if(not_in_group && sgn.Trim() != "") {
                back = Color.Red;
                fore = Color.White;
                sgn = "ERR";
            }

            cell.Value = sgn;
            // A null font makes the cell fall back to the column or grid font.
            cell.Style.Font = bold ? BoldFont : null;
            cell.Style.ForeColor = fore;
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            cell.Style.BackColor = back;
            drawCellTime += (DateTime.Now-nw).TotalMilliseconds;
        }

        /// <summary>
        /// Syncs the ratio panel, meal boxes and after-school box to the current cell. It computes
        /// the wanted states first and then applies them with signals blocked, so
        /// checkBox1_CheckedChanged does not write these programmatic changes to the database. It
        /// needs gvTable.CurrentCell to be set.
        /// </summary>
        void RefreshMeals() 
        {
            bool ratioVisible = false;
            bool[] meals = new bool[]{false,false,false,false,false};
            bool mealsEnabled = false;
            bool afterSchoolEnabled = false;
            bool afterSchool = false;

            int row = gvTable.CurrentCell.RowIndex;
            int col = gvTable.CurrentCell.ColumnIndex;

            DTime dt = FindDate(col);
            if(dt != null) {
                Group group = cobGroup.SelectedItem as Group;
                // The staff buttons and panel appear only for a real group (Id > 0) on a day
                // column; zero or missing counts show as empty text.
                if(group != null && group.Id > 0) {
                    RatioOld r = ratios_.Get(dt.Date,group.Id);
                    btnStaff10.Text = r == null || r.Staff10 == 0 ? "" : r.Staff10.ToString();
                    btnStaff12.Text = r == null || r.Staff12 == 0 ? "" : r.Staff12.ToString();
                    ratioVisible = true;
                }

                if(row >= 0 && row < clients_.Count) {
                    ClientOld client = clients_[row];
                    ClientVisit v = GetVisit(client,dt.Date);
                    if (v != null) {
                        // Each box's Tag is its meal index, so meals[] ends up in the same order
                        // as chkMeals.
                        foreach (CheckBox cb in chkMeals) {
                            int mi = Convert.ToInt32(cb.Tag);
                            meals[mi] = ClientVisitFacade.Instance.Meals(mi,v);
                        }
                        mealsEnabled = true;
                        afterSchoolEnabled = true;
                        afterSchool = v.Afterschool;
                    }
                }
            }

            // Saves and restores the caller's blockSignals_ value instead of forcing false, so
            // calls made during a blocked refresh stay blocked.
            bool blockSig = blockSignals_;
            blockSignals_ = true;


            // Each property is assigned only when it differs, avoiding extra CheckedChanged events
            // and repaints.
            if (pnRatio.Visible != ratioVisible) 
                pnRatio.Visible = ratioVisible;
            if (pnMeals.Enabled != mealsEnabled) 
                pnMeals.Enabled = mealsEnabled;
            if (chkAfterSchool.Checked != afterSchool) 
                chkAfterSchool.Checked = afterSchool;
            if (chkAfterSchool.Enabled != afterSchoolEnabled) 
                chkAfterSchool.Enabled = afterSchoolEnabled;
            for (int i = 0; i < chkMeals.Length; i++) { 
                if (chkMeals[i].Checked != meals[i])
                    chkMeals[i].Checked = meals[i];
            }

            blockSignals_ = blockSig;
        }

        /// <summary>
        /// Creates and stores a visit only when none exists for that cell; an existing visit is
        /// left unchanged but still redrawn. col must be a day column, since FindDate(col) is
        /// dereferenced.
        /// </summary>
        void SetVisit(int row,int col,ClientOld client,ClientVisit v) 
        {
            if(v == null) {
                DateTime date = FindDate(col).Date;
                IDbConnection cnn = Adapt.Open;
                IDbTransaction trans = DB.BeginTransaction(cnn);
                try {
                    // New visits start with the meal string "11110".
                    v = new ClientVisit() { Date = date, ClientId = client.Id, Meals = "11110" };
                    ClientVisitFacade.Instance.Save(cnn,trans,v);
                    trans.Commit();
                    // Added to the cache only after commit, so a failed save leaves neither cache
                    // nor cell changed.
                    visits_.Add(v);
                } catch (Exception e) {
                    trans.Rollback();
                    MessageBox.Show(e.Message);
                }
            }
            DrawCell(row,col);
            CalcSum();
        }

        /// <summary>
        /// Holds the Tag of the checked action button, "VISIT" or "DEL"; starts as "VISIT" to match
        /// the button checked in the designer.
        /// </summary>
        string ActionType = "VISIT";
        /// <summary>
        /// Raised for both radio buttons when the choice moves: the one losing the check is
        /// recolored to the normal colors, and the one gaining it sets ActionType and triggers a
        /// repaint.
        /// </summary>
        private void ActionType_Changed(object sender, EventArgs e)
        {
            RadioButton rbx = sender as RadioButton;
            if(rbx != null) {
                rbx.BackColor = rbx.Checked ? Color.Teal : SystemColors.Control;
                rbx.ForeColor = rbx.Checked ? Color.White : SystemColors.ControlText;
                if(rbx.Checked) {
                    ActionType = (string)rbx.Tag;
                    FillVisits();

                }
            }

        }

        /// <summary>
        /// Names of the cells that SelectRow and UnselectRow recolor to mark the current row.
        /// </summary>
        string[] highlighted = new string[]{"FirstName","LastName"};

        /// <summary>
        /// Spreads the form width over the day columns: w = (Width - 30 - widths of non-day
        /// columns) / day count, floored at 10. The header font size is 4 + w/8. Example: Width
        /// 1257 and non-day columns totalling 290 give (1257 - 320) / 30 = 31, and a header font of
        /// 4 + 3 = 7. The matching footer columns get the same width.
        /// </summary>
        void AdjustTable() 
        {
            // Skipped when minimized, since Width is then too small to give usable columns.
            if(gvTable.ColumnCount == 0 || WindowState == FormWindowState.Minimized)
                return;

            int otherWidth = 30;
            int dayCols = 0;
            for(int i=0;i<gvTable.ColumnCount;i++) {
                if(gvTable.Columns[i].Name.StartsWith("day")) {
                    dayCols++;
                } else {
                    otherWidth += gvTable.Columns[i].Width;
                }
            }

            int w = (Width-otherWidth)/dayCols;
            if(w < 10) {
                w = 10;
            }

            int totalWidth = 0;
            for(int i=0;i<gvTable.ColumnCount;i++) {
                if(gvTable.Columns[i].Name.StartsWith("day")) {
                    Font f = gvTable.Font, old = gvTable.Columns[i].HeaderCell.Style.Font;
                    f = new Font(f.FontFamily,4+w/8,FontStyle.Bold,f.Unit,f.GdiCharSet);
                    gvTable.Columns[i].HeaderCell.Style.Font = f;
                    // The replaced header font is disposed only after the new one is assigned, so
                    // the header never points at a disposed font.
                    if (old != null) old.Dispose();
                    gvTable.Columns[i].Width = w;
                    gvFooter.Columns[i].Width = w;
                }
                totalWidth += gvTable.Columns[i].Width;
            }
        }

        private void AttendanceForm1_Resize(object sender, EventArgs e)
        {
        }



        private void button3_Click(object sender, EventArgs e)
        {
        }


        private void button7_Click(object sender, EventArgs e)
        {
            int col = gvTable.CurrentCell.ColumnIndex;
            DTime dt = FindDate(col);
            if(dt == null)
                return;
        }

        /// <summary>
        /// Refills and repaints under a wait cursor; FillClients ends by unblocking signals before
        /// FillVisits runs.
        /// </summary>
        private void chkAllClients_CheckedChanged(object sender, EventArgs e)
        {
            blockSignals_ = true;
            var old = Cursor;
            Cursor = Cursors.WaitCursor;
            FillClients(); 
            FillVisits();
            Cursor = old;
            blockSignals_ = false;
        }

        private void layout_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Only header cells (RowIndex &lt; 0) are examined, and Handled is never set true, so the
        /// grid paints every cell itself.
        /// </summary>
        private void gvTable_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if(e.RowIndex < 0) {
                DTime dt = FindDate(e.ColumnIndex);
                if(dt != null) {
                    if(dt.Date.DayOfWeek == System.DayOfWeek.Saturday || dt.Date.DayOfWeek == System.DayOfWeek.Sunday) {
                        StringFormat myFormat = new StringFormat();
                        myFormat.Alignment = StringAlignment.Center;
                        var style = e.CellStyle;
                        Rectangle r = new Rectangle(e.CellBounds.X,e.ClipBounds.Y, e.CellBounds.Width, e.CellBounds.Height-5);
                        return;
                    } 
                } 
                e.Handled = false;
            }
        }

        /// <summary>
        /// A group change refilters clients and repaints, since both the row set and the ERR marks
        /// depend on the group.
        /// </summary>
        private void cobGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillClients();
            FillVisits();
            CalcSum();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            int row = gvTable.CurrentCell.RowIndex;
        }

        private void gvTable_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void gvTable_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The name cells lose their highlight when the cell is left and regain it on enter.
        /// </summary>
        private void gvTable_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            UnselectRow(e.RowIndex);
        }

        /// <summary>
        /// RefreshMeals runs first so the panel reflects the newly entered cell before the row
        /// highlight changes.
        /// </summary>
        private void gvTable_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            RefreshMeals();
            SelectRow(e.RowIndex);
        }

        /// <summary>
        /// idx must be a valid row; both highlight methods do nothing while signals are blocked.
        /// </summary>
        void UnselectRow(int idx) 
        {
            if(blockSignals_) {
                return;
            }
            foreach(string nm in highlighted) {
                var cell = gvTable.Rows[idx].Cells[nm];
                cell.Style.BackColor = Color.White;
                cell.Style.ForeColor = Color.Black;
            }
        }

        void SelectRow(int idx) 
        {
            if(blockSignals_) {
                return;
            }
            foreach(string nm in highlighted) {
                var cell = gvTable.Rows[idx].Cells[nm];
                cell.Style.BackColor = SystemColors.Highlight;
                cell.Style.ForeColor = SystemColors.HighlightText;
            }
        }

        /// <summary>
        /// Shared by the five meal boxes and the after-school box; the Tag picks the update
        /// ("AFTERSCHOOL" or a meal index). It writes only when the current cell is a day with an
        /// existing visit, in a transaction committed on success or rolled back with an error
        /// message.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (blockSignals_)
                return;

            int row = gvTable.CurrentCell.RowIndex;
            int col = gvTable.CurrentCell.ColumnIndex;
            if(row >= 0 && row < clients_.Count) {
                ClientOld client = clients_[row];
                DTime dt = FindDate(col);
                if(dt != null) {
                    ClientVisit v = visits_.Get(client.Id,dt.Date);
                    if(v != null) {
                        CheckBox cb = sender as CheckBox;
                        if (cb != null) {
                            IDbConnection cnn = Adapt.Open;
                            IDbTransaction trans = DB.BeginTransaction(cnn);
                            string err = "";
                            bool ok = true;
                                if (cb.Tag == "AFTERSCHOOL") {
                                    try {
                                        ClientVisitFacade.Instance.UpdateAfterSchool(cb.Checked,cnn,trans,v);
                                    } catch(Exception ex) {
                                        ok = false;
                                        err = ex.Message;
                                    }
                                } else {
                                    // Meal boxes carry numeric tags "0".."4", which become the
                                    // meal index passed to the update.
                                    int n = Convert.ToInt32(cb.Tag);
                                    try {
                                        ClientVisitFacade.Instance.UpdateMealsValue(n, cb.Checked, cnn, trans, v);
                                    } catch (Exception ex) {
                                        ok = false;
                                        err = ex.Message;
                                    }
                                }
                            if(ok) {
                                trans.Commit();
                            } else {
                                trans.Rollback();
                                MessageBox.Show(err);
                                RefreshMeals(); // the boxes as stored
                            }
                        }
                    }
                }

            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
        }


        private void button4_Click(object sender, EventArgs e)
        {
        }

        private void button6_Click(object sender, EventArgs e)
        {
        }

        private void button5_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keyboard editing of the current day cell: X (either case, via ToUpper) adds a visit when
        /// none exists, and space deletes one. Unlike double-click, it checks neither ActionType
        /// nor the client's hold dates.
        /// </summary>
        private void gvTable_KeyPress(object sender, KeyPressEventArgs e)
        {
            int col = gvTable.CurrentCell.ColumnIndex;
            int row = gvTable.CurrentCell.RowIndex;
            DTime dt  = FindDate(col);
            if(dt == null || row >= clients_.Count) {
                return;
            }
            ClientOld client = clients_[row];
            ClientVisit v = GetVisit(row,dt.Date);

            string key = e.KeyChar.ToString().ToUpper();

            if(key == "X" && v == null) { // x
                SetVisit(row,col,client,v);
                RefreshMeals();
                return;
            }
            if(key == " ") { // space
                // With no visit, DeleteVisit only recalculates the sums.
                DeleteVisit(row,col,v);
                RefreshMeals();
            } 
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
        }

        private void statisticToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void phonesToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void attendanceToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void copyEMailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Asks for a date interval, defaulting to the last month up to today, and previews a
        /// schedule report for the shown clients and the selected group.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e) 
        {
            var group = cobGroup.SelectedItem as Group;
            var fm = new Utils.Dialog.AskDateInterval { From = DateTime.Now.AddMonths(-1).Date, To = DateTime.Now.Date };
            if (fm.ShowDialog() == DialogResult.OK) {
                var rep = new ClientScheduleReport(group, clients_, DateTime.Now.Date);
                rep.Preload(Adapt.Open,fm.From,fm.To);
                rep.Preview();
            }
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            var selgrp = cobGroup.SelectedItem as Group;
            var rep = new ClientsPhoneList(selgrp,clients_,DateTime.Now);
            rep.Preview();
        }

        /// <summary>
        /// Writes a numbered CSV of the shown clients with birth date and age, then opens the
        /// folder holding the saved file.
        /// </summary>
        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            var selgrp = cobGroup.SelectedItem;
            List<List<string>> rows = new List<List<string>>();
            string[] header = new string[] { "", "Last Name", "First Name", "DOB", "Age" };
            int cnt = 0;
            foreach(var clt in clients_) {
                rows.Add(new List<string>(new string[] { (++cnt).ToString(), clt.LastName, clt.FirstName, DTime.ToMMddyyyy(clt.get("DBirth") as DTime,"/"), clt.AgeInfo }));
            }

            var csv = CsvExport.Generate(rows,",",header);
            var saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "CSV files | *.csv";
            saveFileDialog1.RestoreDirectory = false;
            saveFileDialog1.FileName = "Birthdays in CSV .csv";
            if ( saveFileDialog1.ShowDialog() == DialogResult.OK) {
                File.WriteAllText(saveFileDialog1.FileName,csv);
                Process.Start(Path.GetDirectoryName(saveFileDialog1.FileName));
            }
        }

        /// <summary>
        /// Lists the mother's and then the father's address for each client, skipping empty ones,
        /// joined with "; " into a text box in a plain modal form.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            List<string> emails = new List<string>();
            foreach (ClientOld c in clients_) {
                string father = c.getString("FatherEmail");
                string mother = c.getString("MotherEmail");
                if(mother.Length > 0) {
                    emails.Add(mother);
                }
                if(father.Length > 0) {
                    emails.Add(father);
                }
            }
            TextBox tb = new TextBox();
            tb.Multiline = true;
            Form nw = new Form();
            nw.Controls.Add(tb);
            tb.Dock = DockStyle.Fill;
            tb.Text = string.Join("; ",emails.ToArray());
            nw.ShowDialog();
        }

        /// <summary>
        /// Attendance report for the month of from_ over the shown clients; button1_Click_2 builds
        /// the same report with the last argument true.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e) {
            var rep = new AttendanceReport(cobGroup.SelectedItem as Group,from_.Year,from_.Month,clients_,visits_,false);
            rep.Preview();
        }

        /// <summary>
        /// Opens payments at the Sunday of from_'s week: from_ minus its DayOfWeek. Example: a
        /// Wednesday (3) steps back three days. The grid is reloaded afterwards.
        /// </summary>
        private void toolStripButton6_Click(object sender, EventArgs e) 
        {
            var dlg = new WeekPaymentsForm(from_.AddDays(-(int)from_.DayOfWeek));
            dlg.ShowDialog();
            RefreshClients();
        }


        /// <summary>
        /// Needs a day column and a real group. It offers the stored 10 o'clock count (or 1 when
        /// none) within 0..3, saves it, reloads that single day's ratio and refreshes the button
        /// text. btnStaff12_Click does the same for the other count.
        /// </summary>
        private void btnStaff10_Click(object sender, EventArgs e)
        {
            int col = gvTable.CurrentCell.ColumnIndex;
            DTime dt = FindDate(col);
            if (dt == null)
                return;
            Group group = cobGroup.SelectedItem as Group;
            if (group == null || group.Id <= 0)
                return;
            RatioOld r = ratios_.Get(dt.Date, group.Id);
            // A stored zero is offered as 1, the same as a missing ratio.
            int v = r == null || r.Staff10 == 0 ? 1 : r.Staff10;
            var ask = new Utils.Dialog.AskNumeric() { Range = new decimal[] { 0, 3 }, Value = v };
            if (ask.ShowDialog() == DialogResult.OK) {
                string err = "";
                if (RatioOld.SetStaff10(dt.Date,group.Id,(int)ask.Value,CMN.Adapt.Open,ref err)) {
                    RatioOld.Load(CMN.Adapt.Open,dt.Date,dt.Date,ratios_);
                } else MessageBox.Show(err);
                RefreshMeals();
            }
        }

        private void btnStaff12_Click(object sender, EventArgs e)
        {
            int col = gvTable.CurrentCell.ColumnIndex;
            DTime dt = FindDate(col);
            if (dt == null)
                return;
            Group group = cobGroup.SelectedItem as Group;
            if (group == null || group.Id <= 0)
                return;
            RatioOld r = ratios_.Get(dt.Date, group.Id);
            int v = r == null || r.Staff12 == 0 ? 1 : r.Staff12;
            var ask = new Utils.Dialog.AskNumeric() { Range = new decimal[] { 0, 3 }, Value = v };
            if (ask.ShowDialog() == DialogResult.OK) {
                string err = "";
                if (RatioOld.SetStaff12(dt.Date,group.Id,(int)ask.Value,CMN.Adapt.Open,ref err)) {
                    RatioOld.Load(CMN.Adapt.Open,dt.Date,dt.Date,ratios_);
                } else MessageBox.Show(err);
                RefreshMeals();
            }
        }

        /// <summary>
        /// Uses allClients_, not the filtered list, together with the loaded visits and ratios.
        /// </summary>
        private void toolStripButton7_Click(object sender, EventArgs e) {
            var rep = new RatioReport(from_, to_, ratios_, visits_, allClients_);
            rep.Preview();
        }

        /// <summary>
        /// Needs the current cell to be on a day column; that date and the selected group drive the
        /// weekly sign-in sheet.
        /// </summary>
        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            int col = gvTable.CurrentCell == null ? -1 : gvTable.CurrentCell.ColumnIndex;
            DTime dt = FindDate(col);
            if (dt == null)
                return;
            var selgrp = cobGroup.SelectedItem as Group;

            WeeklySignInReport rep = new WeeklySignInReport(dt.Date,selgrp);
            rep.Preload(Adapt.Open);
            rep.Preview();
        }

        private void button1_Click_2(object sender, EventArgs e)
        {
            var rep = new AttendanceReport(cobGroup.SelectedItem as Group, from_.Year, from_.Month, clients_, visits_, true);
            rep.Preview();
        }

        void MonthlyPickupReportOpen(DateTime dt,ClientOld client,bool needSign) 
        {
            var rep = new MonthlyPickupReport(Adapt.Open,dt,client.Id,needSign);
            rep.Preview();
        }

        void MonthlyDropOffReportOpen(DateTime dt,ClientOld client,bool needSign) 
        {
            var rep = new MonthlyDropOffReport(Adapt.Open,dt,client.Id,needSign);
            rep.Preview();
        }

        /// <summary>
        /// Takes the date from the current cell, or else today when the range contains it, or else
        /// to_. It then opens the monthly pickup report for the current client.
        /// </summary>
        private void toolStripButton9_Click(object sender, EventArgs e)
        {
            var selgrp = cobGroup.SelectedItem as Group;
            int prow = gvTable.CurrentRow == null ? -1 : gvTable.CurrentRow.Index;
            int pcol = gvTable.CurrentCell == null ? -1 : gvTable.CurrentCell.ColumnIndex;
            DTime dt = FindDate(pcol);
            if (dt == null) {
                if (from_ <= DateTime.Now.Date && to_ >= DateTime.Now)
                    dt = new DTime(DateTime.Now.Date);
                else
                    dt = new DTime(to_);
            }

            if (prow < 0 || prow >= clients_.Count || dt == null)
                return;

            var client = clients_[prow];
            uint preKGroup = 4;
            // With no group selected (null or Id 0), signing is needed if the client belongs to
            // group 4 at some time in the range. Otherwise it is needed if the selected group is
            // 4. IsCaps also makes it needed.
            bool needSign = (selgrp == null || selgrp.Id == 0 ? client.InGroup(preKGroup, from_, to_) : selgrp.Id == preKGroup) || client.IsCaps;
            MonthlyPickupReportOpen(dt.Date,client,needSign);
        }

        private void toolStripButton10_Click(object sender, EventArgs e)
        {
            var selgrp = cobGroup.SelectedItem as Group;

        }
        /// <summary>
        /// Same date and signing rules as the pickup button, opening the drop-off report instead.
        /// </summary>
        private void toolStripButton11_Click(object sender, EventArgs e)
        {var selgrp = cobGroup.SelectedItem as Group;
            int prow = gvTable.CurrentRow == null ? -1 : gvTable.CurrentRow.Index;
            int pcol = gvTable.CurrentCell == null ? -1 : gvTable.CurrentCell.ColumnIndex;
            DTime dt = FindDate(pcol);
            if (dt == null) {
                if (from_ <= DateTime.Now.Date && to_ >= DateTime.Now)
                    dt = new DTime(DateTime.Now.Date);
                else
                    dt = new DTime(to_);
            }

            if (prow < 0 || prow >= clients_.Count || dt == null)
                return;

            var client = clients_[prow];
            uint preKGroup = 4;
            bool needSign = (selgrp == null || selgrp.Id == 0 ? client.InGroup(preKGroup, from_, to_) : selgrp.Id == preKGroup) || client.IsCaps;
            MonthlyDropOffReportOpen(dt.Date,client,needSign);
        }

        /// <summary>
        /// Splits a parent's name into {first, last} using the client's last name
        /// (case-insensitive) to tell which word is the surname. Blank gives two empty strings, a
        /// single word is taken as the last name, and words after the second are ignored. Example:
        /// client surname "Petrova" and parent "Petrov Ivan" match the "a" check and give {"Ivan",
        /// "Petrov"}. With no match, the first word is the first name.
        /// </summary>
        string[] ParentName(ClientOld client,string name) 
        {
            if (string.IsNullOrWhiteSpace(name)) { 
                return new string[] { "", "" };
            }
           var parts = name.Split(new string[] {" "},StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length < 2) {
                return new string[] { "", parts[0] };
            }

            string firstName = client.FirstName;
            string lastName = client.LastName;

            if (lastName.Equals(parts[0], StringComparison.CurrentCultureIgnoreCase))
                return new string[] { parts[1], parts[0] };

            if (lastName.Equals(parts[0] + ",",StringComparison.CurrentCultureIgnoreCase))
                return new string[] { parts[1], parts[0].Trim(new char[] { ',' }) };

            if (lastName.Equals(parts[0] + "a",StringComparison.CurrentCultureIgnoreCase))
                return new string[] { parts[1], parts[0] };

            if (lastName.Equals(parts[1],StringComparison.CurrentCultureIgnoreCase))
                return new string[] { parts[0], parts[1] };

            if (lastName.Equals(parts[1] + "a",StringComparison.CurrentCultureIgnoreCase))
            return new string[] { parts[0], parts[1] };

            return new string[] { parts[0], parts[1] };
        }
        /// <summary>
        /// Builds one CSV row per shown client in the 28-column header order. The father fills the
        /// Parent1 columns and the mother the Parent2 columns, status is always "Active", several
        /// columns stay empty, and the county name fills the last column.
        /// </summary>
        private void toolStripButton12_Click(object sender, EventArgs e)
        {
            var selgrp = cobGroup.SelectedItem as Group;
            var rows = new List<List<string>>();
            string[] header = new string[] { "","Firstname","Lastname","Homeroom","Parent1_Firstname","Parent1_Lastname","Parent1_Email","Parent1_Mobile","Parent2_Firstname","Parent2_Lastname","Parent2_Email","Parent2_Mobile","Status","Bithdate","Gender","Race","Ethnicity","Notes","Medications","Allergies","Doctor Name","Doctor Phone","Meal Type","Street","Apt","City","State","Country" };
            int cnt = 0;
            foreach(var client in clients_) {
                var fatherNm = ParentName(client,client.getString("FatherName"));
                var motherNm = ParentName(client,client.getString("MotherName"));

                    string group = client.CurrentGroupText;
                    // Gender becomes "male" only for an exact "Male" name, "female" for any casing
                    // of "female", and empty otherwise, including when no matching entry exists.
                    string gender = SexFacade.Values.FirstOrDefault(x => x.Id == client.SexId)?.Name;
                    gender = gender == "Male" ? "male" : (string.Equals(gender, "female", StringComparison.OrdinalIgnoreCase) ? "female" : "");
                var county = CountyFacade.Find(client.getUInt("county"))?.Name;

                rows.Add(new List<string>(new string[] { (++cnt).ToString(), client.FirstName, client.LastName, group,
                    fatherNm[0], fatherNm[1],client.getString("FatherEmail"),client.getString("FatherPhoneC"),    
                    motherNm[0], motherNm[1],client.getString("MotherEmail"),client.getString("MotherPhoneC"), "Active",
                    DTime.ToMMddyyyy(client.get("DBirth") as DTime,"/"), gender,"","",client.getString("note"),"",client.getString("allergies"), 
                    "","","",
                    client.getString("address"), client.getString("room"), client.getString("city"), client.getString("state"), county
                    }));
            }

            var csv = CsvExport.Generate(rows,",",header);
            var saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "CSV files | *.csv";
            saveFileDialog1.RestoreDirectory = false;
            saveFileDialog1.FileName = "export in CSV .csv";
            if ( saveFileDialog1.ShowDialog() == DialogResult.OK) {
                File.WriteAllText(saveFileDialog1.FileName,csv);
                Process.Start(Path.GetDirectoryName(saveFileDialog1.FileName));
            }
        }
    }
}
