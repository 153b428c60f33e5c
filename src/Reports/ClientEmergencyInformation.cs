/*
 * Draws the emergency information sheet directly during printing: PrintPage builds a
 * RepTable.Table on every call, starting with a company header subtable. It then appends one
 * subtable row per client line, each given as an object array of alternating value and style
 * string, with an empty style for spacer cells. After each row is added, selected columns are
 * fitted to their content with the page's Graphics, so measuring uses the same e.Graphics that
 * later draws. Only page 1 gets the full content and the final Print call.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using RepTable;

namespace Reports
{
	public class ClientEmergencyInformation : PrintReport
	{
		/// <summary>
		/// Client whose fields are read on each PrintPage call; set only by the constructor.
		/// </summary>
		private ClientOld client_;

		private float y;

		/// <summary>
		/// Styles are plain strings here and are passed straight into each row's object array.
		/// </summary>
		private string styleTitle = "fontName:Arial;fontSize:12;fontStyle:bold,italic";

		private string styleAddress = "fontName:Arial;fontSize:10;fontStyle:bold,italic";

		private string styleSimple = "fontName:Arial;fontSize:11";

		private string styleData = "fontName:Arial;fontSize:12;fontStyle:bold,italic";

		private Pen pen = new Pen(Brushes.Black, 0.01f);

		private float dy = 0.1f;

		public ClientEmergencyInformation(ClientOld c)
		{
			client_ = c;
			// Sets single-sided printing on the underlying print document's printer settings.
			doc_.PrinterSettings.Duplex = Duplex.Simplex;
		}

		/// <summary>
		/// Builds a rectangle at horizontal offset x from the page's left edge, at the current y
		/// field, with the full page height.
		/// </summary>
		private RectangleF Rec(float x, float width)
		{
			return new RectangleF(page.Left + x, y, width, page.Height);
		}

		/// <summary>
		/// Overload that gives the rectangle the full page width.
		/// </summary>
		private RectangleF Rec(float x)
		{
			return Rec(x, page.Width);
		}

		public override void PrintPage(PrintPageEventArgs e)
		{
			// The table is rebuilt from scratch on each PrintPage call, so nothing carries over
			// between pages.
			Table table = new Table();
			table.Location = new PointF(page.Left, page.Top);
			table.Width = page.Width;
			table.margin = 0f;
			// Stays default until table.Print fills it by reference at the end.
			RectangleF layoutRectangle = default(RectangleF);
			// Header subtable has two columns and four rows; the company name in column 0 is made
			// to span all four rows below, while the address, city line, phone and fax fill column
			// 1.
			Table subTable = table.AddTable(0, 2, 4);
			subTable.Width = table.Width;
			subTable.Add(0, 0, Company.Name.ToUpper(), styleTitle);
			subTable.Add(1, 0, Company.Address, styleAddress);
			subTable.Add(1, 1, Company.City + ", " + Company.State + " " + Company.Zip, styleAddress);
			subTable.Add(1, 2, "Phone: " + Company.Phone, styleAddress);
			subTable.Add(1, 3, "Fax: " + Company.Fax, styleAddress);
			// Column 1 is refitted once per row so it ends up as wide as its widest line; every
			// header row is fixed at 0.25 in height.
			for (int i = 0; i < subTable.Rows.Count; i++)
			{
				subTable.Columns[1].AdjustWidthByCell(i, e.Graphics);
				subTable.Rows[i].Height = 0.25f;
			}
			subTable.GetCell(0, 0).RowSpan = 4;
			// On any page other than the first, the method returns before table.Print, so the
			// header built above is discarded and nothing is drawn.
			if (currentPage_ != 1)
			{
				return;
			}
			table.Add(0, "INFORMATION", styleTitle);
			// Rows with an empty style string act as blank spacer lines.
			table.Add(0, " ", "");
			table.Add(0, " ", "");
			// AddObjectRow appends a row at index table.Rows.Count and returns the subtable for
			// that row, which the loops below use to fit its columns.
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"CLIENT'S NAME:",
				styleSimple,
				client_.FullName,
				styleData,
				" ",
				""
			}, e.Graphics);
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"ENROLL DATE:",
				styleSimple,
				DTime.ToMMddyyyy(client_.EnrollDates(DateTime.Now.Date)[0]),
				styleData,
				" ",
				"",
				"DISCHARGE DATE:",
				styleSimple,
				DTime.ToMMddyyyy(client_.EnrollDates(DateTime.Now.Date)[1]),
				styleData,
				" ",
				""
			}, e.Graphics);
			// Fits every column of the enroll and discharge row to the contents of its single row
			// 0.
			for (int j = 0; j < subTable.Columns.Count; j++)
			{
				subTable.Columns[j].AdjustWidthByCell(0, e.Graphics);
			}
			// The two bool entries are true only for a Sex value of 1 or 2 respectively, so any
			// other value marks neither Male nor Female.
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"AGE: ",
				styleSimple,
				client_.AgeOnDate(DateTime.Now) + "",
				styleData,
				"  ",
				"",
				" ",
				"",
				"   SEX: ",
				styleSimple,
				client_.getUInt("Sex") == 1,
				styleSimple,
				" Male",
				styleSimple,
				" ",
				"",
				client_.getUInt("Sex") == 2,
				styleSimple,
				" Female",
				styleSimple,
				" ",
				"",
				"  RACE: ",
				styleSimple,
				client_.RaceName,
				styleData
			}, e.Graphics);
			for (int k = 0; k < subTable.Columns.Count; k++)
			{
				subTable.Columns[k].AdjustWidthByCell(0, e.Graphics);
			}
			OperationOld eligibility = client_.EligibilityOperation(DateTime.Now.Date);
			DTime immunizationDate = client_.getDate("immdate");
			// With no eligibility operation for today the eligibility cell holds a single space;
			// otherwise the type name is printed with "Eligibility " removed.
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"CERTIFICATE OF IMMUNIZATION:",
				styleSimple,
				DTime.ToMMddyyyy(immunizationDate),
				styleData,
				" ",
				"",
				"ELIGIBILITY:",
				styleSimple,
				(eligibility == null) ? " " : eligibility.TypeName.Replace("Eligibility ", ""),
				styleData,
				" ",
				""
			}, e.Graphics);
			for (int l = 0; l < subTable.Columns.Count; l++)
			{
				subTable.Columns[l].AdjustWidthByCell(0, e.Graphics);
			}
			// A one-space row whose bottom border is set to 0.01 draws a horizontal divider under
			// the first block.
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				" ",
				""
			}, e.Graphics);
			subTable.bottomBorderWidth = 0.01f;
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"CLIENT'S ADDRESS:",
				styleSimple,
				client_.getString("Address"),
				styleData,
				" ",
				"",
				"Room#",
				styleSimple,
				client_.getString("Room"),
				styleData
			}, e.Graphics);
			// Column 2 is the spacer after the address value; leaving it unfitted lets it take the
			// slack between address and room number.
			for (int m = 0; m < subTable.Columns.Count; m++)
			{
				if (m != 2)
				{
					subTable.Columns[m].AdjustWidthByCell(0, e.Graphics);
				}
			}
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"CITY:",
				styleSimple,
				client_.getString("City"),
				styleData,
				" ",
				"",
				"STATE:",
				styleSimple,
				client_.getString("State"),
				styleData,
				"  ZIP:",
				styleSimple,
				client_.getString("Zip"),
				styleData,
				" ",
				"",
				"COUNTY:",
				styleSimple,
				client_.CountyName,
				styleData,
				" ",
				""
			}, e.Graphics);
			// Columns 2, 6 and 9 keep the widths the table gives them, while all other columns of
			// the city row are fitted to their text.
			for (int n = 0; n < subTable.Columns.Count; n++)
			{
				switch (n)
				{
				case 2:
				case 6:
				case 9:
					break;
				default:
					subTable.Columns[n].AdjustWidthByCell(0, e.Graphics);
					break;
				}
			}
			string[] birthRowTexts = new string[]
			{
				"DATE OF BIRTH:",
				DTime.ToMMddyyyy(client_.getDate("DBirth")),
				" ",
				"SSN:",
				client_.SSNReport
			};
			// Five columns by two rows; with five texts, index % 5 gives columns 0 to 4 and index
			// / 5 is always 0, so all texts fall in the first row.
			subTable = table.AddTable(0, 5, 2);
			subTable.Width = table.Width;
			for (int index = 0; index < birthRowTexts.Length; index++)
			{
				int col = index % subTable.Columns.Count;
				int row = index / subTable.Columns.Count;
				// Columns 1 and 4 hold the birth date and SSN values and get the data style; the
				// rest use the label style.
				subTable.Add(col, row, birthRowTexts[index], ((col != 1 && col != 4 && col != 7) ? styleSimple : styleData) ?? "");
				subTable.Columns[col].AdjustWidthByCell(row, e.Graphics);
			}
			// Fixed 1-unit width for the spacer between the date of birth and SSN pairs, set after
			// fitting so it replaces the measured width.
			subTable.Columns[2].Width = 1f;
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				" ",
				""
			}, e.Graphics);
			subTable.bottomBorderWidth = 0.01f;
			table.Add(0, " ", "");
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"ALLERGIES:",
				styleSimple,
				client_.getString("allergies"),
				styleData,
				" ",
				""
			}, e.Graphics);
			// Only the label and value columns are fitted, so the trailing spacer takes the
			// remaining width.
			subTable.Columns[0].AdjustWidthByCell(0, e.Graphics);
			subTable.Columns[1].AdjustWidthByCell(0, e.Graphics);
			table.Add(0, " ", "");
			table.Add(0, "EMERGENCY CONTACTS", styleTitle);
			table.Add(0, " ", "");
			subTable = table.AddTable(0, 7, 4);
			subTable.Width = table.Width;
			string fatherCellPhone = client_.getString("FatherPhoneC") + "[" + client_.getString("FatherPhoneExtC") + "]";
			string fatherHomePhone = client_.getString("FatherPhoneH") + "[" + client_.getString("FatherPhoneExtH") + "]";
			string fatherWorkPhone = client_.getString("FatherPhoneW") + "[" + client_.getString("FatherPhoneExtW") + "]";
			string motherCellPhone = client_.getString("MotherPhoneC") + "[" + client_.getString("MotherPhoneExtC") + "]";
			string motherHomePhone = client_.getString("MotherPhoneH") + "[" + client_.getString("MotherPhoneExtH") + "]";
			string motherWorkPhone = client_.getString("MotherPhoneW") + "[" + client_.getString("MotherPhoneExtW") + "]";
			string emergencyPhone1 = client_.getString("EmPhone1H") + "[" + client_.getString("EmPhoneExt1H") + "]";
			string emergencyPhone2 = client_.getString("EmPhone2H") + "[" + client_.getString("EmPhoneExt2H") + "]";
			// An empty extension leaves a trailing "[]", which this Trim removes along with
			// spaces, commas, hyphens and parentheses at either end, so a number with no extension
			// prints alone and a contact with neither value prints as an empty string.
			fatherCellPhone = fatherCellPhone.Trim(' ', ',', '-', '(', ')', '[', ']');
			fatherHomePhone = fatherHomePhone.Trim(' ', ',', '-', '(', ')', '[', ']');
			fatherWorkPhone = fatherWorkPhone.Trim(' ', ',', '-', '(', ')', '[', ']');
			motherCellPhone = motherCellPhone.Trim(' ', ',', '-', '(', ')', '[', ']');
			motherHomePhone = motherHomePhone.Trim(' ', ',', '-', '(', ')', '[', ']');
			motherWorkPhone = motherWorkPhone.Trim(' ', ',', '-', '(', ')', '[', ']');
			emergencyPhone1 = emergencyPhone1.Trim(' ', ',', '-', '(', ')', '[', ']');
			emergencyPhone2 = emergencyPhone2.Trim(' ', ',', '-', '(', ')', '[', ']');
			// These six contact rows pass an extra true argument to AddObjectRow and are not
			// followed by column fitting.
			table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"Father:",
				styleSimple,
				client_.getString("FatherName"),
				styleData,
				", EMAIL:",
				styleSimple,
				client_.getString("FatherEmail"),
				styleData
			}, e.Graphics, true);
			table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"PHONE (C):",
				styleSimple,
				fatherCellPhone,
				styleData,
				", PHONE (H):",
				styleSimple,
				fatherHomePhone,
				styleData,
				", PHONE (W):",
				styleSimple,
				fatherWorkPhone,
				styleData
			}, e.Graphics, true);
			table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"Mother:",
				styleSimple,
				client_.getString("MotherName"),
				styleData,
				", EMAIL:",
				styleSimple,
				client_.getString("MotherEmail"),
				styleData
			}, e.Graphics, true);
			table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"PHONE (C):",
				styleSimple,
				motherCellPhone,
				styleData,
				", PHONE (H):",
				styleSimple,
				motherHomePhone,
				styleData,
				", PHONE (W):",
				styleSimple,
				motherWorkPhone,
				styleData
			}, e.Graphics, true);
			table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"NAME:",
				styleSimple,
				client_.getString("EmName1"),
				styleData,
				", PHONE (H):",
				styleSimple,
				emergencyPhone1,
				styleData,
				", EMAIL:",
				styleSimple,
				client_.getString("EmEmail1"),
				styleData
			}, e.Graphics, true);
			table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"NAME:",
				styleSimple,
				client_.getString("EmName2"),
				styleData,
				", PHONE (H):",
				styleSimple,
				emergencyPhone2,
				styleData,
				", EMAIL:",
				styleSimple,
				client_.getString("EmEmail2"),
				styleData
			}, e.Graphics, true);
			table.Add(0, " ", "");
			subTable = table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"Child's Living Arrangements:",
				styleSimple,
				client_.LivingArrangementText,
				styleData
			}, e.Graphics);
			table.Add(0, " ", "");
			// Appending ";align:center" to the data style string centers this heading.
			table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"INFORMATION UPDATES/REVIEWS:",
				styleData + ";align:center"
			}, e.Graphics);
			// Four underlined blanks leave space for handwritten update or review entries.
			table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"_______________",
				styleData,
				"_______________",
				styleData,
				"_______________",
				styleData,
				"_______________",
				styleData
			}, e.Graphics);
			// Everything added above is drawn in one call; layoutRectangle receives the area the
			// table used.
			table.Print(e.Graphics, ref layoutRectangle);
		}
	}
}
