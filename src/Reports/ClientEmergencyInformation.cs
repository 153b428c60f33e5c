using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using RepTable;

namespace Reports
{
	public class ClientEmergencyInformation : PrintReport
	{
		private ClientOld client_;

		private float y;

		private string styleTitle = "fontName:Arial;fontSize:12;fontStyle:bold,italic";

		private string styleAddress = "fontName:Arial;fontSize:10;fontStyle:bold,italic";

		private string styleSimple = "fontName:Arial;fontSize:11";

		private string styleData = "fontName:Arial;fontSize:12;fontStyle:bold,italic";

		private Pen pen = new Pen(Brushes.Black, 0.01f);

		private float dy = 0.1f;

		public ClientEmergencyInformation(ClientOld c)
		{
			client_ = c;
			doc_.PrinterSettings.Duplex = Duplex.Simplex;
		}

		private RectangleF Rec(float x, float width)
		{
			return new RectangleF(page.Left + x, y, width, page.Height);
		}

		private RectangleF Rec(float x)
		{
			return Rec(x, page.Width);
		}

		public override void PrintPage(PrintPageEventArgs e)
		{
			Table table = new Table();
			table.Location = new PointF(page.Left, page.Top);
			table.Width = page.Width;
			table.margin = 0f;
			RectangleF layoutRectangle = default(RectangleF);
			Table table2 = table.AddTable(0, 2, 4);
			table2.Width = table.Width;
			table2.Add(0, 0, Company.Name.ToUpper(), styleTitle);
			table2.Add(1, 0, Company.Address, styleAddress);
			table2.Add(1, 1, Company.City + ", " + Company.State + " " + Company.Zip, styleAddress);
			table2.Add(1, 2, "Phone: " + Company.Phone, styleAddress);
			table2.Add(1, 3, "Fax: " + Company.Fax, styleAddress);
			for (int i = 0; i < table2.Rows.Count; i++)
			{
				table2.Columns[1].AdjustWidthByCell(i, e.Graphics);
				table2.Rows[i].Height = 0.25f;
			}
			table2.GetCell(0, 0).RowSpan = 4;
			if (currentPage_ != 1)
			{
				return;
			}
			table.Add(0, "INFORMATION", styleTitle);
			table.Add(0, " ", "");
			table.Add(0, " ", "");
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[6]
			{
				"CLIENT'S NAME:",
				styleSimple,
				client_.FullName,
				styleData,
				" ",
				""
			}, e.Graphics);
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[12]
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
			for (int j = 0; j < table2.Columns.Count; j++)
			{
				table2.Columns[j].AdjustWidthByCell(0, e.Graphics);
			}
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[26]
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
			for (int k = 0; k < table2.Columns.Count; k++)
			{
				table2.Columns[k].AdjustWidthByCell(0, e.Graphics);
			}
			OperationOld operationOld = client_.EligibilityOperation(DateTime.Now.Date);
			DTime dTime = client_.getDate("immdate");
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[12]
			{
				"CERTIFICATE OF IMMUNIZATION:",
				styleSimple,
				DTime.ToMMddyyyy(dTime),
				styleData,
				" ",
				"",
				"ELIGIBILITY:",
				styleSimple,
				(operationOld == null) ? " " : operationOld.TypeName.Replace("Eligibility ", ""),
				styleData,
				" ",
				""
			}, e.Graphics);
			for (int l = 0; l < table2.Columns.Count; l++)
			{
				table2.Columns[l].AdjustWidthByCell(0, e.Graphics);
			}
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[2]
			{
				" ",
				""
			}, e.Graphics);
			table2.bottomBorderWidth = 0.01f;
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[10]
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
			for (int m = 0; m < table2.Columns.Count; m++)
			{
				if (m != 2)
				{
					table2.Columns[m].AdjustWidthByCell(0, e.Graphics);
				}
			}
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[22]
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
			for (int n = 0; n < table2.Columns.Count; n++)
			{
				switch (n)
				{
				case 2:
				case 6:
				case 9:
					break;
				default:
					table2.Columns[n].AdjustWidthByCell(0, e.Graphics);
					break;
				}
			}
			string[] array = new string[5]
			{
				"DATE OF BIRTH:",
				DTime.ToMMddyyyy(client_.getDate("DBirth")),
				" ",
				"SSN:",
				client_.SSNReport
			};
			table2 = table.AddTable(0, 5, 2);
			table2.Width = table.Width;
			for (int num = 0; num < array.Length; num++)
			{
				int num2 = num % table2.Columns.Count;
				int num3 = num / table2.Columns.Count;
				table2.Add(num2, num3, array[num], ((num2 != 1 && num2 != 4 && num2 != 7) ? styleSimple : styleData) ?? "");
				table2.Columns[num2].AdjustWidthByCell(num3, e.Graphics);
			}
			table2.Columns[2].Width = 1f;
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[2]
			{
				" ",
				""
			}, e.Graphics);
			table2.bottomBorderWidth = 0.01f;
			table.Add(0, " ", "");
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[6]
			{
				"ALLERGIES:",
				styleSimple,
				client_.getString("allergies"),
				styleData,
				" ",
				""
			}, e.Graphics);
			table2.Columns[0].AdjustWidthByCell(0, e.Graphics);
			table2.Columns[1].AdjustWidthByCell(0, e.Graphics);
			table.Add(0, " ", "");
			table.Add(0, "EMERGENCY CONTACTS", styleTitle);
			table.Add(0, " ", "");
			table2 = table.AddTable(0, 7, 4);
			table2.Width = table.Width;
			string text = client_.getString("FatherPhoneC") + "[" + client_.getString("FatherPhoneExtC") + "]";
			string text2 = client_.getString("FatherPhoneH") + "[" + client_.getString("FatherPhoneExtH") + "]";
			string text3 = client_.getString("FatherPhoneW") + "[" + client_.getString("FatherPhoneExtW") + "]";
			string text4 = client_.getString("MotherPhoneC") + "[" + client_.getString("MotherPhoneExtC") + "]";
			string text5 = client_.getString("MotherPhoneH") + "[" + client_.getString("MotherPhoneExtH") + "]";
			string text6 = client_.getString("MotherPhoneW") + "[" + client_.getString("MotherPhoneExtW") + "]";
			string text7 = client_.getString("EmPhone1H") + "[" + client_.getString("EmPhoneExt1H") + "]";
			string text8 = client_.getString("EmPhone2H") + "[" + client_.getString("EmPhoneExt2H") + "]";
			text = text.Trim(' ', ',', '-', '(', ')', '[', ']');
			text2 = text2.Trim(' ', ',', '-', '(', ')', '[', ']');
			text3 = text3.Trim(' ', ',', '-', '(', ')', '[', ']');
			text4 = text4.Trim(' ', ',', '-', '(', ')', '[', ']');
			text5 = text5.Trim(' ', ',', '-', '(', ')', '[', ']');
			text6 = text6.Trim(' ', ',', '-', '(', ')', '[', ']');
			text7 = text7.Trim(' ', ',', '-', '(', ')', '[', ']');
			text8 = text8.Trim(' ', ',', '-', '(', ')', '[', ']');
			table.AddObjectRow(0, table.Rows.Count, new object[8]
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
			table.AddObjectRow(0, table.Rows.Count, new object[12]
			{
				"PHONE (C):",
				styleSimple,
				text,
				styleData,
				", PHONE (H):",
				styleSimple,
				text2,
				styleData,
				", PHONE (W):",
				styleSimple,
				text3,
				styleData
			}, e.Graphics, true);
			table.AddObjectRow(0, table.Rows.Count, new object[8]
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
			table.AddObjectRow(0, table.Rows.Count, new object[12]
			{
				"PHONE (C):",
				styleSimple,
				text4,
				styleData,
				", PHONE (H):",
				styleSimple,
				text5,
				styleData,
				", PHONE (W):",
				styleSimple,
				text6,
				styleData
			}, e.Graphics, true);
			table.AddObjectRow(0, table.Rows.Count, new object[12]
			{
				"NAME:",
				styleSimple,
				client_.getString("EmName1"),
				styleData,
				", PHONE (H):",
				styleSimple,
				text7,
				styleData,
				", EMAIL:",
				styleSimple,
				client_.getString("EmEmail1"),
				styleData
			}, e.Graphics, true);
			table.AddObjectRow(0, table.Rows.Count, new object[12]
			{
				"NAME:",
				styleSimple,
				client_.getString("EmName2"),
				styleData,
				", PHONE (H):",
				styleSimple,
				text8,
				styleData,
				", EMAIL:",
				styleSimple,
				client_.getString("EmEmail2"),
				styleData
			}, e.Graphics, true);
			table.Add(0, " ", "");
			table2 = table.AddObjectRow(0, table.Rows.Count, new object[4]
			{
				"Child's Living Arrangements:",
				styleSimple,
				client_.LivingArrangementText,
				styleData
			}, e.Graphics);
			table.Add(0, " ", "");
			table.AddObjectRow(0, table.Rows.Count, new object[2]
			{
				"INFORMATION UPDATES/REVIEWS:",
				styleData + ";align:center"
			}, e.Graphics);
			table.AddObjectRow(0, table.Rows.Count, new object[8]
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
			table.Print(e.Graphics, ref layoutRectangle);
		}
	}
}
