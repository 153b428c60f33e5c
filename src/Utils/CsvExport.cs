using System.Collections.Generic;
using System.Linq;

namespace Utils
{
    public class CsvExport
    {
        // the header and the rows, values quoted where they hold the separator, a quote or a line break
        public static string Generate(List<List<string>> rows, string separator, string[] header)
        {
            var lines = new List<IEnumerable<string>> { header };
            lines.AddRange(rows);
            return string.Join("\r\n", lines.Select(row => string.Join(separator, row.Select(v => Quote(v ?? "", separator))))) + "\r\n";
        }

        static string Quote(string v, string separator)
        {
            return v.Contains(separator) || v.Contains("\"") || v.Contains("\n") ? "\"" + v.Replace("\"", "\"\"") + "\"" : v;
        }
    }
}
