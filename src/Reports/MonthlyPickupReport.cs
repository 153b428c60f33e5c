/*
 * Builds monthly landscape reports of one client's sign records: MonthlyPickupReport lists pickups
 * and MonthlyDropOffReport lists drop-offs. Each constructor loads the client's records for the
 * calendar month that contains the given date and keeps one record per day. Create then turns
 * those records into Line objects, looking up pickup persons and the client through a connection
 * from Adapt.Open. It splits the lines into pages of ten and draws each page as a title table
 * followed by a bordered grid. When signing is requested, a sixth grid column shows each record's
 * signature, decoded from base64 into an image. The two classes differ only in the last
 * LoadByClient argument (0u versus 1u), the title wording and one header label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using TELBELIA.Report.PrintService.Common;
using System.Linq;
using System.Runtime.InteropServices;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.DomainModel.ChildCare;
using CMN;


namespace Reports
{
	public class MonthlyPickupReport : TELBELIA.Report.PrintService.Common.Document
	{
		/// <summary>
		/// One printable grid row. Day and Weekday come from the record's date, SignOut holds its
		/// formatted time, and Name and Relationship describe the pickup person.
		/// </summary>
		public class Line
		{
			public string Day;
			public string Weekday;
			/// <summary>
			/// Decodes OutSignature from base64 again on every read and returns a new image each
			/// time. It returns null when the signature is empty or null, so an unsigned day yields
			/// no image.
			/// </summary>
			public System.Drawing.Image OutImage
			{
				get
				{
					if( (this.OutSignature == "") || (this.OutSignature == null) )
						return null;
					byte[] signatureBytes = Convert.FromBase64String(this.OutSignature);
					MemoryStream ms = new MemoryStream(signatureBytes);
					Image returnImage;
					using (Image read = Image.FromStream(ms)) returnImage = new Bitmap(read); // a copy: an image read from a stream needs it open
					ms.Close();
					return returnImage;
				}
			}
			public string SignOut;
			public string OutSignature = "";
			public string Name;
			public string Relationship;
		}

		/// <summary>
		/// clientId and dt are kept for Create, which looks up the client name and prints the month
		/// from them.
		/// </summary>
		private uint clientId;
		/// <summary>
		/// Keyed by calendar date, with at most one record per day. It is filled in the constructor
		/// and enumerated by CreateLines.
		/// </summary>
		private Dictionary<DateTime, Sign> signs;
        /// <summary>
        /// When false, signatures are neither copied into lines nor drawn, and the grid has five
        /// columns instead of six.
        /// </summary>
        bool NeedSign;
		DateTime dt;

		public override string Name
		{
			get
			{
				return "Monthly Pickup Report";
			}
		}

		string clientName = "";

		public MonthlyPickupReport( IDbConnection conn, DateTime date, uint client, bool needSign )
		{
			dt = date;
			clientId = client;
            NeedSign = needSign;
			// The range runs from day 1 of the given month to day 1 of the next month, so any day
			// in March gives 1 March to 1 April. AddMonths carries December over into January of
			// the next year.
			DateTime from = new DateTime(date.Date.Year, date.Date.Month,1);
			DateTime to = from.AddMonths( 1 );
			// Records are grouped by calendar date and only the latest of each day is kept. With
			// records at 08:10 and 17:40 on one day, that day keeps 17:40. Because each key
			// appears once, ToDictionary cannot hit a duplicate key.
			signs = SignFacade.Instance.LoadByClient(conn, from, to, client, 0u ).GroupBy( x => x.DateRec.Date).ToDictionary( x => x.Key, 
               x=>x.OrderBy(s=>s.DateRec).Last() );
		}

		List<Line> CreateLines()
		{
			IDbConnection conn = Adapt.Open;
			var lines = new List<Line>();
			foreach( var s in signs )
			{
				var line = new Line();
				// Day is the day-of-month number, such as "7". Weekday is the DayOfWeek enum name,
				// such as "Monday", and does not depend on culture.
				line.Day = s.Key.Day.ToString();
				line.Weekday = s.Key.Date.DayOfWeek.ToString();
				// The time uses the long-time pattern "T" of a fixed culture, so the output does
				// not change with the machine's culture setting.
				line.SignOut = s.Value.DateRec.ToString("T", System.Globalization.CultureInfo.CreateSpecificCulture("hr-HR"));
                if (NeedSign)
                {
                    line.OutSignature = s.Value.Signature;
                }
                // A record without a pickup person gets blank Name and Relationship. Otherwise the
                // first matching person is loaded, and IsParent decides between "Parent" and
                // "Guardian".
                if (s.Value.PickupPersonId == null)
                    line.Name = line.Relationship = "";
                else
                {
                    var pickup = PickupPersonFacade.LoadById(conn, s.Value.PickupPersonId.Value).FirstOrDefault();
                    line.Name = pickup.Name;
                    line.Relationship = pickup.IsParent ? "Parent" : "Guardian";
                }
				lines.Add(line);
			}
			return lines;
		}


		#region Document Members

		public override void Create()
		{
			IDbConnection conn = Adapt.Open;
			// The page is switched to landscape before any page is added.
			this.Landscape = true;
			var noBorder = new Style();
			Style me = noBorder.VCenter;
			Style sTitle = noBorder.Center.Bold.Resize(4).VCenter;
			Style cs = noBorder.Bold.Center.VCenter;
			Style money = noBorder.Right.VCenter;
			var right = noBorder.Right.Bold;

			var lines = CreateLines();

			// With no records for the month, Create returns without adding any page.
			if (lines.Count == 0)
				return;
			int maxLines = 10;
			List<Line[]> toDisplay = new List<Line[]>();
			// Lines are cut into chunks of at most maxLines. For example, 23 lines give chunks of
			// 10, 10 and 3, which become three pages. Each pass removes exactly the number of
			// lines it took, so the loop ends once the list is empty.
			while (lines.Any())
			{
				var part = lines.Take(maxLines).ToArray();
				toDisplay.Add(part);
				lines.RemoveRange(0, part.Length);
			}

			TELBELIA.Report.PrintService.Common.Table t = null;

			// The month name follows the current culture, while the times in the grid use the
			// fixed culture set in CreateLines.
			string date = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName( dt.Month ) + " " + dt.Year;

			var client = ClientFacade.GetById( clientId, conn );
			// An unknown client id gives an empty name in the title instead of stopping the
			// report.
			clientName = client == null ? "" : client.LastName + " " + client.FirstName;


			foreach (var part in toDisplay)
			{
				var page = AddPage();
				// The first table holds the title and a blank line. t is then reassigned to a
				// second table that holds the grid, so the border loop below only touches the
				// grid.
				t = page.Table.AppendTable();
				t.Append(new object[] { "Pickup information for " + clientName + " on " + date, sTitle});
				t.Append(new object[] { "\n" });
				t = page.Table.AppendTable();
				t.Append( new object[] { "Day", cs.Center, "Weekday", cs.Center, "Sign out", cs.Center, "Parent/Guardian", cs.Center, "Relationship", cs.Center } );
                if (NeedSign)
                {
                    // The signature header is placed at column 5 of header row 0, just after the
                    // five labels appended above.
                    t.Add(column: 5, row: 0,items: new object[] { "Signature", cs.Center });
                }
				int row = 0;
				// The general FreeSpace policy is applied first. The calls after it then set
				// column 5 to a fixed 1.6 width when signing and column 0 to Optimal.
				t.SetColumnWidth(Table.Column.SizePolicy.FreeSpace);
                if (NeedSign)
                {
                    t.SetColumnWidth(1.6f, Table.Column.SizePolicy.Fixed, new int[] { 5 });
                }
				t.SetColumnWidth(Table.Column.SizePolicy.Optimal, new int[] { 0 });
				foreach (var l in part)
				{
					// row is incremented before use, so data rows start at 1 below the header and
					// restart at 1 on each page.
					row++;
					t.Add(column: 0, row: row, items: new object[] { l.Day, money.Center, l.Weekday, money.Center, l.SignOut, 
                        money.Center, l.Name, money.Center, l.Relationship, money.Center});
                    if (NeedSign)
                    {
                        // Free width and height policies let the signature image size itself
                        // within the fixed-width column 5.
                        var img = new Img(l.OutImage);
                        img.WidthPolicy = Item.SizePolicy.Free;
                        img.HeightPolicy = Item.SizePolicy.Free;
                        t.Add(5, row, new object[] {img});
                    }
				}
            // Runs once per page after that page's rows are added. It gives every cell of the
            // grid, header included, a 0.01 outer border and sets every row to a height of 0.5.
            for (int rowIndex = 0; rowIndex < t.Rows.Count; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < t.Columns.Count; columnIndex++)
                {
                    t.GetItem(columnIndex, rowIndex).CellStyle.outerBorderWidth_ = 0.01F;
                }
                t.Rows[rowIndex].Height = 0.5F;

            }
			}

		}

		#endregion

	}
    /// <summary>
    /// Mirrors MonthlyPickupReport for drop-off records. It differs in the LoadByClient argument,
    /// the title, and a "Sign In" header over the time column.
    /// </summary>
    public class MonthlyDropOffReport : TELBELIA.Report.PrintService.Common.Document
    {
        public class Line
        {
            public string Day;
            public string Weekday;
            public System.Drawing.Image OutImage
            {
                get
                {
                    if ((this.OutSignature == "") || (this.OutSignature == null))
                        return null;
                    byte[] signatureBytes = Convert.FromBase64String(this.OutSignature);
                    MemoryStream ms = new MemoryStream(signatureBytes);
                    Image returnImage;
                    using (Image read = Image.FromStream(ms)) returnImage = new Bitmap(read); // a copy: an image read from a stream needs it open
                    ms.Close();
                    return returnImage;
                }
            }
            public string SignOut;
            public string OutSignature = "";
            public string Name;
            public string Relationship;
        }

        private uint clientId;
        private Dictionary<DateTime, Sign> signs;
        bool NeedSign;
        DateTime dt;

        public override string Name
        {
            get
            {
                return "Monthly DropOff Report";
            }
        }

        string clientName = "";

        public MonthlyDropOffReport(IDbConnection conn, DateTime date, uint client, bool needSign)
        {
            dt = date;
            clientId = client;
            NeedSign = needSign;
            DateTime from = new DateTime(date.Date.Year, date.Date.Month, 1);
            DateTime to = from.AddMonths(1);
            // Same per-day reduction as the pickup report, keeping the latest record of each date,
            // but with 1u as the last argument.
            signs = SignFacade.Instance.LoadByClient(conn, from, to, client, 1u).GroupBy(x => x.DateRec.Date).ToDictionary(x => x.Key,
               x => x.OrderBy(s => s.DateRec).Last());
        }

        List<Line> CreateLines()
        {
            IDbConnection conn = Adapt.Open;
            var lines = new List<Line>();
            foreach (var s in signs)
            {
                var line = new Line();
                line.Day = s.Key.Day.ToString();
                line.Weekday = s.Key.Date.DayOfWeek.ToString();
                line.SignOut = s.Value.DateRec.ToString("T", System.Globalization.CultureInfo.CreateSpecificCulture("hr-HR"));
                if (NeedSign)
                {
                    line.OutSignature = s.Value.Signature;
                }
                if (s.Value.PickupPersonId == null)
                    line.Name = line.Relationship = "";
                else
                {
                    var pickup = PickupPersonFacade.LoadById(conn, s.Value.PickupPersonId.Value).FirstOrDefault();
                    line.Name = pickup.Name;
                    line.Relationship = pickup.IsParent ? "Parent" : "Guardian";
                }
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// Builds lines with the same steps as CreateLines, from the same signs dictionary.
        /// </summary>
        List<Line> CreateSignInLines()
        {
            IDbConnection conn = Adapt.Open;
            var lines = new List<Line>();
            foreach (var s in signs)
            {
                var line = new Line();
                line.Day = s.Key.Day.ToString();
                line.Weekday = s.Key.Date.DayOfWeek.ToString();
                line.SignOut = s.Value.DateRec.ToString("T", System.Globalization.CultureInfo.CreateSpecificCulture("hr-HR"));
                if (NeedSign)
                {
                    line.OutSignature = s.Value.Signature;
                }
                if (s.Value.PickupPersonId == null)
                    line.Name = line.Relationship = "";
                else
                {
                    var pickup = PickupPersonFacade.LoadById(conn, s.Value.PickupPersonId.Value).FirstOrDefault();
                    line.Name = pickup.Name;
                    line.Relationship = pickup.IsParent ? "Parent" : "Guardian";
                }
                lines.Add(line);
            }
            return lines;
        }


        #region Document Members

        public override void Create()
        {
            IDbConnection conn = Adapt.Open;
            this.Landscape = true;
            var noBorder = new Style();
            Style me = noBorder.VCenter;
            Style sTitle = noBorder.Center.Bold.Resize(4).VCenter;
            Style cs = noBorder.Bold.Center.VCenter;
            Style money = noBorder.Right.VCenter;
            var right = noBorder.Right.Bold;

            // Create uses CreateLines, so the SignOut field of each line holds the drop-off
            // record's time shown under "Sign In".
            var lines = CreateLines();

            if (lines.Count == 0)
                return;
            int maxLines = 10;
            List<Line[]> toDisplay = new List<Line[]>();
            // Pages are chunked the same way as in the pickup report: ten lines per page, with the
            // remainder on the last page.
            while (lines.Any())
            {
                var part = lines.Take(maxLines).ToArray();
                toDisplay.Add(part);
                lines.RemoveRange(0, part.Length);
            }

            TELBELIA.Report.PrintService.Common.Table t = null;

            string date = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dt.Month) + " " + dt.Year;

            var client = ClientFacade.GetById(clientId, conn);
            clientName = client == null ? "" : client.LastName + " " + client.FirstName;


            foreach (var part in toDisplay)
            {
                var page = AddPage();
                t = page.Table.AppendTable();
                // As in the pickup report, the title goes in its own table and t is then replaced
                // by the grid table.
                t.Append(new object[] { "Drop off information for " + clientName + " on " + date, sTitle });
                t.Append(new object[] { "\n" });
                t = page.Table.AppendTable();
                t.Append(new object[] { "Day", cs.Center, "Weekday", cs.Center, "Sign In", cs.Center, "Parent/Guardian", cs.Center, "Relationship", cs.Center });
                if (NeedSign)
                {
                    t.Add(column: 5, row: 0, items: new object[] { "Signature", cs.Center });
                }
                int row = 0;
                // Column policies are set in the same order as the pickup report: FreeSpace for
                // all columns, then fixed 1.6 for the signature column, then Optimal for column 0.
                t.SetColumnWidth(Table.Column.SizePolicy.FreeSpace);
                if (NeedSign)
                {
                    t.SetColumnWidth(1.6f, Table.Column.SizePolicy.Fixed, new int[] { 5 });
                }
                t.SetColumnWidth(Table.Column.SizePolicy.Optimal, new int[] { 0 });
                foreach (var l in part)
                {
                    row++;
                    t.Add(column: 0, row: row, items: new object[] { l.Day, money.Center, l.Weekday, money.Center, l.SignOut,
                        money.Center, l.Name, money.Center, l.Relationship, money.Center});
                    if (NeedSign)
                    {
                        var img = new Img(l.OutImage);
                        img.WidthPolicy = Item.SizePolicy.Free;
                        img.HeightPolicy = Item.SizePolicy.Free;
                        t.Add(5, row, new object[] { img });
                    }
                }
            // Applies the same 0.01 borders and 0.5 row heights to every cell of the current
            // page's grid.
            for (int rowIndex = 0; rowIndex < t.Rows.Count; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < t.Columns.Count; columnIndex++)
                {
                    t.GetItem(columnIndex, rowIndex).CellStyle.outerBorderWidth_ = 0.01F;
                }
                t.Rows[rowIndex].Height = 0.5F;

            }
            }

        }

        #endregion

    }
}
