/*
 * Writes any sequence to one worksheet. Row 1 holds bold headers, taken from each public
 * property's Description attribute or its name. Each item then fills one row below, with columns
 * in the order reflection returns the properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;

namespace TELBELIA.Report.Excel
{
    // writes rows to an .xlsx file: a column a public property, headed by its [Description] or its name
    public static class ExcelService
    {
        public static void ExportToExcel<T>(IEnumerable<T> list, string file)
        {
            PropertyInfo[] props = typeof(T).GetProperties();
            using (XLWorkbook book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.Worksheets.Add("Sheet1");
                for (int c = 0; c < props.Length; ++c)
                {
                    DescriptionAttribute d = props[c].GetCustomAttribute<DescriptionAttribute>();
                    sheet.Cell(1, c + 1).Value = d != null ? d.Description : props[c].Name;
                    sheet.Cell(1, c + 1).Style.Font.Bold = true;
                }
                int r = 2;
                foreach (T item in list)
                {
                    for (int c = 0; c < props.Length; ++c)
                        sheet.Cell(r, c + 1).Value = props[c].GetValue(item);
                    ++r;
                }
                book.SaveAs(file);
            }
        }
    }
}
