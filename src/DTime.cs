/*
 * Wraps a DateTime so that a null DTime can mean no date. The static formatters return an empty
 * string for null, and the range helpers treat a null bound as open and compare dates only,
 * ignoring the time of day.
 */
using System;

// a date (and time) as read from the database; null stands for 'no date'
public class DTime
{
    private DateTime value_;

    public DTime(DateTime value)
    {
        value_ = value;
    }

    public static implicit operator DTime(DateTime value)
    {
        return new DTime(value);
    }

    public DateTime Value { get { return value_; } }
    public DateTime Date { get { return value_.Date; } }
    public static DTime Now { get { return new DTime(DateTime.Now); } }

    public static string ToMMddyyyy(DTime d)
    {
        return ToMMddyyyy(d, "/");
    }

    public static string ToMMddyyyy(DTime d, string sep)
    {
        return d == null ? "" : d.value_.ToString("MM" + sep + "dd" + sep + "yyyy");
    }

    public static string ToMMddyyyyHHmmSS(DTime d, string sep)
    {
        return d == null ? "" : ToMMddyyyy(d, sep) + d.value_.ToString(" HH:mm:ss");
    }

    // the sql literal's text
    public static string Toyyyy_MM_ddHHmmSS(DTime d, string sep)
    {
        return d == null ? "" : d.value_.ToString("yyyy" + sep + "MM" + sep + "dd HH:mm:ss");
    }

    public static string ToPM_AM_Time(TimeSpan t)
    {
        return DateTime.Today.Add(t).ToString("h:mm tt", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string IntervalText(DTime from, DTime to)
    {
        return ToMMddyyyy(from) + " - " + ToMMddyyyy(to);
    }

    // a missing end is open
    public static bool IsBetween(DTime dt, DTime from, DTime to)
    {
        // dt itself must not be null; e.g. dt on 03/05 at noon with from null and to 03/05 at
        // 08:00 is true, since only dates count.
        return (from == null || from.Date <= dt.Date) && (to == null || dt.Date <= to.Date);
    }

    public static bool HasIntersection(DTime from, DTime to, DTime from2, DTime to2)
    {
        // Two ranges overlap when each starts on or before the other ends; a null bound skips its
        // check, e.g. days 1 to 10 and 10 to 20 intersect on day 10.
        return (to2 == null || from == null || from.Date <= to2.Date) && (to == null || from2 == null || from2.Date <= to.Date);
    }

    // {years, months} of age on today
    public static int[] AgeMonths(DateTime today, DTime birthday)
    {
        if (birthday == null) return new int[] { 0, 0 };
        int months = (today.Year - birthday.Date.Year) * 12 + today.Month - birthday.Date.Month;
        // A month counts only once its day is reached: born 01/31 and today 03/30 of the same year
        // gives 2 - 1 = 1 month, so {0, 1}.
        if (today.Day < birthday.Date.Day) months--;
        return new int[] { months / 12, months % 12 };
    }
}
