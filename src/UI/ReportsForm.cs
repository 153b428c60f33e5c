/*
 * Builds a window with a fixed set of report objects listed on the left and, beside them, the day,
 * month, range, group and client controls that each report's filter is built from. Preview calls
 * LoadReport, which gives the selected report a fresh ReportFilter bound to those controls,
 * preloads its data and returns it, and the report is shown only when loading succeeded. The
 * report objects are created once per window, so choosing the same report again reuses its
 * instance with a replaced filter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELBELIA.Persistence.ChildCare;
using Reports;

namespace UI
{
    // the reports window: the reports with a filter, and the controls their filter reads
    public class ReportsForm : Form
    {
        /// <summary>
        /// DisplayMember makes the list show each report's Name property.
        /// </summary>
        ListBox reports_ = new ListBox { Dock = DockStyle.Left, Width = 300, DisplayMember = "Name" };
        DateTimePicker day_ = new DateTimePicker { Format = DateTimePickerFormat.Short };
        /// <summary>
        /// Only month and year are shown, so the day inside Value stays whatever the picker holds.
        /// </summary>
        DateTimePicker month_ = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "MMMM yyyy" };
        DateTimePicker from_ = new DateTimePicker { Format = DateTimePickerFormat.Short };
        DateTimePicker to_ = new DateTimePicker { Format = DateTimePickerFormat.Short };
        FlowLayoutPanel groups_ = new FlowLayoutPanel { AutoSize = true, Width = 400 };
        /// <summary>
        /// MultiExtended lets the user select several clients with Shift and Ctrl.
        /// </summary>
        ListBox clients_ = new ListBox { Width = 400, Height = 200, DisplayMember = "FullName", SelectionMode = SelectionMode.MultiExtended };

        public ReportsForm(List<ClientOld> clients)
        {
            Text = "Reports";
            ClientSize = new System.Drawing.Size(760, 560);
            StartPosition = FormStartPosition.CenterParent;
            reports_.Items.AddRange(new object[] { new DischargeReport(), new OwnsReport(), new PaymentReport(), new ScheduleChanges(),
                new RosterForm(), new ImmunizationReport(), new CheckInReport(), new ClientsSchedule(), new ClientsPhoneList(),
                new ExpiredEligibilityCheck(), new FreeEligibilityCheck(), new ParentalAgreementReport(),
                new SignInReport(SignInReportType.PreK), new SignInReport(SignInReportType.Caps) });
            // Preselecting the first report keeps SelectedItem non-null for the unchecked cast in
            // LoadReport.
            reports_.SelectedIndex = 0;
            foreach (var g in GroupFacade.Groups)
                groups_.Controls.Add(new CheckBox { Text = g.Name, Tag = g.Id, AutoSize = true });
            // The range starts one month before today and ends at the picker's default, the
            // current date.
            from_.Value = DateTime.Now.Date.AddMonths(-1);
            clients_.Items.AddRange(clients.ToArray());
            var preview = new Button { Text = "Preview", Dock = DockStyle.Bottom };
            preview.Click += (s, e) => Preview();
            var filter = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(10) };
            filter.Controls.AddRange(new Control[] { new Label { Text = "Day" }, day_, new Label { Text = "Month" }, month_,
                new Label { Text = "From - To" }, from_, to_, new Label { Text = "Groups" }, groups_,
                new Label { Text = "Clients" }, clients_ });
            // The Fill panel is added first because WinForms docks the last-added control first:
            // the list takes the left edge, the button the bottom of what remains, and the filter
            // fills the rest.
            Controls.Add(filter);
            Controls.Add(preview);
            Controls.Add(reports_);
        }

        void Preview()
        {
            var rep = LoadReport();
            if (rep != null)
                rep.Preview();
        }

        // the selected report with its filter on this window's controls and the selected clients; null when its data did not load
        public IReportWithFilter LoadReport()
        {
            // Every item placed in the list must implement IReportWithFilter, or this cast throws.
            var rep = (IReportWithFilter)reports_.SelectedItem;
            rep.Filter = new ReportFilter();
            rep.Filter.SetTimeDepend(ReportFilter.TimeDepend.Day, day_);
            rep.Filter.SetTimeDepend(ReportFilter.TimeDepend.Month, month_);
            rep.Filter.SetTimeDepend(from_, to_);
            rep.Filter.SetGroupDepend(groups_);
            // The selected clients are copied into a new ListBox, so the filter gets the current
            // selection rather than the live list.
            var selected = new ListBox();
            foreach (object c in clients_.SelectedItems) selected.Items.Add(c);
            rep.Filter.SetClientDepend(selected);
            // When PreloadData reports failure, null is returned and Preview shows nothing.
            return rep.PreloadData(CMN.Adapt.Open) ? rep : null;
        }
    }
}
