using System.Data;

// a report of the reports window: its filter is bound to the window's controls, then it is loaded and previewed
public interface IReportWithFilter
{
    ReportFilter Filter { get; set; }
    bool PreloadData(IDbConnection conn);
    string Name { get; }
    bool IsExternalExport { get; }
    void Export();
    void Preview();
}
