/*
 * Builds a landscape weekly check-in/out sheet for Monday to Friday of the filter day's week.
 * PreloadData loads the active clients for that week and keeps each one's latest sign record per
 * date from two sign sets. It then keeps the clients that match the report type. Create turns the
 * kept clients into numbered lines, splits them into pages of 12, and for each day writes the
 * recorded times and a signature image decoded from base64. Caps sheets get blank lines for
 * handwriting instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Data.SqlTypes;

using TELBELIA.DomainModel.ChildCare;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.Report.PrintService.Common;
using System.Drawing.Imaging;
using System.IO;
using PrintService = TELBELIA.Report.PrintService;

namespace Reports
{
    public class SignInReport : PrintService.Common.Document, IReportWithFilter
    {
        System.DateTime dt_;
        SignInReportType type_;
        int currentClient = 0;

        /// <summary>
        /// One printed client row: display number, two-line name, and the Id used to look up that
        /// client's sign dictionaries.
        /// </summary>
        public class Line
        {
            public string Number;
            public string Name;
            public uint ClientId;

            /// <summary>
            /// Decodes OutSignature from base64 into an image, returning null when it is empty or
            /// null.
            /// </summary>
            public Image OutImage
            {
                get
                {
                    if (OutSignature == "" || OutSignature == null)
                    {
                        return null;
                    }

                    MemoryStream stream = new MemoryStream(Convert.FromBase64String(OutSignature));
                    Image image;
                    using (Image read = Image.FromStream(stream)) image = new Bitmap(read); // a copy: an image read from a stream needs it open
                    stream.Close();
                    return image;
                }
            }
            public string OutSignature = "";
        }

        /// <summary>
        /// Decodes the report-level OutSignature; Create sets that field to a record's signature
        /// just before reading this property for each cell.
        /// </summary>
        public Image OutImage
        {
            get
            {
                if (string.IsNullOrEmpty(OutSignature))
                {
                    return null;
                }

                MemoryStream stream = new MemoryStream(Convert.FromBase64String(OutSignature));
                Image image;
                using (Image read = Image.FromStream(stream)) image = new Bitmap(read); // a copy: an image read from a stream needs it open
                stream.Close();
                return image;
            }
        }
        public string OutSignature = "";

        /// <summary>
        /// Client Id mapped to calendar date mapped to the latest sign record loaded with flag 0u;
        /// checkIn holds the same for flag 1u.
        /// </summary>
        Dictionary<uint, Dictionary<System.DateTime, Sign>> signs = new Dictionary<uint, Dictionary<System.DateTime, Sign>>();
        Dictionary<uint, Dictionary<System.DateTime, Sign>> checkIn = new Dictionary<uint, Dictionary<System.DateTime, Sign>>();

        Sql.BaseObject<ClientOld>.List_t clients_ = new Sql.BaseObject<ClientOld>.List_t();

        ReportFilter filter_ = new ReportFilter();

        public Action BeforePrint { get; set; }
        public SignInReport(SignInReportType type)
        {
            type_ = type;
        }

        public override string Name
        {
            get
            {
                // Report types without a case get an empty name.
                switch (type_)
                {
                    case SignInReportType.PreK:
                        return "NEW! Check In/Out (PRE-KEY)";
                    case SignInReportType.Caps:
                        return "NEW! Check In/Out (CAPS)";
                    default:
                        return "";
                }
            }
        }

        public bool IsExternalExport => false;

        public void Export() { }

        public ReportFilter Filter
        {
            get { return filter_; }
            set { filter_ = value; }
        }

        public bool PreloadData(IDbConnection conn)
        {
            // Resets the line position so a repeated preload rebuilds the sheet from the first
            // client.
            currentClient = 0;
            dt_ = Filter.Day.Date;
            // Snaps to the week's Monday: a Wednesday moves back two days, and a Sunday moves
            // forward one day.
            dt_ = dt_.AddDays(1 - (int)dt_.DayOfWeek);

            var clients = new Sql.BaseObject<ClientOld>.List_t();
            var res = ClientOld.LoadActiveClients(dt_, dt_.AddDays(4), conn, clients);

            clients_.Clear();
            if (res)
            {
                foreach (var c in clients)
                {
                    // Both sign sets cover Monday to Friday and differ only in the last argument,
                    // 0u or 1u.
                    var outSigns = SignFacade.Instance.LoadByClient(conn, dt_, dt_.AddDays(4), c.Id, 0u);
                    var inSigns = SignFacade.Instance.LoadByClient(conn, dt_, dt_.AddDays(4), c.Id, 1u);

                    // Records are grouped by date without time, and the latest DateRec wins, so
                    // one record per day remains even after several signings.
                    Dictionary<System.DateTime, Sign> signsDict = outSigns.GroupBy(x => x.DateRec.Date).ToDictionary(x => x.Key, x => x.OrderBy(s => s.DateRec).Last());
                    Dictionary<System.DateTime, Sign> checkInDict = inSigns.GroupBy(x => x.DateRec.Date).ToDictionary(x => x.Key, x => x.OrderBy(s => s.DateRec).Last());

                    // Both dictionaries are stored before the type filter, so Create's lookups by
                    // ClientId always find an entry for a listed client.
                    signs[c.Id] = signsDict;
                    checkIn[c.Id] = checkInDict;

                    // PreK keeps clients in group 4 on the Monday and Caps keeps IsCaps clients;
                    // any other type keeps everyone.
                    switch (type_)
                    {
                        case SignInReportType.PreK:
                            if (!c.InGroup(4u, dt_))
                            {
                                continue;
                            }
                            break;
                        case SignInReportType.Caps:
                            if (!c.IsCaps)
                            {
                                continue;
                            }
                            break;
                    }

                    clients_.Add(c);
                }
            }

            return res;
        }

        public override void Create()
        {
            Landscape = true;

            Style s = new Style();

            Style st1 = s.VCenter;
            Style title1 = s.Center.Bold.Resize(4).VCenter;
            Style title = s.Bold.Center.VCenter;
            Style style = s.Right.VCenter;

            Style smallStyle = s.Center.VCenter;
            smallStyle.FontSize = 8;

            List<Line> lines = new List<Line>();

            Line l = null;
            for (int k = 1; k <= 2; k++)
            {
                l = new Line();
                l.Number = l.Name = "";
            }

            // Every kept client becomes a line numbered from 1 in load order, with first name
            // above last name.
            while (currentClient < clients_.Count)
            {
                l = new Line();
                l.Number = (currentClient + 1).ToString();
                l.Name = clients_[currentClient].FirstName.Trim() + "\n" + clients_[currentClient].LastName.Trim();
                l.ClientId = clients_[currentClient].Id;

                lines.Add(l);
                currentClient++;
            }

            // Twelve lines per page; for example, 30 clients give pages of 12, 12 and 6.
            int n = 12;
            var blocks = new List<Line[]>();

            while (lines.Any())
            {
                var block = lines.Take(n).ToArray();
                blocks.Add(block);
                lines.RemoveRange(0, block.Length);
            }

            PrintService.Common.Table p = null;
            foreach (var block in blocks)
            {
                var page = AddPage();

                p = page.Table.AppendTable();
                p.Append("MAPLE GROVE KIDS CENTER", title1);
                p.Append("\n");
                p = page.Table.AppendTable();

                // Column 0 holds the number and column 1 the name; day k uses column 2 + 2k for
                // times and the next column for the signature, each date header spanning both.
                int a = 2;
                for (int k = 0; k <= 4; k++)
                {
                    var d = dt_.AddDays(k);
                    string dt = d.ToString("MMMM", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + " " + d.Day + " " + d.Year;
                    p.Add(a, 0, dt, style.Center);
                    p.GetItem(a, 0).ColSpan = 2;
                    a += 2;
                }
                a = 2;
                for (int k = 0; k <= 4; k++)
                {
                    var d = dt_.AddDays(k);
                    string checkInInfo = "Check in" + "\n" + "Check out";
                    string signatureInfo = "Signature";

                    p.Add(a, 1, checkInInfo, smallStyle.Center, signatureInfo, smallStyle.Center);
                    a += 2;
                }

                // Client rows start at 2, under the date row and the label row.
                int row = 1;
                foreach (var cl in block)
                {
                    row++;
                    string nr = cl.Number;
                    string name = cl.Name;

                    p.Add(0, row, nr, style.Center, name, style.Center);

                    a = 2;
                    for (int k = 0; k <= 4; k++)
                    {
                        switch (type_)
                        {
                            // Caps sheets print underscores for handwriting and never read the
                            // loaded signs.
                            case SignInReportType.Caps:
                                p.Add(a, row, "________\n   ", style.Center);
                                p.Add(a + 1, row, "____________\n   ", style.Center);
                                break;
                            default:
                                string checkInOut = " ";
                                PrintService.Common.Img outImage = null;
                                // dt_ has no time part, so datum matches the date-only keys built
                                // in PreloadData.
                                var datum = dt_.AddDays(k);

                                // The check-in time comes first, then a newline and the time from
                                // the other sign set, both in a fixed culture's long time format.
                                if (checkIn[cl.ClientId].ContainsKey(datum))
                                    checkInOut = checkIn[cl.ClientId][datum].DateRec.ToString("T", System.Globalization.CultureInfo.CreateSpecificCulture("hr-HR"));

                                if (signs[cl.ClientId].ContainsKey(datum))
                                {
                                    checkInOut += "\n" + signs[cl.ClientId][datum].DateRec.ToString("T", System.Globalization.CultureInfo.CreateSpecificCulture("hr-HR"));
                                    OutSignature = signs[cl.ClientId][datum].Signature;

                                    p.Add(a, row, checkInOut, smallStyle);

                                    // Reading OutImage decodes the signature just assigned; when
                                    // there is no image, the cell gets a blank.
                                    Image signature = OutImage;
                                    if (signature != null)
                                    {
                                        outImage = new PrintService.Common.Img(signature);

                                        outImage.WidthPolicy = PrintService.Common.Item.SizePolicy.Static;
                                        outImage.HeightPolicy = PrintService.Common.Item.SizePolicy.Static;

                                        p.Add(a + 1, row, outImage);
                                    }
                                    else {
                                        p.Add(a + 1, row, " ");
                                    }
                                }
                                else
                                {
                                    // Without a record from the second set, the cell shows only
                                    // the check-in time, or a blank when there is none.
                                    p.Add(a, row, checkInOut, smallStyle, " ");
                                    p.Add(a + 1, row, " ");
                                }
                                break;
                        }
                        a += 2;
                    }
                }

                p.SetBorder(RectangleStyle.Border.All, null, 0.01f);

                // The number, name and time columns (0, 1, 2, 4, 6, 8, 10) get a static width
                // policy, and the signature columns (3, 5, 7, 9, 11) get a dynamic 1.0 width.
                p.SetColumnWidth(Table.Column.SizePolicy.Static, 0, 1, 2, 4, 6, 8, 10);
                p.SetColumnWidth(1.0f, Table.Column.SizePolicy.Dynamic, 3, 5, 7, 9, 11);
                p.SetColumnWidth(1.6f, Table.Column.SizePolicy.Dynamic, 1);
                p.SetColumnWidth(0.3f, Table.Column.SizePolicy.Dynamic, 0);



                // Every row, header rows included, is set to height 0.5, and each existing cell
                // gets a thin outer border.
                for (int i = 0; i < p.Rows.Count; i++)
                {
                    for (int j = 0; j < p.Columns.Count; j++)
                    {
                        var itemForeachRow = p.GetItem(j, i);
                        if (itemForeachRow != null)

                            itemForeachRow.CellStyle.outerBorderWidth_ = 0.01f;
                    }

                    p.Rows[i].Height = 0.5f;
                }
            }
        }
    }
}
