using System.Collections.Generic;

namespace DataModel
{
    // which fields of a table are read and how their values are written in sql
    public class TableFormat
    {
        public enum Type { Integer, Double, String, Text }

        public List<string> UsedFields;
        public List<string> UnUsedFields;
        public Dictionary<string, Type> FieldTypes = new Dictionary<string, Type>();
    }

    public class Months
    {
        public static string[] MonthNames = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.MonthNames;
    }
}
