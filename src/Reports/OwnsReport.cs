/*
 * Print adapter for a weekly report on what clients have paid and owe. PreloadData has to run
 * before printing: it builds an OwnsStatisticReport for the week of a date, filtered to the chosen
 * groups, and fills in each client's pay info. PrintPage then renders that report's pages one per
 * print callback.
 */
using TELBELIA.Persistence.ChildCare;
using static Sql;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using static WeeklyInvoice;

namespace Reports
{
    public class OwnsReport : PrintReport
    {
        private OwnsStatisticReport rep_;

        private int currentClient;

        /// <summary>
        /// Uses the day and groups from the shared Filter.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            return PreloadData(conn, Filter.Day.Date, Filter.Groups);
        }

        public bool PreloadData(IDbConnection conn, DateTime date, uint[] groups)
        {
            rep_ = new OwnsStatisticReport();
            rep_.Landscape = true;

            // Heading text: "All Groups" when no group is chosen, otherwise group names joined
            // with commas.
            rep_.groupText_ = "";
            if (groups.Length == 0)
                rep_.groupText_ = "All Groups";
            else
                foreach (uint g in groups)
                {
                    if (rep_.groupText_.Length > 0) rep_.groupText_ += ", ";
                    rep_.groupText_ += GroupFacade.FindName(g);
                }

            rep_.dt_ = date;
            // Steps back to Sunday, since Sunday's DayOfWeek is 0; a Wednesday (3) moves back
            // three days.
            rep_.dt_ = rep_.dt_.AddDays(-(int)rep_.dt_.DayOfWeek);

            ClientOld.List_t cls = new ClientOld.List_t();
            bool res = ClientOld.LoadActiveClients(rep_.dt_, conn, cls);

            rep_.clients_.Clear();
            foreach (ClientOld c in cls)
            {
                // With groups chosen, a client is kept if in any group on that Sunday; break stops
                // a client in two groups from being added twice.
                if (groups.Length == 0)
                    rep_.clients_.Add(c);
                else
                    foreach (uint g in groups)
                    {
                        if (c.InGroup(g, rep_.dt_))
                        {
                            rep_.clients_.Add(c);
                            break;
                        }
                    }
            }

            // Pay info and pages are built only when the load succeeded; the same result is
            // returned either way.
            if (res)
            {
                foreach(ClientOld cl in rep_.clients_)
                {
                    rep_.pays_[cl] = ClientPayInfo.OnDate(cl, rep_.dt_);
                }
                rep_.Create();
            }

            return res;
        }

        private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        private string style = "fontFamily:Arial;fontSize:10";
        private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        private Pen pen = new Pen(Brushes.Black, 0.01f);
        private float rowHeight = 0.3f;
        private float sepWidth = 0.3f;

        public OwnsReport()
            : base("Owns Report")
        {
            doc_.DefaultPageSettings.Landscape = true;
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            // currentPage_ is 1-based. HasMorePages stays true until the last page of rep_ is
            // printed.
            if (currentPage_ - 1 < rep_.Pages.Count)
            {
                rep_.Pages[currentPage_ - 1].Bounds = new RectangleF(page.Location, page.Size);
                rep_.Pages[currentPage_ - 1].PrintPage(e.Graphics).Print(e.Graphics);

                if (currentPage_ - 1 < rep_.Pages.Count - 1) e.HasMorePages = true;
            }
        }
    }
}
